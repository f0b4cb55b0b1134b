/*
 * Turns WhatsApp messages into a CSV sorted by chat and time and into one self-contained HTML page
 * with a chat index, a legend and a message list per chat. OriginLabel supplies the source badge
 * for both outputs, and an empty label marks a live message. WriteHtml groups the messages first
 * and then walks the same ordered chat list twice, once for the index links and once for the chat
 * blocks, so index entry i always points at chat block i. All text taken from messages passes
 * through Escape before it enters the HTML.
 */
using System.Net;
using System.Text;
using SyteDor.Core.Safety;
using SyteDor.WhatsApp;

namespace SyteDor.Export;

/// <summary>Exports messages to CSV and to an HTML report grouped by chat in chronological order. Recovered and revoked messages
/// are marked with their source.</summary>
public static class WhatsAppExporter
{
    /// <summary>
    /// Live yields an empty string, which callers test to mean no badge; any origin not listed
    /// falls back to its enum name.
    /// </summary>
    public static string OriginLabel(MessageOrigin o) => o switch
    {
        MessageOrigin.Live => "",
        MessageOrigin.BackupDeleted => "✱ L",
        MessageOrigin.DeletedRecord => "🗑",
        MessageOrigin.RevokedForEveryone => "✖ D",
        _ => o.ToString(),
    };

    public static void WriteCsv(IEnumerable<WaMessage> messages, string path)
    {
        using var w = new StreamWriter(path, false, new UTF8Encoding(true));
        w.WriteLine("Chat;Chat-id;Time;Direction;Sender;Type;Text;Media;Source;Confidence;Note");
        // Nullable times compare below any date, so messages without a time come first within
        // their chat.
        foreach (var m in messages.OrderBy(d => d.ChatName).ThenBy(d => d.Time))
            w.WriteLine(string.Join(";", new[]
            {
                m.ChatName, m.ChatJid, m.Time?.ToString("yyyy-MM-dd HH:mm:ss") ?? "", m.FromMe ? "Outgoing" : "Incoming",
                m.SenderJid ?? "", m.TypeText, m.Text ?? "", m.MediaPath ?? "", OriginLabel(m.Origin) is { Length: > 0 } s ? s : "✓", m.Confidence, m.Note ?? "",
            }.Select(CsvText.Cell)));
    }

    public static void WriteHtml(IEnumerable<WaMessage> messages, string path, string title, string caseLine)
    {
        // Threads in descending order of recency — for an investigator the most recent conversations usually matter most.
        var chats = messages.GroupBy(d => (d.ChatJid, d.ChatName))
            .Select(g => (Key: g.Key, List: g.OrderBy(d => d.Time ?? DateTime.MinValue).ToList()))
            .OrderByDescending(c => c.List.Max(d => d.Time ?? DateTime.MinValue)).ToList();

        var sb = new StringBuilder();
        sb.Append(PAGE_HEAD);
        // The index div opened here stays open through the links and the legend and is closed by
        // the last "</div>" of the legend.
        sb.Append($"<h1>{Escape(title)}</h1><div class='meta'>{Escape(caseLine)}</div><input class='search' type='search' placeholder='Search messages'><div class='toc'>");
        for (int i = 0; i < chats.Count; i++)
        {
            var (key, list) = chats[i];
            int recovered = list.Count(d => d.Origin != MessageOrigin.Live);
            // Anchor c{i} matches the id of the chat block written in the second loop; a chat with
            // 12 messages, 3 of them not Live, shows "12 messages (3 restored)".
            sb.Append($"<a href='#c{i}' id='t{i}'>{(i == 0 ? "● " : "")}{Escape(key.ChatName)}</a><span class='p'>{list.Count} messages" +
                      $"{(recovered > 0 ? $" ({recovered} restored)" : "")}</span>");
        }
        sb.Append("<div class='legend'>Sources: " +
                  "<span class='origin'>✱ L</span>Only in an older backup, gone from the newest database &nbsp; · &nbsp; " +
                  "<span class='origin'>▸</span>Database media cell &nbsp; · &nbsp; " +
                  "<span class='origin'>🗑</span>Restored from deleted database space &nbsp; · &nbsp; " +
                  "<span class='origin'>✖ D</span>Deleted notice<br>" +
                  "<strong>Confidence:</strong> The main body parts and date stated directly probably each message. " +
                  "The queue and sender can be comparable with evidence packages <code>msgstore.db</code>/<code>wa.db</code>.</div></div>");

        for (int ci = 0; ci < chats.Count; ci++)
        {
            var (key, list) = chats[ci];
            sb.Append($"<div class='chat' id='c{ci}'><div class='chat-h'>{(ci == 0 ? "● " : "")}{Escape(key.ChatName)} <span class='cnt'>{Escape(key.ChatJid)}</span></div>");
            foreach (var m in list)
            {
                // "mine" marks outgoing messages, "om" deleted or revoked ones (the stylesheet
                // also turns their badge red), "or" messages found only in an older backup.
                string cls = "msg" + (m.FromMe ? " mine" : "")
                    + (m.Origin is MessageOrigin.DeletedRecord or MessageOrigin.RevokedForEveryone ? " om" : m.Origin == MessageOrigin.BackupDeleted ? " or" : "");
                sb.Append($"<div class='{cls}' data-r='{(m.Origin != MessageOrigin.Live ? 1 : 0)}'>");
                // The badge line appears only for non-live messages, and the confidence is
                // appended unless it is exactly "Obvious".
                if (OriginLabel(m.Origin) is { Length: > 0 } origin)
                    sb.Append($"<div class='who'>{Escape(origin)}{(m.Confidence != "Obvious" ? " · " + Escape(m.Confidence) : "")}</div>");
                // A sender is shown only for incoming messages in group chats, recognised by a
                // chat id ending in "@g.us".
                if (!m.FromMe && m.SenderJid is not null && key.ChatJid.EndsWith("@g.us"))
                    sb.Append($"<div class='sender'>from {Escape(m.SenderJid)}</div>");
                // Escaping comes before the newline replacement so the inserted <br> tags stay
                // markup.
                if (!string.IsNullOrEmpty(m.Text)) sb.Append($"<div class='t'>{Escape(m.Text).Replace("\n", "<br>")}</div>");
                else if (m.Origin == MessageOrigin.RevokedForEveryone) sb.Append("<div class='t ghost'>(contenuto revocato e non piú disponibile)</div>");
                // Typed messages can have no path; Escape turns a null path into an empty string.
                if (m.MediaPath is not null || m.Type is 1 or 2 or 3 or 9 or 13 or 20)
                    sb.Append($"<div class='med'>[{Escape(m.TypeText)}] {Escape(m.MediaPath)}</div>");
                // A null Time formats as an empty string, and notes are shown only on recovered
                // messages.
                sb.Append($"<div class='when'>{m.Time:yyyy-MM-dd HH:mm:ss}" +
                          $"{(m.Note is not null && m.Origin != MessageOrigin.Live ? " · " + Escape(m.Note) : "")}</div></div>");
            }
            sb.Append("</div>");
        }
        sb.Append(PAGE_TAIL);
        // No byte order mark here; the page declares utf-8 in its meta tag.
        File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
    }

