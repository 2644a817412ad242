/*
 * Shows a numbered image in a popup; swipes step the number and reload the image by that name, and
 * a tap closes the popup.
 */
using FFImageLoading.Maui;
using Mopups.Services;

namespace melvoza.Views.PopUps;

public partial class CustomPopUp
{
    private int CurrentPage = 0;

    public CustomPopUp(string image)
    {
        InitializeComponent();
        // Throws FormatException unless the image name is an integer, such as "5".
        CurrentPage = int.Parse(image);
        Img.Source = image;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Keeps the image as wide as the popup on each resize.
        Img.WidthRequest = width;
    }
    private void PageClicked(object sender, EventArgs e)
    {
        MopupService.Instance.PopAsync();
    }
    private void PageSwiped(object sender, SwipedEventArgs e)
    {
        if (e.Direction is SwipeDirection.Right)
        {
            // Stops at page 1; from page 2, a right swipe loads "1".
            if (CurrentPage > 1)
            {
                CurrentPage--;
                Img.Source = CurrentPage.ToString();
            }
        }
        else if (e.Direction is SwipeDirection.Left)
        {
            // Caps forward stepping at page 16.
            if (CurrentPage < 16)
            {
                CurrentPage++;
                Img.Source = CurrentPage.ToString();
            }
        }
    }
}
