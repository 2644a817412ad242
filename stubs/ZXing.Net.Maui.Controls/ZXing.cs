// Stand-in for the ZXing.Net.Maui.Controls package: the camera barcode reader; the phone host plays the camera
// ("scan TEXT" reads a code while a reader on screen is detecting).
namespace ZXing.Net.Maui
{
    [Flags]
    public enum BarcodeFormat
    {
        Aztec = 1, Codabar = 2, Code39 = 4, Code93 = 8, Code128 = 16, DataMatrix = 32, Ean8 = 64, Ean13 = 128, Itf = 256,
        MaxiCode = 512, Pdf417 = 1024, QrCode = 2048, Rss14 = 4096, RssExpanded = 8192, UpcA = 16384, UpcE = 32768,
    }

    public class BarcodeReaderOptions
    {
        public BarcodeFormat Formats { get; set; } = BarcodeFormat.QrCode;
        public bool AutoRotate { get; set; }
        public bool TryHarder { get; set; }
        public bool TryInverted { get; set; }
        public bool Multiple { get; set; }
    }

    public class BarcodeResult
    {
        public string Value { get; init; }
        public BarcodeFormat Format { get; init; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;
        public BarcodeResult[] Results { get; }
    }
}

namespace ZXing.Net.Maui.Controls
{
    using ZXing.Net.Maui;

    public class CameraBarcodeReaderView : View
    {
        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options), typeof(BarcodeReaderOptions), typeof(CameraBarcodeReaderView), defaultValueCreator: _ => new BarcodeReaderOptions());
        public static readonly BindableProperty IsDetectingProperty = BindableProperty.Create(nameof(IsDetecting), typeof(bool), typeof(CameraBarcodeReaderView), true);
        public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(CameraBarcodeReaderView), false);

        public BarcodeReaderOptions Options { get => (BarcodeReaderOptions)GetValue(OptionsProperty); set => SetValue(OptionsProperty, value); }
        public bool IsDetecting { get => (bool)GetValue(IsDetectingProperty); set => SetValue(IsDetectingProperty, value); }
        public bool IsTorchOn { get => (bool)GetValue(IsTorchOnProperty); set => SetValue(IsTorchOnProperty, value); }

        public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

        /// <summary>The camera sees a code; returns false when the reader is not detecting.</summary>
        public bool SendBarcodeDetected(string value)
        {
            if (!IsDetecting) return false;
            // Every code is reported as QrCode, and Options.Formats is not consulted, whereas the
            // real reader decodes only the formats set in Options.
            BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(new[] { new BarcodeResult { Value = value, Format = BarcodeFormat.QrCode } }));
            return true;
        }
    }

    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged, unlike the package's extension, which registers the
        /// camera view's handlers.
        /// </summary>
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}
