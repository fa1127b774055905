// Stands in for Android.Animation (Mono.Android): property animators. Nothing is drawn frame by frame, so a
// started animator ends at once, in a later turn of the UI thread (as the last frame would come), with its
// property at the end value; then AnimationEnd is raised on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidStandIn;

namespace Android.Animation
{
    /// <summary>
    /// Maps the elapsed fraction of an animation to the fraction of its change.
    /// </summary>
    public interface ITimeInterpolator : Android.Runtime.IJavaObject
    {
        float GetInterpolation(float input);
    }

    /// <summary>
    /// Something that animates and tells when it ends.
    /// </summary>
    public abstract class Animator : Java.Lang.Object
    {
        private protected Animator()
        {
        }

        public event EventHandler AnimationEnd;

        public abstract Animator SetDuration(long duration);

        public abstract void Start();

        /// <summary>
        /// The duration in milliseconds (Android's default is 300).
        /// </summary>
        internal long Duration { get; set; } = 300;

        /// <summary>
        /// Raises AnimationEnd.
        /// </summary>
        private protected void End()
        {
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Animates a float property of an object (a view's "alpha", "x", "y", "translationY", "scaleX", ...).
    /// </summary>
    public sealed class ObjectAnimator : Animator
    {
        readonly Java.Lang.Object _target;
        readonly string _propertyName;
        readonly float[] _values;
        bool _running;

        ObjectAnimator(Java.Lang.Object target, string propertyName, float[] values)
        {
            _target = target;
            _propertyName = propertyName;
            _values = values;
        }

        /// <summary>
        /// Animates the property through the values; with one value, from its current value to it.
        /// </summary>
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator(target, propertyName, values);
        }

        public override ObjectAnimator SetDuration(long duration)
        {
            if (duration < 0)
            {
                throw new ArgumentException("Animators cannot have negative duration: " + duration);
            }

            Duration = duration;
            return this;
        }

        public void SetInterpolator(ITimeInterpolator value)
        {
            Interpolator = value;
        }

        internal ITimeInterpolator Interpolator { get; private set; }

        /// <summary>
        /// Sets the start value now, and the end value (then AnimationEnd) in a later turn of the UI thread,
        /// unless Cancel comes first.
        /// </summary>
        public override void Start()
        {
            if (_values.Length > 1)
            {
                SetValue(_values[0]);
            }

            _running = true;
            Device.Loop.Post(() =>
            {
                if (!_running)
                {
                    return;
                }

                _running = false;
                if (_values.Length > 0)
                {
                    SetValue(_values[_values.Length - 1]);
                }

                End();
            });
        }

        /// <summary>
        /// Stops a started animation where it is and raises AnimationEnd at once, as Android does; the end
        /// value is not set.
        /// </summary>
        public void Cancel()
        {
            if (!_running)
            {
                return;
            }

            _running = false;
            End();
        }

        /// <summary>
        /// Sets the property through its setter (setY is the Y property here); a target without it is
        /// left alone, as Android only logs that the setter is missing.
        /// </summary>
        void SetValue(float value)
        {
            if (_target == null || string.IsNullOrEmpty(_propertyName))
            {
                return;
            }

            var name = char.ToUpperInvariant(_propertyName[0]) + _propertyName.Substring(1);
            var property = _target.GetType().GetProperty(name);
            if (property != null && property.CanWrite && property.PropertyType == typeof(float))
            {
                property.SetValue(_target, value);
            }
            else
            {
                Console.Error.WriteLine("W/PropertyValuesHolder: Method set" + name + "() with type float not found on target class " + _target.GetType());
            }
        }
    }

    /// <summary>
    /// Plays animators together; it ends after all of them.
    /// </summary>
    public sealed class AnimatorSet : Animator
    {
        readonly List<Animator> _animators = new List<Animator>();
        bool _durationSet;

        public AnimatorSet()
        {
        }

        public void PlayTogether(params Animator[] items)
        {
            _animators.AddRange(items.Where(a => a != null));
        }

        /// <summary>
        /// Gives every animator of the set this duration.
        /// </summary>
        public override AnimatorSet SetDuration(long duration)
        {
            if (duration < 0)
            {
                throw new ArgumentException("duration must be a value of zero or greater");
            }

            Duration = duration;
            _durationSet = true;
            return this;
        }

        /// <summary>
        /// Starts every animator; the set's AnimationEnd follows theirs on the UI thread.
        /// </summary>
        public override void Start()
        {
            foreach (var animator in _animators)
            {
                if (_durationSet)
                {
                    animator.SetDuration(Duration);
                }

                animator.Start();
            }

            Device.Loop.Post(End);
        }
    }
}
