using System.IO;

namespace SyteDor.Core.Safety;

/// <summary>File names and paths built from phone data: names made safe for Windows, no overwrites, no escaping a root.</summary>
public static class PathSafety
{
    private static readonly char[] Invalid = [.. Path.GetInvalidFileNameChars(), '<', '>', ':', '"', '/', '\\', '|', '?', '*'];

    public static string SanitizeFileName(string name) => SanitizeFileName(name, "file");

    /// <summary>The name with every character Windows refuses replaced by '_'; <paramref name="fallback"/> when nothing usable is left.</summary>
    public static string SanitizeFileName(string name, string fallback)
    {
        var chars = (name ?? "").Select(c => char.IsControl(c) || Invalid.Contains(c) ? '_' : c).ToArray();
        var clean = new string(chars).Trim().TrimEnd('.');
        if (clean.Length > 180) clean = clean[..180];
        return clean.Length == 0 || clean.All(c => c is '.' or '_') ? fallback : clean;
    }

    /// <summary><paramref name="path"/> itself when free, else the first free "name_N.ext" beside it.</summary>
    public static string UniquePath(string path)
    {
        if (!File.Exists(path) && !Directory.Exists(path)) return path;
        string dir = Path.GetDirectoryName(path) ?? "", stem = Path.GetFileNameWithoutExtension(path), ext = Path.GetExtension(path);
        for (int n = 2; ; n++)
        {
            var candidate = Path.Combine(dir, $"{stem}_{n}{ext}");
            if (!File.Exists(candidate) && !Directory.Exists(candidate)) return candidate;
        }
    }

    /// <summary>The full path of <paramref name="relative"/> under <paramref name="root"/>; refuses one that leads outside it.</summary>
    public static string SafeCombine(string root, string relative)
    {
        var full = Path.GetFullPath(Path.Combine(root, relative));
        var top = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root));
        if (full != top && !full.StartsWith(top + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            throw new UnauthorizedAccessException($"'{relative}' leads outside {top}.");
        return full;
    }
}
