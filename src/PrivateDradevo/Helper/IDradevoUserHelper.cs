/*
 * Covers profile and friend requests; each method returns void and takes a callbackID first.
 * Friends are addressed by an int userKey, unlike the string userKey in the message helper, while
 * searches go by nickname.
 */
using Dradevo;
using static Dradevo.User;

namespace PrivateDradevo.Helper
{
    /// <summary>
    /// DradevoUserHelper Interface
    /// </summary>
    public interface IDradevoUserHelper
    {
        void RequestProfile(string callbackID);
        
        void RequestFriends(string callbackID);
        
        void RequestRecommendFriends(string callbackID);
        
        void RequestAddFriend(string callbackID, int userKey);
        
        void RequestUpdateFriendStatus(string callbackID, int userKey, FriendStatus status);
        
        void RequestSearchUsers(string callbackID, string nickname);
    }
}
