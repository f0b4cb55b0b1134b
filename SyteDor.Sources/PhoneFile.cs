namespace SyteDor.Sources;

/// <summary>One file on the phone, addressed by its path on the phone ('/'-separated).</summary>
public sealed record PhoneFile(string Path, long Size, DateTime? Modified)
{
    public string Name => Path[(Path.LastIndexOf('/') + 1)..];
    public string Folder => Path.LastIndexOf('/') switch { > 0 and var i => Path[..i], 0 => "/", _ => "" };
}

/// <summary>What is known of the phone; empty strings where nothing is.</summary>
public sealed record DeviceInfo(string Brand, string Model, string AndroidVersion, string Serial, bool Rooted)
{
    public string Display
    {
        get
        {
            var name = (Brand + " " + Model).Trim();
            return AndroidVersion.Length == 0 ? name : (name + " (Android " + AndroidVersion + ")").Trim();
        }
    }
}
