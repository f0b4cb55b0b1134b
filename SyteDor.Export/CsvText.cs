namespace SyteDor.Export;

/// <summary>Cells of the ';'-separated CSV files the exporters write.</summary>
public static class CsvText
{
    /// <summary>The value as one cell: quoted, with its quotes doubled, when it holds a separator, a quote or a line break.</summary>
    public static string Cell(string? value)
    {
        value ??= "";
        return value.IndexOfAny([';', '"', '\n', '\r']) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
    }
}
