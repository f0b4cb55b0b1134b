/*
 * Runs a phone scan on the session's current source with the chosen options, and shows progress
 * lines and reported limits. StartAsync makes a timestamped work folder in the case vault and runs
 * PhoneScan on a thread-pool thread with a cancellation token. On success it logs the result,
 * stores it in the session and moves to the dashboard. The cts field is shared with CancelCommand:
 * it is set only while a scan runs, and each change is followed by CancelCommand.Refresh so the
 * command's enabled state keeps up.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyteDor.Export;
using SyteDor.Sources;
using SyteDor.WhatsApp;

namespace SyteDor.UI.ViewModels;
// هنا شاشة المسح: تأخذ المصدر من الجلسة وتشغل المسح عليه بالخيارات المختارة.
public sealed class ScanViewModel : ObservableObject, IRefreshable
{
    private readonly Session session;
    private readonly ShellViewModel shell;
    private CancellationTokenSource? cts;
    private readonly ObservableCollection<string> lines = new();
    private readonly ObservableCollection<string> limits = new();
    private bool whatsApp = true;
    private bool business = true;
    private bool media = true;
    private bool files = true;
    private bool recordings = true;
    private bool callLog = true;
    private string backupKey = "";
    private string status = "";
    private bool busy;

    public ScanViewModel(Session s, ShellViewModel shell)
    {
        session = s;
        this.shell = shell;
        // Start is enabled only while a source exists. Refresh re-checks this after the source
        // changes.
        StartCommand = new AsyncRelayCommand(StartAsync, () => session.Source != null);
        CancelCommand = new RelayCommand(() => cts?.Cancel(), () => cts != null);
        BrowseKeyCommand = new RelayCommand(() =>
        {
            var file = session.Ui.PickFile("Backup encryption key", "*.*");
            if (file != null) BackupKey = file;
        });
    }

    /// <summary>
    /// These option toggles raise no change notice. They are read only when a scan starts.
    /// </summary>
    public bool WhatsApp { get => whatsApp; set => whatsApp = value; }
    public bool Business { get => business; set => business = value; }
    public bool Media { get => media; set => media = value; }
    public bool Files { get => files; set => files = value; }
    public bool Recordings { get => recordings; set => recordings = value; }
    public bool CallLog { get => callLog; set => callLog = value; }
    public string BackupKey { get => backupKey; set => Set(ref backupKey, value); }
    public string Status { get => status; set => Set(ref status, value); }
    public bool Busy { get => busy; set => Set(ref busy, value); }
    public ObservableCollection<string> Lines => lines;
    public ObservableCollection<string> Limits => limits;
    public AsyncRelayCommand StartCommand { get; }
    public RelayCommand CancelCommand { get; }
    public RelayCommand BrowseKeyCommand { get; }

    public string SourceText
    {
        get
        {
            var src = session.Source;
            return src == null ? "No source ready" : src.Name + (src.CanReadPrivateData ? " — app data available" : " — user-visible data only");
        }
    }

    public void Refresh()
    {
        // SourceText has no backing field, so it is announced again here whenever the source may
        // have changed.
        OnPropertyChanged(nameof(SourceText));
        StartCommand.Refresh();
    }

    private async Task StartAsync()
    {
        var source = session.Source;
        if (source == null) return;
        var vault = session.EnsureCase();
        Lines.Clear();
        Limits.Clear();
        Busy = true;
        cts = new CancellationTokenSource();
        CancelCommand.Refresh();
        // Each scan gets its own folder named from local time to the second, so two scans started
        // in the same second share a folder. A blank key becomes null, and any other key is
        // trimmed.
        var options = new ScanOptions
        {
            WorkFolder = Path.Combine(vault.Working, DateTime.Now.ToString("yyyyMMdd-HHmmss")),
            WhatsApp = WhatsApp,
            WhatsAppBusiness = Business,
            WhatsAppMedia = Media,
            PhoneFiles = Files,
            CallRecordings = Recordings,
            CallLog = CallLog,
            BackupKey = string.IsNullOrWhiteSpace(BackupKey) ? null : BackupKey.Trim()
        };
        // Progress<T> sends each report to the synchronization context captured where it is built,
        // so reports from the scan thread update Lines and Status on the calling context.
        var progress = new Progress<string>(d => { Lines.Add(d); Status = d; });
        vault.Log.Info("Scan", "Source " + source.Name);
        try
        {
            // The work runs off the calling thread. cts.Token is read here, before finally clears
            // cts.
            var result = await Task.Run(() => new PhoneScan(source, options, progress).Run(cts.Token));
            foreach (var l in result.Limits) Limits.Add(l);
            foreach (var l in result.Log) vault.Log.Info("Scan", l);
            // Limits are written as warnings after the plain log lines, and they are also shown in
            // Limits.
            foreach (var l in result.Limits) vault.Log.Warn("Scan", l);
            session.Result = result;
            // Photos and archives are counted separately, recycle-bin files are reported as
            // possibly deleted, and the chat count covers only Live messages.
            Status = $"Ready — {result.Files.Count(f => f.Category == FileCategory.Photo)} images, {result.Files.Count(f => f.Category == FileCategory.Archive)} other files, " +
                     $"{result.Files.Count(f => f.State == FileState.RecycleBin)} possibly deleted, {result.Messages.Count(m => m.Origin == MessageOrigin.Live)} chat messages, " +
                     $"{result.DeletedMessages} deleted, {result.Recordings.Count} recordings, {result.Calls.Count} calls";
            session.Note(Status);
            // Only a finished scan moves to the dashboard. Cancellation and caught failures leave
            // the user on this screen with Status explaining why.
            shell.Navigate("dashboard");
        }
        catch (OperationCanceledException)
        {
            Status = "Scan canceled.";
        }
        catch (Exception e) when (e is IOException or InvalidDataException or InvalidOperationException or UnauthorizedAccessException)
        {
            Status = "Scan failed: " + e.Message;
            vault.Log.Error("Scan", e.Message);
        }
        finally
        {
            // This runs on every exit path, so Busy drops and Cancel is disabled again even after
            // a failure.
            Busy = false;
            cts = null;
            CancelCommand.Refresh();
        }
    }
}
