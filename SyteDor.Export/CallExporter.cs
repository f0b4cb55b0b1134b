/*
 * Writes call-log entries and call recordings to semicolon-separated CSV files, and copies
 * recording files from a phone source into a folder. Each CSV row is built as a string array whose
 * cells pass through CsvText.Cell and are then joined with ';'. Copying reports each display name
 * before asking the source to copy it.
 */
using SyteDor.Calls;
using SyteDor.Core.Safety;
using SyteDor.Sources;

namespace SyteDor.Export;

public static class CallExporter
{
    public static void WriteCallsCsv(IEnumerable<CallLogEntry> calls, string path)
    {
        // The true flag writes a UTF-8 byte order mark first; false as the second argument
        // overwrites an existing file.
        using var w = new StreamWriter(path, false, new System.Text.UTF8Encoding(true));
        w.WriteLine("Time;Number;Name;Direction;Duration(sec);Confirmed;Recording linked;Source;Confidence");
        // A missing time becomes an empty cell; entries flagged Deleted get the long "No" text in
        // Confirmed, all others "Yes".
        foreach (var c in calls)
            w.WriteLine(string.Join(";", new[] { c.Time?.ToString("yyyy-MM-dd HH:mm:ss") ?? "", c.Number, c.Name ?? "", c.Direction.ToString(), c.DurationSeconds.ToString(), c.Deleted ? "No — log erased, entry taken from aftertaste" : "Yes", c.Recording?.DisplayName ?? "", c.Source, c.Confidence }
                .Select(CsvText.Cell)));
    }

    public static void WriteRecordingsCsv(IEnumerable<CallRecording> recs, string path)
    {
        using var w = new StreamWriter(path, false, new System.Text.UTF8Encoding(true));
        w.WriteLine("Date;Call number;Name;Brand;File;Path;Size;Duration;Format;État;Problem");
        // The state column maps InRecycleBin to "ANOMALOUS", Damaged to "corrupt" and any other
        // state to "playable".
        foreach (var r in recs)
            w.WriteLine(string.Join(";", new[] {
                r.When?.ToString("yyyy-MM-dd HH:mm:ss") ?? "", r.Parsed.Number ?? "", r.Parsed.Contact ?? "", r.Brand, r.DisplayName,
                r.File.Path, r.File.Size.ToString(), r.Audio?.DurationText ?? "", r.Audio is { } a ? a.Container + " · " + a.Codec : "",
                r.State switch { RecordingState.InRecycleBin => "ANOMALOUS", RecordingState.Damaged => "corrupt", _ => "playable" }, r.Audio?.Problem ?? "" }
                .Select(CsvText.Cell)));
    }

    /// <returns>Number of recordings copied</returns>
    public static int CopyRecordings(IPhoneSource src, IEnumerable<CallRecording> recs, string folder,
        IProgress<string>? progress = null, CancellationToken ct = default)
    {
        Directory.CreateDirectory(folder);
        int ok = 0;
        foreach (var r in recs)
        {
            // Checked before each file, so a cancel leaves recordings already copied in place.
            ct.ThrowIfCancellationRequested();
            var dest = PathSafety.SanitizeFileName(r.DisplayName);
            var path = Path.Combine(folder, dest);
            // If "rec.m4a" exists, tries "rec_2.m4a", "rec_3.m4a" and so on, which also avoids
            // names copied earlier in this loop.
            for (int n = 2; File.Exists(path); n++) path = Path.Combine(folder, $"{Path.GetFileNameWithoutExtension(dest)}_{n}{Path.GetExtension(dest)}");
            progress?.Report(r.DisplayName);
            // Only copies the source reports as successful are counted, so the result can be lower
            // than the number of recordings.
            if (src.CopyTo(r.File, path, ct)) ok++;
        }
        return ok;
    }
}
