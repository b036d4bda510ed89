/*
 * Covers sign-in, leaderboards and achievements. IsAuthenticated is the only member that returns a
 * value; every other method takes a callbackID first. ReportScore takes a long score and
 * ReportProgress a double step.
 */
using PrivateDradevo.Callback;

namespace PrivateDradevo.Helper
{
    /// <summary>
    /// DradevoPlayGameHelper Interface
    /// </summary>
    public interface IDradevoPlayGameHelper
    {
        void SignIn(string callbackID);
        
        void SignOut(string callbackID);
        
        bool IsAuthenticated();
        
        void ShowLeaderboardByUI(string callbackID, string leaderboardId);
        
        void ReportScore(string callbackID, long score,string leaderBoardId);
        
        void ShowAchievementsByUI(string callbackID);

        void ReportProgress(string callbackID, string resID, double step);
        
        void VideoRecording(string callbackID);
    }
}
