// A plain stand-in of Azure AD sign-in (ADAL v1 client-credentials flow) for this project's runs and
// tests, on loopback: the token endpoint, issuing bearer tokens for the one app id and secret it was
// started with; the data service accepts only those tokens. ADAL 3.14.2 reaches it unchanged when the
// environment variable customTrustedHost=localhost is set (it then asks for no instance discovery).
using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace FoService;

public class SignIn
{
    private readonly string _appId;
    private readonly string _secret;
    private readonly ConcurrentDictionary<string, DateTime> _issuedTokens = new();

    public SignIn(string appId, string secret)
    {
        _appId = appId;
        _secret = secret;
    }

    public bool IsValidBearer(string authorizationHeader)
    {
        const string prefix = "Bearer ";
        if (authorizationHeader == null || !authorizationHeader.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        return _issuedTokens.TryGetValue(authorizationHeader.Substring(prefix.Length).Trim(), out var expires) && expires > DateTime.UtcNow;
    }

    // POST /{tenant}/oauth2/token, form grant_type=client_credentials&client_id&client_secret&resource
    public async Task<IResult> Token(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        if (form["grant_type"] != "client_credentials")
        {
            return Error(400, "unsupported_grant_type", $"The grant type '{form["grant_type"]}' is not supported.");
        }
        if (string.IsNullOrEmpty(form["resource"]))
        {
            return Error(400, "invalid_request", "The request body must contain the parameter 'resource'.");
        }
        if (form["client_id"] != _appId)
        {
            return Error(400, "unauthorized_client", $"Application with identifier '{form["client_id"]}' was not found in the directory.");
        }
        if (form["client_secret"] != _secret)
        {
            return Error(401, "invalid_client", "Invalid client secret is provided.");
        }

        string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        var expires = DateTimeOffset.UtcNow.AddHours(1);
        _issuedTokens[token] = expires.UtcDateTime;
        return Results.Json(new Dictionary<string, object>
        {
            ["token_type"] = "Bearer",
            ["expires_in"] = 3599,
            ["ext_expires_in"] = 3599,
            ["expires_on"] = expires.ToUnixTimeSeconds(),
            ["not_before"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            ["resource"] = form["resource"].ToString(),
            ["access_token"] = token
        });
    }

    private static IResult Error(int status, string error, string description)
    {
        return Results.Json(new Dictionary<string, object>
        {
            ["error"] = error,
            ["error_description"] = description,
            ["timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ssZ"),
            ["trace_id"] = Guid.NewGuid().ToString(),
            ["correlation_id"] = Guid.NewGuid().ToString()
        }, statusCode: status);
    }
}
