/*
 * Lowercase grant names, password 0 through apple 4, including refresh_token at 3.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum GrantType
    {
        password,
        facebook,
        google,
        refresh_token,
        apple
    }
}
