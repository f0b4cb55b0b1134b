using System.Runtime.CompilerServices;
using System.Text;

namespace SyteDor.WhatsApp.Sqlite;

public sealed record SqliteRow(
    long RowId,
    SqlValue[] Values,
    long Page,
    int Offset,
    RowSource Source)
{
    public override string ToString()
    {
        var builder = new StringBuilder();

        builder.Append(nameof(SqliteRow));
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

        builder.Append("RowId = ");
        builder.Append(RowId);
        builder.Append(", Values = ");
        builder.Append(Values);
        builder.Append(", Page = ");
        builder.Append(Page);
        builder.Append(", Offset = ");
        builder.Append(Offset);
        builder.Append(", Source = ");
        builder.Append(Source);

        return true;
    }
}
