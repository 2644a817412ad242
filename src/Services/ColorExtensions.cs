namespace melvoza.Services
{
    public static class ColorExtensions
    {
        /// <summary>The colour at the given opacity (percent).</summary>
        public static Color AddAlpha(this Color color, int percentage)
        {
            return APPServices.AddAlpha(color, percentage);
        }
    }
}
