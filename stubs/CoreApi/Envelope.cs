// Stand-in for the app's Core API server: the reply envelope the app's clients read.
using GalneZo.Domain.Constant;
using GalneZo.Domain.Dtos.ServiceDtos;

namespace GalneZo.Stubs.CoreApi;

/// <summary>
/// Every reply is HTTP 200 with a non-empty ResponseMessage; a refusal is code "01" with words
/// a person can read (never "Process failed", which the app hides).
/// </summary>
public static class Envelope
{
    public const string SignInFirst = "Please sign in again to continue.";

    public static BaseResponseDto<T> Ok<T>(T? response, string message = GeneralResponse.sucessMessage) where T : class
        => new() { ResponseCode = GeneralResponse.sucessCode, ResponseMessage = message, Response = response! };

    public static BaseResponseDto<T> Fail<T>(string message, T? response = null) where T : class
        => new() { ResponseCode = GeneralResponse.failureCode, ResponseMessage = message, Response = response! };
}
