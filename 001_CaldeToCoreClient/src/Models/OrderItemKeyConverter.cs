using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// Reads an OrderItem from its JSON text. Newtonsoft.Json uses it for OrderItem dictionary
    /// keys: the claim picker returns a map from each item's JSON to whether it was picked, which
    /// the order details screen reads as a Dictionary&lt;OrderItem, bool&gt;. It converts from
    /// text only, so an OrderItem still serializes as an object.
    /// </summary>
    internal sealed class OrderItemKeyConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// No conversion to text: a type that converts to text would be written as a JSON string.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string json ? JsonConvert.DeserializeObject<OrderItem>(json) : base.ConvertFrom(context, culture, value);
        }
    }
}
