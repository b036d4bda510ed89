/*
 * Members are listed out of value order; their values run 0 to 5.
 */
namespace App.Notifications
{
    public enum NotificationIcon
    {
        Bell = 0,
        Heart = 3,
        Star = 5,
        Message = 4,
        Clock = 1,
        Event = 2
    }
}
