namespace SyteDor.WhatsApp.Sqlite;

/// <summary>SqliteFile's messages and literals.</summary>
internal static class SqliteFileText
{
    internal const string Table = "table";
    internal const string WalSuffix = "-wal";
    internal const string NotADatabase = "Not a SQLite database (the header is missing).";
    internal const string InvalidPageSize = "Invalid page size ";
    internal const string HeaderCorrupt = " bytes: the header is corrupt.";
    internal const string IntegerPrimaryKey = @"^\s*INTEGER\s+PRIMARY\s+KEY\b";
    internal static string ChildPageOutOfRange(long page) => $"Child page {page} is out of range, skipped.";
    internal static string NotATablePage(long page, byte type)
        => $"Page {page} is not a table b-tree page (type 0x{type:X2}), skipped. Not reachable from the root as a table page.";
    internal const string WalReplayedPartially = "WAL replayed partially (the database is usable from the main file too): ";
}
