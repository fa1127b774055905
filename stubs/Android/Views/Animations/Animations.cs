// Stands in for Android.Views.Animations (Mono.Android): view animations, their interpolators and
// AnimationUtils, and View.StartAnimation. Nothing is drawn frame by frame, so a started animation runs its
// last frame at once, in a later turn of the UI thread: Initialize with the view's sizes, then
// ApplyTransformation at the interpolated end time, then AnimationEnd. A view animation only changes how a
// view is drawn (unless a subclass changes the view itself in ApplyTransformation), so a loaded one leaves
// the view as it was.
using System;
using Android.Animation;
using Android.Content;
using Android.Util;
using AndroidStandIn;

namespace Android.Views.Animations
{
    /// <summary>
    /// An interpolator of view animations.
    /// </summary>
    public interface IInterpolator : ITimeInterpolator
    {
    }

    /// <summary>
    /// The transformation an animation applies at a point in time.
    /// </summary>
    public class Transformation : Java.Lang.Object
    {
        internal Transformation()
        {
        }
    }

    /// <summary>
    /// An animation of a view.
    /// </summary>
    public abstract class Animation : Java.Lang.Object
    {
        protected Animation()
        {
        }

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        /// <summary>
        /// The duration in milliseconds.
        /// </summary>
        public long Duration { get; set; }

        public IInterpolator Interpolator { get; set; }

        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
        }

        public virtual bool WillChangeBounds()
        {
            return true;
        }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        /// <summary>
        /// Runs the animation's last frame on the view and raises AnimationEnd.
        /// </summary>
        internal void RunToEnd(View view)
        {
            var parent = view.Parent as View;
            Initialize(view.Width, view.Height, parent?.Width ?? 0, parent?.Height ?? 0);
            ApplyTransformation(Interpolator?.GetInterpolation(1f) ?? 1f, new Transformation());
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }
    }

    /// <summary>
    /// Starts slowly and speeds up: t squared.
    /// </summary>
    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public AccelerateInterpolator()
        {
        }

        public float GetInterpolation(float input)
        {
            return input * input;
        }
    }

    /// <summary>
    /// Starts fast and slows down: 1 - (1 - t) squared.
    /// </summary>
    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public DecelerateInterpolator(Context context, IAttributeSet attrs)
        {
        }

        public float GetInterpolation(float input)
        {
            return 1f - (1f - input) * (1f - input);
        }
    }

    /// <summary>
    /// Loads animations from the app's res/anim files.
    /// </summary>
    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id)
        {
            return new ResourceAnimation();
        }

        /// <summary>
        /// An animation of a res/anim file (alpha, translate, scale, rotate or a set of them), which
        /// changes only how the view is drawn.
        /// </summary>
        sealed class ResourceAnimation : Animation
        {
        }
    }
}

namespace Android.Views
{
    public partial class View
    {
        /// <summary>
        /// Starts the animation on this view; it ends in a later turn of the UI thread.
        /// </summary>
        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Device.Loop.Post(() => animation.RunToEnd(this));
        }
    }
}
