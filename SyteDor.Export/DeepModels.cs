using SyteDor.Sources;
using SyteDor.Sources.Carving;

namespace SyteDor.Export;

/// <summary>
/// One recovered item.
/// </summary>
public sealed record DeepItem(
    CarvedMedia Media, DeepOrigin Origin, PhoneFile Container, string Where, string Hash
    )
{
    /// <summary>Optional content fingerprint of the recovered item.</summary>
    public ulong? Fingerprint { get; init; }

    /// <summary>Whether the item is known to be gone from the phone; null while unchecked.</summary>
    public bool? NotOnPhone { get; set; }

    /// <summary>Describes whether the item is still on the phone.</summary>
    public string PhoneText => NotOnPhone is { } x
        ? x ? (Source is DeepSource.Gallery or DeepSource.MemoryCard ? DeepItemText.DeletedFromPhone : DeepItemText.NoLongerOnPhone) : DeepItemText.StillOnPhone
        : DeepItemText.NotCompared;

    /// <summary>What kind of place this came out of, as the case file reports it.</summary>
    public DeepSource Source => DeepScan.SourceOf(Container?.Path, Origin);

    /// <summary>The word the UI can translate, alongside the raw case-file value.</summary>
    public string SourceText => Source switch {
        DeepSource.Gallery => DeepItemText.Gallery,
        DeepSource.Messaging => DeepItemText.MessagingApp,
        DeepSource.MemoryCard => DeepItemText.MemoryCard,
        _ => DeepItemText.OtherApp, };

    public string Kind   => Media.Kind;
    public bool IsPhoto  => Media.IsPhoto;
    public long Size     => Media.Length;
    public string Resolution => Media.Resolution;

    /// <summary>Where this turned up from the scanner's point of view — cached copy, embedded in a document, or freed.</summary>
    public string OriginText => Origin switch {
        DeepOrigin.CacheCopy => DeepItemText.CachedCopy,
        DeepOrigin.Embedded  => DeepItemText.Embedded,
        _                    => DeepItemText.Carved,
    };

    /// <summary>A sensible file name when the user wants to keep a recovered item.</summary>
    public string SuggestedName {
        get {
            string n = Origin switch {
                DeepOrigin.Database    => DeepItemText.DatabaseName,
                DeepOrigin.FreeSpace   => DeepItemText.CarvedName,
                _                      => DeepItemText.RecoveredName,
            };
            return $"{n}{DeepItemText.NameSeparator}{Hash[..10]}{Media.Extension}";
        }
    }

    /// <summary>A photo whose larger side is under 160 pixels.</summary>
    public bool Small => IsPhoto && Media.Width > 0 && Math.Max(Media.Width, Media.Height) < 160;
}

/// <summary>
/// What a storage-wide scan found.
/// </summary>
public sealed class DeepScanResult
{
    public long BytesScanned;
    public int  FilesExamined;
    public List<DeepItem> Items { get; } = new();
    public List<string>   Notes { get; } = [];
}
