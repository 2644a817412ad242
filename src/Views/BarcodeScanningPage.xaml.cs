/*
 * Scans QR codes with the camera and hands the first decoded text to whoever subscribed to
 * ScanningSuccessful. Detection starts when the page appears. Each detection callback stops the
 * scanner, takes the first result once, raises the event on the main thread and pops the page. A
 * callback with no results restarts detection after half a second. Buttons toggle the torch or
 * leave without a result.
 */
using ZXing.Net.Maui;
using System.Linq;
using melvoza.ViewModels;
using melvoza.Models;

namespace melvoza.Views
{
    public partial class BarcodeScanningPage : BasePage
    {
        /// <summary>
        /// Receives the decoded QR text on the main thread, just before this page pops itself off
        /// the navigation stack.
        /// </summary>
        public EventHandler<string> ScanningSuccessful;

        // set by the first frame that reads a code: frames read before detection stops are not taken again
        int Scanned;

        public BarcodeScanningPage(EXAppViewModel appViewModel) : base(new BasePageData { BasePageViewModel = appViewModel, BackToRoot = false, HideBasket = true, IsChild = true })
        {
            InitializeComponent();
            HeaderGrid.BindingContext = appViewModel;
            DisableLogo = true;

            // Assigning a new options object limits reading to QR codes; the following lines tune
            // that same object.
            barcodeReader.Options = new BarcodeReaderOptions { Formats = BarcodeFormat.QrCode };
            barcodeReader.Options.AutoRotate = true;
            barcodeReader.Options.Multiple = false;
            barcodeReader.Options.TryHarder = true;
            barcodeReader.Options.TryInverted = true;
            codeFrame.SizeChanged += CodeFrame_SizeChanged;
        }

        private void CodeFrame_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the scan frame square by matching its height to its width on every resize.
            codeFrame.HeightRequest = codeFrame.Width;
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();


            barcodeReader.IsDetecting = true;
            activityIndicator.IsRunning = true;
            toggleTorchButton.IsVisible = true;
        }

        private async void ScannerView_ScanResult(object sender, BarcodeDetectionEventArgs e)
        {

            MainThread.BeginInvokeOnMainThread(() =>
            {
                barcodeReader.IsDetecting = false;
                activityIndicator.IsRunning = false;
            });


            if (e.Results.Length > 0)
            {
                var result = e.Results.FirstOrDefault();
                // Interlocked.Exchange sets Scanned to 1 and returns the old value, so only the
                // first caller sees 0. Scanned is never reset, so one page instance delivers at
                // most one result.
                if (result != null && Interlocked.Exchange(ref Scanned, 1) == 0)
                {
                    var x = Navigation.NavigationStack;
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                       
                        ScanningSuccessful?.Invoke(this, result.Value);
                        await Navigation.PopAsync();

                    });

                }


            }
            else
                await ScanAgain();
        }

        private async Task ScanAgain()
        {
            {
                toggleTorchButton.IsVisible = true;
                activityIndicator.IsRunning = true;
                // Pauses 500 ms before detection resumes.
                await Task.Delay(500);
                barcodeReader.IsDetecting = true;
            }
        }

        private void ToggleTorch_Clicked(object sender, EventArgs e)
        {
            if (barcodeReader != null)
            {
                barcodeReader.IsTorchOn = !barcodeReader.IsTorchOn;
                ((Button)sender).Text = barcodeReader.IsTorchOn ? "Turn Torch Off" : "Turn Torch On";
            }
            else
            {
                DisplayAlert("Torch Not Available", "This device does not support camera torch.", "OK");
            }
        }
        /// <summary>
        /// Leaves without raising ScanningSuccessful.
        /// </summary>
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();

            });
        }
    }
}
