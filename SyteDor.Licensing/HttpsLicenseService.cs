using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using SyteDor.Core;
using SyteDor.Core.Safety;

namespace SyteDor.Licensing;

/// <summary>A successful first-time exchange of the purchase code for the product license key.</summary>
/// <param name="Success">Whether the server issued a key.</param>
/// <param name="LicenseKey">The key the activation server issued for this purchase code.</param>
/// <param name="Message">
/// A short human-readable note from the server for the UI — or <see langword="null"/>. It is informational and is not
/// consulted for any decision.
/// </param>
public sealed record OnlineActivationResult(bool Success, string? LicenseKey, string? Message);

/// <summary>
/// Activates SyteDor against the purchase-code activation endpoint over HTTPS:
///
/// <code>
/// POST  { purchaseCode, machineId, product, version }   →   { ok, licenseKey, message }
/// </code>
///
/// Network, parse and size failures are reported as failed results rather than thrown at the user.
/// </summary>
public sealed class HttpsLicenseService : ILicenseService
{
    /// <summary>The default purchase-code activation URL.</summary>
    public const string DefaultActivationUrl = "https://activation.example/api/android-license/activate/";

    private readonly HttpClient _http;
    private readonly Uri?       _activateUrl;
    private readonly Uri?       _pingUrl;
    private readonly Uri?       _deactivateUrl;

    public HttpsLicenseService(HttpClient http, string? endpoint = null)
    {
        _http = http;
        if (string.IsNullOrWhiteSpace(endpoint)) endpoint = DefaultActivationUrl;
        if (Uri.TryCreate(endpoint, UriKind.Absolute, out var uri)
            && uri.Scheme == Uri.UriSchemeHttps
            && string.IsNullOrEmpty(uri.UserInfo))
        {
            _activateUrl = uri;
            var dir = uri.AbsolutePath.EndsWith('/') ? uri : new Uri(uri, "activate/");
            _pingUrl = new Uri(dir, "ping");
            _deactivateUrl = new Uri(dir, "deactivate/");
        }
    }

    public bool IsConfigured => _activateUrl is not null;

    /// <summary>True when <paramref name="s"/> already looks like an Envato purchase code, so no popup is needed.</summary>
    public static bool LooksLikePurchaseCode(string s)
        => System.Text.RegularExpressions.Regex.IsMatch(s.Trim(), @"^[0-9a-fA-F]{8}-(?:[0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}$");

    private static Request CreateRequest(string purchaseCode, string machineId)
        => new Request(purchaseCode.Trim().ToUpperInvariant(), machineId, LicenseKey.ProductCode, Branding.Version);

    public async Task<OnlineActivationResult> ActivateAsync(string purchaseCode, string machineId, CancellationToken ct)
    {
        if (_activateUrl is null) return new OnlineActivationResult(false, null, "No activation endpoint configured.");
        if (!LooksLikePurchaseCode(purchaseCode))
            return new OnlineActivationResult(false, null, "That does not look like an Envato purchase code.");

        try
        {
            using var response = await _http.PostAsJsonAsync(_activateUrl, CreateRequest(purchaseCode, machineId), ct);
            var parsed  = await BoundedHttp.ReadJsonAsync<Response>(response.Content, 16 * 1024, ct);
            var serverMessage = BoundedHttp.CleanText(parsed?.Message, 300);

            if (!response.IsSuccessStatusCode || string.IsNullOrWhiteSpace(parsed?.LicenseKey))
                return new OnlineActivationResult(false, null, string.IsNullOrWhiteSpace(serverMessage)
                    ? "Activation failed." : serverMessage);

            return new OnlineActivationResult(true, parsed!.LicenseKey,
                string.IsNullOrWhiteSpace(serverMessage) ? "Activated." : serverMessage);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested) { throw; }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException
                                        or System.Text.Json.JsonException or NotSupportedException or InvalidDataException)
        {
            return new OnlineActivationResult(false, null, "Could not reach the activation server right now.");
        }
    }

    /// <summary>
    /// Re-checks a stored purchase code against the activation endpoint. A definitive answer is
    /// accepted or rejected; an unreachable server or a malformed response is <see cref="OnlineCheck.Unreachable"/>.
    /// </summary>
    public async Task<OnlineCheck> ValidateAsync(string purchaseCode, string machineId, CancellationToken ct)
    {
        if (_activateUrl is null || !LooksLikePurchaseCode(purchaseCode)) return OnlineCheck.Unreachable;

        try
        {
            using var response = await _http.PostAsJsonAsync(_activateUrl, CreateRequest(purchaseCode, machineId), ct);
            var parsed = await BoundedHttp.ReadJsonAsync<Response>(response.Content, 16 * 1024, ct);

            if (response.IsSuccessStatusCode && parsed?.Ok == true) return OnlineCheck.Accepted;
            return new OnlineCheck(OnlineOutcome.Rejected, BoundedHttp.CleanText(parsed?.Message, 300));
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested) { throw; }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or OperationCanceledException
                                        or System.Text.Json.JsonException or NotSupportedException or InvalidDataException)
        { return OnlineCheck.Unreachable; }
    }

    /// <summary>
    /// Releases this machine's seat on the server for the purchase code. A failure, including cancellation, is
    /// reported as <c>false</c>, not an exception.
    /// </summary>
    public async Task<bool> DeactivateAsync(string purchaseCode, string machineId, CancellationToken ct)
    {
        if (_deactivateUrl is null || !LooksLikePurchaseCode(purchaseCode)) return false;
        try
        {
            using var response = await _http.PostAsJsonAsync(_deactivateUrl, CreateRequest(purchaseCode, machineId), ct);
            var parsed = await BoundedHttp.ReadJsonAsync<Response>(response.Content, 16 * 1024, ct);
            return response.IsSuccessStatusCode && parsed?.Ok == true;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or OperationCanceledException
                                        or System.Text.Json.JsonException or NotSupportedException or InvalidDataException)
        { return false; }
    }

    private sealed record Request(
        [property: JsonPropertyName("purchaseCode")] string PurchaseCode,
        [property: JsonPropertyName("machineId")]    string MachineId,
        [property: JsonPropertyName("product")]      string Product,
        [property: JsonPropertyName("version")]      string Version);

    // Only the fields the app acts on (ok, licenseKey, message) are modelled; unknown props are ignored.
    private sealed record Response(
        [property: JsonPropertyName("ok")]         bool?   Ok,
        [property: JsonPropertyName("licenseKey")] string? LicenseKey,
        [property: JsonPropertyName("message")]    string? Message);
}
