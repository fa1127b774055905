// Part of the Android stand-in's device (no Android counterpart): the screen as text, and the user's
// touch and keyboard. Every action runs on the UI thread; the caller then runs it until idle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidStandIn
{
    /// <summary>
    /// A view whose children are rows (an adapter's items); the screen text numbers them and "row" taps them.
    /// </summary>
    public interface IRowList
    {
        int RowCount { get; }

        View GetRow(int position);

        /// <summary>
        /// Delivers a tap on a row as the list does (an item click, or the row's own click).
        /// </summary>
        void TapRow(int position);
    }

    /// <summary>
    /// A view that takes typed text its own way (e.g. a search box that submits on enter).
    /// </summary>
    public interface ITextInput
    {
        /// <summary>
        /// Replaces the view's text with what was typed; a final "\n" is the enter key.
        /// </summary>
        void Type(string text);
    }

    /// <summary>
    /// A user action that cannot be done on the current screen (no such view, no dialog, ...).
    /// </summary>
    public sealed class ActionException : Exception
    {
        public ActionException(string message) : base(message)
        {
        }
    }

    public static partial class Device
    {
        /// <summary>
        /// The screen as text: the foreground screen's shown views (type, #id, text, * when a tap does
        /// something, (disabled)), lists with numbered rows, open dialogs with their items and buttons, and
        /// what the phone showed since the last action (toasts, notifications, other apps opened, errors).
        /// </summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            Loop.Invoke(() =>
            {
                var activity = TopActivity;
                if (activity == null)
                {
                    text.AppendLine("(no screen: the app is not running)");
                }
                else
                {
                    text.AppendLine("== " + activity.GetType().Name + " ==" + (Activities.Count > 1 ? "   (back: " + string.Join(" < ", Activities.Reverse().Skip(1).Select(a => a.GetType().Name)) + ")" : ""));
                    Describe(activity.Decor, text, 1);
                }

                foreach (var dialog in Dialogs)
                {
                    text.AppendLine("-- dialog --");
                    if (dialog.Title != null)
                    {
                        text.AppendLine("  title: \"" + dialog.Title + "\"");
                    }

                    if (dialog.TitleView != null)
                    {
                        Describe(dialog.TitleView, text, 1);
                    }

                    if (dialog.Message != null)
                    {
                        text.AppendLine("  message: \"" + dialog.Message + "\"");
                    }

                    if (dialog.ContentView != null)
                    {
                        Describe(dialog.ContentView, text, 1);
                    }

                    for (var i = 0; dialog.Items != null && i < dialog.Items.Length; i++)
                    {
                        text.AppendLine("  item " + i + ": \"" + dialog.Items[i] + "\"");
                    }

                    if (dialog.Buttons.Count > 0)
                    {
                        text.AppendLine("  buttons: " + string.Join("  ", dialog.Buttons.Values.Reverse().Select(b => "[" + b.Text + "]")));
                    }
                }

                foreach (var line in EventsSinceMark())
                {
                    text.AppendLine("> " + line);
                }
            });
            return text.ToString();
        }

        /// <summary>
        /// Taps the shown view with this id name (in the topmost dialog first). The tap goes to the view or
        /// the nearest parent that handles clicks; a tap inside a list row is a tap on that row.
        /// </summary>
        public static void Tap(string idName)
        {
            Act(() =>
            {
                var view = FindShown(idName);
                if (!view.Enabled)
                {
                    throw new ActionException("#" + idName + " is disabled");
                }

                for (var v = view; v != null; v = v.Parent as View)
                {
                    if (v.Parent is IRowList list && !v.HandlesClick)
                    {
                        list.TapRow(((ViewGroup)list).Children.ToList().IndexOf(v));
                        return;
                    }

                    if (v.HandlesClick && v.Enabled)
                    {
                        v.PerformClick();
                        return;
                    }
                }

                throw new ActionException("nothing on the screen answers a tap on #" + idName);
            });
        }

        /// <summary>
        /// Long-presses the shown view with this id name.
        /// </summary>
        public static void LongPress(string idName)
        {
            Act(() =>
            {
                var view = FindShown(idName);
                if (!view.PerformLongClick())
                {
                    throw new ActionException("#" + idName + " does not answer a long press");
                }
            });
        }

        /// <summary>
        /// Taps row N (from 0) of the list with this id name, or of the only list on the screen when
        /// listIdName is null. A plain view group counts its children as rows.
        /// </summary>
        public static void TapRow(string listIdName, int row)
        {
            Act(() =>
            {
                View list;
                if (listIdName == null)
                {
                    var lists = ShownViews().Where(v => v is IRowList).ToList();
                    list = lists.Count == 1 ? lists[0] : throw new ActionException(lists.Count == 0 ? "no list on the screen" : "several lists on the screen: name one (" + string.Join(", ", lists.Select(l => "#" + IdName(l.Id))) + ")");
                }
                else
                {
                    list = FindShown(listIdName);
                }

                if (list is IRowList rows)
                {
                    if (row < 0 || row >= rows.RowCount)
                    {
                        throw new ActionException("#" + IdName(list.Id) + " has " + rows.RowCount + " rows");
                    }

                    rows.TapRow(row);
                }
                else if (list is ViewGroup group)
                {
                    var child = group.GetChildAt(row) ?? throw new ActionException("#" + IdName(list.Id) + " has " + group.ChildCount + " children");
                    var target = Flatten(child).FirstOrDefault(v => v.HandlesClick && v.Enabled && v.Visibility == ViewStates.Visible)
                        ?? throw new ActionException("row " + row + " of #" + IdName(list.Id) + " does not answer a tap");
                    target.PerformClick();
                }
                else
                {
                    throw new ActionException("#" + listIdName + " is not a list");
                }
            });
        }

        /// <summary>
        /// Types into the shown field with this id name ("_": the only text field shown, e.g. a prompt's):
        /// the field's text becomes the given text (a date yyyy-MM-dd for a date picker).
        /// </summary>
        public static void Type(string idName, string text)
        {
            Act(() =>
            {
                var view = idName == "_" ? OnlyField() : FindShown(idName);
                if (!view.Enabled)
                {
                    throw new ActionException("#" + idName + " is disabled");
                }

                view.RequestFocus();
                switch (view)
                {
                    case ITextInput input:
                        input.Type(text);
                        break;
                    case EditText field:
                        field.Text = text;
                        field.SetSelection(field.Text.Length);
                        break;
                    case DatePicker picker:
                        picker.DateTime = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new ActionException("#" + idName + " (" + view.GetType().Name + ") does not take typing");
                }
            });
        }

        /// <summary>
        /// Swipes the shown view with this id name: scrolls its content by dy pixels (down when positive).
        /// </summary>
        public static void Scroll(string idName, int dy)
        {
            Act(() =>
            {
                var view = FindShown(idName);
                view.ScrollTo(view.ScrollX, Math.Max(0, view.ScrollY + dy));
            });
        }

        /// <summary>
        /// Picks item N (from 0) of the topmost dialog's list; the dialog closes.
        /// </summary>
        public static void PickItem(int index)
        {
            Act(() =>
            {
                var dialog = Dialogs.LastOrDefault(d => d.Items != null) ?? throw new ActionException("no dialog with items is open");
                if (index < 0 || index >= dialog.Items.Length)
                {
                    throw new ActionException("the dialog has " + dialog.Items.Length + " items");
                }

                dialog.ItemClick?.Invoke(dialog, new DialogClickEventArgs(index));
                dialog.Dismiss();
            });
        }

        /// <summary>
        /// Presses the button with this text (without case) of the topmost dialog: one of its buttons (the
        /// dialog then closes) or a button in its own view.
        /// </summary>
        public static void PressButton(string text)
        {
            Act(() =>
            {
                var dialog = Dialogs.LastOrDefault() ?? throw new ActionException("no dialog is open");
                foreach (var button in dialog.Buttons)
                {
                    if (string.Equals(button.Value.Text, text, StringComparison.OrdinalIgnoreCase))
                    {
                        button.Value.Handler?.Invoke(dialog, new DialogClickEventArgs(button.Key));
                        dialog.Dismiss();
                        return;
                    }
                }

                var own = new[] { dialog.TitleView, dialog.ContentView }.Where(v => v != null).SelectMany(Flatten)
                    .OfType<TextView>().FirstOrDefault(b => b.HandlesClick && string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase))
                    ?? throw new ActionException("the dialog has no button \"" + text + "\"");
                own.PerformClick();
            });
        }

        /// <summary>
        /// The back key: closes the topmost dialog when it may be cancelled, else goes to the screen.
        /// </summary>
        public static void Back()
        {
            Act(() =>
            {
                var dialog = Dialogs.LastOrDefault();
                if (dialog != null)
                {
                    if (dialog.Cancelable)
                    {
                        dialog.Cancel();
                    }

                    return;
                }

                var activity = TopActivity ?? throw new ActionException("no screen is open");
                activity.OnBackPressed();
            });
        }

        /// <summary>
        /// The shown view with this id name ("name:N" for the N-th), in the topmost dialog when one is
        /// open, else in the foreground screen; null when none is shown.
        /// </summary>
        public static View FindView(string idName)
        {
            View found = null;
            Loop.Invoke(() =>
            {
                try
                {
                    found = FindShown(idName);
                }
                catch (ActionException)
                {
                }
            });
            return found;
        }

        /// <summary>
        /// Runs a user action on the UI thread. A mistake in the action (no such view) is thrown to the
        /// caller; an exception from the app's handlers is the app's crash: reported.
        /// </summary>
        static void Act(Action action)
        {
            MarkEvents();
            Loop.Invoke(() =>
            {
                try
                {
                    action();
                }
                catch (ActionException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    ReportError(e, "handler");
                }
            });
        }

        static View OnlyField()
        {
            var fields = ShownViews().Where(v => v is EditText || v is ITextInput).ToList();
            return fields.Count == 1 ? fields[0] : throw new ActionException(fields.Count + " text fields are shown: name one");
        }

        /// <summary>
        /// The shown view with an id name; "name:N" is the N-th (from 0) of the shown views with that id
        /// (e.g. the same button in several list rows).
        /// </summary>
        static View FindShown(string idName)
        {
            idName = idName.TrimStart('#');
            var index = 0;
            var colon = idName.LastIndexOf(':');
            if (colon > 0 && int.TryParse(idName.Substring(colon + 1), out var n))
            {
                index = n;
                idName = idName.Substring(0, colon);
            }

            return ShownViews().Where(v => v.Id != View.NoId && IdName(v.Id) == idName).Skip(index).FirstOrDefault()
                ?? throw new ActionException("no shown view #" + idName + (index > 0 ? " number " + index : "") + " on the screen");
        }

        /// <summary>
        /// Shown views: the topmost dialog's (when a dialog is open, the screen below takes no touch),
        /// else the foreground screen's.
        /// </summary>
        static IEnumerable<View> ShownViews()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                return new[] { dialog.TitleView, dialog.ContentView }.Where(v => v != null).SelectMany(Shown);
            }

            var activity = TopActivity;
            return activity == null ? Enumerable.Empty<View>() : Shown(activity.Decor);
        }

        static IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            yield return view;
            if (view is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    foreach (var shown in Shown(child))
                    {
                        yield return shown;
                    }
                }
            }
        }

        static IEnumerable<View> Flatten(View view)
        {
            yield return view;
            if (view is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    foreach (var v in Flatten(child))
                    {
                        yield return v;
                    }
                }
            }
        }

        /// <summary>
        /// One line per shown view that has an id, a text, an image or answers taps; rows of lists numbered.
        /// </summary>
        static void Describe(View view, StringBuilder text, int depth)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }

            var line = Line(view);
            if (line != null)
            {
                text.Append(' ', depth * 2).AppendLine(line);
                depth++;
            }

            if (view is IRowList list)
            {
                for (var i = 0; i < list.RowCount; i++)
                {
                    text.Append(' ', depth * 2).AppendLine("[row " + i + "]");
                    var row = list.GetRow(i);
                    if (row != null)
                    {
                        Describe(row, text, depth + 1);
                    }
                }
            }
            else if (view is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    Describe(child, text, depth);
                }
            }
        }

        /// <summary>
        /// A text on one line: line breaks as \n, icon-font glyphs (private use characters) as \uXXXX.
        /// </summary>
        static string Printable(string text)
        {
            var printable = new StringBuilder();
            foreach (var c in text)
            {
                if (c == '\n')
                {
                    printable.Append("\\n");
                }
                else if (char.GetUnicodeCategory(c) == UnicodeCategory.PrivateUse || char.IsControl(c))
                {
                    printable.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    printable.Append(c);
                }
            }

            return printable.ToString();
        }

        static string Line(View view)
        {
            var parts = new List<string>();
            var name = view.Id != View.NoId && view.Id != Android.Resource.Id.Content ? IdName(view.Id) : null;
            if (name != null)
            {
                parts.Add("#" + name);
            }

            switch (view)
            {
                case SearchView search:
                    parts.Add("[" + search.Query + "]");
                    break;
                case EditText field:
                    parts.Add("[" + field.Text + "]" + (field.Text.Length == 0 && !string.IsNullOrEmpty(field.Hint) ? " (hint: " + field.Hint + ")" : ""));
                    break;
                case CompoundButton compound:
                    parts.Add((compound.Checked ? "(on)" : "(off)") + (compound.Text.Length > 0 ? " \"" + compound.Text + "\"" : ""));
                    break;
                case TextView label when label.Text.Length > 0:
                    parts.Add("\"" + Printable(label.Text) + "\"");
                    break;
                case ImageView image when image.ImageSource != null:
                    parts.Add("<" + image.ImageSource + ">");
                    break;
                case DatePicker picker:
                    parts.Add(picker.DateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case IRowList rows:
                    parts.Add("(" + rows.RowCount + " rows)");
                    break;
            }

            if (view.HandlesClick)
            {
                parts.Add("*");
            }

            if (!view.Enabled)
            {
                parts.Add("(disabled)");
            }

            if (parts.Count == 0 || parts.Count == 1 && parts[0] == "*" && view is ViewGroup)
            {
                return parts.Count == 0 ? null : view.GetType().Name + " *";
            }

            return view.GetType().Name + " " + string.Join(" ", parts);
        }
    }
}
