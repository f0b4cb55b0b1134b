using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SyteDor.Licensing;

/// <summary>
/// Persists the accepted license key and the purchase code in the given folder.
///
/// On Windows each value is sealed with DPAPI (<c>ProtectedData.Protect</c>, CurrentUser scope); elsewhere DPAPI is
/// unavailable so the plain bytes are written.
/// </summary>
public sealed class LicenseStore
{
    // Fixed string fed to DPAPI as the optional entropy parameter. It adds no secrecy beyond the CurrentUser scope;
    // it only makes these blobs distinguishable from other CurrentUser-scope DPAPI data on the same machine.
    private static readonly byte[] s_entropy = Encoding.UTF8.GetBytes("BelromexDroid:dna-license:v1");

    private readonly string _folder;

    public LicenseStore(string folder) => _folder = folder;

    private string KeyPath         => Path.Combine(_folder, "license.key");
    private string PurchaseCodePath => Path.Combine(_folder, "purchase.code");

    public string? LoadKey() => Read(KeyPath);

    public void SaveKey(string key) => Write(KeyPath, key);

    public void DeleteKey() => Delete(KeyPath);

    public string? LoadPurchaseCode() => Read(PurchaseCodePath);

    public void SavePurchaseCode(string code) => Write(PurchaseCodePath, code);

    public void DeletePurchaseCode() => Delete(PurchaseCodePath);

    private static void Delete(string path)
    {
        if (File.Exists(path)) File.Delete(path);
    }

    private string? Read(string path)
    {
        try
        {
            if (!File.Exists(path)) return null;
            return Encoding.UTF8.GetString(Unprotect(File.ReadAllBytes(path)));
        }
        catch (Exception ex) when (ex is CryptographicException or IOException or UnauthorizedAccessException)
        {
            // Callers cannot tell a missing file from one that could not be read or unprotected,
            // such as a blob sealed by another Windows user.
            return null;                 // unreadable/corrupt/foreign-encoded => treat as absent
        }
    }

    private void Write(string path, string value)
    {
        // Creates the folder on first save; it does nothing when the folder already exists.
        Directory.CreateDirectory(_folder);
        // Writing to a side file and then moving it over the target means a write that fails
        // partway leaves the previous value in place.
        var dst = path + ".tmp";
        File.WriteAllBytes(dst, Protect(Encoding.UTF8.GetBytes(value)));
        File.Move(dst, path, overwrite: true);
    }

    /// <summary>
    /// Protect and Unprotect must share the entropy and scope. Changing either makes existing
    /// Windows files fail to unprotect, and Read then reports them as absent.
    /// </summary>
    private static byte[] Protect(byte[] bytes)
        => OperatingSystem.IsWindows()
            ? ProtectedData.Protect(bytes, s_entropy, DataProtectionScope.CurrentUser)
            : bytes;

    private static byte[] Unprotect(byte[] bytes)
        => OperatingSystem.IsWindows()
            ? ProtectedData.Unprotect(bytes, s_entropy, DataProtectionScope.CurrentUser)
            : bytes;
}
