namespace SyteDor.Adb.Process;

/// <summary>adb's words (device states, commands, file names) and the advice shown for each state.</summary>
internal static class Constants
{
    // device states as `adb devices` prints them
    internal const string StateDevice = "device";
    internal const string StateUnauthorized = "unauthorized";
    internal const string StateOffline = "offline";
    internal const string StateNoPermissions = "no permissions";
    internal const string NoPermissionsFirstWord = "no";

    // advice per state
    internal const string AdviceReady = "Ready: the phone allows USB debugging from this computer.";
    internal const string AdviceUnauthorized = "Unlock the phone and tap Allow on the USB debugging prompt (tick \"Always allow from this computer\"), then refresh.";
    internal const string AdviceOffline = "The phone is offline: unplug and reconnect the cable, or turn USB debugging off and on again.";
    internal const string AdviceNoPermissions = "This computer has no permission to talk to the phone: install the phone's USB driver and reconnect it.";
    internal const string AdviceOtherStart = "The phone reports the state \"";
    internal const string AdviceOtherEnd = "\": wait for it to finish, reconnect, then refresh.";

    // locating and running adb
    internal const string AdbNotFound = "adb.exe was not found beside the program (platform-tools) or on the PATH.";
    internal const string PlatformToolsFolder = "platform-tools";
    internal const string AdbExe = "adb.exe";
    internal const string PathVariable = "PATH";
    internal const string AdbNotStarted = "adb could not be started.";
    internal const string AdbTimedOut = "adb did not answer in time.";

    // command words
    internal const string ArgSerial = "-s";
    internal const string CmdShell = "shell";
    internal const string CmdDevices = "devices";
    internal const string ArgLong = "-l";
    internal const string DevicesBanner = "List of devices";
    internal const string FieldModel = "model";
    internal const string FieldProduct = "product";
    internal const string FieldSeparator = ":";

    // single-quoting for the device shell
    internal const string Quote = "'";
    internal const string QuoteEscaped = "'\\''";
}
