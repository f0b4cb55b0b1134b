namespace SyteDor.WhatsApp.Backup;

/// <summary>
/// Identifies which encrypted-backup variant a WhatsApp file uses.
/// </summary>
public enum CryptFormat
{
    /// <summary>
    /// Declared first, so a default or uninitialised CryptFormat reads as Unknown.
    /// </summary>
    Unknown,
    Crypt12,
    Crypt14,
    Crypt15,
}
