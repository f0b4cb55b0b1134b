/*
 * Describes one schema entry; Columns starts empty and RowIdColumn starts at -1 unless set.
 */
namespace SyteDor.WhatsApp.Sqlite;

public sealed record SqliteSchemaObject(
    string Type,
    string Name,
    string TableName,
    long RootPage,
    string? Sql)
{
    public IReadOnlyList<string> Columns { get; init; } = [];

    public int RowIdColumn { get; init; } = -1;
}
