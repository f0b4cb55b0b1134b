/*
 * Holds one decoded cell value alongside its record serial type.
 */
namespace SyteDor.WhatsApp.Sqlite;

public readonly record struct SqlValue(
    object? Value,
    int SerialType)
{
    /// <summary>
    /// Blobs print only their byte length.
    /// </summary>
    public override string ToString() =>
        Value switch
        {
            null => "NULL",
            byte[] blob => $"[BLOB: {blob.Length} bytes]",
            _ => Value.ToString() ?? "null",
        };
}
