using System.Text.RegularExpressions;

namespace SyteDor.Sources;

/// <summary>A user file on the phone's storage, classified by its extension and by where it lies.</summary>
public sealed record PhoneMediaFile(PhoneFile File, FileCategory Category, FileState State, string Storage)
{
    private static readonly Regex TrashPrefix = new(@"^\.(trashed|pending)-\d+-(.+)$");

    /// <summary>The name without the ".trashed-&lt;time&gt;-" prefix Android's recycle bin gives a file.</summary>
    public string DisplayName => TrashPrefix.Match(File.Name) is { Success: true } m ? m.Groups[2].Value : File.Name;

    public string FolderText => File.Folder;

    public string StateText => State switch
    {
        FileState.RecycleBin => "Recycle bin",
        FileState.Thumbnail => "Thumbnail",
        _ => "Present",
    };
}

/// <summary>Lists the phone's photos, videos, audio, documents and archives on every storage root.</summary>
public static class PhoneFiles
{
    private static readonly Dictionary<string, FileCategory> Extensions = new(StringComparer.OrdinalIgnoreCase);

    static PhoneFiles()
    {
        void Add(FileCategory c, params string[] exts) { foreach (var e in exts) Extensions[e] = c; }
        Add(FileCategory.Photo, ".jpg", ".jpeg", ".png", ".heic", ".heif", ".webp", ".gif", ".dng", ".bmp");
        Add(FileCategory.Video, ".mp4", ".3gp", ".mkv", ".mov", ".webm", ".avi", ".m4v");
        Add(FileCategory.Audio, ".mp3", ".m4a", ".amr", ".aac", ".ogg", ".opus", ".wav", ".flac", ".awb");
        Add(FileCategory.Document, ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".txt", ".csv", ".rtf", ".odt", ".vcf");
        Add(FileCategory.Archive, ".zip", ".rar", ".7z");
    }

    private static readonly Regex Trash = new(@"/(\.?trash\w*|\.?recycle\w*|\.?RecycleBin|\.FileManagerRecycler|\.?deleted\w*|\.?Recently ?deleted|\.globalTrash|\.photoShare/\.trash)(/|$)", RegexOptions.IgnoreCase);
    private static readonly Regex Thumbnails = new(@"/(\.thumbnails|\.thumbcache|\.thumbs?|thumbnail[s]?|\.cache/thumb\w*)(/|$)", RegexOptions.IgnoreCase);
    private static readonly Regex AppCache = new(@"/Android/obb/|/(\.?cache|cache|code_cache|\.?glide\w*|\.?image_cache|\.?log\w*|\.?temp|\.?tmp)/|/Android/data/[^/]+/files/(ads?|splash|emoji|stickers?|res|assets|skins?)/", RegexOptions.IgnoreCase);

    public static List<PhoneMediaFile> Scan(IPhoneSource source, IProgress<string>? progress, CancellationToken ct)
    {
        var found = new List<PhoneMediaFile>();
        foreach (var (name, folder) in source.StorageRoots())
        {
            progress?.Report("Listing files on " + name + "…");
            int before = found.Count;
            foreach (var f in source.List(folder, ct))
            {
                var ext = Path.GetExtension(f.Name);
                if (!Extensions.TryGetValue(ext, out var category) || AppCache.IsMatch(f.Path)) continue;
                var state = Trash.IsMatch(f.Folder + "/") || f.Name.StartsWith(".trashed-", StringComparison.OrdinalIgnoreCase) ? FileState.RecycleBin
                    : Thumbnails.IsMatch(f.Folder + "/") ? FileState.Thumbnail
                    : FileState.Present;
                found.Add(new PhoneMediaFile(f, category, state, name));
            }
            progress?.Report($"{name}: {found.Count - before:N0} files…");
        }
        return found;
    }
}
