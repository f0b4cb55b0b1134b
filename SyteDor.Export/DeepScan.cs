using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using SyteDor.Core.Safety;
using SyteDor.Sources;
using SyteDor.Sources.Carving;

namespace SyteDor.Export;

/// <summary>
/// The deep scan: photos and videos carved out of the phone's caches, thumbnail stores, databases and documents,
/// or out of the raw bytes of a drive or a disk image; compared with the photos still on the phone; saved byte
/// for byte.
/// </summary>
public static class DeepScan
{
    /// <summary>The disk image files the picker offers.</summary>
    public const string ImageFilter = "*.img;*.dd;*.raw;*.bin;*.001;*.dmg;*.iso";

    private const long InMemory = 64L << 20, MaxContainer = 4L << 30;
    private static readonly HashSet<string> Databases = new(StringComparer.OrdinalIgnoreCase) { ".db", ".sqlite", ".sqlite3", ".db-wal" };
    private static readonly HashSet<string> Documents = new(StringComparer.OrdinalIgnoreCase) { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".odt", ".rtf", ".zip" };
    private static readonly Regex CacheOrThumbs = new(@"/(\.?cache|cache|code_cache|\.?glide\w*|\.?image_cache|image_manager_disk_cache|\.thumbnails|\.thumbcache|\.thumbs?|thumbnails?)(/|$)", RegexOptions.IgnoreCase);
    private static readonly Regex Backup = new(@"/(\.?backups?|Backups?)(/|$)", RegexOptions.IgnoreCase);
    private static readonly Regex Card = new(@"^/storage/[0-9A-F]{4}-[0-9A-F]{4}/", RegexOptions.IgnoreCase);
    private static readonly Regex Messaging = new(@"/(WhatsApp|WhatsApp Business|Telegram|Signal|Viber|Messenger|com\.whatsapp(\.w4b)?|org\.telegram\.messenger|org\.thoughtcrime\.securesms|com\.viber\.voip|com\.facebook\.orca|jp\.naver\.line\.android|com\.google\.android\.apps\.messaging|com\.samsung\.android\.messaging)(/|$)", RegexOptions.IgnoreCase);
    private static readonly Regex Gallery = new(@"/(DCIM|Pictures|Camera|com\.android\.gallery3d|com\.sec\.android\.gallery3d|com\.miui\.gallery|com\.google\.android\.apps\.photos|com\.coloros\.gallery3d)(/|$)", RegexOptions.IgnoreCase);

