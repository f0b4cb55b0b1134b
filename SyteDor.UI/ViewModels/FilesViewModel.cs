using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Text;

using SyteDor.Core;
using SyteDor.Licensing;
using SyteDor.Sources;

namespace SyteDor.UI.ViewModels;

/// <summary>
/// The phone's media library, filterable and searchable, with on-demand
/// previews of whatever you click.
/// </summary>
public sealed class FilesViewModel : ObservableObject, IRefreshable
{
    private readonly Session session;

    private readonly ObservableCollection<PhoneMediaFile> visible = new();

    /// <summary>"All" plus one entry per media category.</summary>
    public IReadOnlyList<string> Categories { get; } = new[]
    {
        Text.Str("cat_all"), Text.Str("cat_photos"), Text.Str("cat_videos"),
        Text.Str("cat_audio"), Text.Str("cat_documents"), Text.Str("cat_archives"),
    };

    /// <summary>"All" plus the three copy states.</summary>
    public IReadOnlyList<string> States { get; } = new[]
    {
        Text.Str("state_all"), Text.Str("state_thumbnail"),
        Text.Str("state_recycle_bin"), Text.Str("state_present"),
    };

    private string category = Text.Str("cat_all");
    private string state = Text.Str("state_all");
    private string search = "";

    /// <summary>What the DataGrid binds to.</summary>
    public ObservableCollection<PhoneMediaFile> Items => visible;

    /// <summary>The filter buttons.</summary>
    public string Category
    {
        get => category;
        set
        {
            Set(ref category, value);
            Refresh_Visible();
        }
    }

    /// <summary>The state buttons.</summary>
    public string State
    {
        get => state;
        set
        {
            Set(ref state, value);
            Refresh_Visible();
        }
    }

    /// <summary>The path search box.</summary>
    public string Search
    {
        get => search;
        set
        {
            Set(ref search, value);
            Refresh_Visible();
        }
    }

    private PhoneMediaFile? selected;

    /// <summary>The file behind the selected row. Selecting a photo pulls it
    /// into the case and shows it; other files are only previewed on
    /// demand.</summary>
    public PhoneMediaFile? Selected
    {
        get => selected;
        set
        {
            Set(ref selected, value);
            PreviewPath = null;
            PreviewCommand.Refresh();
            if (value?.Category == FileCategory.Photo)
            {
                PreviewCommand.ExecuteAsync();
            }
        }
    }

    private readonly AsyncRelayCommand previewCommand;

    /// <summary>Pull the selected file into the case before showing it.</summary>
    public AsyncRelayCommand PreviewCommand => previewCommand;

    private readonly RelayCommand openCommand;

    /// <summary>Hand the previewed copy to the OS viewer.</summary>
    public RelayCommand OpenCommand => openCommand;

    private string? preview;

    public string? PreviewPath
    {
        get => preview;
        private set
        {
            Set(ref preview, value);
            OnPropertyChanged(nameof(PreviewImage));
            openCommand.Refresh();
        }
    }

    /// <summary>The preview, but only for the image decoder.</summary>
    public string? PreviewImage =>
        PreviewPath != null && Selected?.Category == FileCategory.Photo &&
        !PreviewPath.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) &&
        !PreviewPath.EndsWith(".webp", StringComparison.OrdinalIgnoreCase)
            ? PreviewPath
            : null;

    private string summary = "";

    private string shown = "";

    public string Summary { get => summary; private set => summary = value; }

    public string Shown { get => shown; private set => shown = value; }

    public FilesViewModel(Session s)
    {
        session = s;
        previewCommand = new AsyncRelayCommand(Preview, () => Selected != null);
        openCommand = new RelayCommand(
            _ => { if (PreviewPath != null) session.Ui.OpenPath(PreviewPath); },
            _ => PreviewPath != null && session.License.Allows(Feature.ViewCase));
        Refresh();
    }

    /// <summary>Re-filter against the latest scan.</summary>
    public void Refresh()
    {
        var all = session.Result?.Files;
        if (all == null)
        {
            Summary = Text.Str("no_scan");
        }
        else
        {
            // Counts come from the unfiltered scan, because a tab with a
            // number that changes as you type in the search box teaches the
            // wrong thing about what the numbers mean.
            int N(FileCategory c) => all.Count(f => f.Category == c && f.State == FileState.Present);
            Summary = Text.Photos(N(FileCategory.Photo)) + Text.Videos(N(FileCategory.Video)) + Text.Audio(N(FileCategory.Audio)) + Text.Documents(N(FileCategory.Document)) +
                      Text.Thumbnails(all.Count(f => f.State == FileState.Thumbnail)) +
                      Text.RecycleBin(all.Count(f => f.State == FileState.RecycleBin)) +
                      Text.InAll(
                          FormatSize(all.Sum(f => f.File.Size)));
        }
        OnPropertyChanged(nameof(Summary));
        Refresh_Visible();
    }

    /// <summary>Humanize a byte count for the Files summary line.</summary>
    public static string FormatSize(long b)
    {
        if (b >= 1L << 30) return string.Format("{0:0.0} GB", b / (double)(1L << 30));
        if (b >= 1L << 20) return string.Format("{0:0.0} MB", b / (double)(1L << 20));
        return string.Format("{0:0.0} KB", b / 1024d);
    }

    private void Refresh_Visible()
    {
        visible.Clear();
        var all = session.Result?.Files;
        if (all == null) return;

        // The DataGrid virtualizes, but WPF still has to measure every
        // row to size the grid, and a very long list takes long enough that
        // 'Files' reads as a hang. So cap it and say the list is capped.
        // Search or a category still get you anything past the cap.
        const int Cap = 20_000;

        var cat = Category switch
        {
            var c when c == Text.Str("cat_photos") => (FileCategory?)FileCategory.Photo,
            var c when c == Text.Str("cat_videos") => FileCategory.Video,
            var c when c == Text.Str("cat_audio") => FileCategory.Audio,
            var c when c == Text.Str("cat_documents") => FileCategory.Document,
            var c when c == Text.Str("cat_archives") => FileCategory.Archive,
            _ => null,
        };
        var st = State switch
        {
            var s when s == Text.Str("state_thumbnail") => (FileState?)FileState.Thumbnail,
            var s when s == Text.Str("state_recycle_bin") => FileState.RecycleBin,
            var s when s == Text.Str("state_present") => FileState.Present,
            _ => null
        };
        var filtered = all.Where(f =>
            (cat == null || f.Category == cat) &&
            (st == null || f.State == st) &&
            (Search.Length == 0 || f.File.Path.Contains(Search, StringComparison.OrdinalIgnoreCase))).ToList();

        foreach (var f in filtered.Take(Cap)) visible.Add(f);
        Shown = filtered.Count <= Cap
            ? Text.Shown(filtered.Count)
            : Text.FirstShown(filtered.Count);
        OnPropertyChanged(nameof(Shown));
    }

    /// <summary>Copy the selected file into the case and show it.</summary>
    private async Task Preview()
    {
        var f = Selected;
        if (f == null) return;
        var src = session.Source;
        if (src == null) return;

        var dest = Path.Combine(session.EnsureCase().Working, Text.PreviewsFolder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(f.File.Path)))[..16] + Path.GetExtension(f.DisplayName));
        var ok = File.Exists(dest) || (f.File.Size <= 64L << 20 && await Task.Run(() => src.CopyTo(f.File, dest)));

        if (Selected == f) PreviewPath = ok ? dest : null;
        else if (Selected?.Category == FileCategory.Photo) await Preview();     // a photo picked while this one was copying
    }
}
