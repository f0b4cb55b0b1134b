namespace SyteDor.UI.ViewModels;

/// <summary>The Deep page's words.</summary>
public static class UiStrings
{
    public const string SourceDrive = "Drive";
    public const string SourceBackup = "Backup";
    public const string ConnectPhone = "Connect a phone or choose a folder first.";
    public const string CouldNotListDrives = "Could not list the drives: ";
    public const string Deep = "Deep scan";
    public const string deep_scan = "Deep scan";
    public const string CountsOpen = " (";
    public const string FilesSeparator = " files, ";
    public const string BytesClose = "bytes)";
    public const string Stopped = "Stopped.";
    public const string ScanFailed = "Scan failed: ";
    public const string DeepScanFolder = "deepscan";
    public const string AdministratorRequired = "Administrator required";
    public const string DriveNeedsAdministrator = "Reading a physical drive needs administrator rights. Restart the program as administrator, then scan the drive.";
    public const string Scanning = "Scanning ";
    public const string ScanningImage = "Scanning the image ";
    public const string ChooseImage = "Choose a disk image to scan";
    public const string ImageFilterName = "Disk images|";
    public const string AllFilesFilter = "|All files (*.*)|*.*";
    public const string SavedFolderPrefix = "deleted_";
    public const string SavedFolderStamp = "yyyyMMdd_HHmmss";
    public const string Saving = "Saving ";
    public const string ItemsEllipsis = " items…";
    public const string Wrote = "Wrote";
    public const string ItemsTo = "items to ";
    public const string Failed = "failed:";
}

/// <summary>The Files page's words, by key, and its summary and count lines.</summary>
public static class Text
{
    private static readonly Dictionary<string, string> Words = new()
    {
        ["cat_all"] = "All",
        ["cat_photos"] = "Photos",
        ["cat_videos"] = "Videos",
        ["cat_audio"] = "Audio",
        ["cat_documents"] = "Documents",
        ["cat_archives"] = "Archives",
        ["state_all"] = "All",
        ["state_thumbnail"] = "Thumbnail",
        ["state_recycle_bin"] = "Recycle bin",
        ["state_present"] = "Present",
        ["no_scan"] = "Run a scan to list the phone's files.",
    };

    public static string Str(string key) => Words.TryGetValue(key, out var text) ? text : key;

    /// <summary>The working folder the Files and Deep pages copy their previews to.</summary>
    public const string PreviewsFolder = "previews";

    public static string Photos(int n) => $"{n:N0} photos · ";
    public static string Videos(int n) => $"{n:N0} videos · ";
    public static string Audio(int n) => $"{n:N0} audio · ";
    public static string Documents(int n) => $"{n:N0} documents · ";
    public static string Thumbnails(int n) => $"{n:N0} thumbnails · ";
    public static string RecycleBin(int n) => $"{n:N0} in the recycle bin · ";
    public static string InAll(string size) => size + " in all";
    public static string Shown(int n) => $"{n:N0} shown";
    public static string FirstShown(int n) => $"{n:N0} match; the first 20,000 are shown";
}

/// <summary>The line shown while something is being worked on.</summary>
public static class LoadingPanel
{
    public const string Message = "Please wait…";
}

/// <summary>Segoe MDL2 Assets glyphs for the navigation list.</summary>
public static class SegoeMDL2
{
    public const string Home = "\uE80F";
    public const string Phone = "\uE717";
    public const string OpenFolder = "\uE838";
    public const string ListMirrored = "\uEA55";
    public const string ChatBold = "\uE8F2";
    public const string Music = "\uEC4F";
    public const string OpenFile = "\uE8E5";
    public const string Save = "\uE74E";
    public const string Fingerprint = "\uE928";
    public const string More = "\uE712";
    public const string Settings = "\uE713";
}

/// <summary>Row tones, named after the theme's brushes.</summary>
public static class Styles
{
    public static class Tones
    {
        public const string Danger = "Danger";
        public const string Info = "Info";
        public const string Warning = "Warning";
        public const string Neutral = "Neutral";
    }
}
