// Stand-in for the Plugin.LocalNotification package: a notification is reported to the phone host instead of the OS.
using Microsoft.Maui.StandIn;

namespace Plugin.LocalNotification
{
    public class NotificationRequestSchedule
    {
        public DateTime? NotifyTime { get; set; }
    }

    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ReturningData { get; set; }
        public NotificationRequestSchedule Schedule { get; set; } = new NotificationRequestSchedule();
    }

    public interface INotificationService
    {
        Task<bool> Show(NotificationRequest request);
    }

    public class LocalNotificationCenter : INotificationService
    {
        public static INotificationService Current { get; } = new LocalNotificationCenter();

        public Task<bool> Show(NotificationRequest request)
        {
            var when = request.Schedule?.NotifyTime is DateTime at ? $" at {at:yyyy-MM-dd HH:mm}" : "";
            PhoneHost.Report("notification", $"#{request.NotificationId}{when}: {request.Title} - {request.Description}");
            return Task.FromResult(true);
        }
    }
}
