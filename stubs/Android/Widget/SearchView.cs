// Stands in for Android.Widget.SearchView (Mono.Android): the framework search box. Typing replaces its
// query; the search key (a final "\n" typed by the host) submits it.
using System;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A box where the user types a query and submits it.
    /// </summary>
    public class SearchView : LinearLayout, AndroidStandIn.ITextInput
    {
        public SearchView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The query typed so far.
        /// </summary>
        public string Query { get; private set; } = "";

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        /// <summary>
        /// Raised when the query field gains or loses the input focus (typing into the box focuses it).
        /// </summary>
        public event EventHandler<Android.Views.View.FocusChangeEventArgs> QueryTextFocusChange;

        /// <summary>
        /// Whether the box starts as an icon; the box is always open here.
        /// </summary>
        public void SetIconifiedByDefault(bool iconified)
        {
        }

        /// <summary>
        /// Replaces the query and, when asked to, submits it (a non-empty one).
        /// </summary>
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            if (submit && Query.Length > 0)
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, Query));
            }
        }

        internal override void FocusMoved(bool hasFocus)
        {
            QueryTextFocusChange?.Invoke(this, new Android.Views.View.FocusChangeEventArgs(hasFocus));
        }

        void AndroidStandIn.ITextInput.Type(string text)
        {
            var submit = text.EndsWith("\n", StringComparison.Ordinal);
            SetQuery(submit ? text.Substring(0, text.Length - 1) : text, submit);
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }
    }
}
