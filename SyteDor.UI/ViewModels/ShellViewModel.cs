using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyteDor.Core;
using SyteDor.Core.i18n;

namespace SyteDor.UI.ViewModels;

/// <summary>The application shell: left nav + the current page view model.</summary>
public sealed class ShellViewModel : ObservableObject
{
    public Session Session { get; }
    public ObservableCollection<NavItem> Nav { get; }
    public RelayCommand NavigateCommand { get; }
    public LicenseViewModel License { get; }
    public SettingsViewModel Settings { get; }

    private object? _current;
    public object? Current { get => _current; private set => Set(ref _current, value); }

    private string _currentKey = Strings.NavHome;
    public string CurrentKey { get => _currentKey; private set => Set(ref _currentKey, value); }

    // One instance per page key, reused across nav re-visits so a re-built page keeps its
    // in-flight work (e.g. it stays 'Working' and still disables Connect/Next-step) instead
    // of a fresh instance spinning up while a background task is mid-run.
    private readonly Dictionary<string, object> _pages = new();

    public ShellViewModel(Session s)
    {
        Session = s;
        License = new LicenseViewModel(s);
        Settings = new SettingsViewModel(s);
        NavigateCommand = new RelayCommand(p => Navigate(p switch { NavItem n => n.Key, string k => k, _ => Strings.NavHome }));
        Nav = new ObservableCollection<NavItem>
        {
            new(Strings.NavHome,        Strings.NavHome,        SegoeMDL2.Home),
            new(Strings.NavConnect,     Strings.NavConnect,     SegoeMDL2.Phone),
            new(Strings.NavScan,        Strings.NavScan,        SegoeMDL2.Home),
            new(Strings.NavFiles,       Strings.NavFiles,       SegoeMDL2.OpenFolder),
            new(Strings.NavDeepDrive,   Strings.NavDeepDrive,   SegoeMDL2.ListMirrored),
            new(Strings.NavChats,       Strings.NavChats,       SegoeMDL2.ChatBold),
            new(Strings.NavRecordings,  Strings.NavRecordings,  SegoeMDL2.Music),
            new(Strings.NavCalls,       Strings.NavCalls,       SegoeMDL2.Phone),
            new(Strings.NavMedia,       Strings.NavMedia,       SegoeMDL2.OpenFile),
            new(Strings.NavSaveToCase,  Strings.NavSaveToCase,  SegoeMDL2.Save),
            new(Strings.NavCase,        Strings.NavCase,        SegoeMDL2.Fingerprint),
            new(Strings.NavLicense,     Strings.NavLicense,     SegoeMDL2.More),
            new(Strings.NavSettings,    Strings.NavSettings,    SegoeMDL2.Settings),
        };
        // Any session change refreshes the status bar and every page built so far.
        s.Changed += () => s.Ui.OnUi(() =>
        {
            OnPropertyChanged(nameof(EditionText)); OnPropertyChanged(nameof(LicenseBanner));
            OnPropertyChanged(nameof(CaseTitle)); OnPropertyChanged(nameof(SourceTitle));
            foreach (var r in _pages.Values.OfType<IRefreshable>()) r.Refresh();
        });
    }

    public void Navigate(string key)
    {
        if (!_pages.TryGetValue(key, out var vm))
        {
            vm = key switch
            {
                Strings.NavHome => new HomeViewModel(Session, this),
                Strings.NavConnect => new ConnectViewModel(Session, this),
                Strings.NavScan => new ScanViewModel(Session, this),
                Strings.NavChats => new ChatsViewModel(Session),
                Strings.NavFiles => new FilesViewModel(Session),
                Strings.NavDeepDrive => new DeepViewModel(Session),
                Strings.NavRecordings => new RecordingsViewModel(Session),
                Strings.NavCalls => new CallsViewModel(Session),
                Strings.NavMedia => new MediaViewModel(Session),
                Strings.NavSaveToCase => new SaveViewModel(Session),
                Strings.NavCase => new CaseViewModel(Session),
                Strings.NavLicense => License,
                Strings.NavSettings => Settings,
                _ => new HomeViewModel(Session, this),
            };
            _pages[key] = vm;
        }
        // A freshly built page always refreshes; a reused one refreshes only from a stable
        // state (inside its own Refresh guard) so an in-flight scan/connect is left alone.
        if (vm is IRefreshable r) r.Refresh();
        CurrentKey = key; Current = vm;
    }

    // ---- Status bar ----
    public string EditionText => Session.License.Status.EditionName;
    public bool ShowLicenseBanner => !Session.License.Status.IsLicensed;
    public string LicenseBanner => Strings.LicenseOpenerBanner;
    public string CaseTitle => Session.Case is { } c ? $"{Strings.CasePrefix}{c.Info.CaseId}" : Strings.CaseNone;
    public string SourceTitle => Session.Source is { } s
        ? (string.IsNullOrEmpty(s.Device.Display) ? s.Name : s.Device.Display)
        : Strings.SourceNone;
}
