/*
 * Builds a POST request that adds an amount of one menu item to a business's cloud cart, with the
 * route and body set up entirely in the constructor through chained extension calls.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class AddCloudCartItemRequest : FenvolixBaseRequest
    {
        public AddCloudCartItemRequest(string businessId, string menuItemId, decimal amount) : base("orders/cloudcart/add/{businessId}")
        {
            // Segment is given the same name as the {businessId} placeholder in the base route,
            // while the menu item id and amount travel in the body as a CloudCartAdd.
            this.Post()
                .Segment("businessId", businessId)
                .Content(new CloudCartAdd()
                {
                    MenuItemId = menuItemId,
                    Amount = amount
                });
        }

        /// <summary>
        /// CloudCart item request model
        /// </summary>
        public class CloudCartAdd
        {
            /// <summary>
            /// Menu Item Id to add
            /// </summary>
            public string MenuItemId { get; set; }
            /// <summary>
            /// Amount to add
            /// </summary>
            public decimal Amount { get; set; }
        }
    }
}
