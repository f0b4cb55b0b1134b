namespace SyteDor.Export;

/// <summary>Selects which sources to scan, the backup key and the work folder.</summary>
public sealed class ScanOptions
{
    /// <summary>
    /// Every source defaults to on, so a scan covers all of them unless the caller clears a flag.
    /// </summary>
    public bool WhatsApp { get; set; } = true;
    public bool WhatsAppBusiness { get; set; } = true;
    public bool CallRecordings { get; set; } = true;
    public bool CallLog { get; set; } = true;
    public bool WhatsAppMedia { get; set; } = true;
    public bool PhoneFiles { get; set; } = true;

    /// <summary>Known backup key or <see langword="null"/>.</summary>
    public string? BackupKey { get; set; }

    /// <summary>Folder where results are written.</summary>
    public required string WorkFolder { get; set; }
}
