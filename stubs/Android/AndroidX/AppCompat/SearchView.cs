// Stands in for AndroidX.AppCompat.Widget.SearchView (Xamarin.AndroidX.AppCompat): a search box with a
// suggestion list. The query lives in its SearchAutoComplete field; changing it raises QueryTextChange, and
// submitting raises QueryTextSubmit. The suggestions adapter's rows are the box's children, so the stand-in
// device lists them as rows, and a tap on one raises SuggestionClick.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace AndroidX.AppCompat.Widget
{
    /// <summary>
    /// A search box that submits a query and offers suggestions.
    /// </summary>
    public class SearchView : LinearLayout, IRowList, ITextInput
    {
        SearchAutoComplete _field;
        AndroidX.CursorAdapter.Widget.CursorAdapter _suggestionsAdapter;

        /// <summary>
        /// A box with its query field, which has the id search_src_text when the app's R holds it (as the
        /// AppCompat library's R gives it).
        /// </summary>
        public SearchView(Context context) : base(context)
        {
            var fieldId = Device.Table?.Find("id", "search_src_text") ?? 0;
            Attach(new SearchAutoComplete(context) { Id = fieldId != 0 ? fieldId : NoId });
            Orientation = Orientation.Vertical;
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public event EventHandler<SuggestionClickEventArgs> SuggestionClick;

        /// <summary>
        /// The query typed so far.
        /// </summary>
        public string Query => _field.Text;

        public string QueryHint
        {
            get => _field.Hint;
            set => _field.Hint = value;
        }

        /// <summary>
        /// Gives the suggestion rows; its NotifyDataSetChanged (and SwapCursor) rebuilds them.
        /// </summary>
        public AndroidX.CursorAdapter.Widget.CursorAdapter SuggestionsAdapter
        {
            get => _suggestionsAdapter;
            set
            {
                if (_suggestionsAdapter != null)
                {
                    _suggestionsAdapter.Changed -= OnSuggestionsChanged;
                }

                _suggestionsAdapter = value;
                if (_suggestionsAdapter != null)
                {
                    _suggestionsAdapter.Changed += OnSuggestionsChanged;
                }

                FillSuggestions();
            }
        }

        /// <summary>
        /// Whether the box starts collapsed to an icon; with no screen to save, it is always open here.
        /// </summary>
        public void SetIconifiedByDefault(bool iconified)
        {
        }

        /// <summary>
        /// Replaces the query (raising QueryTextChange) and submits it when asked to and not empty.
        /// </summary>
        public void SetQuery(string query, bool submit)
        {
            _field.Text = query;
            _field.SetSelection(_field.Text.Length);
            if (submit && _field.Text.Length > 0)
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(Query));
            }
        }

        /// <summary>
        /// Typing replaces the query; a final "\n" is the search key, which submits it.
        /// </summary>
        void ITextInput.Type(string text)
        {
            var submit = text.EndsWith("\n", StringComparison.Ordinal);
            SetQuery(submit ? text.Substring(0, text.Length - 1) : text, submit);
        }

        int IRowList.RowCount => ChildCount;

        View IRowList.GetRow(int position) => GetChildAt(position);

        void IRowList.TapRow(int position)
        {
            if (position < 0 || position >= ChildCount)
            {
                throw new ActionException("the search box has " + ChildCount + " suggestions");
            }

            SuggestionClick?.Invoke(this, new SuggestionClickEventArgs(position));
        }

        /// <summary>
        /// A query field that a layout puts in the box becomes its query field; other views are rows.
        /// </summary>
        public override void AddView(View child, int index)
        {
            if (child is SearchAutoComplete field)
            {
                Attach(field);
                return;
            }

            base.AddView(child, index);
        }

        /// <summary>
        /// The query field is part of the box but not one of its rows.
        /// </summary>
        internal override View FindViewTraversal(int id)
        {
            return base.FindViewTraversal(id) ?? _field.FindViewTraversal(id);
        }

        /// <summary>
        /// Makes the field the box's query field, keeping the hint and query of the one it replaces.
        /// </summary>
        void Attach(SearchAutoComplete field)
        {
            if (_field != null)
            {
                _field.TextChanged -= OnFieldTextChanged;
                _field.Parent = null;
                field.Hint = field.Hint ?? _field.Hint;
                field.Text = _field.Text;
            }

            _field = field;
            _field.Parent = this;
            _field.TextChanged += OnFieldTextChanged;
        }

        void OnFieldTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(Query));
        }

        void OnSuggestionsChanged(object sender, EventArgs e)
        {
            FillSuggestions();
        }

        /// <summary>
        /// Makes a row view for every suggestion the adapter has.
        /// </summary>
        void FillSuggestions()
        {
            RemoveAllViews();
            if (_suggestionsAdapter == null)
            {
                return;
            }

            for (var i = 0; i < _suggestionsAdapter.Count; i++)
            {
                AddView(_suggestionsAdapter.GetView(i, null, this));
            }
        }

        /// <summary>
        /// The text field of a search box.
        /// </summary>
        public class SearchAutoComplete : EditText
        {
            public SearchAutoComplete(Context context) : base(context)
            {
            }

            /// <summary>
            /// How many characters must be typed before suggestions show.
            /// </summary>
            public int Threshold { get; set; } = 1;
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(string newText)
            {
                NewText = newText;
            }

            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(string query)
            {
                Query = query;
            }

            public string Query { get; }
        }

        public class SuggestionClickEventArgs : EventArgs
        {
            public SuggestionClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}
