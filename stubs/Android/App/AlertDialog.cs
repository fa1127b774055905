// Stands in for Android.App.Dialog, AlertDialog, AlertDialog.Builder and Android.Content.DialogClickEventArgs
// (Mono.Android). A shown dialog is kept by the stand-in device so the host can print and answer it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    /// <summary>
    /// A window over the screen.
    /// </summary>
    public partial class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        /// <summary>
        /// Whether the back key closes the dialog.
        /// </summary>
        internal bool Cancelable { get; set; } = true;

        internal string Title { get; set; }

        internal string Message { get; set; }

        internal View TitleView { get; set; }

        internal View ContentView { get; set; }

        internal string[] Items { get; set; }

        internal EventHandler<DialogClickEventArgs> ItemClick { get; set; }

        /// <summary>
        /// Buttons by their Which value (-1 positive, -2 negative, -3 neutral): text and handler.
        /// </summary>
        internal SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons { get; } = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        public virtual void Show()
        {
            Device.ShowDialog(this);
        }

        public virtual void Dismiss()
        {
            Device.CloseDialog(this);
        }

        public virtual void Cancel()
        {
            Dismiss();
        }

    }

    /// <summary>
    /// A dialog with a title, a message or a list of items, and up to three buttons.
    /// </summary>
    public partial class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Builds an AlertDialog.
        /// </summary>
        public partial class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetTitle(int titleId)
            {
                _dialog.Title = _dialog.Context.Resources.GetString(titleId);
                return this;
            }

            public Builder SetCustomTitle(View customTitleView)
            {
                _dialog.TitleView = customTitleView;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetMessage(int messageId)
            {
                _dialog.Message = _dialog.Context.Resources.GetString(messageId);
                return this;
            }

            public Builder SetView(View view)
            {
                _dialog.ContentView = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog.ItemClick = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Buttons[-1] = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Buttons[-2] = (text, handler);
                return this;
            }

            public AlertDialog Create()
            {
                return _dialog;
            }
        }
    }
}

namespace Android.Content
{
    /// <summary>
    /// Which dialog item (0..n-1) or button (-1 positive, -2 negative, -3 neutral) was clicked.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
