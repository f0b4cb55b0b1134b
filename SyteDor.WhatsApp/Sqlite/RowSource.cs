namespace SyteDor.WhatsApp.Sqlite;

/// <summary>
/// Where a SQLite row was recovered from.
/// </summary>
public enum RowSource
{
    /// <summary>
    /// Declared first, so an uninitialised RowSource value reads as Live.
    /// </summary>
    Live,
    FreeBlock,
    FreePage,
    Unallocated,
    WalFrame,
}
