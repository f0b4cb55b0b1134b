namespace SyteDor.Export;

/// <summary>DeepItem's labels.</summary>
internal static class DeepItemText
{
    // whether the item is still on the phone
    internal const string DeletedFromPhone = "Deleted from the phone";
    internal const string NoLongerOnPhone = "No longer on the phone";
    internal const string StillOnPhone = "Still on the phone";
    internal const string NotCompared = "Not compared";

    // where it came from
    internal const string Gallery = "Gallery";
    internal const string MessagingApp = "Messaging app";
    internal const string MemoryCard = "Memory card";
    internal const string OtherApp = "Other app or drive";

    // how it was found
    internal const string CachedCopy = "Cached copy";
    internal const string Embedded = "Embedded in a file";
    internal const string Carved = "Carved from raw data";

    // saved file names: <origin>_<hash><extension>
    internal const string DatabaseName = "database";
    internal const string CarvedName = "carved";
    internal const string RecoveredName = "recovered";
    internal const string NameSeparator = "_";
}
