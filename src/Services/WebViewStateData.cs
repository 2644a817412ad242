/*
 * Holds the URL and time string that APPServices saves in secure storage.
 */
namespace melvoza.Services;

public class WebViewStateData
{
	public string URL { get; set; }
	public string DateTimeString { get; set; }
}
