using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SyteDor.Calls;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.UI.ViewModels;
using Microsoft.Win32;

namespace SyteDor.App;

public partial class App : Application
{
    public static ShellViewModel Shell { get; private set; } = null!;

    /// <summary>Where the app keeps its state: a folder under the local application data folder,
    /// or, for the automated self-test, a sandbox named by the home environment variable so a test
    /// run never overwrites the settings or the licence activation of the person running the real app.</summary>
    private static string StateRoot()
    {
        string? home = Environment.GetEnvironmentVariable(AuditKeys.EnvHome);
        return home is { Length: > 0 }
            ? home
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                           AuditKeys.StateDir, AuditKeys.ProductName);
    }

    private static string SettingsPath() => Path.Combine(StateRoot(), AuditKeys.SettingsFile);

    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // Self-test mode: the value after the self-test flag names the directory a headless run
        // writes to; no dialog is shown while it runs.
        string? selfTest = Arg(e.Args, AuditKeys.ArgSelfTest);
        DispatcherUnhandledException += (_, ex) =>
        {
            // Log it where it can be read back, rather than only showing it to the user;
            // in the self-test it also fails the run with an exit code.
            Shell?.Session.Log.Error(AuditKeys.CatApp,
                AuditKeys.MsgUiHandler + ex.Exception.Message);
            if (selfTest is not null)
            {
                File.AppendAllText(Path.Combine(selfTest, AuditKeys.CrashFile),
                    ex.Exception?.ToString() + Environment.NewLine);
                Shutdown(3);
            }
            else
            {
                MessageBox.Show(ex.Exception.Message, AuditKeys.ProductName,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            ex.Handled = true;
        };

        WpfUiServices ui = new(Dispatcher) { Automated = selfTest is not null };
        // A portable licence store when the home variable is set, so the self-test reads the
        // sandbox rather than the per-user licence - the same discipline as the settings path.
        string? licenceHome = Environment.GetEnvironmentVariable(AuditKeys.EnvHome);
        bool portableLicence = licenceHome is { Length: > 0 };
        LicenseManager licence = new(
            new LicenseStore(portableLicence
                ? Path.Combine(StateRoot(), AuditKeys.LicenseSubdir)
                : LicenseManager.DefaultFolder));
        AppSettings settings = LoadSettings();
        if (portableLicence)
            settings.CasesRoot = Path.Combine(StateRoot(), AuditKeys.CasesDir);
        Session session = new(ui, licence, settings)
        {
            Hasher = new WpfPictureHasher()
        };
        Shell = new ShellViewModel(session);
        Shell.Settings.ThemeChanged += ApplyTheme;
        ApplyTheme(settings.DarkTheme || e.Args.Contains(AuditKeys.ArgDark));

        MainWindow window = new() { DataContext = Shell };
        MainWindow = window;
        window.Closed += (_, _) =>
        {
            SaveSettings(settings);
            session.Dispose();
        };
        window.Show();
        Shell.Navigate("dashboard");

        // Re-check the licence in the background.
        if (selfTest is null)
            _ = Task.Run(() => Shell.License.RevalidateAsync());

#if DEBUG
        if (selfTest is not null)
        {
            await SelfTest.RunAsync(window, Shell, selfTest, e.Args);
            return;
        }
#endif
    }

    /// <summary>Swap the theme dictionary in place; MergedDictionaries[0] is reserved for it.</summary>
    public void ApplyTheme(bool dark)
    {
        Resources.MergedDictionaries[0] = new ResourceDictionary
        {
            Source = new Uri(dark ? "Theme.Dark.xaml" : "Theme.Light.xaml", UriKind.Relative)
        };
    }

    private static AppSettings LoadSettings()
    {
        try
        {
            string file = SettingsPath();
            return File.Exists(file)
                ? JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(file)) ?? new AppSettings()
                : new AppSettings();
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
        {
            return new AppSettings();   // a damaged settings file must not stop the app
        }
    }

    private static void SaveSettings(AppSettings settings)
    {
        try
        {
            Directory.CreateDirectory(StateRoot());
            File.WriteAllText(SettingsPath(), JsonSerializer.Serialize(settings));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
    }

    /// <summary>The value following <paramref name="flag"/> in the command line, or null.</summary>
    internal static string? Arg(string[] args, string flag)
    {
        int i = Array.IndexOf(args, flag);
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }
}

/// <summary>
/// The WPF implementation of IUiServices: dialogs are modal to the main window.
///
/// Modal asks (Confirm/Inform/Error, restart) are suppressed in Automated mode - they block a
/// headless run forever - and the message they would have shown is recorded in Messages so a
/// self-test can still exercise and assert the client-message paths.
/// </summary>
public sealed class WpfUiServices : IUiServices
{
    private readonly Dispatcher _dispatcher;

    public WpfUiServices(Dispatcher dispatcher) => _dispatcher = dispatcher;

    /// <summary>True for a headless self-test: suppress the modal dialogs a run would hang on.</summary>
    public bool Automated { get; set; }
    /// <summary>Messages that would have been shown to the user, recorded while Automated.</summary>
    public List<string> Messages { get; } = new();

    public string? PickFolder(string title, string? start = null)
    {
        if (Automated) return null;   // a folder picker would hang a headless run
        OpenFolderDialog dlg = new() { Title = title };
        if (!string.IsNullOrEmpty(start) && Directory.Exists(start)) dlg.InitialDirectory = start;
        return dlg.ShowDialog() == true ? dlg.FolderName : null;
    }

    public string? PickFile(string title, string filter)
    {
        if (Automated) return null;   // a file picker would hang a headless run
        OpenFileDialog dlg = new() { Title = title, Filter = filter };
        return dlg.ShowDialog() == true ? dlg.FileName : null;
    }

    public bool Confirm(string title, string message)
    {
        if (Automated) { Messages.Add(AuditKeys.MsgDialog + title); return false; }
        return MessageBox.Show(Application.Current.MainWindow, message, title,
            MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes;
    }

    public void Inform(string title, string message)
    {
        if (Automated) { Messages.Add(AuditKeys.MsgDialogInfo + title + AuditKeys.MsgSep + message); return; }
        MessageBox.Show(Application.Current.MainWindow, message, title,
            MessageBoxButton.OK, MessageBoxImage.Information);
    }

    public void Error(string title, string message)
    {
        if (Automated) { Messages.Add(AuditKeys.MsgDialogError + title + AuditKeys.MsgSep + message); return; }
        MessageBox.Show(Application.Current.MainWindow, message, title,
            MessageBoxButton.OK, MessageBoxImage.Error);
    }

    public void OpenPath(string path)
    {
        if (Automated) { Messages.Add(AuditKeys.MsgOpen + path); return; }   // shell-open a path would hang a headless run
        try
        {
            System.Diagnostics.Process.Start(
                new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true });
        }
        catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or FileNotFoundException)
        {
            Error(AuditKeys.DlgCouldNotOpen, ex.Message);
        }
    }

    public void OnUi(Action action)
    {
        if (_dispatcher.CheckAccess()) action();
        else _dispatcher.Invoke(action);
    }

    public void RestartAsAdministrator()
    {
        if (Automated) { Messages.Add(AuditKeys.MsgRestart); return; }   // would kill a headless run
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(
                Environment.ProcessPath!) { UseShellExecute = true, Verb = AuditKeys.VerbRunAs });
            Application.Current.Shutdown();
        }
        catch (System.ComponentModel.Win32Exception) { /* elevation declined: stay in read-only mode */ }
    }

    public void CopyText(string text)
    {
        try { System.Windows.Clipboard.SetText(text); }
        catch (COMException) { /* clipboard busy: not worth interrupting the user */ }
    }
}

