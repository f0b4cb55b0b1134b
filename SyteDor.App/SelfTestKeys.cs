#if DEBUG
namespace SyteDor.App;

/// <summary>The self-test's flags and output file names.</summary>
internal static class SelfTestKeys
{
    // flags
    internal const string ArgSerial = "--serial";
    internal const string ArgFolder = "--folder";
    internal const string ArgKey = "--key";
    internal const string ArgLicense = "--license";

    // output
    internal const string DeepPhoneFile = "deep-phone.txt";
    internal const string DeepPhoneShot = "deep-phone.png";
    internal const string DoneFile = "done.txt";
    internal const string DoneText = "ok";
    internal const string ShotNumberFormat = "00";
    internal const string ShotSeparator = "-";
    internal const string ShotExtension = ".png";
    internal const string ChatsDeletedShot = "chats-deleted.png";
    internal const string FilesPreviewShot = "files-preview.png";
    internal const string DeepShot = "deep.png";
    internal const string LicenseShot = "license.png";
    internal const string MessagesFile = "messages.txt";
    internal const string ErrorFile = "error.txt";
}
#endif
