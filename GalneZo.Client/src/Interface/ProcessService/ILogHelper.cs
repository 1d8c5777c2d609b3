/*
 * Declares logging calls that all take a request id, message, ip and method name. Some overloads
 * add an argument object or an exception, across information, error, trace and warning levels.
 */
namespace GalneZo.Client.Services.Interface.ProcessService
{
    /// <summary>
    /// Describes helper methods for logging purpose
    /// </summary>
    public interface ILogHelper
    {


        void LogInformation(string requestId, string message, string ip, string methodName);
        void LogInformation(string requestId, string message, string ip, string methodName, Object arguemnet);
        void LogError(string requestId, string message, string ip, string methodName, Exception ex);
        void LogTrace(string requestId, string message, string ip, string methodName, Exception ex);
        void logWarning(string requestId, string message, string ip, string methodName);
    }
}
