namespace GalneZo.Domain.ViewModels.HelperViewModels;

/// <summary>One call to the Core API, as HttpClientHelper sends it.</summary>
public class HttpClientRequestViewModel
{
    public string BaseUrl { get; set; } = string.Empty;
    /// <summary>May lack the leading slash and may carry a query string.</summary>
    public string PathUrl { get; set; } = string.Empty;
    /// <summary>The verb: one of HttpClientRequestTypes.</summary>
    public int HttpClientCallFomatId { get; set; }
    /// <summary>One of HttpClientCallFormats.</summary>
    public int HttpClientRequestAcceptTypeId { get; set; }
    /// <summary>One of HttpClientCallFormats.</summary>
    public int HttpClientRequestSendTypeId { get; set; }
    public string jwtToken { get; set; } = string.Empty;
    /// <summary>The JSON body, already serialized.</summary>
    public string? Request { get; set; }
    public List<HttpClientMultipartPair> MultipartPair { get; set; } = new();
}

public class HttpClientRequestTypes
{
    public int Get { get; } = 1;
    public int Post { get; } = 2;
}

public class HttpClientCallFormats
{
    public int applicationJson { get; } = 1;
    public int multipartFormData { get; } = 2;
}

public class FormMultitypeFileTypes
{
    public int StringTypeId { get; } = 1;
    public int ByteArrayTypeId { get; } = 2;
}

/// <summary>One part of a multipart form: a string field named FormName, or a file named FileName.</summary>
public class HttpClientMultipartPair
{
    public string FormName { get; set; } = string.Empty;
    public string FileName { get; set; } = string.Empty;
    public object? FormContent { get; set; }
    public int FormContentTypeId { get; set; }
}
