// Stands in for Android.Widget.TextView, EditText, Button, CompoundButton and Switch (Mono.Android):
// views that show or take a text.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view that shows a text.
    /// </summary>
    public partial class TextView : View
    {
        string _text = "";

        public TextView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The shown text; setting it raises TextChanged.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                CheckThread();
                var old = _text;
                _text = value ?? "";
                if (old != _text)
                {
                    TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, old.Length, _text.Length));
                }
            }
        }

        public string Hint { get; set; }

        public Typeface Typeface { get; set; }

        public PaintFlags PaintFlags { get; set; }

        /// <summary>
        /// The text size in pixels.
        /// </summary>
        public float TextSize { get; set; } = 14 * 3f;

        internal Color TextColor { get; private set; } = new Color(unchecked((int)0xFF000000));

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetText(int resid)
        {
            Text = Context.Resources.GetString(resid);
        }

        public void SetText(string text)
        {
            Text = text;
        }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
        }

        /// <summary>
        /// Sets the text size in a unit (sp and dp scale with the display density).
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size)
        {
            var metrics = AndroidStandIn.Device.Resources.DisplayMetrics;
            TextSize = unit == ComplexUnitType.Px ? size : size * (unit == ComplexUnitType.Dip ? metrics.Density : metrics.ScaledDensity);
        }

        internal override int WrapSize(bool width)
        {
            if (_text.Length == 0 && string.IsNullOrEmpty(Hint))
            {
                return 0;
            }

            return width ? (int)(Math.Max(_text.Length, Hint?.Length ?? 0) * TextSize * 0.5f) : (int)(TextSize * 1.5f);
        }
    }

    /// <summary>
    /// A text field the user types into.
    /// </summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }

        internal int SelectionStart { get; private set; }

        /// <summary>
        /// Puts the cursor at a position of the text.
        /// </summary>
        public void SetSelection(int index)
        {
            if (index < 0 || index > Text.Length)
            {
                throw new IndexOutOfRangeException("setSpan (" + index + " ... " + index + ") ends beyond length " + Text.Length);
            }

            SelectionStart = index;
        }
    }

    /// <summary>
    /// A push button.
    /// </summary>
    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }
    }

    /// <summary>
    /// A button with a checked state that a click toggles.
    /// </summary>
    public abstract class CompoundButton : Button
    {
        protected CompoundButton(Context context) : base(context)
        {
        }

        public bool Checked { get; set; }

        internal override bool HandlesClick => true;

        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            return true;
        }
    }

    /// <summary>
    /// A two-state toggle.
    /// </summary>
    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// A box that is checked or not.
    /// </summary>
    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }
}
