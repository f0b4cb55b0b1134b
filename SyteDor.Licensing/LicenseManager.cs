using System;
using System.IO;
using System.Linq;

namespace SyteDor.Licensing;

/// <summary>What the currently installed key grants.</summary>
public sealed record LicenseStatus(
    Edition Edition,
    string? Name,            // who the licence is issued to (null for TRIAL)
    string? Company,
    DateOnly? Expires,       // null = perpetual
    string MachineId,
    string? LicenseId,
    string Message)
{
    /// <summary>
    /// Trial is the only unpaid edition, so any other edition counts as licensed.
    /// </summary>
    public bool IsLicensed => Edition != Edition.Trial;   // "Licensed" in the UI = a paid tier
    public string EditionName => Edition switch
    {
        Edition.Professional => "PRO",
        Edition.Enterprise => "ENTERPRISE",
        _ => "TRIAL",
    };
}

/// <summary>
/// Holds the installed licence, decides what's unlocked, and lets the user activate / remove / view a
/// key. Paid editions are assigned by a signed key; with none installed the app is the free TRIAL, which
/// can scan, count and preview (capped) but can't extract.
/// </summary>
public sealed class LicenseManager
{
    /// <summary>
    /// These caps apply only when Status.Edition is Trial.
    /// </summary>
    public const int TrialPreviewMessages = 15;
    public const int TrialPreviewDeleted = 5;

    /// <summary>Shown by the UI when the user tries a paid feature with no valid key.</summary>
    public const string TrialMessage =
        "TRIAL: scanning, counts and preview are unlimited. Saving chats, call history, recordings and " +
        "media needs a PRO or ENTERPRISE licence from belromex.com.";

    private readonly LicenseStore _store;
    private readonly byte[] _publicKey;
    private readonly Func<DateOnly> _today;

    /// <summary>This computer's machine id (the key must list it).</summary>
    public string MachineId { get; }

    public LicenseStatus Status { get; private set; }

    public event Action<LicenseStatus>? Changed;

    /// <param name="publicKey">null = use the key baked into this build.</param>
    /// <param name="machineId">null = this computer.</param>
    /// <param name="today">null = today's date.</param>
    public LicenseManager(LicenseStore store, byte[]? publicKey = null, string? machineId = null,
                          Func<DateOnly>? today = null)
    {
        _store = store;
        _publicKey = publicKey ?? PublicKey.Spki;
        MachineId = machineId ?? Licensing.MachineId.Current;
        // The clock is injectable so expiry can be tested against a fixed date.
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        // A missing, corrupt or foreign key stored on disk never throws here; it just yields a
        // Trial status with a reason.
        Status = Evaluate(_store.LoadKey());
    }

    /// <summary>Where PRO/ENTERPRISE activation and the machine id live, under <c>%LOCALAPPDATA%</c>.</summary>
    public static string DefaultFolder =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ValteNia", "SyteDor");

    /// <summary>Decides the edition for a given key string (or none) - no I/O.</summary>
    private LicenseStatus Evaluate(string? key)
    {
        if (string.IsNullOrWhiteSpace(key))
            return Trial("No licence installed.");

        // The signature is verified before the machine and expiry fields are read, so unsigned
        // data can never grant an edition.
        var payload = LicenseKey.Verify(key, _publicKey);
        if (payload == null)
            return Trial("The licence key is not valid.");

        // Machine ids match case-insensitively, so a code typed in lower case by the issuer still
        // matches.
        if (!payload.Machines.Contains(MachineId, StringComparer.OrdinalIgnoreCase))
            return Trial($"This licence is not valid for this computer (code {MachineId}). Ask for a " +
                         "licence for this machine id.");

        // The comparison is strictly "before today", so a key still works on its expiry date
        // itself.
        if (payload.ExpiryDate is { } expires && expires < _today())
            return Trial($"The licence expired on {expires:yyyy-MM-dd}. Renew at belromex.com or install a " +
                         "new key below.");

        return new LicenseStatus(
            Edition: payload.EditionValue,
            Name: payload.Name,
            Company: payload.Company,
            Expires: payload.ExpiryDate,
            MachineId: MachineId,
            LicenseId: payload.LicenseId,
            Message: $"{(payload.EditionValue == Edition.Enterprise ? "ENTERPRISE" : "PRO")} licence for " +
                     $"{payload.Name}" +
                     (payload.ExpiryDate is { } d ? $", valid until {d:yyyy-MM-dd}" : "") + ".");
    }

    private LicenseStatus Trial(string message) =>
        new(Edition.Trial, null, null, null, MachineId, null, message);

    /// <summary>Verifies and installs a key. Returns a human-readable error message if it's not accepted
    /// (wrong machine, expired, fake/corrupted, TRIAL edition), or null on success.</summary>
    public string? Activate(string key)
    {
        var payload = LicenseKey.Verify(key, _publicKey);
        if (payload == null) return "That doesn't look like a valid SyteDor licence key.";
        // Only Activate rejects a Trial-edition key; Evaluate would just report it as Trial.
        if (payload.EditionValue == Edition.Trial) return "That key is not a Professional or Enterprise key.";
        if (!payload.Machines.Contains(MachineId, StringComparer.OrdinalIgnoreCase))
            return "That key is issued for a different computer.\n" +
                   $"This computer's code is {MachineId}.";
        if (payload.ExpiryDate is { } expires && expires < _today())
            return $"That key has expired on {expires:yyyy-MM-dd}.";

        // The key is saved before Status changes, so Changed handlers always see a status that
        // matches what is stored.
        _store.SaveKey(key.Trim());
        Status = Evaluate(key);
        Changed?.Invoke(Status);
        return null;
    }

    /// <summary>Removes the licence (so the app drops back to TRIAL).</summary>
    public void Remove()
    {
        _store.DeleteKey();
        // Removing the licence also forgets the purchase code.
        _store.DeletePurchaseCode();
        Status = Evaluate(null);
        Changed?.Invoke(Status);
    }

    /// <summary>The remembered purchase code, or null.</summary>
    public string? PurchaseCode => _store.LoadPurchaseCode();

    /// <summary>Remembers the purchase code (normalised to upper case).</summary>
    public void RememberPurchaseCode(string code) => _store.SavePurchaseCode(code.Trim().ToUpperInvariant());

    /// <summary>Whether the installed licence unlocks a feature. TRIAL gets nothing; PRO gets every
    /// feature except the batch runs; ENTERPRISE gets everything.</summary>
    public bool Allows(Feature f) => Status.Edition switch
    {
        Edition.Professional => f != Feature.Batch,
        Edition.Enterprise => true,
        _ => false,
    };

    /// <summary>A short sentence for the "needs PRO/ENTERPRISE" panel, explaining which tier the
    /// feature needs.</summary>
    public static string Explain(Feature f) => f switch
    {
        Feature.ExportFiles => "Saving to files (HTML / CSV / XLSX / TXT / forensic report) needs a PRO or " +
                               "ENTERPRISE licence.",
        Feature.Batch => "Running several sources in one batch and building a portable USB bundle is an " +
                         "ENTERPRISE feature.",
        _ => "This needs a PRO or ENTERPRISE licence.",
    };
}
