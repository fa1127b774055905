using System;
using Android.Views;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// A click listener that runs the given action, for views shared by several click targets.
    /// </summary>
    public class OnClickListener : Java.Lang.Object, View.IOnClickListener
    {
        readonly Action _action;

        public OnClickListener(Action action)
        {
            _action = action;
        }

        public void OnClick(View v)
        {
            _action?.Invoke();
        }
    }
}
