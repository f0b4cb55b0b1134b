/*
 * Turns the session's extraction result into bindable rows, lists and summary lines for the
 * message viewer and the recordings, call log and media sections. Each section view model fills
 * its collection from session.Result when constructed and on every Refresh, using an empty list
 * when there is no result yet. It then rebuilds Summary and raises its change notification by
 * hand, because Summary's private setter does not. The recordings section also has a play command:
 * if the license allows bulk export, it copies the selected recording into the case folder once
 * and opens that copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using SyteDor.Calls;
using SyteDor.Core.i18n;
using SyteDor.Core.Safety;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.WhatsApp;

namespace SyteDor.UI.ViewModels;

/// <summary>A message row for the viewer, carrying its filter state.</summary>
public sealed class MessageRow
{
  private readonly WaMessage message;
  private readonly bool hidden;

  public MessageRow(WaMessage m, bool hidden)
  {
    message = m;
    this.hidden = hidden;
  }

  public WaMessage Message => message;

  public bool Hidden => hidden;

  /// <summary>
  /// The time is formatted with a localized pattern, and a message without a time shows the dash
  /// string.
  /// </summary>
  public string Time => Message.Time?.ToString(Strings.Get("ui.viewer_time")) ?? Strings.Get("ui.dash");

  public string Direction => Message.FromMe ? Strings.Get("ui.dir_me") : Strings.Get("ui.dir_contact");

  /// <summary>
  /// The cases are tried in order: the hidden placeholder, then the message's own text, then a
  /// media description with the file name, then the no-file text for revoked messages, then a
  /// generic media label. Example: with no text and MediaPath "a/b.jpg", the row shows the media
  /// prefix, the type text, the file label and "b.jpg".
  /// </summary>
  public string Text =>
    Hidden
      ? Strings.Get("ui.row_hidden_text")
      : (Message.Text ?? (Message.MediaPath is {}
          ? Strings.Get("ui.row_media") + Message.TypeText + Strings.Get("ui.row_media_file") + Path.GetFileName(Message.MediaPath)
          : Message.Origin == MessageOrigin.RevokedForEveryone
            ? Strings.Get("ui.row_no_file")
            : Strings.Get("ui.row_media") + Message.TypeText + Strings.Get("ui.row_media_suffix")));

  /// <summary>
  /// A null or empty origin label fails the Length &gt; 0 pattern, so the row falls back to the
  /// dash.
  /// </summary>
  public string Status =>
    WhatsAppExporter.OriginLabel(Message.Origin) is { Length: > 0 } label ? label : Strings.Get("ui.dash");

  public string Tone =>
    Message.Origin switch
    {
      MessageOrigin.DeletedRecord => Styles.Tones.Danger,
      MessageOrigin.BackupDeleted => Styles.Tones.Info,
      MessageOrigin.RevokedForEveryone => Styles.Tones.Warning,
      _ => Styles.Tones.Neutral,
    };

  /// <summary>
  /// Live messages get only the dash. Other origins show their confidence, the trust label and the
  /// note.
  /// </summary>
  public string Note =>
    Message.Origin == MessageOrigin.Live
      ? Strings.Get("ui.dash")
      : Message.Confidence + Strings.Get("ui.row_trust") + Message.Note;
}

public sealed class RecordingsViewModel : ObservableObject, IRefreshable
{
  private readonly Session session;
  private readonly ObservableCollection<CallRecording> items = new();
  private readonly AsyncRelayCommand playCommand;
  private CallRecording? selected;
  private string summary = Strings.Get("ui.dash");

  public RecordingsViewModel(Session s)
  {
    session = s;
    // Play is enabled only while a recording is selected. The Selected setter calls
    // PlayCommand.Refresh so the enabled state follows the selection.
    playCommand = new AsyncRelayCommand(PlayAsync, () => Selected is not null);
    Refresh();
  }

  public ObservableCollection<CallRecording> Items => items;

  public CallRecording? Selected
  {
    get => selected;
    set { Set(ref selected, value); PlayCommand.Refresh(); }
  }

  public AsyncRelayCommand PlayCommand => playCommand;

  public string Summary
  {
    get => summary;
    private set => summary = value;
  }

  public void Refresh()
  {
    // The collection is cleared before it is refilled, so calling Refresh again does not add rows
    // twice.
    items.Clear();
    foreach (var r in session.Result?.Recordings ?? new List<CallRecording>())
    {
      items.Add(r);
    }

    // Recordings without audio add 0 seconds to the total. Example: durations of 90 and 30 seconds
    // give a TimeSpan of two minutes, formatted with the localized pattern.
    Summary = session.Result is {}
      ? $"{items.Count}{Strings.Get("sec_recordings.N")}{items.Count(b => b.State == RecordingState.Present)}{Strings.Get("sec_recordings.intact")}{items.Count(b => b.State == RecordingState.Damaged)}{Strings.Get("sec_recordings.partial")}{TimeSpan.FromSeconds(items.Sum(b => b.Audio?.DurationSeconds ?? 0)).ToString(Strings.Get("sec_recordings.total"))}"
      : Strings.Get("ui.not_extracted");
    OnPropertyChanged(nameof(Summary));
  }

  private async Task PlayAsync()
  {
    if (Selected is null)
    {
      return;
    }

    var source = session.Source;
    if (source is null)
    {
      return;
    }

    if (!session.License.Allows(Feature.BulkExport))
    {
      session.Ui.Inform(Strings.Get("lic.title"), LicenseManager.Explain(Feature.BulkExport));
      return;
    }

    var folder = session.EnsureCase();
    var copy = Path.Combine(folder.Recovered, Strings.Get("dir.recovered_records"), PathSafety.SanitizeFileName(Selected.DisplayName, Strings.Get("dir.recovered_record_default")));
    // The selection is copied to a local before the await, so the background copy uses the
    // recording that was selected when play started.
    var recording = Selected;
    // An existing copy at this path is opened as it is. Two recordings whose sanitized names match
    // therefore share one file.
    if (!File.Exists(copy))
    {
      var done = await Task.Run(() => source.CopyTo(recording.File, copy));
      if (!done)
      {
        session.Ui.Error(Strings.Get("lic.title"), Strings.Get("ui.could_not_extract"));
        return;
      }
    }

    session.Ui.OpenPath(copy);
  }
}

public sealed class CallsViewModel : ObservableObject, IRefreshable
{
  private readonly Session session;
  private readonly ObservableCollection<CallLogEntry> items = new();
  private bool deletedOnly;
  private string summary = Strings.Get("ui.dash");

  public CallsViewModel(Session s)
  {
    session = s;
    Refresh();
  }

  public ObservableCollection<CallLogEntry> Items => items;

  public bool DeletedOnly
  {
    get => deletedOnly;
    // Changing the filter calls Refresh, so the list updates at once.
    set { Set(ref deletedOnly, value); Refresh(); }
  }

  public string Summary
  {
    get => summary;
    private set => summary = value;
  }

  public void Refresh()
  {
    items.Clear();
    // When DeletedOnly is false every call passes. When it is true, only deleted entries pass.
    foreach (var c in (session.Result?.Calls ?? new List<CallLogEntry>()).Where(a => !DeletedOnly || a.Deleted))
    {
      items.Add(c);
    }

    // The counts come from the full call list, not the filtered items, so the summary stays the
    // same whichever way the filter is set.
    Summary = session.Result is {}
      ? $"{session.Result.Calls.Count}{Strings.Get("sec_calls.N")}{session.Result.Calls.Count(c => c.Deleted)}{Strings.Get("sec_calls.deleted")}{session.Result.Calls.Count(c => c.Recording is not null)}{Strings.Get("sec_calls.recordings")}"
      : Strings.Get("ui.not_extracted");
    OnPropertyChanged(nameof(Summary));
  }
}

public sealed class MediaViewModel : ObservableObject, IRefreshable
{
  private readonly Session session;
  private readonly ObservableCollection<MediaFile> items = new();
  private string summary = Strings.Get("ui.dash");

  public MediaViewModel(Session s)
  {
    session = s;
    Refresh();
  }

  public ObservableCollection<MediaFile> Items => items;

  public string Summary
  {
    get => summary;
    private set => summary = value;
  }

  public void Refresh()
  {
    items.Clear();
    foreach (var m in session.Result?.Media ?? new List<MediaFile>())
    {
      items.Add(m);
    }

    // Images are counted by comparing Kind with a localized string, so this count relies on Kind
    // holding that same text.
    Summary = session.Result is {}
      ? $"{items.Count(b => b.Deleted)}{Strings.Get("sec_media.deleted")}{items.Count(b => b.Kind == Strings.Get("media.kind.image"))}{Strings.Get("sec_media.attached_pics")}{items.Count(b => b.LinkedMessage is not null)}{Strings.Get("sec_media.attached_linked")}"
      : Strings.Get("ui.not_extracted");
    OnPropertyChanged(nameof(Summary));
  }
}
