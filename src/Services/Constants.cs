/*
 * Writes formatted debug output for exceptions and API traffic, and gives app-wide helpers for
 * colours, fonts, currency and screen-size values. DEBUG.WriteLine picks a layout from the
 * DebugMessage type and sends each line through Log. Log adds a timestamped prefix from Prefix and
 * writes with Debug.WriteLine, which is compiled in only when the DEBUG symbol is defined.
 */
using melvoza.Models;
using System.Diagnostics;
using System.Net;

namespace melvoza.Services
{
    namespace Constants
    {
        public static class DEBUG
        {

            public static void WriteLine(DebugMessage message)
            {
                // Message types not named in this switch produce no output.
                switch (message.Type)
                {
                    case DebugMessageType.Exception:
                        Log($"{message.Location}: {message.Message}", ErrorType.ExceptionApp);
                        break;
                    case DebugMessageType.API_Request:                        
                        if (!string.IsNullOrEmpty(message.Location))
                        {
                            Log(message.Location, ErrorType.APIRequest);
                        }

                        try
                        {
                            // The URL-decoded query is split into its & parts. Parts with no '{'
                            // are printed as they are, and parts with '{' are split on '=' and ','
                            // and indented by brace depth.
                            string[] sSplit = WebUtility.UrlDecode(message.Message).Split('&');
                            List<string> formattedMessage = new();
                            foreach (var str in sSplit)
                            {
                                if (!str.Contains('{'))
                                {
                                    formattedMessage.Add(str);
                                }
                                else
                                {
                                    int counter = 0;
                                    string[] arr = str.Split(new char[] { '=', ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (var x in arr)
                                    {
                                        // "client={id:5,name:A}" splits into "client", "{id:5" and
                                        // "name:A}", which print as "client=", "{", tab "id:5",
                                        // tab "name:A" and "}".
                                        if (x == arr[0])
                                            formattedMessage.Add($"{x}=");
                                        else if (x.StartsWith("{"))
                                        {
                                            var m = x.Remove(0, 1);
                                            formattedMessage.Add(GetTabs(counter) + "{");
                                            counter++;
                                            formattedMessage.Add(GetTabs(counter) + m);
                                        }
                                        else if (x.EndsWith("}"))
                                        {
                                            var m = x.Remove(x.Length - 1, 1);
                                            formattedMessage.Add(GetTabs(counter) + m);
                                            counter--;
                                            formattedMessage.Add(GetTabs(counter) + "}");
                                        }
                                        else
                                        {
                                            formattedMessage.Add(GetTabs(counter) + x);
                                        }
                                    }
                                }

                            }
                            foreach (var s in formattedMessage)
                                Log($"\t{s}");
                        }
                        catch (Exception)
                        {
                        }

                        break;
                    case DebugMessageType.API_Response:
                        if (!string.IsNullOrEmpty(message.Location))
                        {
                            Log(message.Location, ErrorType.APIResponse);
                        }

                        try
                        {
                            // The response is printed with one line for each comma-separated
                            // piece, indented by four spaces.
                            var s = message.Message.Split(',');
                            foreach (var s2 in s)
                                Log($"    {s2}");
                        }
                        catch (Exception)
                        {
                        }
                        break;

                }
            }

            /// <summary>
            /// Returns counter tab characters, and an empty string when counter is zero or
            /// negative.
            /// </summary>
            private static string GetTabs(int counter)
            {
                string tabs = "";
                for (int i = 0; i < counter; i++)
                {
                    tabs += "\t";
                }
                return tabs;
            }


            static void Log(string msg, ErrorType type = ErrorType.NONE)
            {
                Debug.WriteLine($"{Prefix(type)} " + msg);
            }

            /// <summary>
            /// With NONE, the prefix is just "PROGRESS" with no trailing dash. The time comes from
            /// DateTime.Now in the current culture, as in "[time] - API REQUEST - ".
            /// </summary>
            public static string Prefix(DEBUG.ErrorType type)
            {
                string errorPrefix = "PROGRESS";
                switch (type)
                {
                    case DEBUG.ErrorType.ExceptionApp: errorPrefix = "Exception caught in APP - "; break;
                    case DEBUG.ErrorType.ExceptionIOS: errorPrefix = "Exception caught in IOS - "; break;
                    case DEBUG.ErrorType.ExceprionDRD: errorPrefix = "Exception caught in Android - "; break;
                    case DEBUG.ErrorType.ExceptionAPI: errorPrefix = "API exception caught - "; break;
                    case DEBUG.ErrorType.APIRequest: errorPrefix = "API REQUEST - "; break;
                    case DEBUG.ErrorType.APIResponse: errorPrefix = "API RESPONSE - "; break;
                };

                return $"[{DateTime.Now.ToString()}] - {errorPrefix}";
            }

            /// <summary>
            /// The names here are used only to choose a label in Prefix. ExceprionDRD is the
            /// Android label.
            /// </summary>
            public enum ErrorType
            {
                NONE,
                ExceptionApp,
                ExceptionIOS,
                ExceprionDRD,
                ExceptionAPI,
                APIRequest,
                APIResponse
            }
        }

        public static class AppConstants
        {
            /// <summary>
            /// Each call creates a new instance, so changes to a returned object do not affect
            /// later calls.
            /// </summary>
            public static AppColors GetColors() { return new AppColors(); }
            public static AppFonts GetFonts() { return new AppFonts(); }
            public static LabelFontSizes GetLabelFontSizes() { return new LabelFontSizes(); }

            /// <summary>
            /// Reads the "Currency" entry from the app's resources and casts it to string.
            /// </summary>
            public static string GetCurrency() { return (string)App.Current.Resources["Currency"]; }

            // the value for a large (414 wide or more), medium (375 or more) or small phone screen
            public static double GetValueByScreenSize(double large, double medium, double small)
            {
                // With no window or page yet, width is 0 and the small value is used. A width of
                // 390 returns medium.
                double width = App.Current?.MainPage?.Width ?? 0;
                return width >= 414 ? large : width >= 375 ? medium : small;
            }
        }
    }
}
