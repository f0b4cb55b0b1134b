/*
 * Manages one case on disk, where CaseInfo holds the case details and is stored as case.json in
 * the case folder. Create or Open must run first: each ensures every subfolder exists and then
 * builds a CaseFolder, whose evidence log writes into Logs. AddEvidence hashes a source file,
 * optionally copying it into the case and checking the copy, then adds the record to Info and
 * saves case.json again. List scans a cases root and returns readable cases, newest first.
 */
using SyteDor.Core.Safety;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SyteDor.Core;

public sealed class CaseInfo
{
    public string CaseId { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public string Company { get; set; } = "";
    public string DeviceBrand { get; set; } = "";
    public string DeviceModel { get; set; } = "";
    public string AndroidVersion { get; set; } = "";
    public string DeviceSerial { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    public bool Rooted { get; set; }
    public string Source { get; set; } = "";
    public DateTime? IncidentDate { get; set; }
    public string Technician { get; set; } = "";
    public DateTime CreatedUtc { get; set; } = DateTime.UtcNow;

    public string Notes { get; set; } = "";
    public string RecoveryNotes { get; set; } = "";

    public List<EvidenceFile> OriginalFiles { get; set; } = [];
    public List<EvidenceFile> ReferenceFiles { get; set; } = [];

    /// <summary>
    /// Uses local time to the second, so two ids made in the same second are equal, and Create then
    /// refuses the second case if the first already saved its case.json.
    /// </summary>
    public static string NewCaseId(DateTime? now = null)
        => $"AS-D-{now ?? DateTime.Now:yyyyMMdd-HHmmss}";
}

/// <summary>
/// CasePath is null when the file was hashed in place instead of copied; Sha256 holds the uppercase
/// hex digest from FileHashing.
/// </summary>
public sealed record EvidenceFile(
    string SourcePath, string? CasePath, long Length, string Sha256, DateTime AddedUtc);

/// <summary>One case on disk: case.json + Original/, Working/, Reference/, Recovered/, Reports/, Logs/.</summary>
public sealed class CaseFolder
{
    /// <summary>
    /// Enums are stored as names rather than numbers, and the same options are used for reading and
    /// writing so case.json round-trips.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOpts = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// Create and Open both create each of these under the case root, so the Log and the path
    /// properties below always point at existing folders.
    /// </summary>
    public static readonly string[] SubFolders = ["Original", "Working", "Reference", "Recovered", "Reports", "Logs"];

    public string Root { get; }
    public CaseInfo Info { get; }
    public EvidenceLog Log { get; }

    private CaseFolder(string root, CaseInfo info)
    {
        Root = root;
        Info = info;
        // Logs must already exist here, which is why Create and Open make the subfolders before
        // calling this constructor.
        Log = new EvidenceLog(Path.Combine(root, "Logs"));
    }

    public string Original => Path.Combine(Root, "Original");
    public string Working => Path.Combine(Root, "Working");
    public string Reference => Path.Combine(Root, "Reference");
    public string Recovered => Path.Combine(Root, "Recovered");
    public string Reports => Path.Combine(Root, "Reports");
    public string Logs => Path.Combine(Root, "Logs");
    public string Checkpoints => Path.Combine(Working, "Checkpoints");

    public static string DefaultCasesRoot
        => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "BELROMEX", "Android-Cases");

    public static CaseFolder Create(string casesRoot, CaseInfo info)
    {
        // A blank id is replaced in the caller's CaseInfo itself, so the generated id is what gets
        // saved.
        if (string.IsNullOrWhiteSpace(info.CaseId)) info.CaseId = CaseInfo.NewCaseId();
        // The folder name comes from the sanitised id, so it can differ from CaseId when the id
        // holds characters not allowed in file names.
        var root = PathSafety.SafeCombine(casesRoot, PathSafety.SanitizeFileName(info.CaseId, "AS-D-case"));
        // Only an existing case.json counts as a clash; a folder without one is reused as it is.
        if (File.Exists(Path.Combine(root, "case.json")))
            throw new InvalidOperationException($"A case with id '{info.CaseId}' already exists.");
        foreach (var sub in SubFolders) Directory.CreateDirectory(Path.Combine(root, sub));

        var folder = new CaseFolder(root, info);
        folder.Save();
        // Empty technician or customer names are logged as placeholder text, not as blanks.
        folder.Log.Info(EvidenceLog.System, $"Case {info.CaseId} created for {info.Technician.Length switch { > 0 => info.Technician, _ => "technician" }} / {info.CustomerName.Length switch { > 0 => info.CustomerName, _ => "no customer" }}.");
        return folder;
    }

    public static CaseFolder Open(string root)
    {
        var infoPath = Path.Combine(root, "case.json");
        // A missing file or malformed JSON throws from the read or the deserialiser; JSON that
        // deserialises to null gives InvalidDataException instead.
        var info = JsonSerializer.Deserialize<CaseInfo>(File.ReadAllText(infoPath), JsonOpts)
                   ?? throw new InvalidDataException("case.json is empty or unreadable.");
        // Recreates any missing subfolder so a partly copied case can still be opened and logged
        // to.
        foreach (var sub in SubFolders) Directory.CreateDirectory(Path.Combine(root, sub));
        var folder = new CaseFolder(root, info);
        folder.Log.Info(EvidenceLog.System, $"Case {info.CaseId} opened");
        return folder;
    }

    public static IReadOnlyList<(CaseInfo Info, string Root)> List(string casesRoot)
    {
        var found = new List<(CaseInfo, string)>();
        // A missing cases root gives an empty list, not an exception.
        if (!Directory.Exists(casesRoot)) return found;
        foreach (var dir in Directory.EnumerateDirectories(casesRoot))
        {
            var p = Path.Combine(dir, "case.json");
            if (!File.Exists(p)) continue;
            try
            {
                var info = JsonSerializer.Deserialize<CaseInfo>(File.ReadAllText(p), JsonOpts);
                if (info is not null) found.Add((info, dir));
            }
            catch (JsonException) { }
        }
        return found.OrderByDescending(x => x.Item1.CreatedUtc).ToList();
    }

    public void Save()
    {
        // Write-then-move so a crash mid-save never leaves a truncated case.json.
        var path = Path.Combine(Root, "case.json");
        File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(Info, JsonOpts));
        // Moving with overwrite replaces the previous case.json in one step.
        File.Move(path + ".tmp", path, overwrite: true);
    }