/// <summary>true is visible, false is collapsed, so a page both appears and makes no space.</summary>
public sealed class BoolVisibleConverter : IValueConverter
{
    public bool Invert { get; set; }
    public object Convert(object value, Type t, object p, CultureInfo c) =>
        (value is bool b && b) ^ Invert ? Visibility.Visible : Visibility.Collapsed;
    public object ConvertBack(object value, Type t, object p, CultureInfo c) => Binding.DoNothing;
}

/// <summary>Non-empty string / non-zero count is visible; zero and empty collapse the panel.</summary>
public sealed class NotEmptyVisibleConverter : IValueConverter
{
    public bool Invert { get; set; }
    public object Convert(object value, Type t, object p, CultureInfo c)
    {
        bool has = value switch
        {
            string s => s.Length > 0,
            int i => i != 0,
            null => false,
            _ => true
        };
        return has ^ Invert ? Visibility.Visible : Visibility.Collapsed;
    }
    public object ConvertBack(object value, Type t, object p, CultureInfo c) => Binding.DoNothing;
}

/// <summary>
/// Maps an entry's <see cref="Tone"/> to a theme brush resource; an unknown value falls back
/// to the body text brush.
/// </summary>
public sealed class ToneBrushConverter : IValueConverter
{
    public object Convert(object value, Type t, object p, CultureInfo c) => value switch
    {
        Tone.Good => Application.Current.FindResource(AuditKeys.ResSuccess),
        Tone.Even => Application.Current.FindResource(AuditKeys.ResInfo),
        Tone.Caution => Application.Current.FindResource(AuditKeys.ResWarning),
        Tone.Issue => Application.Current.FindResource(AuditKeys.ResDanger),
        _ => Application.Current.FindResource(AuditKeys.ResBodyTextBrush)
    };
    public object ConvertBack(object value, Type t, object p, CultureInfo c) => Binding.DoNothing;
}

