/*
 * Reads a WhatsApp message store from an already parsed SQLite file and turns it into chats,
 * contact names and messages. Load picks the schema: a `message` table with `key_id`, else a
 * `messages` table with `key_remote_jid`, else it throws. It then fills contact names from the
 * optional wa.db, then runs the modern or legacy loader, which adds live rows and, when asked,
 * records carved from free space. RebuildIndexes runs last and removes carved records that are
 * duplicates or that match a live message. Notes collect the file's WAL text and a hint when
 * carving recovered nothing.
 */
using SyteDor.WhatsApp.Sqlite;

namespace SyteDor.WhatsApp;

/// <summary>
/// Interpretation of WhatsApp's msgstore.db: chats, contact names, and the message rows out of both
/// current schema families — the new <c>message</c>/<c>chat</c>/<c>jid</c> layout and the older flat
/// <c>messages</c> table.
/// </summary>
public sealed class WhatsAppDatabase
{
    /// <summary>Chat per jid, keyed by the chat's rowid so messages can attach to chats.</summary>
    public Dictionary<long, WaChat> Chats { get; } = new();

    /// <summary>
    /// Holds live rows, revoked rows and carved rows; after Load, the surviving carved rows sit
    /// after all non-carved ones.
    /// </summary>
    public List<WaMessage> Messages { get; } = new();

