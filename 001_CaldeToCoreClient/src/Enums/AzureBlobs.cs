/*
 * Blob container names; profileimages is the only member, with value 0.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum AzureBlobs
    {
        profileimages
    }
}