/// <summary>
/// Maps a floor-report step status (OK / WARN / FAIL) to its theme brush.
/// </summary>
public sealed class StepBrushConverter : IValueConverter
{
    public object Convert(object value, Type t, object p, CultureInfo c) => (value as string) switch
    {
        AuditKeys.StepOk => Application.Current.FindResource(AuditKeys.ResSuccess),
        AuditKeys.StepWarn => Application.Current.FindResource(AuditKeys.ResWarning),
        _ => Application.Current.FindResource(AuditKeys.ResDanger)
    };
    public object ConvertBack(object value, Type t, object p, CultureInfo c) => Binding.DoNothing;
}

/// <summary>Status glyph for a floor-report step, keyed off the OK / WARN / FAIL word.</summary>
public sealed class StepGlyphConverter : IValueConverter
{
    public object Convert(object value, Type t, object p, CultureInfo c) => (value as string) switch
    {
        AuditKeys.StepOk => "\u2714",
        AuditKeys.StepWarn => "!",
        _ => "\u2718"
    };
    public object ConvertBack(object value, Type t, object p, CultureInfo c) => Binding.DoNothing;
}

/// <summary>
/// Resolves the navigation list's selected item for the trigger that highlights the matching
/// navigation entry. Only one-way conversion is supported.
/// </summary>
public sealed partial class NavSelectedConverter : IMultiValueConverter
{
    public object[] ConvertBack(object value, Type[] t, object p, CultureInfo c) =>
        throw new NotSupportedException();
}

public sealed class RecordingStateConverter : IValueConverter
{
    public object Convert(object value, Type t, object p, CultureInfo c) => value is RecordingState state
        ? state switch
        {
            RecordingState.Present => AuditKeys.RecStatePlayable,
            RecordingState.Damaged => AuditKeys.RecStateDamaged,
            _ => AuditKeys.RecStateInRecycleBin
        }
        : AuditKeys.RecStateInRecycleBin;
    public object ConvertBack(object value, Type t, object p, CultureInfo c) => Binding.DoNothing;
}

/// <summary>
/// Formats a duration; anything that is not a time span shows a dash.
/// </summary>
public sealed class DurationConverter : IValueConverter
{
    public object Convert(object value, Type t, object p, CultureInfo c)
    {
        if (value is not TimeSpan span) return AuditKeys.DashField;
        return span.ToString(AuditKeys.DurationFmt);
    }

