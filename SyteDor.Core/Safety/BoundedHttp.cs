using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace SyteDor.Core.Safety;

/// <summary>Reading a server's answer without trusting its size or its text.</summary>
public static class BoundedHttp
{
    /// <summary>The body parsed as JSON; <see cref="InvalidDataException"/> when it is larger than <paramref name="maxBytes"/>.</summary>
    public static async Task<T?> ReadJsonAsync<T>(HttpContent content, int maxBytes, CancellationToken ct)
    {
        await using var body = await content.ReadAsStreamAsync(ct);
        var buffer = new MemoryStream();
        var chunk = new byte[8192];
        int n;
        while ((n = await body.ReadAsync(chunk, ct)) > 0)
        {
            if (buffer.Length + n > maxBytes) throw new InvalidDataException($"The server's answer is larger than {maxBytes} bytes.");
            buffer.Write(chunk, 0, n);
        }
        return JsonSerializer.Deserialize<T>(buffer.ToArray());
    }

    /// <summary>Server text fit to show: control characters dropped, trimmed, at most <paramref name="max"/> characters.</summary>
    public static string CleanText(string? text, int max)
    {
        var sb = new StringBuilder();
        foreach (var c in text ?? "") if (!char.IsControl(c)) sb.Append(c);
        var clean = sb.ToString().Trim();
        return clean.Length > max ? clean[..max] : clean;
    }
}
