/*
 * Holds one debug log entry, its location, text, stack trace and type, for DEBUG.WriteLine.
 */
namespace melvoza.Services
{
    public class DebugMessage
    {
        public string Location { get; set; }
        public string Message { get; set; }
        public string ExceptionStackTrace { get; set; }
        public DebugMessageType Type { get; set; }
    }
}
