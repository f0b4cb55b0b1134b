using System;

namespace SyteDor.Licensing;

/// <summary>
/// The public half of the license-signing key pair that signed licenses are verified against. It is compiled into
/// the assembly rather than loaded from disk, so files placed next to the install cannot swap the trust anchor.
/// </summary>
public static class PublicKey
{
    // X.509 SubjectPublicKeyInfo DER, Base64.
    private const string PublicSpkiBase64 = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEPRc6s+Q8m1zJOhLxh3WeQb5Bp2eO1A4vWnB9Se9w8M2s7klIGF2ZQwLyYFc8CymIJpT0NUD5udWQUB7GwIAVvw==";

    /// <summary>
    /// Each access decodes a new array, so a caller that modifies the returned bytes cannot alter
    /// the embedded key.
    /// </summary>
    public static byte[] Spki => Convert.FromBase64String(PublicSpkiBase64);
}
