/*
 * Plain data for a popup: an image and its opacity, one button with an action and hex color
 * strings, a title, a description, and a Body whose format IsHtmlBody flags.
 */
namespace CaldeTo.Core.Client.Models
{
    public class AfterOrderPopup
    {
        public bool IsFullPageImagePopup { get; set; }

        public string ImageUrl { get; set; }
        public string ButtonText { get; set; }
        public string ButtonAction { get; set; }
        public string ButtonColorHex { get; set; }
        public string ButtonTextColorHex { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public decimal Opacity { get; set; }
        public string Body { get; set; }
        public bool IsHtmlBody { get; set; }
    }
}
