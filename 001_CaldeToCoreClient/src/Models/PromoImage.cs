/*
 * A promotional image with the action it triggers, where it is placed, and the start and end dates
 * it runs between.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    using CaldeTo.Core.Client.Enums;

    public class PromoImage
    {
        public string ImageUrl { get; set; }
        public string ActionId { get; set; }
        public PromoImageActionType ActionType { get; set; }
        public PromoImageLocation Location { get; set; }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
