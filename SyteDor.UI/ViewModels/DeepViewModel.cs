/*
 * Runs one carving scan at a time, over the connected phone, a physical drive or a chosen image
 * file, on a worker thread, and keeps the full sorted result in a private list. Every scan goes
 * through RunAsync, which takes over the stream, resets the filters, flips Busy and sorts the
 * results. Busy re-checks whether each command can run. Each filter setter calls Refilter, which
 * rebuilds the shown Items (capped at 50,000) and the summary line. Preview and Save read carved
 * items back through the stream kept from the last drive or image scan, and Dispose closes it.
 */
using System.Collections.ObjectModel;
using SyteDor.Core;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.Sources;
using SyteDor.Sources.Carving;
using System.Text.Json;

namespace SyteDor.UI.ViewModels;

/// <summary>
/// Backs the Deep tab. It carves photos and videos out of the connected phone, a physical drive or a
/// disk image, lists what was found and saves it into the case.
/// </summary>
public sealed class DeepViewModel : ObservableObject, IRefreshable, IDisposable
{
    private readonly Session session;
    private CancellationTokenSource? cancellation;
    /// <summary>
    /// Kept open after a drive or image scan so Preview and Save can read items from it. It is null
    /// after a phone scan, and the old one is disposed when a new scan starts.
    /// </summary>
    private Stream? scanStream;
    /// <summary>
    /// Full sorted result of the last scan. Items holds only the filtered part of it, and the
    /// Summary counts come from here, not from Items.
    /// </summary>
    private List<DeepItem> found = [];
    private readonly ObservableCollection<DeepItem> items = [];
    private readonly ObservableCollection<DiskInfo> disks = [];
    private readonly AsyncRelayCommand phoneScan;
    private readonly AsyncRelayCommand diskScan;
    private readonly AsyncRelayCommand imageScan;
    private readonly RelayCommand refreshDisks;
    private readonly RelayCommand cancel;
    private readonly AsyncRelayCommand save;
    private readonly RelayCommand admin;
    private bool busy;
    private string status = string.Empty;
    private DiskInfo? selectedDisk;
    private bool showPhotos = true;
    private bool showVideos = true;
    private bool hideSmall = true;
    private bool onlyDeleted;
    /// <summary>
    /// The strings here must match the ones compared in MatchesSource. Any other value, including
    /// "All", shows every item.
    /// </summary>
    private readonly IReadOnlyList<string> sources = ["Phone", "Disk image", UiStrings.SourceDrive, UiStrings.SourceBackup, "All"];
    private string sourceFilter = "All";
    private string summary = string.Empty;
    private DeepItem? selected;
    private string? previewImage;

    public DeepViewModel(Session s)
    {
        session = s;
        // These can-run checks are not re-evaluated on their own. The Busy and SelectedDisk
        // setters and Refilter call Refresh so buttons follow the state.
        phoneScan = new AsyncRelayCommand(PhoneScanAsync, () => !Busy && session.Source is not null);
        diskScan = new AsyncRelayCommand(DiskScanAsync, () => !Busy && SelectedDisk is not null);
        imageScan = new AsyncRelayCommand(ImageScanAsync, () => !Busy);
        refreshDisks = new RelayCommand(RefreshDisks);
        // Cancel only signals the token. RunAsync catches the resulting OperationCanceledException
        // and resets the state.
        cancel = new RelayCommand(() => cancellation?.Cancel(), () => Busy);
        save = new AsyncRelayCommand(SaveAsync, () => !Busy && found.Count > 0);
        admin = new RelayCommand(() => session.Ui.RestartAsAdministrator());
    }

    public ObservableCollection<DeepItem> Items => items;

    public ObservableCollection<DiskInfo> Disks => disks;

    public AsyncRelayCommand PhoneScanCommand => phoneScan;

    public AsyncRelayCommand DiskScanCommand => diskScan;

    public AsyncRelayCommand ImageScanCommand => imageScan;

    public RelayCommand RefreshDisksCommand => refreshDisks;

    public RelayCommand CancelCommand => cancel;

    public AsyncRelayCommand SaveCommand => save;

    public RelayCommand AdminCommand => admin;

    public bool Busy
    {
        get => busy;
        private set
        {
            Set(ref busy, value);
            // Every scan command and Save reads Busy in its can-run check, so all of them are
            // refreshed each time Busy flips.
            foreach (var c in (AsyncRelayCommand[])[PhoneScanCommand, DiskScanCommand, ImageScanCommand, SaveCommand])
            {
                c.Refresh();
            }

            CancelCommand.Refresh();
        }
    }

    public string Status
    {
        get => status;
        set => Set(ref status, value);
    }

