// Stands in for Android.Views.GravityFlags (Mono.Android): how a view or toast is placed in its container.
using System;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Top = 48,
        FillHorizontal = 7
    }
}
