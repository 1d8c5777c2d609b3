/*
 * Pairs of status codes and message strings for responses. Success, general failure, timeout and
 * wrong file format each have a two-character code.
 */
namespace GalneZo.Domain.Constant;

public static class GeneralResponse
{
    public const string sucessCode = "00";
    public const string sucessMessage = "sucessfull";
    public const string failureCode = "01";
    public const string failureMessage = "Process failed";
    public const string timeoutCode = "02";
    public const string timeoutMessage = "Service Timedout";
    public const string wrongFileFormatCode = "03";
    public const string wrongFileFormatCodeMessage = "Service Timedout";

}
