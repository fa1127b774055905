namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// The profile fields read from a Facebook Graph reply, named as the reply names them.
    /// </summary>
    public class FacebookObject
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string gender { get; set; }
        public PictureObject picture { get; set; }

        public class PictureObject
        {
            public PictureData data { get; set; }
        }

        public class PictureData
        {
            public string url { get; set; }
        }
    }
}
