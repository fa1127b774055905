namespace CaldeTo.Core.Client.Enums
{
    /// <summary>
    /// How the service picker was left. Success means a store and its service were chosen.
    /// </summary>
    public enum ServicePickerResult
    {
        Success
    }
}
