/*
 * Streams a file once through SHA-256, optionally writing the same bytes to a new copy, and
 * reports progress after each chunk. CheckpointStore saves Checkpoint snapshots as JSON files
 * under the case's Working/Checkpoints folder, logs each save, lists readable checkpoints oldest
 * first, and reads single state values back by key.
 */
using SyteDor.Core.Safety;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

namespace SyteDor.Core;

/// <summary>SHA-256 with optional copy (the evidence preservation point) and progress reporting.</summary>
public static class FileHashing
{
    public static string Sha256(string path, string? copyTo, IProgress<WorkProgress>? progress, CancellationToken ct)
    {
        // FileShare.ReadWrite lets a file that another process holds open still be read.
        using var src = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1 << 20);
        using var dst = copyTo is not null
            ? new FileStream(copyTo, FileMode.CreateNew, FileAccess.Write, FileShare.None, bufferSize: 1 << 20)
            : null;
        using var hasher = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        // Reads 4 MiB at a time, so a 10 MiB file takes three reads and reports progress at 4, 8
        // and 10 MiB.
        var buffer = new byte[4 << 20];
        long done = 0, total = src.Length;
        int n;
        while ((n = src.Read(buffer)) > 0)
        {
            // Cancellation is checked after each read; a cancelled copy is left partly written.
            ct.ThrowIfCancellationRequested();
            hasher.AppendData(buffer, 0, n);
            dst?.Write(buffer, 0, n);
            done += n;
            progress?.Report(new WorkProgress(copyTo is not null ? $"Copying + hashing {Path.GetFileName(path)}" : $"Hashing {Path.GetFileName(path)}", done, total));
        }
        // Returns 64 uppercase hex characters.
        return Convert.ToHexString(hasher.GetHashAndReset());
    }
}

/// <summary>
/// A resumable work checkpoint: a named snapshot of what's been done (stage + serialised state).
/// </summary>
public sealed class Checkpoint
{
    public static readonly string[] Stages = ["intake", "hash", "extract", "parse", "findings", "timeline", "artifacts", "report"];

    public string Stage { get; set; } = "";
    public DateTime CreatedUtc { get; set; } = DateTime.UtcNow;
    public string Summary { get; set; } = "";
    /// <summary>
    /// Values are kept as raw JSON so any type can be stored and read back later with Get.
    /// </summary>
    public Dictionary<string, JsonElement> State { get; set; } = [];
}

public static class CheckpointStore
{
    private static readonly JsonSerializerOptions Opts = new()
    {
        WriteIndented = true,
        Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() }
    };

    public static string Save(CaseFolder c, string stage, string summary, IReadOnlyDictionary<string, object?> state)
    {
        Directory.CreateDirectory(c.Checkpoints);
        var cp = new Checkpoint { Stage = stage, Summary = summary };
        // Each value is turned into JSON when saved, so later changes to the caller's objects do
        // not affect the checkpoint.
        foreach (var (k, v) in state) cp.State[k] = JsonSerializer.SerializeToElement(v, Opts);
        // Named by local time to the second plus the sanitised stage; UniquePath separates two
        // saves of the same stage within one second.
        var path = PathSafety.UniquePath(Path.Combine(c.Checkpoints, $"{DateTime.Now:yyyyMMdd-HHmmss}-{PathSafety.SanitizeFileName(stage)}.json"));
        File.WriteAllText(path, JsonSerializer.Serialize(cp, Opts));
        c.Log.Info(EvidenceLog.Agent, $"[{stage}] {summary}");
        return path;
    }

    public static IReadOnlyList<(Checkpoint Checkpoint, string Path)> List(CaseFolder c)
    {
        if (!Directory.Exists(c.Checkpoints)) return Array.Empty<(Checkpoint, string)>();
        return Directory.EnumerateFiles(c.Checkpoints, "*.json")
            .Select(p => { try { return (JsonSerializer.Deserialize<Checkpoint>(File.ReadAllText(p), Opts), p); } catch (JsonException) { return (null, p); } })
            .Where(x => x.Item1 is not null)
            .Select(x => (x.Item1!, x.p))
            .OrderBy(x => x.Item1!.CreatedUtc)
            .ToList();
    }

    public static T? Get<T>(Checkpoint cp, string key)
        => cp.State.TryGetValue(key, out var el) ? JsonSerializer.Deserialize<T>(el, Opts) : default;
}
