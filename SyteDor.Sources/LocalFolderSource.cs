using SyteDor.Core.Safety;

namespace SyteDor.Sources;

/// <summary>
/// A copy of the phone's internal storage on this computer. The phone's storage paths (/sdcard,
/// /storage/emulated/0, ...) and relative paths map into the folder; other absolute paths (/data/data/...) map
/// under it too, so a copy that holds a "data" folder also serves the apps' private data.
/// </summary>
public sealed class LocalFolderSource : IPhoneSource
{
    private static readonly string[] StorageAliases = ["/storage/emulated/0", "/sdcard", "/mnt/sdcard", "/storage/self/primary"];
    private readonly string _root;

    public LocalFolderSource(string folder, DeviceInfo? device)
    {
        _root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
        Device = device ?? new DeviceInfo("", "", "", "", false);
    }

    public string Name => _root;
    public SourceKind Kind => SourceKind.LocalFolder;
    public DeviceInfo Device { get; }
    public bool CanReadPrivateData => Directory.Exists(Path.Combine(_root, "data"));

    /// <summary>The local path of a phone path; refuses one that leads outside the folder.</summary>
    private string Map(string phonePath)
    {
        var p = "/" + phonePath.Replace('\\', '/').TrimStart('/');
        foreach (var alias in StorageAliases)
            if (p == alias || p.StartsWith(alias + "/", StringComparison.Ordinal)) { p = p[alias.Length..]; break; }
        return PathSafety.SafeCombine(_root, p.TrimStart('/'));
    }

    public IReadOnlyList<(string Name, string Folder)> StorageRoots() => [("Selected folder", "/sdcard")];

    public bool FolderExists(string folder) => Directory.Exists(Map(folder));

    public IEnumerable<PhoneFile> List(string folder, CancellationToken ct = default)
    {
        var local = Map(folder);
        if (!Directory.Exists(local)) yield break;
        foreach (var path in Directory.EnumerateFiles(local, "*", SearchOption.AllDirectories))
        {
            ct.ThrowIfCancellationRequested();
            // One path per file, whichever alias asked: /data/... for app data, /sdcard/... for the rest.
            var relative = Path.GetRelativePath(_root, path).Replace('\\', '/');
            bool appData = relative.StartsWith("data/", StringComparison.Ordinal);
            if (appData && local == _root) continue;            // listing the storage root leaves the app data out
            var info = new FileInfo(path);
            yield return new PhoneFile((appData ? "/" : "/sdcard/") + relative, info.Length, info.LastWriteTime);
        }
    }

    public bool CopyTo(PhoneFile file, string localPath, CancellationToken ct = default)
    {
        var from = Map(file.Path);
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localPath))!);
            File.Copy(from, localPath, overwrite: true);
            return true;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { return false; }
    }

    public byte[] ReadHead(PhoneFile file, int max)
    {
        using var s = File.OpenRead(Map(file.Path));
        var buffer = new byte[(int)Math.Min(max, s.Length)];
        s.ReadExactly(buffer);
        return buffer;
    }

    public void ReadMany(IEnumerable<PhoneFile> files, Action<PhoneFile, Stream> consume, CancellationToken ct = default)
    {
        foreach (var f in files)
        {
            ct.ThrowIfCancellationRequested();
            var path = Map(f.Path);
            if (!File.Exists(path)) continue;
            using var s = File.OpenRead(path);
            consume(f, s);
        }
    }

    public void Dispose() { }
}
