namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// A friend or a friend request: the user's public profile, with Id holding the friendship's
    /// id, which the friend-request calls take.
    /// </summary>
    public class Friend : User
    {
        public FriendStatus Status { get; set; }
    }
}
