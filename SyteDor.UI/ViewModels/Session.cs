/*
 * Holds app-wide state that views share: the phone source, its scan result, the open case folder
 * and its evidence log, settings, a recent-activity feed and a lazily made ADB client. Replacing
 * the source disposes the old one and clears the result, and creating or opening a case swaps Log
 * to that case's log. License changes, along with source, result and case updates, all raise
 * Changed.
 */
using System;
using System.Collections.ObjectModel;
using SyteDor.Adb;
using SyteDor.Core;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.Sources;

namespace SyteDor.UI.ViewModels;

/// <summary>App-wide state shared by every view: the device source, the scan, the case, the evidence
/// log, shared services (picture hashing, ADB), settings.</summary>
public sealed class Session : ObservableObject, IDisposable
{
    private IPhoneSource? _source;
    private ScanResult? _result;
    private AdbClient? _adb;

    public IUiServices Ui { get; }
    public LicenseManager License { get; }
    public AppSettings Settings { get; }
    public EvidenceLog Log { get; private set; } = new EvidenceLog();
    public ObservableCollection<string> Activity { get; } = new();

    /// <summary>Fires when the source, scan, case, or license change (for UI refresh).</summary>
    public event Action? Changed;

    public Session(IUiServices ui, LicenseManager license, AppSettings settings)
    {
        Ui = ui; License = license; Settings = settings;
        License.Changed += _ => Changed?.Invoke();
    }

    public IPhoneSource? Source
    {
        get => _source;
        // The outgoing source is disposed before the swap, and the old scan is dropped because it
        // came from that source; setting Result to null raises Changed as well.
        set { _source?.Dispose(); _source = value; Result = null; OnPropertyChanged(nameof(Source)); Changed?.Invoke(); }
    }

    public ScanResult? Result
    {
        get => _result;
        set { Set(ref _result, value, nameof(Result)); Changed?.Invoke(); }
    }

    public CaseFolder? Case { get; private set; }
    public IPictureHasher? Hasher { get; set; }

    public CaseFolder EnsureCase()
    {
        if (Case != null) return Case;
        // With no source, the case gets empty device fields and Rooted false.
        DeviceInfo d = Source?.Device ?? new DeviceInfo("", "", "", "", false);
        CaseInfo info = new CaseInfo
        {
            DeviceBrand = d.Brand, DeviceModel = d.Model, AndroidVersion = d.AndroidVersion,
            DeviceSerial = d.Serial, Rooted = d.Rooted, Source = Source?.Name ?? "",
            Technician = Settings.Technician,
        };
        Case = CaseFolder.Create(Settings.CasesRoot, info);
        // From here on, log entries go to the case's own evidence log instead of the session's
        // initial one.
        Log = Case.Log;
        Changed?.Invoke();
        return Case;
    }

    public void OpenCase(string root)
    {
        Case = CaseFolder.Open(root);
        Log = Case.Log;
        Changed?.Invoke();
    }

    /// <summary>
    /// Entries are added through Ui.OnUi, newest first, and the feed is trimmed to its 500 most
    /// recent lines.
    /// </summary>
    public void Note(string s) => Ui.OnUi(() =>
    {
        Activity.Insert(0, $"{DateTime.Now:HH:mm:ss}  {s}");
        while (Activity.Count > 500) Activity.RemoveAt(Activity.Count - 1);
    });

    /// <summary>Shared ADB client. Null when adb.exe isn't bundled.</summary>
    public AdbClient? Adb
    {
        get
        {
            // If the constructor throws FileNotFoundException, _adb stays null, so the next access
            // tries to create the client again.
            if (_adb == null) { try { _adb = new AdbClient(); } catch (System.IO.FileNotFoundException) { } }
            return _adb;
        }
    }

    public void Dispose() => _source?.Dispose();
}

/// <summary>Persisted settings.</summary>
public sealed class AppSettings
{
    public bool DarkTheme { get; set; }
    public string CasesRoot { get; set; } = CaseFolder.DefaultCasesRoot;
    public string Technician { get; set; } = "";
    public string? LastFolder { get; set; }
}