    /// <summary>Best-known display name per contact jid (from wa.db).</summary>
    public Dictionary<string, string> ContactNames { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Filled by SqliteCarver.Carve during loading, then read by Load to decide whether to add the
    /// secure-delete note.
    /// </summary>
    public SqliteCarver.Stats CarveStats { get; } = new();
    public List<string> Notes { get; } = new();

    public SqliteFile File { get; }
    public string Schema { get; }

    private WhatsAppDatabase(SqliteFile file, string schema)
    {
        File = file;
        Schema = schema;
    }

    public static WhatsAppDatabase Load(SqliteFile msgstore, SqliteFile? waDb = null, bool carveDeleted = true)
    {
        // The schema is chosen only by column presence, and the chosen string also picks the
        // loader below, so the two literals must stay identical.
        var messageTable = msgstore.Table("message");
        string schema;
        if (messageTable != null && messageTable.Columns.Contains("key_id"))
        {
            schema = "WhatsApp v2+ (message/chat/jid)";
        }
        else
        {
            var legacy = msgstore.Table("messages");
            if (legacy == null || !legacy.Columns.Contains("key_remote_jid"))
                throw new InvalidDataException("No chat/message table found — this does not look like a WhatsApp msgstore.db");
            schema = "WhatsApp v1 (messages table)";
        }

        var db = new WhatsAppDatabase(msgstore, schema);
        // wa.db is read first because ContactName, used while building chats and legacy messages,
        // needs the names already in place.
        if (waDb != null) db.LoadWa(waDb);
        if (schema == "WhatsApp v2+ (message/chat/jid)") db.LoadModern(carveDeleted);
        else db.LoadLegacy(carveDeleted);
        // This must follow the loaders, since it needs both the live and the carved rows in
        // Messages.
        db.RebuildIndexes();

        if (msgstore.WalInfo != null) db.Notes.Add(msgstore.WalInfo);
        if (db.CarveStats.LooksSecureDeleted)
            db.Notes.Add("No recoverable deleted records — this smells like Android's secure_delete / incremental_vacuum. "
                         + "For deleted-message recovery, use SyteDor.NoSql.Carving on the raw WAL instead.");

        return db;
    }

    /// <summary>
    /// Carved records that match a live message (same chat, key id and direction) are dropped, and of the
    /// remaining carved records only the first per key is kept, those with "table-row" confidence first.
    /// </summary>
    private void RebuildIndexes()
    {
        // Every row that is not DeletedRecord counts as live here, revoked rows included, so a
        // carved copy of a revoked message is dropped.
        var livePerChat = new HashSet<string>(
            Messages.Where(m => m.Origin != MessageOrigin.DeletedRecord).Select(m => MessageKey(m)),
            StringComparer.Ordinal);
        var seen = new Dictionary<string, WaMessage>();
        // OrderBy is stable and puts "table-row" (0) before any other confidence (1). If two
        // carved rows share a key, one with "table-row" confidence and one with a lower one, the
        // "table-row" record is kept; equal ranks keep carve order.
        foreach (var m in Messages.Where(m => m.Origin == MessageOrigin.DeletedRecord).OrderBy(m => m.Confidence != "table-row" ? 1 : 0))
        {
            if (m.KeyId.Length == 0) continue;
            var key = MessageKey(m);
            if (!livePerChat.Contains(key) && !seen.ContainsKey(key)) seen[key] = m;
        }
        Messages.RemoveAll(m => m.Origin == MessageOrigin.DeletedRecord);
        Messages.AddRange(seen.Values);
    }

    public static string MessageKey(WaMessage m)
        => $"{m.ChatJid}|{m.KeyId}|{(m.FromMe ? 1 : 0)}";

    private void LoadWa(SqliteFile waDb)
    {
        var table = waDb.Table("wa_contacts");
        if (table == null) return;
        // Index returns -1 for a missing column, and Text and Number then yield null, so a
        // wa_contacts table without a column still loads.
        int jidCol = Index(table, "jid"), dispCol = Index(table, "display_name"), nameCol = Index(table, "wa_name");
        foreach (var row in waDb.TableRows(table.RootPage))
        {
            string? jid = Text(row.Values, jidCol);
            // `??` only falls back on null, so an empty display_name is not replaced by wa_name
            // and the row is skipped below.
            string? name = Text(row.Values, dispCol) ?? Text(row.Values, nameCol);
            // On a duplicate jid, the later row wins; keys compare case-insensitively.
            if (jid != null && !string.IsNullOrEmpty(name)) ContactNames[jid] = name;
        }
    }

    private static int Index(SqliteSchemaObject table, string name)
        => table.Columns.ToList().FindIndex(c => c.Equals(name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Any value that is not a string (an integer, a blob, or SQL NULL) yields null, as does a
    /// missing column.
    /// </summary>
    private static string? Text(SqlValue[] values, int index)
        => index >= 0 && index < values.Length ? values[index].Value as string : null;

    /// <summary>
    /// Only integer values count; a real or text timestamp yields null rather than being converted.
    /// </summary>
    private static long? Number(SqlValue[] values, int index)
        => index >= 0 && index < values.Length && values[index].Value is long n ? n : null;

    /// <summary>
    /// The bounds are Unix milliseconds for 2000-01-01 and 2100-01-01 UTC, both exclusive; anything
    /// outside them becomes null. The result is converted to the machine's local time.
    /// </summary>
    private static DateTime? Millis(long? ms)
        => ms is > 946684800000L and < 4102444800000L // 2000..2100, sanity window
            ? DateTimeOffset.FromUnixTimeMilliseconds(ms.Value).LocalDateTime
            : null;

    private string ContactName(string jid)
    {
        if (ContactNames.TryGetValue(jid, out var name)) return name;
        return jid.Contains('@') ? "+" + jid[..jid.IndexOf('@')] : jid;
    }

    // ---- schema v2+ ------------------------------------------------------

    private sealed class ModernColumns
    {
        /// <summary>
        /// Column positions in the `message` table, or -1 where the column is missing; the same
        /// instance serves live and carved rows.
        /// </summary>
        public int Chat, FromMe, KeyId, Sender, Time, Type, Text;

        /// <summary>jid rowid -> jid string, for chat.jid_row_id and sender_jid_row_id.</summary>
        public Dictionary<long, string> Jids { get; } = new();

        /// <summary>message rowid -> media file details.</summary>
        public Dictionary<long, (string? Path, string? Mime, long? Size)> Media { get; } = new();
    }

    /// <summary>
    /// The tables are read in dependency order: jids first, because chats and senders resolve
    /// through them; then chats and media, because each message row looks up both.
    /// </summary>
    private void LoadModern(bool carveDeleted)
    {
        var file = File;
        var columns = new ModernColumns();

        var jidTable = file.Table("jid");
        if (jidTable != null)
        {
            int rawCol = Index(jidTable, "raw_string"), userCol = Index(jidTable, "user"), serverCol = Index(jidTable, "server");
            foreach (var row in file.TableRows(jidTable.RootPage))
            {
                string? jid = Text(row.Values, rawCol);
                // Without raw_string the jid is rebuilt as user@server; a missing server leaves
                // "user@".
                jid ??= Text(row.Values, userCol) is { } user ? user + "@" + Text(row.Values, serverCol) : null;
                if (jid != null) columns.Jids[row.RowId] = jid;
            }
        }

        var chats = file.Table("chat");
        if (chats != null)
        {
            int chatJidCol = Index(chats, "jid_row_id"), chatNameCol = Index(chats, "subject");
            foreach (var row in file.TableRows(chats.RootPage))
            {
                string jid = Number(row.Values, chatJidCol) is long jidRow && columns.Jids.TryGetValue(jidRow, out var found)
                    ? found
                    : $"chat#{row.RowId}";
                string? name = Text(row.Values, chatNameCol);
                // A chat counts as a group only by the "@g.us" suffix; an empty subject falls back
                // to the contact name.
                Chats[row.RowId] = new WaChat(row.RowId, jid, !string.IsNullOrEmpty(name) ? name : ContactName(jid), jid.EndsWith("@g.us"));
            }
        }

        var mediaTable = file.Table("message_media");
        if (mediaTable != null)
        {
            int msgCol = Index(mediaTable, "message_row_id"), pathCol = Index(mediaTable, "file_path");
            int mimeCol = Index(mediaTable, "mime_type"), sizeCol = Index(mediaTable, "file_size");
            foreach (var row in file.TableRows(mediaTable.RootPage))
            {
                // When message_row_id is the table's rowid column, its value is taken from the
                // row's rowid instead of from the record values.
                long? messageId = msgCol == mediaTable.RowIdColumn ? row.RowId : Number(row.Values, msgCol);
                if (messageId is long id)
                    columns.Media[id] = (Text(row.Values, pathCol), Text(row.Values, mimeCol), Number(row.Values, sizeCol));
            }
        }

        // Load only reaches this method after confirming this table exists.
        var table = file.Table("message")!;
        columns.Chat = Index(table, "chat_row_id");
        columns.FromMe = Index(table, "from_me");
        columns.KeyId = Index(table, "key_id");
        columns.Sender = Index(table, "sender_jid_row_id");
        columns.Time = Index(table, "timestamp");
        columns.Type = Index(table, "message_type");
        columns.Text = Index(table, "text_data");

        foreach (var row in file.TableRows(table.RootPage))
        {
            Messages.Add(LoadMessageRow(row.RowId, row.Values, MessageOrigin.Live, "table-row", null, columns));
        }

        if (carveDeleted)
        {
            // The carver scans the whole file, so its results are filtered to this table; a
            // negative rowid means unknown and becomes null, which also skips the media lookup.
            foreach (var c in new SqliteCarver(file).Carve(CarveStats).Where(c => c.Table.Equals("message", StringComparison.OrdinalIgnoreCase)))
            {
                Messages.Add(LoadMessageRow(c.RowId >= 0 ? c.RowId : null, c.Values, MessageOrigin.DeletedRecord, c.Confidence,
                    $"carved from {c.Source} page {c.Page}", columns));
            }
        }
    }

    private WaMessage LoadMessageRow(long? rowId, SqlValue[] v, MessageOrigin origin, string confidence, string? note, ModernColumns columns)
    {
        // A carved row whose chat no longer exists in Chats gets ChatJid "chat#<n>" and ChatName
        // "?".
        WaChat? chat = Number(v, columns.Chat) is long chatId && Chats.TryGetValue(chatId, out var found) ? found : null;
        // A missing type reads as 0.
        int type = (int)(Number(v, columns.Type) ?? 0);
        (string? Path, string? Mime, long? Size) media =
            rowId is long rid && columns.Media.TryGetValue(rid, out var m) ? m : default;

        // Only live rows of type 15 become RevokedForEveryone with the explanatory note; a carved
        // type-15 row keeps DeletedRecord and its carve note.
        return new WaMessage
        {
            Id = rowId,
            KeyId = Text(v, columns.KeyId) ?? "",
            ChatJid = chat?.Jid ?? (Number(v, columns.Chat) is long chatRow ? $"chat#{chatRow}" : ""),
            ChatName = chat?.Name ?? "?",
            FromMe = Number(v, columns.FromMe) == 1,
            SenderJid = Number(v, columns.Sender) is long senderRow && columns.Jids.TryGetValue(senderRow, out var sender) ? sender : null,
            Time = Millis(Number(v, columns.Time)),
            Type = type,
            Text = Text(v, columns.Text),
            MediaPath = media.Path,
            MediaMime = media.Mime,
            MediaSize = media.Size,
            Origin = origin == MessageOrigin.Live && type == 15 ? MessageOrigin.RevokedForEveryone : origin,
            Confidence = confidence,
            Note = type == 15 && origin == MessageOrigin.Live ? "the inner message of a revoked (delete for everyone) event" : note,
        };
    }

    // ---- schema v1 -------------------------------------------------------

    private void LoadLegacy(bool carveDeleted)
    {
        var file = File;
        var table = file.Table("messages")!;
        int jidCol = Index(table, "key_remote_jid"), fromMeCol = Index(table, "key_from_me"), keyCol = Index(table, "key_id");
        int textCol = Index(table, "data"), tsCol = Index(table, "timestamp"), typeCol = Index(table, "media_wa_type");
        int mimeCol = Index(table, "media_mime_type"), pathCol = Index(table, "media_name"), sizeCol = Index(table, "media_size");
        int senderCol = Index(table, "remote_resource");

        foreach (var row in file.TableRows(table.RootPage))
        {
            var msg = LegacyRow(row.RowId, row.Values, MessageOrigin.Live, "table-row", null,
                jidCol, fromMeCol, senderCol, tsCol, typeCol, textCol, keyCol, pathCol, mimeCol, sizeCol);
            // Legacy stores have no chat table, so chats are built from the first message per jid,
            // with keys 1, 2, 3… in order of first appearance. The name comes from ContactName,
            // and each check scans all chats so far.
            if (msg.ChatJid.Length > 0 && Chats.Values.All(c => c.Jid != msg.ChatJid))
                Chats[Chats.Count + 1] = new WaChat(Chats.Count + 1, msg.ChatJid, msg.ChatName, msg.ChatJid.EndsWith("@g.us"));
            // Live rows with an empty key id are not kept, but their chat has already been
            // registered above.
            if (msg.KeyId != "") Messages.Add(msg);
        }

        if (carveDeleted)
        {
            foreach (var c in new SqliteCarver(file).Carve(CarveStats).Where(c => c.Table.Equals("messages", StringComparison.OrdinalIgnoreCase)))
            {
                // Carved records are read with the live table's column positions.
                Messages.Add(LegacyRow(c.RowId >= 0 ? c.RowId : null, c.Values, MessageOrigin.DeletedRecord, c.Confidence,
                    $"carved from {c.Source} page {c.Page}", jidCol, fromMeCol, senderCol, tsCol, typeCol, textCol, keyCol, pathCol, mimeCol, sizeCol));
            }
        }
    }

    /// <summary>
    /// In the legacy layout the sender is stored as a jid string and the media details sit in the
    /// same row, so no lookup tables are needed.
    /// </summary>
    private WaMessage LegacyRow(long? rowId, SqlValue[] v, MessageOrigin origin, string confidence, string? note,
        int jidCol, int fromMeCol, int senderCol, int tsCol, int typeCol, int textCol, int keyCol, int pathCol, int mimeCol, int sizeCol)
    {
        string jid = Text(v, jidCol) ?? "";
        int type = (int)(Number(v, typeCol) ?? 0);
        return new WaMessage
        {
            Id = rowId,
            KeyId = Text(v, keyCol) ?? "",
            ChatJid = jid,
            ChatName = ContactName(jid),
            FromMe = Number(v, fromMeCol) == 1,
            SenderJid = Text(v, senderCol),
            Time = Millis(Number(v, tsCol)),
            Type = type,
            Text = Text(v, textCol),
            MediaPath = Text(v, pathCol),
            MediaMime = Text(v, mimeCol),
            MediaSize = Number(v, sizeCol),
            Origin = origin,
            Confidence = confidence,
            Note = note,
        };
    }
}