    internal static string Escape(string? s) => WebUtility.HtmlEncode(s ?? "");

    /// <summary>
    /// Holds the stylesheet and the search script: filt hides each message whose visible text lacks
    /// the lower-cased query and hides chats left with no visible message, while an empty query
    /// shows everything.
    /// </summary>
    private const string PAGE_HEAD = """
<!DOCTYPE html><html lang="en"><head><meta charset="utf-8"><title>recovery WhatsApp — SyteDor</title>
<style>
 body{font-family:Segoe UI,Arial,sans-serif;margin:0;background:#e5ddd5;color:#111}
 h1{margin:0 0 4px 0}
 .meta{color:#444;font-size:13px}
 .wrap{max-width:980px;margin:0 auto;padding:16px}
 .search{display:block;width:100%;box-sizing:border-box;margin:12px 0;padding:10px;border:1px solid #bbb;border-radius:4px}
 .toc{background:#fff;padding:10px;border-radius:6px;margin-bottom:12px}
 .toc a{color:#075e54;margin-right:12px;text-decoration:none;font-size:14px}
 .toc .p{color:#888;font-size:12px}
 .chat{background:#fff;border-radius:6px;margin-bottom:14px;overflow:hidden}
 .chat-h{background:#075e54;color:#fff;padding:8px 12px;font-weight:bold}
 .cnt{float:right;font-weight:normal;font-size:12px;opacity:.85}
 .msg{padding:8px 12px;border-top:1px solid #eee;background:#fafafa}
 .msg.mine{background:#dcf8c6}
 .msg.om{background:#fff3f3}
 .msg.or{background:#f0f7f0}
 .who{font-weight:bold;font-size:13px}
 .conf{color:#a60;font-size:12px;font-weight:normal}
 .t{margin:4px 0;white-space:pre-wrap}
 .med{margin:4px 0;color:#444;font-size:13px}
 .ghost{color:#9b0000;font-size:13px;margin:2px 0;font-family:'Segoe UI Symbol','Apple Color Emoji','Segoe UI Emoji',sans-serif}
 .sender{color:#666;font-size:12px;margin:1px 0}
 .when{color:#666;font-size:11px}
 .q{color:#a60}
 .path{font-family:Consolas,monospace;font-size:12px;color:#333}
 .origin{display:inline-block;background:#0a7;color:#fff;border-radius:3px;padding:1px 6px;font-size:11px;margin-right:6px;vertical-align:1px;font-family:'Segoe UI Symbol','Apple Color Emoji','Segoe UI Emoji','Noto Color Emoji','Symbola','Arial Unicode MS','DejaVu Sans Mono',sans-serif}
 .om .origin{background:#c33}
 .legend{font-size:12px;color:#555;padding:8px 10px;background:#fffbe8;border-radius:6px;margin:10px 0}
 .legend .origin{font-family:'Segoe UI Symbol','Apple Color Emoji','Segoe UI Emoji','Noto Color Emoji','Symbola','Arial Unicode MS','DejaVu Sans Mono',sans-serif}
 @media print{.toc,.legend{page-break-after:avoid}.chat{break-inside:avoid}}
</style>
<script>
function filt(){
 var q=document.querySelector('.search').value.trim().toLowerCase();
 var chats=document.querySelectorAll('.chat');
 for(var i=0;i<chats.length;i++){
   var c=chats[i];var msgs=c.querySelectorAll('.msg');var any=false;
   for(var j=0;j<msgs.length;j++){var show=(q==='')||msgs[j].innerText.toLowerCase().indexOf(q)>=0;msgs[j].style.display=show?'':'none';if(show)any=true;}
   c.style.display=any?'':'none';
 }
}
document.addEventListener('DOMContentLoaded',function(){document.querySelector('.search').addEventListener('input',filt);});
</script></head><body><div class="wrap">
""";

    /// <summary>
    /// Closes the wrap div opened at the end of PAGE_HEAD, then the body and the document.
    /// </summary>
    private const string PAGE_TAIL = "</div></body></html>";
}