    public string SourceText => session.Source is { } source ? source.Name : UiStrings.ConnectPhone;

    /// <summary>
    /// Recomputed on every read and false on any other OS. Refresh raises its change notice.
    /// </summary>
    public bool IsAdmin => OperatingSystem.IsWindows() && new System.Security.Principal.WindowsPrincipal(
        System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);

    public DiskInfo? SelectedDisk
    {
        get => selectedDisk;
        set
        {
            Set(ref selectedDisk, value);
            DiskScanCommand.Refresh();
        }
    }

    /// <summary>Lists only items known to be missing from the phone.</summary>
    public bool OnlyDeleted
    {
        get => onlyDeleted;
        set
        {
            Set(ref onlyDeleted, value);
            Refilter();
        }
    }

    /// <summary>
    /// True once any item has a NotOnPhone value, which happens only after MarkDeleted has compared
    /// carved photos with the phone.
    /// </summary>
    public bool Compared => found.Any(static d => d.NotOnPhone is not null);

    public IReadOnlyList<string> Sources => sources;

    /// <summary>Which source of results is showing — "Phone" drops anything carved off a drive or image.</summary>
    public string SourceFilter
    {
        get => sourceFilter;
        set
        {
            Set(ref sourceFilter, value);
            Refilter();
        }
    }

    private bool MatchesSource(DeepItem item)
    {
        var filter = SourceFilter;
        bool matches;
        if (filter == "Phone")
        {
            // Relies on the order of DeepSource: every value at or below MemoryCard counts as
            // phone storage, so reordering that enum changes this filter.
            matches = item.Source <= DeepSource.MemoryCard;
        }
        else if (filter == "Disk image")
        {
            matches = item.Source == DeepSource.DiskImage;
        }
        else if (filter == UiStrings.SourceDrive)
        {
            matches = item.Source == DeepSource.RawDevice;
        }
        else if (filter == UiStrings.SourceBackup)
        {
            matches = item.Source == DeepSource.Backup;
        }
        else
        {
            matches = true;
        }

        return matches;
    }

    public bool ShowPhotos
    {
        get => showPhotos;
        set
        {
            Set(ref showPhotos, value);
            Refilter();
        }
    }

    public bool ShowVideos
    {
        get => showVideos;
        set
        {
            Set(ref showVideos, value);
            Refilter();
        }
    }

    /// <summary>Sector-carved raw data is a soup of thumbnails and fragments; hidden by default.</summary>
    public bool HideSmall
    {
        get => hideSmall;
        set
        {
            Set(ref hideSmall, value);
            Refilter();
        }
    }

    public string Summary
    {
        get => summary;
        // Raises no change notice itself; Refilter raises it after setting the text.
        private set => summary = value;
    }

    public DeepItem? Selected
    {
        get => selected;
        set
        {
            Set(ref selected, value);
            // Not awaited. PreviewAsync checks that Selected is still its item before showing a
            // path, so a slow earlier preview cannot replace a newer one.
            _ = PreviewAsync();
        }
    }

    public string? PreviewImage
    {
        get => previewImage;
        private set => Set(ref previewImage, value);
    }

    public void Refresh()
    {
        OnPropertyChanged(nameof(SourceText));
        OnPropertyChanged(nameof(IsAdmin));
        PhoneScanCommand.Refresh();
        // Drives are listed only on the first refresh with an empty list; the refresh command
        // reloads them on demand.
        if (Disks.Count == 0)
        {
            RefreshDisks();
        }
    }

    /// <summary>Lists the physical drives on the machine, leaving out the system drive.</summary>
    private void RefreshDisks()
    {
        Disks.Clear();
        try
        {
            foreach (var d in RawDiskStream.ListDisks().Where(static d => !d.IsSystem))
            {
                Disks.Add(d);
            }
        }
        catch (Exception e) when (e is IOException or InvalidOperationException or System.ComponentModel.Win32Exception or JsonException)
        {
            // A listing failure becomes a status message. The selection below still runs and ends
            // up null when no drive was listed.
            Status = UiStrings.CouldNotListDrives + e.Message;
        }

        // Prefers a removable drive, then the first one, then null. Null disables the drive scan
        // through the SelectedDisk setter.
        SelectedDisk = Disks.FirstOrDefault(static d => d.Removable) ?? Disks.FirstOrDefault();
    }

