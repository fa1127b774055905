// Stand-in for Acr.UserDialogs: alerts and prompts are shown as the phone's dialogs (the Android
// stand-in's AlertDialog), on the screen in front, and the awaited answer is the button the person
// picks.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Plugin.CurrentActivity;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The keyboard a prompt asks for.
    /// </summary>
    public enum InputType
    {
        Default = 0
    }

    /// <summary>
    /// The answer to a prompt: which button was picked and the text in the field.
    /// </summary>
    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }

        public string Text { get; }
    }

    /// <summary>
    /// What a prompt shows.
    /// </summary>
    public class PromptConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Text { get; set; }

        public string Placeholder { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public InputType InputType { get; set; } = InputType.Default;

        public PromptConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public PromptConfig SetText(string text)
        {
            Text = text;
            return this;
        }

        public PromptConfig SetCancelText(string text)
        {
            CancelText = text;
            return this;
        }

        public PromptConfig SetPlaceholder(string placeholder)
        {
            Placeholder = placeholder;
            return this;
        }

        public PromptConfig SetInputMode(InputType inputType)
        {
            InputType = inputType;
            return this;
        }
    }

    /// <summary>
    /// The dialogs the app shows.
    /// </summary>
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);

        Task<PromptResult> PromptAsync(string message);

        Task<PromptResult> PromptAsync(PromptConfig config);
    }

    /// <summary>
    /// Entry point of the library.
    /// </summary>
    public static class UserDialogs
    {
        /// <summary>
        /// The dialogs, from Init on.
        /// </summary>
        public static IUserDialogs Instance { get; private set; }

        /// <summary>
        /// Starts following the screen in front, on which the dialogs are shown.
        /// </summary>
        public static void Init(Activity activity)
        {
            CrossCurrentActivity.Current.Init(activity, null);
            Instance = new UserDialogsImpl();
        }
    }

    /// <summary>
    /// Dialogs built with AlertDialog.Builder on the screen in front.
    /// </summary>
    internal class UserDialogsImpl : IUserDialogs
    {
        static Activity Top => CrossCurrentActivity.Current.Activity;

        /// <summary>
        /// Shows a message with one button that closes it.
        /// </summary>
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            var activity = Top;
            AlertDialog dialog = null;
            activity.RunOnUiThread(() =>
            {
                dialog = new AlertDialog.Builder(activity)
                    .SetCancelable(false)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(okText ?? "Ok", (sender, e) => { })
                    .Create();
                dialog.Show();
            });
            return new Closer(() => activity.RunOnUiThread(() => dialog?.Dismiss()));
        }

        public Task<PromptResult> PromptAsync(string message)
        {
            return PromptAsync(new PromptConfig { Message = message });
        }

        /// <summary>
        /// Shows a text field with OK and Cancel; the result carries the button picked and the
        /// field's text at that moment.
        /// </summary>
        public Task<PromptResult> PromptAsync(PromptConfig config)
        {
            var answer = new TaskCompletionSource<PromptResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            var activity = Top;
            activity.RunOnUiThread(() =>
            {
                var field = new EditText(activity)
                {
                    Hint = config.Placeholder
                };
                if (config.Text != null)
                {
                    field.Text = config.Text;
                }
                new AlertDialog.Builder(activity)
                    .SetCancelable(false)
                    .SetTitle(config.Title)
                    .SetMessage(config.Message)
                    .SetView(field)
                    .SetPositiveButton(config.OkText, (sender, e) => answer.TrySetResult(new PromptResult(true, field.Text)))
                    .SetNegativeButton(config.CancelText, (sender, e) => answer.TrySetResult(new PromptResult(false, field.Text)))
                    .Create()
                    .Show();
            });
            return answer.Task;
        }

        sealed class Closer : IDisposable
        {
            readonly Action close;

            public Closer(Action close)
            {
                this.close = close;
            }

            public void Dispose()
            {
                close();
            }
        }
    }
}
