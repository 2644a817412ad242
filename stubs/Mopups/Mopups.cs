// Stand-in for the Mopups package: a stack of popup pages shown above the app's page.
using Microsoft.Maui.Dispatching;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Interfaces;
using Mopups.Pages;

namespace Mopups.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

    [Flags]
    public enum PaddingSide { Left = 1, Top = 2, Right = 4, Bottom = 8 }
}

namespace Mopups.Animations
{
    public interface IPopupAnimation { }

    public abstract class BaseAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
    }

    public class FadeAnimation : BaseAnimation
    {
        public bool HasBackgroundAnimation { get; set; } = true;
    }

    public class MoveAnimation : FadeAnimation
    {
        public MoveAnimation() { }
        public MoveAnimation(MoveAnimationOptions positionIn, MoveAnimationOptions positionOut) { PositionIn = positionIn; PositionOut = positionOut; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
    }

    public class ScaleAnimation : MoveAnimation
    {
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
    }
}

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public IPopupAnimation Animation { get; set; } = new ScaleAnimation();
        public bool BackgroundInputTransparent { get; set; }
        public bool HasSystemPadding { get; set; } = true;
        public bool HasKeyboardOffset { get; set; } = true;
        public bool IsAnimationEnabled { get; set; } = true;
        public PaddingSide SystemPaddingSides { get; set; } = PaddingSide.Left | PaddingSide.Top | PaddingSide.Right | PaddingSide.Bottom;
        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }

        public event EventHandler BackgroundClicked;

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>The user taps outside the popup.</summary>
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked()) await Services.MopupService.Instance.RemovePageAsync(this);
        }
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        event EventHandler<PopupPage> Pushing;
        event EventHandler<PopupPage> Pushed;
        event EventHandler<PopupPage> Popping;
        event EventHandler<PopupPage> Popped;
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Services
{
    public class MopupService : IPopupNavigation
    {
        static IPopupNavigation instance;
        readonly List<PopupPage> stack = new();

        public static IPopupNavigation Instance => instance ??= new MopupService();

        public IReadOnlyList<PopupPage> PopupStack => stack.ToList();
        public event EventHandler<PopupPage> Pushing;
        public event EventHandler<PopupPage> Pushed;
        public event EventHandler<PopupPage> Popping;
        public event EventHandler<PopupPage> Popped;

        /// <summary>
        /// The animate argument and the page's Animation are not used: the page joins the stack at
        /// once with no transition, unlike Mopups, which can animate the popup in and out.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true) => OnMain(() =>
        {
            Pushing?.Invoke(this, page);
            stack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            Pushed?.Invoke(this, page);
        });

        public Task PopAsync(bool animate = true) =>
            stack.Count == 0 ? throw new IndexOutOfRangeException("No Page in PopupStack") : RemovePageAsync(stack[^1], animate);

        public async Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0) await RemovePageAsync(stack[^1], animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true) => OnMain(() =>
        {
            if (!stack.Contains(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            Popping?.Invoke(this, page);
            stack.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
            Popped?.Invoke(this, page);
        });

        static Task OnMain(Action action) => UiLoop.InvokeAsync(() => { action(); return Task.CompletedTask; });
    }
}

namespace Mopups.Models
{
    public class PopupNavigationEventArgs : EventArgs { }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged and registers nothing, unlike the Mopups extension, which
        /// sets up the platform handlers that popups need.
        /// </summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
