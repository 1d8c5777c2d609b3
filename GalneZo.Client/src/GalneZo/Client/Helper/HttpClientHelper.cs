using System.Globalization;
using System.Net.Http.Headers;
using System.Text;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Helper;

/// <summary>
/// Sends one Core API request and returns the reply body as text, for error statuses too.
/// </summary>
public class HttpClientHelper
{
    private static readonly HttpClient Client = new();

    public async Task<string?> MakeHTTPRequest(HttpClientRequestViewModel request)
    {
        var url = request.BaseUrl.TrimEnd('/') + "/" + request.PathUrl.TrimStart('/');
        var method = request.HttpClientCallFomatId == new HttpClientRequestTypes().Post ? HttpMethod.Post : HttpMethod.Get;
        using var message = new HttpRequestMessage(method, url);
        message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        if (!string.IsNullOrEmpty(request.jwtToken))
            message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", request.jwtToken);
        if (!string.IsNullOrEmpty(ApiClientIdentity.Value))
            message.Headers.TryAddWithoutValidation(ApiClientIdentity.HeaderName, ApiClientIdentity.Value);

        if (request.HttpClientRequestSendTypeId == new HttpClientCallFormats().multipartFormData)
            message.Content = Multipart(request.MultipartPair);
        else if (request.Request is not null)
            message.Content = new StringContent(request.Request, Encoding.UTF8, "application/json");

        using var response = await Client.SendAsync(message);
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// String parts go under FormName; byte parts are files named by FileName, which also names
    /// the field when FormName is empty.
    /// </summary>
    private static MultipartFormDataContent Multipart(List<HttpClientMultipartPair> pairs)
    {
        var form = new MultipartFormDataContent();
        var byteArray = new FormMultitypeFileTypes().ByteArrayTypeId;
        foreach (var pair in pairs)
        {
            if (pair.FormContent is null) continue;
            var name = string.IsNullOrEmpty(pair.FormName) ? pair.FileName : pair.FormName;
            if (pair.FormContentTypeId == byteArray && pair.FormContent is byte[] bytes)
                form.Add(new ByteArrayContent(bytes), name, string.IsNullOrEmpty(pair.FileName) ? name : pair.FileName);
            else
                form.Add(new StringContent(AsText(pair.FormContent)), name);
        }
        return form;
    }

    private static string AsText(object value) => value switch
    {
        string text => text,
        DateTime date => date.ToString("O", CultureInfo.InvariantCulture),
        IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
        _ => JsonConvert.SerializeObject(value)
    };
}
