using System;
using System.Security.Cryptography;
using System.Text;

namespace SyteDor.Licensing;

/// <summary>
/// A stable, human-comparable fingerprint of this machine: a short hash-derived hex string formatted as 4
/// dash-separated groups. On Windows the seed is the CPU identifier from the registry (
/// <c>HKLM\HARDWARE\DESCRIPTION\System\CentralProcessor\0\Identifier</c>); elsewhere (and on any failure) it is the
/// machine name. The value only needs to be stable — it is not a secret.
/// </summary>
public static class MachineId
{
    /// <summary>The "xxxx-xxxx-xxxx-xxxx" id for this machine, computed once and cached.</summary>
    public static string Current { get; } = Compute();

    private static string Compute()
    {
        string seed;
        try
        {
            seed = OperatingSystem.IsWindows() ? (WindowsCpuIdentifier() ?? Environment.MachineName)
                                               : Environment.MachineName;
        }
        catch (Exception ex) when (ex is System.Security.SecurityException or UnauthorizedAccessException or System.IO.IOException)
        {
            seed = Environment.MachineName;
        }
        return Format(seed);
    }

    /// <summary>Hash a seed into the "hex-hex-hex-hex" form: first 16 hex chars of the UTF-8 SHA-256, split in 4s.</summary>
    public static string Format(string seed)
    {
        // Trimming and upper-casing make " pc1" and "PC1" give the same id. Eight hash bytes give
        // 16 hex chars, split at 0, 4, 8 and 12. Changing the "SyteDor:" prefix changes every id.
        var hex = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("SyteDor:" + seed.Trim().ToUpperInvariant())), 0, 8);
        return $"{hex[..4]}-{hex.Substring(4, 4)}-{hex.Substring(8, 4)}-{hex.Substring(12, 4)}";
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static string? WindowsCpuIdentifier()
    {
        // Reading the 64-bit registry view gives a 32-bit process the same seed as a 64-bit one,
        // so the id does not depend on process bitness.
        using var key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine,
                                                                Microsoft.Win32.RegistryView.Registry64)
                                    .OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
        // A missing key or a non-string value yields null, and Compute then falls back to the
        // machine name.
        return key?.GetValue("Identifier") as string;
    }
}
