namespace SyteDor.UI.ViewModels;

/// <summary>The Deep page's words.</summary>
public static class UiStrings
{
    public const string RawDeviceNodes = "Drive";
    public const string Compare = "Backup";
    public const string ConnectPhone = "Connect a phone or choose a folder first.";
    public const string Couldnot_enumerate_drives__k19886d = "Could not list the drives: ";
    public const string Deep = "Deep scan";
    public const string deep_scan = "Deep scan";
    public const string __k287c4 = " (";
    public const string files____ed075 = " files, ";
    public const string bytes = "bytes)";
    public const string Stopped = "Stopped.";
    public const string Scan_failed_ = "Scan failed: ";
    public const string deepscan = "deepscan";
    public const string Administrator_required = "Administrator required";
    public const string Dumping_a_physical_drive_needs_administra = "Reading a physical drive needs administrator rights. Restart the program as administrator, then scan the drive.";
    public const string Scanning__k22d1b2 = "Scanning ";
    public const string Scanning___5cc69a = "Scanning the image ";
    public const string Deep_scan_image = "Choose a disk image to scan";
    public const string Image_ = "Disk images|";
    public const string _All_file_s__07f361 = "|All files (*.*)|*.*";
    public const string deleted_ = "deleted_";
    public const string yyyyMMdd_HHmmss = "yyyyMMdd_HHmmss";
    public const string Saving = "Saving ";
    public const string __k3e735 = " items…";
    public const string Wrote_ = "Wrote";
    public const string Item_to_2 = "items to ";
    public const string failed_ = "failed:";
}

/// <summary>The Files page's words, by key.</summary>
public static class Text
{
    private static readonly Dictionary<string, string> Words = new()
    {
        ["cat_all"] = "All",
        ["cat_images"] = "Photos",
        ["cat_video"] = "Videos",
        ["cat_audio"] = "Audio",
        ["cat_messaging"] = "Documents",
        ["cat_other"] = "Archives",
        ["state_all"] = "All",
        ["state_analyzed"] = "Thumbnail",
        ["state_missing"] = "Recycle bin",
        ["state_skipped"] = "Present",
        ["str_8d224a"] = "",
        ["str_af80ca"] = "Run a scan to list the phone's files.",
    };

    public static string Str(string key) => Words.TryGetValue(key, out var text) ? text : key;
}

// The Files page's summary and count lines.
public static class text_8dfdb4 { public static string R(int n) => $"{n:N0} photos · "; }
public static class text_4fc02c { public static string R(int n) => $"{n:N0} videos · "; }
public static class text_45b6db { public static string R(int n) => $"{n:N0} audio · "; }
public static class text_f2062b { public static string R(int n) => $"{n:N0} documents · "; }
public static class text_0418e8 { public static string R(int n) => $"{n:N0} thumbnails · "; }
public static class text_b18aa9 { public static string R(int n) => $"{n:N0} in the recycle bin · "; }
public static class text_5996e3 { public static string R(string size) => size + " in all"; }
public static class text_ccd7be { public static string R(int n) => $"{n:N0} shown"; }
public static class text_8dbd19 { public static string R(int n) => $"{n:N0} match; the first 20,000 are shown"; }
public static class text_ef18a6 { public static string R() => "previews"; }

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
