namespace SyteDor.Adb.Process;

/// <summary>adb's words (device states, commands, file names) and the advice shown for each state.</summary>
internal static class Constants
{
    // device states as `adb devices` prints them
    internal static string A() => "device";
    internal static string a() => "unauthorized";
    internal static string B() => "offline";
    internal static string b() => "no permissions";
    internal static string s() => "no";

    // advice per state
    internal static string C() => "Ready: the phone allows USB debugging from this computer.";
    internal static string c() => "Unlock the phone and tap Allow on the USB debugging prompt (tick \"Always allow from this computer\"), then refresh.";
    internal static string D() => "The phone is offline: unplug and reconnect the cable, or turn USB debugging off and on again.";
    internal static string d() => "This computer has no permission to talk to the phone: install the phone's USB driver and reconnect it.";
    internal static string E() => "The phone reports the state \"";
    internal static string e() => "\": wait for it to finish, reconnect, then refresh.";

    // locating and running adb
    internal static string l() => "adb.exe was not found beside the program (platform-tools) or on the PATH.";
    internal static string M() => "platform-tools";
    internal static string m() => "adb.exe";
    internal static string N() => "PATH";
    internal static string n() => "";
    internal static string O() => "adb could not be started.";
    internal static string o() => "adb did not answer in time.";

    // command words
    internal static string P() => "-s";
    internal static string p() => "shell";
    internal static string R() => "devices";
    internal static string r() => "-l";
    internal static string S() => "List of devices";
    internal static string T() => "model";
    internal static string t() => "product";
    internal static string aM() => ":";

    // single-quoting for the device shell
    internal static string Q() => "'";
    internal static string q() => "'\\''";
}
