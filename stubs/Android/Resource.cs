// Stands in for Android.Resource (Mono.Android): the ids of the framework's own resources that the app
// names. The stand-in's inflater builds the framework layouts from code (AndroidStandIn.Inflater).
namespace Android
{
    /// <summary>
    /// The framework's R class.
    /// </summary>
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            /// <summary>
            /// The window's content frame.
            /// </summary>
            public const int Content = 16908290;

            public const int Text1 = 16908308;
        }

        public sealed partial class Layout
        {
            /// <summary>
            /// A row with one TextView (Id.Text1).
            /// </summary>
            public const int SimpleListItem1 = 17367043;
        }
    }
}