    /// <summary>
    /// Copies a source file into /Original (evidence) or /Reference (non-evidence) and records its SHA-256 —
    /// the preservation point for anything the case is built from.
    /// </summary>
    public EvidenceFile AddEvidence(string source, bool reference, bool copyIntoCase,
        IProgress<WorkProgress>? progress = null, CancellationToken ct = default)
    {
        // The full path is stored so the record does not depend on the current directory.
        source = Path.GetFullPath(source);
        string? destPath = null;
        if (copyIntoCase)
        {
            var dir = reference ? Reference : Original;
            var name = Path.GetFileName(source);
            // FileHashing opens the copy with CreateNew, which fails if the file exists, so the
            // name from UniquePath is what lets same-named sources coexist.
            destPath = PathSafety.UniquePath(Path.Combine(dir, name));
        }

        // One read pass both hashes the source and writes the copy.
        var hash = FileHashing.Sha256(source, destPath, progress, ct);
        if (destPath is not null)
        {
            // The copy is read back and hashed again; on a mismatch the exception leaves Info and
            // case.json unchanged.
            var verify = FileHashing.Sha256(destPath, null, null, ct);
            if (verify != hash) throw new IOException($"Copy verification failed for {Path.GetFileName(source)} — retry.");
            // The verified copy is marked read-only on top of its existing attributes.
            File.SetAttributes(destPath, File.GetAttributes(destPath) | FileAttributes.ReadOnly);
        }

        var ev = new EvidenceFile(source, destPath, new FileInfo(source).Length, hash, DateTime.UtcNow);
        (reference ? Info.ReferenceFiles : Info.OriginalFiles).Add(ev);
        // Saving right away means the new record survives even if a later step fails.
        Save();
        Log.Info(EvidenceLog.Intake, $"{(reference ? "Reference" : "Original")}: {Path.GetFileName(source)} ({ev.Length:N0} bytes) SHA-256 {hash}"
            + (destPath is not null ? $" → copied to {destPath}" : " (hashed in place)"));
        return ev;
    }
}
