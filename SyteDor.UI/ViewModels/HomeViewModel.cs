/*
 * Builds the home dashboard cards from the session's latest scan result. With no result it shows
 * three fixed placeholder cards. Otherwise it shows cards summarising files, WhatsApp messages,
 * call recordings, the call log and detected deletion methods, plus a limits card when any limits
 * exist. Each card ends with a tone of "up", "negative" or "warn", chosen from the counts. Refresh
 * rebuilds Cards from scratch and raises a change for the computed Headline; the constructor runs
 * it once.
 */
using System.Collections.ObjectModel;
using System.Linq;
using SyteDor.Calls;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.Sources;
using SyteDor.WhatsApp;

namespace SyteDor.UI.ViewModels;

public sealed class HomeViewModel : ObservableObject, IRefreshable
{
    private readonly Session _session;

    public RelayCommand GoCommand { get; }

    public ObservableCollection<StatCard> Cards { get; } = new();

    public HomeViewModel(Session s, ShellViewModel shell)
    {
        _session = s;
        // The command parameter is the navigation target; a null or non-string parameter goes to
        // "connect".
        GoCommand = new RelayCommand(target => shell.Navigate(target as string ?? "connect"));
        Refresh();
    }

    /// <summary>
    /// Headline is computed rather than stored, so Refresh has to raise its change notification
    /// itself.
    /// </summary>
    public string Headline
        => _session.Result == null ? "בחרו מקור חדש" : "נטען: " + _session.Source?.Name;

    public void Refresh()
    {
        // Clearing first keeps repeated refreshes from piling up duplicate cards.
        Cards.Clear();
        var result = _session.Result;
        if (result == null)
        {
            Cards.Add(new StatCard("שטח התשואה", "45|r", "קבצי מדיה שהוסרו מהטלפון", "negative"));
            Cards.Add(new StatCard("שטח הכיסוי", "scan", "קבצים שנותרו", "negative"));
            Cards.Add(new StatCard("ניתן להשיב", "7|r", "לאחר מזעור", "negative"));
        }
        else
        {
            // Counts only Present photos and videos; with 3 such photos and 2 videos the card
            // shows 5, and the detail line splits it as 3 and 2.
            Cards.Add(new StatCard(
                "קבצי מדיה", result.Files.Count(f => f.State == FileState.Present
                    && (f.Category == FileCategory.Photo || f.Category == FileCategory.Video)).ToString("n0"),
                $"{result.Files.Count(f => f.State == FileState.Present && f.Category == FileCategory.Photo):n0} תמונות · " +
                $"{result.Files.Count(f => f.State == FileState.Present && f.Category == FileCategory.Video):n0} סרטונים", "up"));
            // Marked negative as soon as any file is in the recycle bin.
            Cards.Add(new StatCard(
                "שארית", result.Files.Count(f => f.State == FileState.RecycleBin).ToString("n0"),
                $"ועוד {result.Files.Count(f => f.State == FileState.Thumbnail):n0} עותקים זהים שוחזרו פעם אחת בלבד",
                result.Files.Any(f => f.State == FileState.RecycleBin) ? "negative" : "up"));
            Cards.Add(new StatCard(
                "הודעות וואטסאפ", result.Messages.Count(m => m.Origin == MessageOrigin.Live).ToString("n0"),
                $"מ־{result.Chats.Count} שיחות", "up"));
            Cards.Add(new StatCard(
                "נמחקו ע\"י השולח", result.DeletedMessages.ToString("n0"),
                $"ועוד {result.RevokedMessages} נראות כ\"נמחקה\"", result.DeletedMessages > 0 ? "negative" : "up"));
            // Marked negative whenever any recording exists; the detail line counts only Present
            // and Damaged recordings, so other states appear in the total alone.
            Cards.Add(new StatCard(
                "הקלטות שיחות", result.Recordings.Count.ToString("n0"),
                $"{result.Recordings.Count(r => r.State == RecordingState.Present)} זמינות · " +
                $"{result.Recordings.Count(r => r.State == RecordingState.Damaged)} דורשות פענוח", result.Recordings.Count > 0 ? "negative" : "up"));
            Cards.Add(new StatCard("יומן שיחות", result.Calls.Count.ToString("n0"), $"{result.Calls.Count(c => c.Deleted)} נמחקו", "up"));
            Cards.Add(new StatCard("שיטת המחיקה", result.Media.Count.ToString("n0"), "סוגי מחיקה שזוהו", "up"));
            // Added only when limits exist, and formatted without digit grouping, unlike the other
            // counts.
            if (result.Limits.Count > 0)
                Cards.Add(new StatCard("מגבלות", result.Limits.Count.ToString(), "ראו ניתוח המחיקה", "warn"));
        }
        OnPropertyChanged(nameof(Headline));
    }
}
