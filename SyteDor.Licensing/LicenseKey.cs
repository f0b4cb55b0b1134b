/*
 * Turns a licence payload into a typed key and back. Sign serializes the payload to UTF-8 JSON,
 * appends an ECDSA P-256 signature over those bytes, Base32-encodes the result and joins it in
 * dash-separated groups of eight characters. Verify reverses this: Decode strips the separators,
 * the trailing signature is split off and checked against the given SubjectPublicKeyInfo, and only
 * then is the JSON parsed. Both sides share JsonOptions, so signed and parsed bytes use the same
 * serializer settings. Encode and Decode keep a small bit buffer and carry leftover bits from one
 * byte to the next.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SyteDor.Licensing;

/// <summary>
/// Licence keys: payload JSON + ECDSA P-256 signature, Base32-encoded in dash-separated groups to
/// read. The verification public key is baked into the build (<see cref="PublicKey"/>); the issuer holds
/// the private key and nobody else needs it.
/// </summary>
public static class LicenseKey
{
    /// <summary>
    /// Verify rejects any payload whose product field differs from this, so a key signed for
    /// another product with the same key pair is refused.
    /// </summary>
    public const string ProductCode = "AS-ANDROID-PHONE-RECOVERY";
    public const int MaxEnterpriseMachines = 5;

    /// <summary>
    /// IEEE P1363 form of a P-256 signature is a 32-byte r followed by a 32-byte s, so the
    /// signature is always the last 64 bytes of the decoded blob.
    /// </summary>
    private const int SignatureLength = 64;
    private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";   // no 0 1

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    };

    /// <summary>Verifies a signed key; returns the payload only if the key is well-formed and genuine
    /// and is for this product. It does NOT check the machine list or the expiry date - that's the
    /// <see cref="LicenseManager"/>'s job.</summary>
    public static LicensePayload? Verify(string key, ReadOnlySpan<byte> publicKeySpki)
    {
        // Rejects empty and very long input before decoding; a FormatException from Decode means a
        // character outside the alphabet.
        if (string.IsNullOrWhiteSpace(key) || key.Length > 8000) return null;
        byte[] blob;
        try { blob = Decode(key); }
        catch (FormatException) { return null; }
        // Requires at least three payload bytes in front of the signature; shorter blobs are
        // refused before any crypto work.
        if (blob.Length <= SignatureLength + 2) return null;

        var payloadBytes = blob.AsSpan(0, blob.Length - SignatureLength);
        var signature = blob.AsSpan(blob.Length - SignatureLength);

        using var ecdsa = ECDsa.Create();
        try { ecdsa.ImportSubjectPublicKeyInfo(publicKeySpki, out _); }
        catch (CryptographicException) { return null; }

        // The signature covers the exact JSON bytes, so it is checked before deserialization and
        // the parsed object is never re-serialized for comparison.
        if (!ecdsa.VerifyData(payloadBytes, signature, HashAlgorithmName.SHA256,
                              DSASignatureFormat.IeeeP1363FixedFieldConcatenation))
            return null;

        LicensePayload? payload;
        try { payload = JsonSerializer.Deserialize<LicensePayload>(payloadBytes, JsonOptions); }
        catch (JsonException) { return null; }

        if (payload == null || payload.Version != 1 || payload.Product != ProductCode) return null;
        return payload;
    }

    /// <summary>Signs a payload.</summary>
    public static string Sign(LicensePayload payload, ECDsa privateKey)
    {
        var payloadBytes = JsonSerializer.SerializeToUtf8Bytes(payload, JsonOptions);
        var signature = privateKey.SignData(payloadBytes, HashAlgorithmName.SHA256,
                                            DSASignatureFormat.IeeeP1363FixedFieldConcatenation);
        var combined = new byte[payloadBytes.Length + signature.Length];
        Buffer.BlockCopy(payloadBytes, 0, combined, 0, payloadBytes.Length);
        Buffer.BlockCopy(signature, 0, combined, payloadBytes.Length, signature.Length);

        var encoded = Encode(combined);           // no padding needed - we know the length at decode
        var groups = new System.Collections.Generic.List<string>();
        for (var i = 0; i < encoded.Length; i += 8)
            groups.Add(encoded.Substring(i, Math.Min(8, encoded.Length - i)));
        return string.Join("-", groups);
    }

    // -- Base32, dash-friendly ---------------------------------

    private static string Encode(byte[] bytes)
    {
        var sb = new StringBuilder((bytes.Length * 8 + 4) / 5);
        var buffer = 0;
        var bitsLeft = 0;
        foreach (var b in bytes)
        {
            buffer = (buffer << 8) | b;
            bitsLeft += 8;
            while (bitsLeft >= 5)
            {
                // Example: the byte 0xFF gives index 31 ('7') and leaves three bits, which are
                // padded at the end to 11100 = 28 ('4'), so one byte encodes as "74".
                sb.Append(Alphabet[(buffer >> (bitsLeft - 5)) & 0x1F]);
                bitsLeft -= 5;
            }
            buffer &= (1 << bitsLeft) - 1;
        }
        if (bitsLeft > 0)
            sb.Append(Alphabet[(buffer << (5 - bitsLeft)) & 0x1F]);
        return sb.ToString();
    }

    private static byte[] Decode(string text)
    {
        var sb = new StringBuilder(text.Length);
        var upper = text.ToUpperInvariant();
        foreach (var c in upper)
        {
            if (c == '-' || c == '=' || c == ' ' || c == '\t' || c == '\r' || c == '\n') continue;
            if (Alphabet.IndexOf(c) < 0) throw new FormatException("Invalid character in licence key.");
            sb.Append(c);
        }

        var bytes = new System.Collections.Generic.List<byte>(sb.Length * 5 / 8);
        var buffer = 0;
        var bitsLeft = 0;
        var s = sb.ToString();
        foreach (var c in s)
        {
            buffer = (buffer << 5) | Alphabet.IndexOf(c);
            bitsLeft += 5;
            if (bitsLeft >= 8)
            {
                bytes.Add((byte)((buffer >> (bitsLeft - 8)) & 0xFF));
                bitsLeft -= 8;
            }
            buffer &= (1 << bitsLeft) - 1;
        }
        return bytes.ToArray();
    }
}
