/*
 * Carries a row's rowid and values with its page, offset and source.
 */
namespace SyteDor.WhatsApp.Sqlite;

public sealed record SqliteRow(
    long RowId,
    SqlValue[] Values,
    long Page,
    int Offset,
    RowSource Source);
