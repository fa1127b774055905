/*
 * A promotion's image and action, with start and end dates bounding when it applies; unlike
 * PromoImage, it carries no placement.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    using CaldeTo.Core.Client.Enums;

    public class PromotionObject
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public string ImageUrl { get; set; }
        public string ActionId { get; set; }
        public ActionType ActionType { get; set; }
    }
}
