/*
 * Contract to get app credentials and to save or delete a value for each resource name.
 */
namespace CaldeTo.Core.Client.Utilities
{
    public interface ICredentialUtility
    {
        AppCredential GetCredentials();

        void SaveCredentials( string resource, string value );

        void DeleteCredentials( string resource );
    }
}
