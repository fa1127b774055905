/*
 * A mutable set of checkout inputs whose Items list and Timer get defaults in the constructor.
 * JsonUtil.toJson serializes it but leaves out Context, CartReferenceId and Timer.
 */
using System.Collections.Generic;
using Android.Content;

namespace AthMovil.Checkout.Objects
{
	public class PurchaseData
	{
		public PurchaseData()
		{
			Items = new List<ItemsSelected>();
			// Timer starts at 600000 unless the caller overwrites it.
			Timer = 600000;
		}

		public Context Context
		{
			get;
			set;
		}
		public string BusinessToken
		{
			get;
			set;
		}

		public string CartReferenceId
		{
			get;
			set;
		}
		public string Subtotal
		{
			get;
			set;
		}
		public string Tax
		{
			get;
			set;
		}
		public string Metadata1
		{
			get;
			set;
		}
		public string Metadata2
		{
			get;
			set;
		}
		public string Total
		{
			get;
			set;
		}
		public long Timer
		{
			get;
			set;
		}
		public List<ItemsSelected> Items
		{
			get;
			set;
		}
	}
}
