namespace SyteDor.WhatsApp.Sqlite;

/// <summary>A record recovered from the database's free space, matched to the table it fits.</summary>
public sealed record CarvedRow(string Table, long RowId, SqlValue[] Values, long Page, int Offset, RowSource Source, string Confidence);

/// <summary>How sure a recovered value is.</summary>
public static class Confidence
{
    /// <summary>Read from a live table row: nothing is inferred.</summary>
    public const string Certain = "Confirmed";
}
