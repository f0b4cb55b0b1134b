using System;
using System.Linq;
using System.Text.RegularExpressions;
using SyteDor.Sources;

namespace SyteDor.Calls;

/// <summary>the device's recorder output, file by file and folder by folder.</summary>
public static class RecorderCatalog
{
    /// <summary>where a recorder keeps calls and notes. `CallsOnly` folders carry
    /// only call recordings; the rest carry voice notes too.</summary>
    public sealed record Location(string Brand, string Folder, bool CallsOnly);

    public static readonly Location[] Locations =
    [
        new("Samsung", "storage/emulated/0/Recordings/Call", true),
        new("Samsung", "storage/emulated/0/VoiceRecorder", true),
        new("Samsung", "storage/emulated/0/Recording/Phone", false),
        new("Samsung", "storage/emulated/0/Recording/.call_log", false),
        new("Google", "storage/emulated/0/Recorder", true),
        new("Google", "storage/emulated/0/Recordings", false),
        new("Google", "storage/recordings", true),
        new("OnePlus", "storage/emulated/0/Record", true),
        new("OnePlus", "storage/emulated/0/CallRecordings/Call", true),
        new("OnePlus", "storage/emulated/0/Sounds/Records", false),
        new("Huawei", "storage/emulated/0/Sounds/CallRecord", true),
        new("Huawei", "storage/emulated/0/EMUI/sound_recorder/call_rec", true),
        new("Huawei", "Sounds", false),
        new("Xiaomi", "storage/emulated/0/MIUI/sound_recorder/call_rec", true),
        new("Xiaomi", "storage/emulated/0/MIUI/sound_recorder/call_rec_new", true),
        new("OPPO", "storage/emulated/0/Record/Call", true),
        new("Pixel", "Recordings", false),
        new("Alcatel", "storage/emulated/0/music/call", true),
        new("Alcatel", "storage/emulated/0/Call", true),
        new("Lenovo", "storage/emulated/0/LenovoCallRecord", true),
        new("Asus", "storage/emulated/0/Music/Call", true),
        new("Asus", "storage/emulated/0/AsusRecorder", true),
        new("vivo", "storage/emulated/0/Recordings/AudioRecorder", false),
        new("vivo", "storage/emulated/0/Record/AudioRecorder", false),
    ];

    /// <summary>what counts as audio, whatever the folder says.</summary>
    public static readonly string[] AudioExtensions =
        [".m4a", ".amr", ".ogg", ".aac", ".mp3", ".wav", ".3gp", ".oga", ".awb", ".اسم", ".M4A"];

    public static bool IsAudio(string name)
    {
        var lower = name.ToLowerInvariant();
        return AudioExtensions.Any(lower.EndsWith);
    }

    /// <summary>files the recorder has trashed or set aside for a quick restore.</summary>
    public static bool IsTrashed(PhoneFile f)
        => f.Name.StartsWith(".ql_", StringComparison.OrdinalIgnoreCase)
        || f.Name.StartsWith(".quick_restore_", StringComparison.OrdinalIgnoreCase)
        || f.Name.StartsWith(".trashed-", StringComparison.OrdinalIgnoreCase)
        || Regex.IsMatch(f.Folder, @"(^|/)(trash|quickrestoretemp)(/|$)", RegexOptions.IgnoreCase);

    /// <summary>the name with its trash prefix removed.</summary>
    public static string OriginalName(string name)
    {
        var m = Regex.Match(name, @"^\.(trashed|pending)-\d+-(.+)$", RegexOptions.IgnoreCase);
        return m.Success ? m.Groups[2].Value : name;
    }
}
