using System.Runtime.CompilerServices;
using System.Text;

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

    public override string ToString()
    {
        var builder = new StringBuilder();

        builder.Append(nameof(SqliteSchemaObject));
        builder.Append(" { ");

        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');

        return builder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("Type = ");
        builder.Append(Type);
        builder.Append(", Name = ");
        builder.Append(Name);
        builder.Append(", TableName = ");
        builder.Append(TableName);
        builder.Append(", RootPage = ");
        builder.Append(RootPage);
        builder.Append(", Sql = ");
        builder.Append(Sql);
        builder.Append(", Columns = ");
        builder.Append(Columns);
        builder.Append(", RowIdColumn = ");
        builder.Append(RowIdColumn);

        return true;
    }
}
