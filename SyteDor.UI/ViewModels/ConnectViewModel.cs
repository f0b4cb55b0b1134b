/*
 * Lets the user choose the session's data source: either a phone found over ADB or a local backup
 * folder. RefreshCommand asks the session's Adb for devices on a background thread, refills
 * Devices and preselects one. UsePhoneCommand is enabled only while the selected device reports
 * Ready. It builds an AdbPhoneSource off the UI thread, stores it in the session and navigates to
 * the scan screen. UseFolderCommand picks a folder, remembers it in settings and sets a
 * LocalFolderSource instead. Status carries progress and outcome text for the view throughout.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SyteDor.Adb;
using SyteDor.Core;
using SyteDor.Sources;

namespace SyteDor.UI.ViewModels;

/// Brand-specific guidance shown while waiting for the phone to appear.
public sealed record BrandHelp(string Brand, string Steps);

public sealed class ConnectViewModel : ObservableObject, IRefreshable
{
    private readonly Session _session;
    private readonly ShellViewModel _shell;
    private AdbDevice? _selected;
    private bool _useRoot;
    private string _status = "חברו את הטלפון למחשב בכבל USB";

    public ObservableCollection<AdbDevice> Devices { get; } = new();
    public AsyncRelayCommand RefreshCommand { get; }
    public AsyncRelayCommand UsePhoneCommand { get; }
    public RelayCommand UseFolderCommand { get; }

    /// Instructions shown on the connect screen, grouped by manufacturer.
    public static IReadOnlyList<BrandHelp> Help { get; } = new[]
    {
        new BrandHelp("Xiaomi / Redmi / Poco", "להפעיל מפתחים (הקשה 7 פעמים על \"מספר הגרסה\") ← לאפשר \"ניפוי USB\" ← \"ניפוי USB (הגדרות אבטחה)\" להרשאה זמנית."),
        new BrandHelp("Samsung", "להפעיל מפתחים ← לאפשר \"ניפוי USB\" ← לאשר את טביעת האצבע מול המחשב בחלון שיופיע בטלפון."),
        new BrandHelp("Oppo / Oneplus / Realme / Vivo", "להפעיל מפתחים ← לאפשר \"ניפוי USB\" ← לאשר את ההרשאה שתופיע על המסך."),
        new BrandHelp("Huawei / Honor", "להפעיל מפתחים ← לאפשר \"ניפוי USB\", ולסמן את המחשב כמהימן בחלון ההרשאות."),
        new BrandHelp("Nokia / Motorola / Android אחר", "להפעיל מפתחים ← לאפשר \"ניפוי USB\" ← לאשר את החיבור מול המחשב."),
        new BrandHelp("Google Pixel", "כיבוי, ואז אתחול עם רשהו Win/Num/Scroll Lock מקשים גבוהות, ובחירה ב-Factory mode."),
    };

    public ConnectViewModel(Session s, ShellViewModel shell)
    {
        _session = s;
        _shell = shell;
        RefreshCommand = new AsyncRelayCommand(RefreshDevicesAsync);
        // The enabled check reads Selected, so the Selected setter must call Refresh on this
        // command, or the button would keep a stale state after the selection changes.
        UsePhoneCommand = new AsyncRelayCommand(UsePhoneAsync, () => Selected?.Ready == true);
        UseFolderCommand = new RelayCommand(UseFolder);
    }

    public AdbDevice? Selected
    {
        get => _selected;
        // Refresh runs after Set so that the Ready check sees the new value.
        set { Set(ref _selected, value); UsePhoneCommand.Refresh(); }
    }

    public bool UseRoot
    {
        get => _useRoot;
        set => Set(ref _useRoot, value);
    }

    public string Status
    {
        get => _status;
        set => Set(ref _status, value);
    }

    /// <summary>
    /// Refreshing this screen does nothing; device searches happen only through RefreshCommand.
    /// </summary>
    public void Refresh() { }

    private async Task RefreshDevicesAsync()
    {
        var adb = _session.Adb;
        // Without an Adb component the search stops here and the existing Devices list is left as
        // it was.
        if (adb == null)
        {
            Status = "רכיב ה־\"מתווך\" לתקשורת עם הטלפון אינו זמין בתיקיית היישום.";
            return;
        }
        Status = "מחפשים טלפון...";
        // The old list stays on screen until the search returns, and only then is it cleared and
        // refilled.
        var found = await Task.Run(adb.Devices);
        Devices.Clear();
        foreach (var device in found)
            Devices.Add(device);
        // Prefers the first Ready device and falls back to the first listed one, so Selected is
        // null only when nothing was found; for example, with an unready A and a ready B, B is
        // selected.
        Selected = Devices.FirstOrDefault(d => d.Ready) ?? Devices.FirstOrDefault();
        // Because a ready device is always preferred, the selected device's Advice is shown only
        // when no listed device is ready.
        Status = found.Count == 0 ? "לא נמצא טלפון מחובר"
            : Selected is { Ready: false } ? Selected.Advice
            : $"{found.Count(d => d.Ready)} מכשירים זמינים";
    }

    private async Task UsePhoneAsync()
    {
        if (Selected == null || _session.Adb == null)
            return;
        var adb = _session.Adb;
        Status = "בודקים גישה...";
        // Serial and UseRoot are captured before the background call, so changes in the UI during
        // the await cannot alter the source being built.
        var serial = Selected.Serial;
        var root = UseRoot;
        // The source is constructed on a background thread while Status shows the checking
        // message.
        var source = await Task.Run(() => new AdbPhoneSource(adb, serial, root));
        _session.Source = source;
        _session.Note($"נבחר טלפון: {source.Device.Display}. (מזהה: {serial}; הרשאת שורש: {(source.Device.Rooted ? "אושרה" : "לא קיימת")})");
        // The warning appears only when root was requested but the device does not report it; the
        // non-rooted source is still kept and used.
        if (root && !source.Device.Rooted)
            _session.Ui.Inform("בקשת גישת שורש", "הטלפון לא אישר גישת שורש. סריקה רגילה מחקת רק גיבויים שנמחקו ונשארו במסגרת Android אחרת.");
        Status = $"נבחר הטלפון ({source.Device.Display})";
        _shell.Navigate("scan");
    }

    private void UseFolder()
    {
        // The last used folder is offered as the starting point; a null result means the user
        // cancelled, and nothing in the session changes.
        var folder = _session.Ui.PickFolder("בחירת עותק מגיבוי בטלפון", _session.Settings.LastFolder);
        if (folder == null)
            return;
        _session.Settings.LastFolder = folder;
        _session.Source = new LocalFolderSource(folder, null);
        _session.Note("נטען עותק מגיבוי בטלפון: " + folder);
        _shell.Navigate("scan");
    }
}
