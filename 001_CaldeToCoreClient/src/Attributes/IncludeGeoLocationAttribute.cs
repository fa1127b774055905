/*
 * Marker attribute that carries no data; with no AttributeUsage set, it can be applied to any
 * target.
 */
using System;

namespace CaldeTo.Core.Client.Attributes
{ 
    public class IncludeGeoLocationAttribute : Attribute
    {
        public IncludeGeoLocationAttribute()
        {

        }

    }
}
