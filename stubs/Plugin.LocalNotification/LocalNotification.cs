// Stand-in for the Plugin.LocalNotification package: a notification is reported to the phone host instead of the OS, and
// the host taps a shown one (the phone's `notification N`) as the OS would.
using Microsoft.Maui.StandIn;
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification.EventArgs
{
    public class NotificationActionEventArgs : System.EventArgs
    {
        public bool IsTapped { get; init; }
    }
}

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

    public delegate void NotificationActionTappedEventHandler(NotificationActionEventArgs e);

    public interface INotificationService
    {
        event NotificationActionTappedEventHandler NotificationActionTapped;

        Task<bool> Show(NotificationRequest request);
    }

    public class LocalNotificationCenter : INotificationService
    {
        public static INotificationService Current { get; } = new LocalNotificationCenter();

        readonly HashSet<int> shown = new();

        public event NotificationActionTappedEventHandler NotificationActionTapped;

        public Task<bool> Show(NotificationRequest request)
        {
            shown.Add(request.NotificationId);
            var when = request.Schedule?.NotifyTime is DateTime at ? $" at {at:yyyy-MM-dd HH:mm}" : "";
            PhoneHost.Report("notification", $"#{request.NotificationId}{when}: {request.Title} - {request.Description}");
            return Task.FromResult(true);
        }

        /// <summary>The numbers of the notifications shown so far.</summary>
        public IReadOnlyCollection<int> Shown => shown;

        /// <summary>The user taps a shown notification: the app hears it as the OS tells it.</summary>
        public void SendTapped() => NotificationActionTapped?.Invoke(new NotificationActionEventArgs { IsTapped = true });
    }
}
