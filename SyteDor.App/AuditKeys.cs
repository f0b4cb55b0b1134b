using SyteDor.Core;

namespace SyteDor.App;

/// <summary>The App's words: state folders and files, command-line flags, self-test records and theme brush keys.</summary>
public static class AuditKeys
{
    // where the app keeps its state
    public const string EnvHome = "SYTEDOR_HOME";
    public const string StateDir = Branding.Company;
    public const string ProductName = Branding.ProductName;
    public const string SettingsFile = "settings.json";
    public const string LicenseSubdir = "license";
    public const string CasesDir = "cases";

    // command line
    public const string ArgSelfTest = "--selftest";
    public const string ArgDark = "--dark";

    // errors and what an automated run records instead of showing
    public const string CatApp = "App";
    public const string MsgUiHandler = "Unhandled error in the window: ";
    public const string CrashFile = "crash.txt";
    public const string MsgDialog = "confirm: ";
    public const string MsgDialogInfo = "info: ";
    public const string MsgDialogError = "error: ";
    public const string MsgSep = " | ";
    public const string MsgOpen = "open: ";
    public const string MsgRestart = "restart as administrator";
    public const string DlgCouldNotOpen = "Could not open";
    public const string VerbRunAs = "runas";

    // theme brushes (Theme.Light.xaml / Theme.Dark.xaml)
    public const string ResSuccess = "SuccessBrush";
    public const string ResInfo = "InfoBrush";
    public const string ResWarning = "WarningBrush";
    public const string ResDanger = "DangerBrush";
    public const string ResBodyTextBrush = "BodyTextBrush";

    // floor-report steps
    public const string StepOk = "OK";
    public const string StepWarn = "WARN";

    // recording states and fields
    public const string RecStatePlayable = "Playable";
    public const string RecStateDamaged = "Damaged";
    public const string RecStateInRecycleBin = "In the recycle bin";
    public const string DashField = "—";
    public const string DurationFmt = @"h\:mm\:ss";
}

/// <summary>How an entry reads: good news, neutral, a caution, or a problem.</summary>
public enum Tone { Good, Even, Caution, Issue }