    private void Refilter()
    {
        Items.Clear();
        // Caps the shown list at 50,000, so the summary's "shown" count never goes above that even
        // when more items match.
        foreach (var d in found.Where(IsShown).Take(50_000))
        {
            Items.Add(d);
        }

        var photos = found.Count(static d => d.IsPhoto);
        // Anything that is not a photo counts as a video.
        var videos = found.Count - photos;
        var small = found.Count(static d => d.Small);
        // Counts only phone-sourced items flagged true and follows HideSmall. For example, three
        // flagged items with one small gives 2 while small ones are hidden.
        var deleted = found.Count(d => d.NotOnPhone == true && d.Source <= DeepSource.MemoryCard && (!HideSmall || !d.Small));
        Summary = found.Count == 0
            ? string.Empty
            : $"{photos:N0} photos, {videos:N0} videos{(Compared ? $" · {deleted:N0} deleted from the phone" : string.Empty)} · {small:N0} small fragments{(HideSmall ? " hidden" : " shown")} · {Items.Count:N0} shown";
        OnPropertyChanged(nameof(Summary));
        OnPropertyChanged(nameof(Compared));
        SaveCommand.Refresh();
    }

    private async Task RunAsync(Func<IProgress<string>, CancellationToken, DeepScanResult> scan, Stream? disk)
    {
        // Disposes the previous stream before taking over the new one; a phone scan passes null.
        scanStream?.Dispose();
        scanStream = disk;
        found = [];
        // The OnlyDeleted and SourceFilter setters each call Refilter. With found emptied, the
        // list and summary clear before the scan starts.
        OnlyDeleted = false;
        SourceFilter = "All";
        Refilter();
        Busy = true;
        cancellation = new CancellationTokenSource();
        // Created on the UI thread, so lines reported from the worker update Status through the
        // captured synchronization context.
        var progress = new Progress<string>(line => Status = line);
        // Created before the try so both the success and the failure paths can log to the case.
        var caseFolder = session.EnsureCase();
        try
        {
            var token = cancellation.Token;
            var result = await Task.Run(() => scan(progress, token));
            // Sorts by source order, then by largest pixel area, then by size. The cast to long
            // keeps large dimensions such as 50,000 × 50,000 from overflowing int.
            found = result.Items.OrderBy(static d => d.Source).ThenByDescending(static d => (long)d.Media.Width * d.Media.Height).ThenByDescending(static d => d.Size).ToList();
            // Status still holds the last progress line from the scan, which becomes the log text.
            caseFolder.Log.Info(UiStrings.Deep, $"{Status}{UiStrings.CountsOpen}{result.FilesExamined:N0}{UiStrings.FilesSeparator}{result.BytesScanned:N0} {UiStrings.BytesClose}");
            session.Note(Status);
        }
        catch (OperationCanceledException)
        {
            Status = UiStrings.Stopped;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or InvalidOperationException)
        {
            Status = UiStrings.ScanFailed + e.Message;
            caseFolder.Log.Error(UiStrings.Deep, e.Message);
        }
        finally
        {
            // Runs after success, failure or cancel. After a failure found stays empty, so
            // Refilter shows nothing.
            Busy = false;
            cancellation = null;
            Refilter();
        }
    }

    private async Task PhoneScanAsync()
    {
        // The command is enabled only while a source is set.
        var source = session.Source!;
        // Session values are read here on the UI thread and only captured by the worker lambda.
        var working = Path.Combine(session.EnsureCase().Working, UiStrings.DeepScanFolder);
        var hasher = session.Hasher;
        var files = session.Result?.Files;
        await RunAsync((progress, token) =>
        {
            var result = DeepScan.ScanPhone(source, working, progress, token, hasher);
            // Comparison runs only with a hasher and at least one carved item that has a
            // fingerprint.
            if (hasher is not null && result.Items.Any(static d => d.Fingerprint.HasValue))
            {
                // Reuses the file list from an earlier scan when there is one, otherwise lists the
                // phone now. Only present photos up to 64 MiB (67,108,864 bytes) are compared.
                var onPhone = (files ?? PhoneFiles.Scan(source, null, token))
                    .Where(static f => f.Category == FileCategory.Photo && f.State == FileState.Present && !(f.File.Size > 64L * 1024 * 1024))
                    .Select(static f => f.File)
                    .ToList();
                progress.Report($"Comparing {result.Items.Count(static d => d.Fingerprint.HasValue):N0} carved photos with {onPhone.Count:N0} photos on the phone…");
                DeepScan.MarkDeleted(result.Items, source, onPhone, hasher, progress, token, 10);
            }

            return result;
        }, null);

        // After the scan, switches straight to deleted items if a comparison ran, and to phone
        // results if any came from the phone.
        if (Compared)
        {
            OnlyDeleted = true;
        }

        if (found.Any(static d => d.Source <= DeepSource.MemoryCard))
        {
            SourceFilter = "Phone";
        }
    }

