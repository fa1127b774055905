namespace CaldeTo.Core.Client.Models
{
    public class CardObject
    {
        public CardObject()
        {
        }

        /// <summary>
        /// A guid to unique identify this data object
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The decimal value of how transparent the background will be for an image background
        /// </summary>
        public decimal Opacity { get; set; }

        /// <summary>
        /// The int value to denote how to order different cards in the list from 0 to list.num.
        /// So 0 would be the first element at the top, while list.num is the last element.
        /// </summary>
        public int Ordering { get; set; }

        /// <summary>
        /// Denotes if this card should've been sent automatically or so when the user refreshes the page.
        /// False prioritizes cards a certain location has, but also cards that have no location. An empty
        /// or null list of locations indicate this card being a general card, that has no location that needs
        /// to be enforced.
        /// </summary>
        public bool Prioritize { get; set; }

        /// <summary>
        /// The URL of the image that must be presented in the back as a full screen image.
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// The title of the card in english.
        /// </summary>
        public string TitleEng { get; set; }

        /// <summary>
        /// The description of the card in english.
        /// </summary>
        public string DescriptionEng { get; set; }

        /// <summary>
        /// The body of the card in english.
        /// </summary>
        public string BodyEng { get; set; }

        /// <summary>
        /// The title of the card in spanish.
        /// </summary>
        public string TitleSpa { get; set; }

        /// <summary>
        /// The description of the card in spanish.
        /// </summary>
        public string DescriptionSpa { get; set; }

        /// <summary>
        /// The body of the card in spanish.
        /// </summary>
        public string BodySpa { get; set; }

        /// <summary>
        /// Represents the name of the type of action that will be performed when the button is pressed on the card.
        /// This can either be opening and URI, the Url page within the app
        /// or a tag open like: GoActividad, for opening the activity and scrolling to this offer card exposed to the user.
        /// </summary>
        public string ActionName { get; set; }

        /// <summary>
        /// If the action name is "Click" (as of 1/26/2018) this will open an http, or internal URL. The URL's default is http://
        /// but the URL page might also be internal content like: select, signin, activity or another URL of a different currency.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// The body in HTML format of the card content for english countries.
        /// </summary>
        public string HtmlBodyEng { get; set; }

        /// <summary>
        /// The body in HTML format of the card content for spanish countries.
        /// </summary>
        public string HtmlBodySpa { get; set; }

        /// <summary>
        /// This is true when either language has HTML, so the other language may still have to fall
        /// back to its plain body.
        /// </summary>
        public bool HasHtmlBody => !string.IsNullOrEmpty(HtmlBodyEng) || !string.IsNullOrEmpty(HtmlBodySpa);
    }
}
