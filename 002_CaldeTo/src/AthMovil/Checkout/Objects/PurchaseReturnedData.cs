/*
 * Holds the strings a checkout returns and maps the raw Status text onto the AMStatus enum for
 * callers that want a fixed set of outcomes. JsonUtil.returnedJson turns it back into JSON.
 */
namespace AthMovil.Checkout.Objects
{
	public class PurchaseReturnedData
	{
		public enum AMStatus 
		{
			Success, Unavailable, Cancelled, NoActiveCards, Timeout, Other
		}

		public PurchaseReturnedData()
		{
		}

		public string Completed
		{
			get;
			set;
		}
		public string CartReferenceId
		{
			get;
			set;
		}
		public string DailyTransactionId
		{
			get;
			set;
		}
		public string TransactionReference
		{
			get;
			set;
		}

		public string Status
		{
			get;
			set;
		}

		public AMStatus GetStatus
        {
            get
            {
                var state = Status;
                // Matching is exact and case-sensitive: "Canceled" gives Cancelled, but
                // "Cancelled", "success" or a null Status all fall through to Other.
                switch (state)
                {
                    case "Success":
                        return AMStatus.Success;
                    case "BusinessUnavailable":
                        return AMStatus.Unavailable;
                    case "Canceled":
						return AMStatus.Cancelled;
                    case "UserHaveNoActiveCards":
						return AMStatus.NoActiveCards;
                    case "TimeOut":
						return AMStatus.Timeout;
                    default:
                        return AMStatus.Other;
                }
            }
        }
    }
}
