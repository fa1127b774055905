/*
 * Two Android animations that change a view's size over time by linear interpolation, requesting a
 * new layout on every frame. SizeAnimation uses reflection to read a named int property as its
 * start value and writes the interpolated value to that property on the layout params.
 * ResizeAnimation changes only the layout params Height between two values that the caller
 * supplies.
 */
using Android.Views.Animations;

namespace CaldeTo.Droid.Helpers
{
    public class SizeAnimation : Animation
    {
        private int _newValue;
        private int _initialValue;
        private string _property;
        private object _target;
        private Android.Views.View _view;

        public SizeAnimation(Android.Views.View view, string property, int newValue)
        {
            _view = view;
            _property = property;
            _newValue = newValue;

            // Writes always go to the layout params, even when the start value is read from the
            // view.
            _target = view.LayoutParameters;
            if (property == "Width" || property == "Height")
            {
                // Measure(0, 0) passes UNSPECIFIED specs, so the measured size is the view's
                // natural size.
                view.Measure(0, 0);

                // if the view's width or height is not set, get the measured value; otherwise get the set value
                int viewProperty = (int)view.GetType().GetProperty(property).GetValue(view);
                // A width or height under 1 (such as 0 before layout) falls back to the measured
                // size.
                _initialValue = viewProperty < 1 ? (int)view.GetType().GetProperty("Measured" + _property).GetValue(view) : viewProperty;

                // Writing the start value into the layout params makes the first frame match the
                // current size.
                view.LayoutParameters.GetType().GetProperty(property).SetValue(view.LayoutParameters, _initialValue);
            }
            else
            {
                // For other names, the property must exist on the layout params type and hold an
                // int, or reflection throws here.
                _initialValue = (int)_target.GetType().GetProperty(property).GetValue(_target);
            }
        }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            // With a start of 100 and a target of 300, interpolatedTime 0.5 sets 100 + 200 × 0.5 =
            // 200.
            _target.GetType().GetProperty(_property).SetValue(_target, (int)(_initialValue + (_newValue - _initialValue) * interpolatedTime));
            _view.RequestLayout();
        }

        public override bool WillChangeBounds()
        {
            // Returning true lets the framework know that this animation changes the view's size.
            return true;
        }
    }

    public class ResizeAnimation : Animation
    {
        private int _newValue;
        private int _initialValue;
        private Android.Views.View _view;

        public ResizeAnimation(Android.Views.View view, int initialValue, int newValue)
        {
            _view = view;
            _initialValue = initialValue;
            _newValue = newValue;
        }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            // With a start of 0 and a target of 400, interpolatedTime 0.25 sets the height to 100.
            var height = (int)(_initialValue + (_newValue - _initialValue) * interpolatedTime);
            _view.LayoutParameters.Height = height;
            _view.RequestLayout();
        }

        public override void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
            base.Initialize(width, height, parentWidth, parentHeight);
        }

        public override bool WillChangeBounds()
        {
            return true;
        }
    }
}
