// Stands in for AndroidX.AppCompat.App.AlertDialog and its Builder (Xamarin.AndroidX.AppCompat): the compat
// alert dialog. It is a framework AlertDialog, so a shown one sits in the stand-in device's dialog list
// like any other and the host answers it the same way.
using System;
using Android.Content;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// A dialog with a title and a list of items.
    /// </summary>
    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Builds a compat AlertDialog.
        /// </summary>
        public new class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetCustomTitle(View customTitleView)
            {
                _dialog.TitleView = customTitleView;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog.ItemClick = handler;
                return this;
            }

            public AlertDialog Create()
            {
                return _dialog;
            }
        }
    }
}
