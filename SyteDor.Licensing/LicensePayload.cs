/*
 * Carries the signed licence fields under short JSON names. Defaults mean a missing field
 * deserializes to an empty string, version 1, this product or Professional. Two computed
 * properties are left out of the JSON and turn the edition and expiry strings into typed values.
 */
using System;
using System.Text.Json.Serialization;

namespace SyteDor.Licensing;

/// <summary>What the licence says (everything except the signature).</summary>
public sealed record LicensePayload
{
    [JsonPropertyName("v")]
    public int Version { get; init; } = 1;

    [JsonPropertyName("id")]
    public string LicenseId { get; init; } = "";

    [JsonPropertyName("product")]
    public string Product { get; init; } = LicenseKey.ProductCode;

    [JsonPropertyName("edition")]
    public string Edition { get; init; } = "Professional";

    [JsonPropertyName("name")]
    public string Name { get; init; } = "";                    // the licensed person

    [JsonPropertyName("company")]
    public string Company { get; init; } = "";

    [JsonPropertyName("email")]
    public string Email { get; init; } = "";

    [JsonPropertyName("issued")]
    public string Issued { get; init; } = "";                  // yyyy-MM-dd

    [JsonPropertyName("expires")]
    public string Expires { get; init; } = "";                 // yyyy-MM-dd, empty = perpetual

    [JsonPropertyName("machines")]
    public string[] Machines { get; init; } = Array.Empty<string>();

    /// <summary>
    /// Matching is case-insensitive, so "pro" and "Professional" both map to Professional, and any
    /// unknown string falls to Trial.
    /// </summary>
    [JsonIgnore]
    public SyteDor.Licensing.Edition EditionValue => Edition.ToUpperInvariant() switch
    {
        "ENTERPRISE" => SyteDor.Licensing.Edition.Enterprise,
        "PROFESSIONAL" or "PRO" => SyteDor.Licensing.Edition.Professional,
        _ => SyteDor.Licensing.Edition.Trial,
    };

    /// <summary>
    /// Empty text, or any text not in yyyy-MM-dd form, gives null, which LicenseManager treats as
    /// no expiry.
    /// </summary>
    [JsonIgnore]
    public DateOnly? ExpiryDate =>
        DateOnly.TryParseExact(Expires, "yyyy-MM-dd", out var d) ? d : null;
}
