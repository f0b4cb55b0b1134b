/*
 * Builds the chat list from the session's last scan result and fills the message pane for the
 * chosen chat. Refresh groups messages into chats, orders the chats by their newest message and
 * then assigns Selected, whose setter runs Filter. Changing DeletedOnly, Selected or Search also
 * re-runs Filter, which rebuilds Messages from scratch in time order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SyteDor.Export;
using SyteDor.WhatsApp;

namespace SyteDor.UI.ViewModels;
// هنا صندوق المحادثات: قائمة المحادثات، ورسائل المحادثة المختارة بترتيب الزمن.
public sealed record ChatRow(string Jid, string Name, int Messages, int Deleted, DateTime? Last);

public sealed class ChatsViewModel : ObservableObject, IRefreshable
{
    private readonly Session session;
    private readonly ObservableCollection<ChatRow> chats = new();
    private readonly ObservableCollection<MessageRow> messages = new();
    private bool deletedOnly;
    private string search = "";
    private ChatRow? selected;
    private string summary = "";

    public ChatsViewModel(Session s)
    {
        session = s;
        Refresh();
    }

    public ObservableCollection<ChatRow> Chats => chats;
    public ObservableCollection<MessageRow> Messages => messages;
    public bool DeletedOnly { get => deletedOnly; set { Set(ref deletedOnly, value); Filter(); } }
    public ChatRow? Selected { get => selected; set { Set(ref selected, value); Filter(); } }
    public string Search { get => search; set { Set(ref search, value); Filter(); } }
    /// <summary>
    /// The setter raises no change notice, so Refresh raises it by hand after each assignment.
    /// </summary>
    public string Summary { get => summary; private set => summary = value; }

    public string TrialNote => session.License.Status.IsLicensed
        ? ""
        : $"Demo preview: up to {5} deleted and {15} normal messages per chat are shown on-screen; saved reports and exports stay complete. Unlock the full license to see everything.";

    public void Refresh()
    {
        chats.Clear();
        var result = session.Result;
        if (result == null)
        {
            Summary = "Run a scan to see the chats.";
            OnPropertyChanged(nameof(Summary));
            return;
        }
        // A missing Time counts as DateTime.MinValue, so a chat whose messages all lack a time
        // sorts last. One JID seen with two different names becomes two rows.
        foreach (var g in result.Messages.GroupBy(m => (m.ChatJid, m.ChatName)).OrderByDescending(g => g.Max(m => m.Time ?? System.DateTime.MinValue)))
        {
            // Deleted counts every non-Live origin, while the demo cap in Filter treats only
            // DeletedRecord and RevokedForEveryone as deleted.
            chats.Add(new ChatRow(g.Key.ChatJid, g.Key.ChatName, g.Count(), g.Count(m => m.Origin != MessageOrigin.Live), g.Max(m => m.Time)));
        }
        Summary = $"{chats.Count} chats — {result.Messages.Count} messages, {result.DeletedMessages} deleted, {result.RevokedMessages} revoked";
        OnPropertyChanged(nameof(Summary));
        OnPropertyChanged(nameof(TrialNote));
        // Picks the newest chat that has any non-Live message, or else the newest chat. Assigning
        // Selected fills the message pane.
        Selected = chats.FirstOrDefault(c => c.Deleted > 0) ?? chats.FirstOrDefault();
    }

    private void Filter()
    {
        messages.Clear();
        var result = session.Result;
        // With no scan or no chat chosen, the pane stays empty after the Clear.
        if (result == null || Selected == null) return;
        bool demo = !session.License.Status.IsLicensed;
        int deletedCount = 0, normalCount = 0;
        foreach (var m in result.Messages.Where(m => m.ChatJid == Selected.Jid).OrderBy(m => m.Time ?? System.DateTime.MinValue))
        {
            if (DeletedOnly && m.Origin == MessageOrigin.Live) continue;
            if (Search.Length > 0 && !(m.Text ?? "").Contains(Search, System.StringComparison.OrdinalIgnoreCase)) continue;
            bool isDeleted = m.Origin is MessageOrigin.DeletedRecord or MessageOrigin.RevokedForEveryone;
            // Rows past the cap are still added but marked limited. For example, when unlicensed,
            // the sixth deleted message is limited because deletedCount is already 5. The counters
            // cover only rows that pass DeletedOnly and Search, so those filters change which rows
            // reach the cap.
            bool limited = demo && (isDeleted ? deletedCount >= 5 : normalCount >= 15);
            messages.Add(new MessageRow(m, limited));
            if (isDeleted) deletedCount++;
            else normalCount++;
        }
    }
}
