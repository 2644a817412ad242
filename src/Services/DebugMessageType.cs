/*
 * Debug message categories; None is implicitly zero and so the default.
 */
namespace melvoza.Services
{
    public enum DebugMessageType
    {
        None,
        API_Request,
        API_Response,
        Object,
        Exception
    }
}