    private async Task DiskScanAsync()
    {
        var drive = SelectedDisk!;
        // Reading a raw drive needs elevation, so the user is told and nothing is opened;
        // AdminCommand offers the restart.
        if (!IsAdmin)
        {
            session.Ui.Inform(UiStrings.AdministratorRequired, UiStrings.DriveNeedsAdministrator);
            return;
        }

        Stream disk;
        try
        {
            // Only an access error is turned into a status here; other open errors leave the
            // method.
            disk = RawDiskStream.OpenDisk(drive.Number, drive.Size);
        }
        catch (UnauthorizedAccessException e)
        {
            Status = e.Message;
            return;
        }

        session.EnsureCase().Log.Info(UiStrings.Deep, UiStrings.Scanning + drive.Display);
        // RunAsync takes over the stream and disposes it on the next scan or in Dispose.
        await RunAsync((progress, token) => DeepScan.ScanDisk(disk, drive.Model, progress, token), disk);
    }

    private async Task ImageScanAsync()
    {
        var image = session.Ui.PickFile(UiStrings.ChooseImage, UiStrings.ImageFilterName + DeepScan.ImageFilter + UiStrings.AllFilesFilter);
        if (image is null)
        {
            return;
        }

        var stream = RawDiskStream.OpenImage(image);
        session.EnsureCase().Log.Info(UiStrings.Deep, UiStrings.ScanningImage + image);
        await RunAsync((progress, token) => DeepScan.ScanDisk(stream, Path.GetFileName(image), progress, token), stream);
    }

    /// <summary>
    /// Shows the photo under the cursor, writing the item out to a working folder first when it has
    /// not been written there yet.
    /// </summary>
    private async Task PreviewAsync()
    {
        // Cleared at once so the last image is not shown while a new one is being written out.
        PreviewImage = null;
        var f = Selected;
        // Skipped during a scan because scanStream can be replaced while it runs.
        if (f is null || !f.IsPhoto || Busy)
        {
            return;
        }

        // The folder is named after the first 12 characters of the item hash, so selecting the
        // same item again reuses what was written before.
        var folder = Path.Combine(session.EnsureCase().Working, Text.PreviewsFolder, "item_" + f.Hash.Substring(0, 12));
        var source = session.Source;
        var disk = scanStream;
        var path = await Task.Run(() =>
        {
            // Writes the item only when the folder is missing or holds no files.
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length == 0)
            {
                DeepScan.Save(new[] { f }, folder, source, disk);
            }

            // Save may have written nothing, leaving no folder to read.
            if (!Directory.Exists(folder))
            {
                return null;
            }

            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).FirstOrDefault();
        });
        // Shown only if the item is still selected and has one of these image extensions; other
        // photos are written out but not displayed.
        if (Selected == f && path is not null && f.Media.Extension is ".jpg" or ".jpeg" or ".png" or ".bmp")
        {
            PreviewImage = path;
        }
    }

    public void Dispose() => scanStream?.Dispose();

    private async Task SaveAsync()
    {
        // Saving carved items is gated by the licence; without the feature the user only sees an
        // explanation.
        if (!session.License.Allows(Feature.DeepScan))
        {
            session.Ui.Inform(UiStrings.deep_scan, LicenseManager.Explain(Feature.DeepScan));
            return;
        }

        // Saves what is shown, after the filters and the 50,000 cap, not every found item. The
        // copy keeps a later Refilter from changing the list mid-save.
        List<DeepItem> items = Items.ToList();
        var kase = session.EnsureCase();
        // Each save gets its own time-stamped folder under the case's recovered folder.
        var folder = Path.Combine(kase.Recovered, UiStrings.SavedFolderPrefix + DateTime.Now.ToString(UiStrings.SavedFolderStamp));
        Busy = true;
        Status = $"{UiStrings.Saving}{items.Count:N0}{UiStrings.ItemsEllipsis}";
        var source = session.Source;
        Stream? disk = scanStream;
        try
        {
            var (saved, failed) = await Task.Run(() => DeepScan.Save(items, folder, source, disk));
            Status = $"{UiStrings.Wrote}{saved:N0} {UiStrings.ItemsTo}{folder}{(failed > 0 ? $" · {UiStrings.Failed} {failed}" : string.Empty)}";
            kase.Log.Info(UiStrings.Deep, Status);
            session.Ui.OpenPath(folder);
        }
        finally
        {
            Busy = false;
        }
    }

    private bool IsShown(DeepItem item)
    {
        // All four tests must pass. NotOnPhone == true leaves out both unknown (null) and
        // still-present items when OnlyDeleted is on.
        return (item.IsPhoto ? ShowPhotos : ShowVideos)
            && (!HideSmall || !item.Small)
            && (!OnlyDeleted || item.NotOnPhone == true)
            && MatchesSource(item);
    }
}
