using System.Net.Http;
using System.Threading.Tasks;
using SyteDor.Core;
using SyteDor.Licensing;

namespace SyteDor.UI.ViewModels;

/// <summary>Activation screens: Activate online (recommended), Activate offline (key), Buy, and — once
/// licensed — Remove license.</summary>
public sealed class LicenseViewModel : ObservableObject, IRefreshable
{
    private readonly Session _s;
    private readonly ILicenseService _online;

    /// <summary>The purchase_code the user activates online with.</summary>
    public string PurchaseCode { get; set; } = "";
    public string MachineId { get => _s.License.MachineId; }            // the user sends this to get an offline key
    public string SignedKey { get; set; } = "";
    public string Edition { get => _s.License.Status.EditionName; }
    private string _message;
    public string Message { get => _message; set => Set(ref _message, value); }

    public AsyncRelayCommand ActivateOnlineCommand { get; }
    public RelayCommand ActivateKeyCommand { get; }
    public RelayCommand CopyIdCommand { get; }
    public RelayCommand BuyCommand { get; }
    public AsyncRelayCommand RemoveCommand { get; }

    // Message is initialised here (not at the field declaration) because it reads the live Session, which the
    // field initialisers above can't reference.
    public LicenseViewModel(Session s, ILicenseService? online = null)
    {
        _s = s;
        _online = online ?? new HttpsLicenseService(new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) });
        ActivateOnlineCommand = new AsyncRelayCommand(ActivateOnlineAsync);
        ActivateKeyCommand = new RelayCommand(ActivateKey);
        CopyIdCommand = new RelayCommand(() => _s.Ui.CopyText(_s.License.MachineId));
        BuyCommand = new RelayCommand(() => _s.Ui.OpenPath(Branding.BuyUrl));
        RemoveCommand = new AsyncRelayCommand(RemoveAsync, () => _s.License.Status.IsLicensed);
        _message = _s.License.Status.Message;
    }

    public void Refresh()                                       // after a license action, refresh the edition display
    {
        OnPropertyChanged(nameof(Edition));
        RemoveCommand.Refresh();
    }

    private async Task ActivateOnlineAsync()
    {
        Message = LoadingPanel.Message;
        OnlineActivationResult r =
            await _online.ActivateAsync(PurchaseCode, _s.License.MachineId).ConfigureAwait(true);   // back on the UI thread
        if (!r.Success || r.LicenseKey == null) { Message = r.Message; return; }
        string? error = _s.License.Activate(r.LicenseKey);                       // save the signed key locally
        if (error == null) _s.License.RememberPurchaseCode(PurchaseCode);        // and the purchase_code, for re-checks & removal
        Message = error ?? _s.License.Status.Message;
        Refresh();
    }

    private void ActivateKey()
    {
        string? error = _s.License.Activate(SignedKey);
        Message = error ?? _s.License.Status.Message;
        Refresh();
    }

    /// <summary>Remove this computer's license: confirm, tell the site to free the seat (best effort — if the
    /// site can't be reached the local license is still removed), then forget it here.</summary>
    private async Task RemoveAsync()
    {
        if (!_s.Ui.Confirm("Remove licence", "Remove the licence from this computer? The program goes back to TRIAL.")) return;
        bool serverFreed = false;
        string? pc = _s.License.PurchaseCode;
        if (pc != null) serverFreed = await _online.DeactivateAsync(pc, _s.License.MachineId).ConfigureAwait(true);
        bool activated = _s.License.PurchaseCode != null;
        _s.License.Remove();
        Message = activated && !serverFreed
            ? "The licence was removed from this computer, but the activation server could not be reached to free its seat."
            : "The licence was removed from this computer.";
        Refresh();
    }

    /// <summary>Quietly re-check this computer's license against the site: if it has been revoked, drop the
    /// local license. Any other answer leaves the license as it is.</summary>
    public async Task RevalidateAsync()
    {
        string? pc = _s.License.PurchaseCode;
        if (pc == null || !_s.License.Status.IsLicensed) return;   // only an activated license needs the check
        OnlineCheck check = await _online.ValidateAsync(pc, _s.License.MachineId).ConfigureAwait(true);
        if (check == OnlineCheck.Revoked) _s.Ui.OnUi(DropRevokedLicense);      // drop the local key on the UI thread
    }

    private void DropRevokedLicense()
    {
        _s.License.Remove();
        Message = "The activation server revoked this licence; the program is back to TRIAL.";
    }
}
