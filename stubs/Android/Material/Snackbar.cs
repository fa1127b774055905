// Stands in for Google.Android.Material.Snackbar.Snackbar (Xamarin.Google.Android.Material): a short message
// with an optional button at the bottom of the screen. Shown, its view (message and button) is added to the
// screen's content frame, so the host sees and taps it, until its time is up or its button is tapped.
using System;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Google.Android.Material.Snackbar
{
    /// <summary>
    /// A brief message with an optional action.
    /// </summary>
    public class Snackbar : Java.Lang.Object
    {
        readonly ViewGroup _parent;
        readonly LinearLayout _view;
        readonly TextView _text;
        readonly int _duration;

        Snackbar(ViewGroup parent, string text, int duration)
        {
            _parent = parent;
            _duration = duration;
            _view = new LinearLayout(parent.Context);
            _text = new TextView(parent.Context) { Id = IdOf("snackbar_text"), Text = text };
            _view.AddView(_text);
        }

        /// <summary>
        /// A snackbar for the screen that holds the view: its content frame shows it. The duration is in
        /// milliseconds, or -1 short, 0 long, -2 until dismissed.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration)
        {
            ViewGroup parent = null;
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v is FrameLayout frame)
                {
                    parent = frame;
                    if (frame.Id == global::Android.Resource.Id.Content)
                    {
                        break;
                    }
                }
            }

            return new Snackbar(parent ?? throw new ArgumentException("No suitable parent found from the given view. Please provide a valid view."), text, duration);
        }

        /// <summary>
        /// Adds the button; a tap runs the listener and dismisses the snackbar.
        /// </summary>
        public Snackbar SetAction(string text, Action<View> listener)
        {
            var button = new Button(_parent.Context) { Id = IdOf("snackbar_action"), Text = text };
            button.Click += (sender, e) =>
            {
                listener?.Invoke(button);
                Dismiss();
            };
            _view.AddView(button);
            return this;
        }

        /// <summary>
        /// Shows the snackbar on the screen; it goes after its duration (-1: 1.5 s, 0: 2.75 s, -2: never).
        /// </summary>
        public void Show()
        {
            Device.Loop.RunOrPost(() =>
            {
                if (_view.Parent == null)
                {
                    _parent.AddView(_view);
                }
            });
            var time = _duration == -1 ? 1500 : _duration == 0 ? 2750 : _duration;
            if (time > 0)
            {
                Task.Delay(time).ContinueWith(t => Dismiss());
            }
        }

        void Dismiss()
        {
            Device.Loop.RunOrPost(() => _parent.RemoveView(_view));
        }

        /// <summary>
        /// The id the Material library gives a snackbar part, when the app's R holds it.
        /// </summary>
        static int IdOf(string name)
        {
            var id = Device.Table?.Find("id", name) ?? 0;
            return id != 0 ? id : View.NoId;
        }
    }
}
