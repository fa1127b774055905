/*
 * A purchased line item with name, description, price and quantity kept as unchecked strings,
 * which JsonUtil.toJson writes out as one JSON object per item.
 */
namespace AthMovil.Checkout.Objects
{
	public class ItemsSelected 
	{
		public ItemsSelected(string name, string description, string price, string quatity)
		{
			Price = price;
			Description = description;
			Name = name;
			Quantity = quatity;
		}

		public string Name
		{
			get;
			set;
		}
		public string Description
		{
			get;
			set;
		}

		public string Price
		{
			get;
			set;
		}

		public string Quantity
		{
			get;
			set;
		}
	}
}
