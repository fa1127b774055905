using System;
using System.Threading.Tasks;
using Android.Views;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// A button offered inside a toast: its text (a string resource) and what a tap on it does.
    /// Built with MessageAction.Builder.
    /// </summary>
    public class MessageAction
    {
        /// <summary>
        /// String resource id of the button text.
        /// </summary>
        public int TextResource { get; private set; }

        /// <summary>
        /// Runs when the button is tapped; receives the tapped view.
        /// </summary>
        public Func<View, Task> Action { get; private set; }

        MessageAction()
        {
        }

        /// <summary>
        /// Collects the text and the action of a MessageAction.
        /// </summary>
        public class Builder
        {
            readonly MessageAction _messageAction = new MessageAction();

            public Builder SetText(int textResource)
            {
                _messageAction.TextResource = textResource;
                return this;
            }

            public Builder SetAction(Func<View, Task> action)
            {
                _messageAction.Action = action;
                return this;
            }

            public MessageAction Create()
            {
                return _messageAction;
            }
        }
    }
}
