/*
 * Copies phone media files into a folder tree rooted at a state or category folder and writes the
 * file list as a semicolon-separated CSV with a byte order mark. Copy counts each file as copied
 * or skipped by the source's result.
 */
using SyteDor.Core.Safety;
using SyteDor.Sources;

namespace SyteDor.Export;

/// <summary>Copies recovered files into folders by category or recovery state, keeping their original subfolders, and exports the catalogue as CSV.</summary>
public static class FileExporter
{
    /// <returns>Copied and skipped files</returns>
    public static (int Ok, int Skipped) Copy(IPhoneSource src, IEnumerable<PhoneMediaFile> files, string folder,
        IProgress<string>? progress = null, CancellationToken ct = default)
    {
        int ok = 0, skip = 0;
        foreach (var f in files)
        {
            ct.ThrowIfCancellationRequested();
            // Drops the first remote folder level: "/DCIM/Camera/" gives ["DCIM","Camera"], then
            // ["Camera"]; each level is sanitized.
            var parts = f.File.Folder.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries).Skip(1)
                .Select(PathSafety.SanitizeFileName).ToArray();
            // Present files go under their category name, Thumbnail files under "_FromJournal",
            // every other state under "_Deleted".
            var dest = PathSafety.UniquePath(Path.Combine(Path.Combine([folder, f.State == FileState.Present ? f.Category + "" : f.State == FileState.Thumbnail ? "_FromJournal" : "_Deleted", .. parts]), PathSafety.SanitizeFileName(f.DisplayName)));
            progress?.Report(f.DisplayName);
            // Every file lands in one counter, so Ok plus Skipped equals the number of files
            // processed.
            if (src.CopyTo(f.File, dest, ct)) ok++; else skip++;
        }
        return (ok, skip);
    }

    public static void WriteCsv(IEnumerable<PhoneMediaFile> files, string path)
    {
        using var w = new StreamWriter(path, false, new System.Text.UTF8Encoding(true));
        w.WriteLine("Name;Category;State;Size;Date;Card;Remote path");
        foreach (var f in files)
            w.WriteLine(string.Join(";", new[]
            {
                f.DisplayName, f.Category.ToString(), f.StateText, f.File.Size.ToString(),
                f.File.Modified?.ToString("yyyy-MM-dd HH:mm:ss") ?? "", f.Storage, f.File.Path,
            }.Select(CsvText.Cell)));
    }
}
