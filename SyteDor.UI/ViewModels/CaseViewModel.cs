/*
 * Shows and edits the details of the case held in the shared Session, lists that case's log, and
 * offers commands to save the details, write an HTML report of the session's scan result, open the
 * case folder, or open an existing case. Refresh copies the case info into the bound properties,
 * or takes only the technician from settings when no case exists. It then raises change
 * notifications for every text property itself, because the setters do not. Each command that
 * changes the session calls Refresh afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SyteDor.Core;
using SyteDor.Core.i18n;
using SyteDor.Reports;

namespace SyteDor.UI.ViewModels;

public sealed class CaseViewModel : ObservableObject, IRefreshable
{
    private readonly Session session;

    public string CustomerName { get => customerName; set => customerName = value; }
    private string customerName = Strings.None;
    public string PhoneNumber { get => phoneNumber; set => phoneNumber = value; }
    private string phoneNumber = Strings.None;
    public string Technician { get => technician; set => technician = value; }
    private string technician = Strings.None;
    public string Notes { get => notes; set => notes = value; }
    private string notes = Strings.None;

    /// <summary>
    /// Rebuilt from the case log on every Refresh; each line shows local time, the level padded to
    /// seven characters, then category and message.
    /// </summary>
    public ObservableCollection<string> Log { get; } = new();

    /// <summary>
    /// Shows the case id and root folder, or a placeholder while the session has no case.
    /// </summary>
    public string CaseText => session.Case is { } c
        ? c.Info.CaseId + " — " + c.Root
        : Strings.NoCaseSelectedYet;

    public RelayCommand SaveInfoCommand { get; }
    public RelayCommand ReportCommand { get; }
    public RelayCommand OpenFolderCommand { get; }
    public RelayCommand OpenCaseCommand { get; }

    public CaseViewModel(Session s)
    {
        session = s;
        SaveInfoCommand = new RelayCommand(SaveInfo);
        // Enabled only while the session holds a scan result; Refresh re-evaluates this through
        // ReportCommand.Refresh.
        ReportCommand = new RelayCommand(Report, () => session.Result != null);
        OpenFolderCommand = new RelayCommand(() => { if (session.Case != null) session.Ui.OpenPath(session.Case.Root); });
        OpenCaseCommand = new RelayCommand(OpenCase);
        Refresh();
    }

    public void Refresh()
    {
        if (session.Case is { } c)
        {
            CustomerName = c.Info.CustomerName;
            PhoneNumber = c.Info.PhoneNumber;
            Technician = c.Info.Technician;
            Notes = c.Info.Notes;

            Log.Clear();
            // Entries are reversed, so the last stored entry appears at the top.
            foreach (var e in c.Log.Entries.Reverse())
                Log.Add($"{e.TimeUtc.ToLocalTime():G} | {e.Level,-7} | {e.Category}: {e.Message}");
        }
        else
        {
            // Without a case only Technician is prefilled; the other fields keep whatever they
            // held.
            Technician = session.Settings.Technician;
        }

        // Bindings see new values only through these notifications, since the property setters
        // raise none.
        foreach (var property in new[] { nameof(CaseText), nameof(CustomerName), nameof(PhoneNumber), nameof(Technician), nameof(Notes) })
            OnPropertyChanged(property);
        ReportCommand.Refresh();
    }

    private void SaveInfo()
    {
        // Creating the case refreshes every page, this one too: read what was typed first.
        var (customer, phone, technician, notes) = (CustomerName.Trim(), PhoneNumber.Trim(), Technician.Trim(), Notes);
        var kase = session.EnsureCase();
        kase.Info.CustomerName = customer;
        kase.Info.PhoneNumber = phone;
        kase.Info.Technician = technician;
        kase.Info.Notes = notes;
        // Stored in settings so a later session without a case starts with this technician through
        // Refresh.
        session.Settings.Technician = kase.Info.Technician;
        kase.Save();
        kase.Log.Info(Strings.CaseCategory, Strings.CaseDetailsSaved);
        Refresh();
    }

    private void Report()
    {
        var result = session.Result;
        if (result == null) return;

        var kase = session.EnsureCase();
        // The name is stamped to the minute, so two reports made within the same minute get the
        // same path.
        var path = Path.Combine(kase.Reports, $"{DateTime.Now:yyyyMMdd_HHmm} ztráty (report).html");
        ScanReport.Write(path, kase, result, session.Source?.Name ?? Strings.None, session.License.Status);
        kase.Log.Info(Strings.ReportSaved, Strings.ReportSavedMessage + path);
        session.Ui.OpenPath(path);
        Refresh();
    }

    private void OpenCase()
    {
        var folder = session.Ui.PickFolder(Strings.OpenExistingCase, session.Settings.CasesRoot);
        // Null means the folder picker was cancelled.
        if (folder == null) return;
        try
        {
            session.OpenCase(folder);
            Refresh();
        }
        catch (Exception e) when (e is IOException or System.Text.Json.JsonException or InvalidDataException)
        {
            session.Ui.Error(Strings.NotCase, Strings.NotCaseOpenMessage + e.Message);
        }
    }
}
