/*
 * Exports the session's scan result into a new time-stamped folder under the case's Recovered
 * directory, according to the check boxes: chat transcripts, call and recording lists, filtered
 * phone files, call recordings and WhatsApp media. SaveAsync checks for a result, a source and an
 * export licence, ensures a case exists, and snapshots the options on the UI thread. It then does
 * all writing and copying inside Task.Run, reporting progress through Status. Afterwards it logs
 * the counts to the case, remembers the folder for OpenCommand, and passes the summary status to
 * session.Note. Refresh re-evaluates whether saving is possible and whether the licence allows it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyteDor.Core;
using SyteDor.Core.i18n;
using SyteDor.Core.Safety;
using SyteDor.Calls;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.Sources;

namespace SyteDor.UI.ViewModels;

public sealed class SaveViewModel : ObservableObject, IRefreshable
{
    private readonly Session session;

    public bool Chats { get => chats; set => chats = value; }
    private bool chats = true;

    public bool CallsCsv { get => callsCsv; set => callsCsv = value; }
    private bool callsCsv = true;

    public bool CopyRecordings { get => copyRecordings; set => copyRecordings = value; }
    private bool copyRecordings = true;

    public bool CopyMedia { get => copyMedia; set => copyMedia = value; }
    private bool copyMedia = true;

    public bool CopyPhotos { get => copyPhotos; set => copyPhotos = value; }
    private bool copyPhotos = true;

    public bool CopyVideos { get => copyVideos; set => copyVideos = value; }
    private bool copyVideos = true;

    public bool CopyAudioDocs { get => copyAudio; set => copyAudio = value; }
    private bool copyAudio = true;

    public bool CopyDeletedOnly { get => copyDeletedOnly; set => copyDeletedOnly = value; }
    /// <summary>
    /// False by default, so files are selected regardless of state unless this is set.
    /// </summary>
    private bool copyDeletedOnly;

    private string status = "Chats, vyčištěný CSV a kopie souborů se uloží do složky Recovered případu.";
    public string Status { get => status; set => Set(ref status, value); }

    /// <summary>
    /// Null until a save completes; OpenCommand is enabled only after that.
    /// </summary>
    public string LastFolder { get; private set; }
    /// <summary>
    /// Evaluated on every read; Refresh raises its change notification so the view rechecks it
    /// after the licence changes.
    /// </summary>
    public bool Licensed => session.License.Allows(Feature.ExportFiles);

    public AsyncRelayCommand SaveCommand { get; }
    public RelayCommand OpenCommand { get; }

    public SaveViewModel(Session s)
    {
        session = s;
        // Only the result decides whether the button is enabled; a missing source is caught inside
        // SaveAsync.
        SaveCommand = new AsyncRelayCommand(SaveAsync, () => session.Result != null);
        OpenCommand = new RelayCommand(() => { if (LastFolder != null) session.Ui.OpenPath(LastFolder); }, () => LastFolder != null);
    }

    public void Refresh()
    {
        SaveCommand.Refresh();
        OnPropertyChanged(nameof(Licensed));
    }

    private async Task SaveAsync()
    {
        var result = session.Result;
        var source = session.Source;
        if (result == null || source == null)
            return;

        // Checked before any folder is created, so an unlicensed attempt leaves nothing on disk.
        if (!session.License.Allows(Feature.ExportFiles))
        {
            session.Ui.Inform(Strings.Activated, LicenseManager.Explain(Feature.ExportFiles));
            return;
        }

        var kase = session.EnsureCase();
        // Named to the minute; a second save in the same minute reuses the existing folder,
        // because CreateDirectory does not fail when it exists.
        var folder = Path.Combine(kase.Recovered, DateTime.Now.ToString(@"yyyyMMdd_HHmm"));
        Directory.CreateDirectory(folder);

        Status = "Ukládám…";
        // The options are copied into locals, so the background work reads fixed values instead of
        // view-model properties from another thread.
        var chats = Chats;
        var calls = CallsCsv;
        var recordings = CopyRecordings;
        var copyMedia = CopyMedia;
        var copyPhotos = CopyPhotos;
        var copyVideos = CopyVideos;
        var copyAudio = CopyAudioDocs;
        var deletedOnly = CopyDeletedOnly;
        var header = $"SyteDor Oxygen Forensic Recovery — case {kase.Info.CaseId} — {source.Device.Display} — {DateTime.Now:dd.MM.yyyy HH:mm}";
        // Progress<T> captures the current synchronization context when constructed, so creating
        // it here posts Status updates back to the UI thread.
        var progress = new Progress<string>(p => Status = "Kopíruji " + p);

        // Reading the archives and the recordings takes a moment. Do it off the UI thread.
        var copied = 0;
        // Both counts are assigned inside the background lambda and read only after the await.
        var waiting = 0;
        var (recordingsCopied, mediaCopied) = await Task.Run(() =>
        {
            // Both the HTML transcript and the CSV are written, and only when the option is set
            // and there are messages.
            if (chats && result.Messages.Count > 0)
            {
                WhatsAppExporter.WriteHtml(result.Messages, Path.Combine(folder, Strings.TranscriptHtml), Strings.TranscriptTitle, header);
                WhatsAppExporter.WriteCsv(result.Messages, Path.Combine(folder, Strings.TranscriptCsv));
            }

            // The one CallsCsv option covers both the call list and the recordings list, and each
            // is written only when non-empty.
            if (calls)
            {
                if (result.Calls.Count > 0)
                    CallExporter.WriteCallsCsv(result.Calls, Path.Combine(folder, Strings.CallsCsv));
                if (result.Recordings.Count > 0)
                    CallExporter.WriteRecordingsCsv(result.Recordings, Path.Combine(folder, Strings.RecordingsCsv));
            }

            // With deletedOnly set, files in the Present state are dropped. The category then
            // picks the flag: Photo uses copyPhotos, Video uses copyVideos, and any other category
            // uses copyAudio. For example, a deleted video is skipped when CopyVideos is false.
            var files = result.Files.Where(f => (!deletedOnly || f.State != FileState.Present) && (f.Category switch
            {
                FileCategory.Photo => copyPhotos,
                FileCategory.Video => copyVideos,
                _ => copyAudio
            }))
                .ToList();

            if (files.Count > 0)
            {
                FileExporter.WriteCsv(files, Path.Combine(folder, "media_files.csv"));
                (copied, waiting) = FileExporter.Copy(source, files, Path.Combine(folder, Strings.PhoneFilesCopy), progress);
            }

            // Recordings are copied according to CopyRecordings alone, independent of the CallsCsv
            // option.
            var callsCopied = recordings ? CallExporter.CopyRecordings(source, result.Recordings, Path.Combine(folder, Strings.RecordingsCopy), progress) : 0;

            var copiedMedia = 0;
            if (copyMedia)
            {
                foreach (var m in result.Media)
                {
                    // Each media file goes to the WhatsApp media folder, in a subfolder named by
                    // its kind. Its original name is sanitized, with a fallback name, and then
                    // passed through PathSafety.UniquePath. Only copies for which CopyTo returns
                    // true are counted.
                    var dest = PathSafety.UniquePath(Path.Combine(folder, Strings.WhatsAppMediaCopy,
                        m.Kind, PathSafety.SanitizeFileName(RecorderCatalog.OriginalName(m.File.Name), Strings.FallbackFileName)));
                    if (source.CopyTo(m.File, dest))
                        copiedMedia++;
                }
            }

            return (callsCopied, copiedMedia);
        });

        // Message and call counts are the totals in the result, while the recording and media
        // counts are what was actually copied.
        kase.Log.Info(Strings.Recovered, $"Saved to {folder}: {result.Messages.Count} chats, {result.Calls.Count} calls, {recordingsCopied} recordings, {mediaCopied} phone media files.");

        LastFolder = folder;
        OpenCommand.Refresh();
        // The bracketed second figure is appended only when FileExporter reported a nonzero second
        // count.
        Status = $"Uloženo do {folder}: {copied} souborů" + (waiting > 0 ? $" (+{waiting} jen jako náhledy)" : "") + $", {recordingsCopied} nahrávek, {mediaCopied} souborů z telefonu. Hotovo.";

        session.Note(Status);
    }
}