    public object ConvertBack(object value, Type t, object p, CultureInfo c) => Binding.DoNothing;
}

/// <summary>
/// Perceptual picture hash used to find duplicate photos.
/// </summary>
public sealed class WpfPictureHasher : IPictureHasher
{
    /// <summary>
    /// Both hashes of a picture, EXIF-oriented and decoded 256 px wide: the first
    /// over the whole frame, the second over the centre square. Null when the stream is
    /// not an image our decoders understand, or is too small to hash.
    /// </summary>
    public (ulong Global, ulong Crop)? Hash(Stream picture)
    {
        try
        {
            BitmapImage src = new();
            src.BeginInit();
            src.StreamSource = picture;
            src.CacheOption = BitmapCacheOption.OnLoad;
            src.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
            src.DecodePixelWidth = 256;
            src.EndInit();
            src.Freeze();

            BitmapSource bmp = src;
            picture.Position = 0;
            int turn = Orientation(picture) switch
            {
                6 => 90,     // rotated 90 degrees clockwise
                3 => 180,
                8 => 270,    // rotated 90 degrees counter-clockwise
                _ => 0
            };
            if (turn != 0)
            {
                bmp = new TransformedBitmap(bmp, new System.Windows.Media.RotateTransform(turn));
                bmp.Freeze();
            }

            FormatConvertedBitmap gray = new(bmp, PixelFormats.Gray8, null, 0);
            int w = gray.PixelWidth, h = gray.PixelHeight;
            if (w < 9 || h < 8) return null;

            byte[] px = new byte[w * h];
            gray.CopyPixels(px, w, 0);
            int side = Math.Min(w, h);
            return (Dhash(px, w, 0, 0, w, h),
                    Dhash(px, w, (w - side) / 2, (h - side) / 2, side, side));
        }
        catch (Exception ex) when (ex is NotSupportedException or FileFormatException
            or ArgumentException or InvalidOperationException or IOException
            or OverflowException or System.Runtime.InteropServices.COMException)
        {
            return null;        // RAW / corrupt / unreadable - byte-level only
        }
    }

    /// <summary>
    /// dHash: area-average 9 columns by 8 rows over the region, then a bit per
    /// adjacent-column step (64 of them).
    /// </summary>
    private static ulong Dhash(byte[] px, int pitch, int x0, int y0, int w, int h)
    {
        Span<double> grid = stackalloc double[8 * 9];

        for (int r = 0; r < 8; r++)
        {
            int top = y0 + r * h / 8, bottom = Math.Max(top + 1, y0 + (r + 1) * h / 8);
            for (int cell = 0; cell < 9; cell++)
            {
                int left = x0 + cell * w / 9, right = Math.Max(left + 1, x0 + (cell + 1) * w / 9);
                double sum = 0;
                for (int y = top; y < bottom; y++)
                    for (int x = left; x < right; x++)
                        sum += px[y * pitch + x];
                grid[r * 9 + cell] = sum / ((right - left) * (bottom - top));
            }
        }

        ulong hash = 0;
        for (int r = 0; r < 8; r++)
            for (int cell = 0; cell < 8; cell++)
                hash = (hash << 1) | (grid[r * 9 + cell] > grid[r * 9 + cell + 1] ? 1UL : 0UL);
        return hash;
    }

    /// <summary>EXIF orientation (1 when absent or unreadable).</summary>
    private static int Orientation(Stream picture)
    {
        try
        {
            BitmapFrame f = BitmapDecoder.Create(picture,
                BitmapCreateOptions.DelayCreation | BitmapCreateOptions.IgnoreColorProfile,
                BitmapCacheOption.None).Frames[0];
            if (f.Metadata is BitmapMetadata m && m.ContainsQuery("System.Photo.Orientation"))
            {
                if (m.GetQuery("System.Photo.Orientation") is ushort o) return o;
            }
        }
        catch (Exception ex) when (ex is NotSupportedException or FileFormatException
            or ArgumentException or InvalidOperationException or IOException
            or System.Runtime.InteropServices.COMException) { }
        return 1;
    }
}