    /// <summary>What kind of place an item came out of, from its container's path.</summary>
    public static DeepSource SourceOf(string? path, DeepOrigin origin)
    {
        if (origin == DeepOrigin.FreeSpace || path is null)
            return path is not null && path.StartsWith(@"\\.\", StringComparison.Ordinal) ? DeepSource.RawDevice : DeepSource.DiskImage;
        if (Backup.IsMatch(path)) return DeepSource.Backup;
        if (Card.IsMatch(path)) return DeepSource.MemoryCard;
        if (Messaging.IsMatch(path)) return DeepSource.Messaging;
        if (Gallery.IsMatch(path)) return DeepSource.Gallery;
        return DeepSource.OtherApp;
    }

    /// <summary>Looks inside the phone's caches, thumbnail stores, databases and documents for the photos and videos they hold.</summary>
    public static DeepScanResult ScanPhone(IPhoneSource source, string workingFolder, IProgress<string>? progress, CancellationToken ct, IPictureHasher? hasher)
    {
        var result = new DeepScanResult();
        var folders = source.StorageRoots().Select(r => r.Folder).ToList();
        if (source.CanReadPrivateData) folders.Add("/data/data");
        var containers = new List<(PhoneFile File, DeepOrigin Origin)>();
        foreach (var folder in folders)
        {
            progress?.Report("Listing " + folder + "…");
            foreach (var f in source.List(folder, ct))
                if (OriginOf(f) is { } origin && f.Size > 0 && f.Size <= MaxContainer) containers.Add((f, origin));
        }

        var seen = new HashSet<string>();
        var origins = containers.GroupBy(c => c.File.Path).ToDictionary(g => g.Key, g => g.First().Origin);
        source.ReadMany(containers.Select(c => c.File), (file, stream) =>
        {
            using var data = Seekable(stream, file.Size, workingFolder);
            result.FilesExamined++;
            result.BytesScanned += data.Length;
            foreach (var media in MediaCarver.Scan(data, ct))
            {
                var bytes = MediaCarver.Read(data, media.Offset, (int)Math.Min(media.Length, int.MaxValue));
                var item = NewItem(media, origins[file.Path], file, $"{file.Path} @ 0x{media.Offset:X}", bytes, hasher);
                if (seen.Add(item.Hash)) result.Items.Add(item);
            }
            progress?.Report($"{result.FilesExamined:N0} of {containers.Count:N0} files examined, {result.Items.Count:N0} photos and videos found…");
        }, ct);
        progress?.Report($"{result.Items.Count(i => i.IsPhoto):N0} photos and {result.Items.Count(i => !i.IsPhoto):N0} videos found in {result.FilesExamined:N0} files.");
        return result;
    }

    /// <summary>Carves the raw bytes of a drive or a disk image.</summary>
    public static DeepScanResult ScanDisk(Stream disk, string name, IProgress<string>? progress, CancellationToken ct)
    {
        var result = new DeepScanResult { FilesExamined = 1 };
        var container = new PhoneFile(disk is RawDiskStream { IsDevice: true } ? @"\\.\" + name : name, disk.Length, null);
        Action<long> scanned = done => progress?.Report($"{name}: {done / 1e9:0.00} of {disk.Length / 1e9:0.00} GB scanned…");      // on this thread, so none comes after the scan
        foreach (var media in MediaCarver.Scan(disk, ct, scanned).ToList())
        {
            var bytes = MediaCarver.Read(disk, media.Offset, (int)Math.Min(media.Length, int.MaxValue));
            result.Items.Add(NewItem(media, DeepOrigin.FreeSpace, container, $"{name} @ 0x{media.Offset:X}", bytes, null));
        }
        result.BytesScanned = disk.Length;
        progress?.Report($"{result.Items.Count(i => i.IsPhoto):N0} photos and {result.Items.Count(i => !i.IsPhoto):N0} videos carved from {name}.");
        return result;
    }

    /// <summary>
    /// Sets <see cref="DeepItem.NotOnPhone"/> on each fingerprinted item: false when a photo on the phone looks the
    /// same (its whole frame or its centre square within <paramref name="threshold"/> differing bits), true when none does.
    /// </summary>
    public static void MarkDeleted(IReadOnlyList<DeepItem> items, IPhoneSource source, IReadOnlyList<PhoneFile> onPhone, IPictureHasher hasher,
        IProgress<string>? progress, CancellationToken ct, int threshold)
    {
        var prints = new List<ulong>();
        source.ReadMany(onPhone, (_, stream) =>
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            if (hasher.Hash(copy) is { } print) prints.AddRange([print.Global, print.Crop]);
            if (prints.Count % 200 == 0) progress?.Report($"Fingerprinted {prints.Count / 2:N0} of {onPhone.Count:N0} photos on the phone…");
        }, ct);
        foreach (var item in items)
            if (item.Fingerprint is { } print)
                item.NotOnPhone = !prints.Any(p => BitOperations.PopCount(p ^ print) <= threshold);
        progress?.Report($"{items.Count(i => i.NotOnPhone == true):N0} of {items.Count(i => i.Fingerprint.HasValue):N0} carved photos are not among the {onPhone.Count:N0} photos on the phone.");
    }

    /// <summary>Writes each item's exact bytes under its suggested name; phone items are read from their container, the rest from <paramref name="disk"/>.</summary>
    public static (int Saved, int Failed) Save(IEnumerable<DeepItem> items, string folder, IPhoneSource? source, Stream? disk)
    {
        int saved = 0, failed = 0;
        var list = items.ToList();
        void Write(DeepItem item, Stream from)
        {
            Directory.CreateDirectory(folder);
            var bytes = MediaCarver.Read(from, item.Media.Offset, (int)Math.Min(item.Media.Length, int.MaxValue));
            if (bytes.Length == 0) { failed++; return; }
            File.WriteAllBytes(PathSafety.UniquePath(Path.Combine(folder, item.SuggestedName)), bytes);
            saved++;
        }

        foreach (var item in list.Where(i => i.Origin == DeepOrigin.FreeSpace))
            if (disk is null) failed++; else Write(item, disk);

        var fromPhone = list.Where(i => i.Origin != DeepOrigin.FreeSpace).GroupBy(i => i.Container.Path).ToDictionary(g => g.Key, g => g.ToList());
        if (source is null) return (saved, failed + fromPhone.Sum(g => g.Value.Count));
        var done = new HashSet<string>();
        source.ReadMany(fromPhone.Values.Select(g => g[0].Container), (file, stream) =>
        {
            using var data = Seekable(stream, file.Size, folder);
            foreach (var item in fromPhone[file.Path]) Write(item, data);
            done.Add(file.Path);
        });
        return (saved, failed + fromPhone.Where(g => !done.Contains(g.Key)).Sum(g => g.Value.Count));
    }

    private static DeepOrigin? OriginOf(PhoneFile f)
    {
        var ext = Path.GetExtension(f.Name);
        if (Databases.Contains(ext)) return DeepOrigin.Database;
        if (Documents.Contains(ext)) return DeepOrigin.Embedded;
        if (CacheOrThumbs.IsMatch(f.Folder + "/") || ext.Length is 0 or > 5 || f.Name.StartsWith(".thumbdata", StringComparison.OrdinalIgnoreCase))
            return DeepOrigin.CacheCopy;
        return null;
    }

    private static DeepItem NewItem(CarvedMedia media, DeepOrigin origin, PhoneFile container, string where, byte[] bytes, IPictureHasher? hasher)
    {
        ulong? print = null;
        if (hasher is not null && media.IsPhoto) print = hasher.Hash(new MemoryStream(bytes))?.Global;
        return new DeepItem(media, origin, container, where, Convert.ToHexString(SHA256.HashData(bytes))) { Fingerprint = print };
    }

    /// <summary>A seekable copy of a stream that must be read to its end: in memory, or a temporary file when large.</summary>
    private static Stream Seekable(Stream stream, long size, string workFolder)
    {
        Stream copy;
        if (size <= InMemory) copy = new MemoryStream();
        else
        {
            Directory.CreateDirectory(workFolder);
            copy = new FileStream(Path.Combine(workFolder, Guid.NewGuid().ToString("N") + ".tmp"), FileMode.CreateNew, FileAccess.ReadWrite,
                FileShare.None, 1 << 16, FileOptions.DeleteOnClose);
        }
        try { stream.CopyTo(copy); }
        catch { copy.Dispose(); throw; }
        copy.Position = 0;
        return copy;
    }
}
