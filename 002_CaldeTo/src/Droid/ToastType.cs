namespace CaldeTo.Droid
{
    /// <summary>
    /// Style of a screen's toast: Error and Success use the app's own layouts, Info the plain
    /// system toast.
    /// </summary>
    public enum ToastType
    {
        Error,
        Success,
        Info
    }
}
