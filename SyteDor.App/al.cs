#if DEBUG
namespace ag;

#pragma warning disable CS8981 // the self-test's names are lower-case

/// <summary>The self-test's flags, page keys and output file names.</summary>
internal static class al
{
    // flags
    internal static string v() => "--serial";
    internal static string Z() => "--folder";
    internal static string aA() => "--key";
    internal static string u() => "--license";

    // page keys
    internal static string z() => "scan";
    internal static string W() => "deep";
    internal static string aC() => "chats";
    internal static string aD() => "files";
    internal static string ae() => "case";
    internal static string V() => "license";

    // output
    internal static string w() => "deep-phone.txt";
    internal static string X() => Environment.NewLine;
    internal static string x() => "deep-phone.png";
    internal static string Y() => "done.txt";
    internal static string y() => "ok";
    internal static string aa() => "00";
    internal static string aB() => "-";
    internal static string ab() => ".png";
    internal static string ac() => "chats-deleted.png";
    internal static string ad() => "files-preview.png";
    internal static string aE() => "deep.png";
    internal static string aF() => "license.png";
    internal static string af() => "messages.txt";
    internal static string s() => "error.txt";
}
#endif
