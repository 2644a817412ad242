// Stand-in for the FFImageLoading.Maui package: a cached image is an Image here (no downloading or decoding).
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Transformations
{
    using FFImageLoading.Work;

    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
        public string Key => $"Circle,{BorderSize},{BorderHexColor}";
    }

    public class TintTransformation : ITransformation
    {
        public string HexColor { get; set; }
        public bool EnableSolidColor { get; set; }
        public string Key => $"Tint,{HexColor},{EnableSolidColor}";
    }
}

namespace FFImageLoading.Extensions
{
    public static class ImageSourceExtensions
    {
        public static bool IsRemote(this ImageSource source) => source is UriImageSource;
    }
}

namespace FFImageLoading.Maui
{
    using FFImageLoading.Work;

    /// <summary>
    /// Placeholders, transformations and downsampling are only stored here; FFImageLoading's
    /// CachedImage applies them while loading and caching the image.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), defaultValueCreator: _ => new List<ITransformation>());
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        public List<ITransformation> Transformations { get => (List<ITransformation>)GetValue(TransformationsProperty); set => SetValue(TransformationsProperty, value); }
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
    }

    public class SvgCachedImage : CachedImage { }

    public static class MauiAppBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged; the library's call registers its image handlers.
        /// </summary>
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder) => builder;
    }
}
