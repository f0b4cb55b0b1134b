namespace SyteDor.Export;

/// <summary>DeepItem's labels.</summary>
internal static class Tx
{
    // whether the item is still on the phone
    internal const string Nm = "Deleted from the phone";
    internal const string Nn = "No longer on the phone";
    internal const string Np = "Still on the phone";
    internal const string Ns = "Not compared";

    // where it came from
    internal const string Ss = "Gallery";
    internal const string So = "Messaging app";
    internal const string Sq = "Memory card";
    internal const string Su = "Other app or drive";

    // how it was found
    internal const string Tq = "Cached copy";
    internal const string Tr = "Embedded in a file";
    internal const string Tp = "Carved from raw data";

    // saved file names: <origin>_<hash><extension>
    internal const string Tt = "database";
    internal const string Tu = "carved";
    internal const string Tv = "recovered";
    internal const string Tw = "_";
}
