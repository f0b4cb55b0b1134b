using System.Text.RegularExpressions;
using SyteDor.Adb;
using SyteDor.Calls;
using SyteDor.Core.i18n;
using SyteDor.Sources;
using SyteDor.WhatsApp;
using SyteDor.WhatsApp.Backup;
using SyteDor.WhatsApp.Sqlite;

namespace SyteDor.Export;

/// <summary>
/// One whole scan of a source: WhatsApp and WhatsApp Business (the private databases when the source can read
/// app data, the encrypted backups on shared storage when a key is given), their media, call recordings, the
/// call log and the phone's files. What it could not read is a <see cref="ScanResult.Limits"/> line.
/// </summary>
public sealed class PhoneScan(IPhoneSource source, ScanOptions options, IProgress<string>? progress)
{
    private const string CallLogDb = "/data/data/com.android.providers.contacts/databases/calllog.db";
    private static readonly Regex BackupName = new(@"^msgstore(-(?<date>\d{4}-\d{2}-\d{2}))?(\.\d+)?\.db\.crypt1[245]$", RegexOptions.IgnoreCase);

    private readonly ScanResult _result = new();

    public ScanResult Run(CancellationToken ct)
    {
        _result.Device = source.Device;
        Log($"Source: {source.Name} ({source.Kind}); app data {(source.CanReadPrivateData ? "readable" : "not readable")}.");
        if (options.WhatsApp) WhatsApp("com.whatsapp", "WhatsApp", ct);
        if (options.WhatsAppBusiness) WhatsApp("com.whatsapp.w4b", "WhatsApp Business", ct);
        ct.ThrowIfCancellationRequested();
        if (options.CallRecordings)
        {
            progress?.Report("Looking for call recordings…");
            _result.Recordings.AddRange(new CallRecordingScanner(source).Scan(true, progress, ct));
            Log($"{_result.Recordings.Count} call recordings found.");
        }
        ct.ThrowIfCancellationRequested();
        if (options.CallLog) CallLog();
        ct.ThrowIfCancellationRequested();
        if (options.PhoneFiles)
        {
            _result.Files.AddRange(PhoneFiles.Scan(source, progress, ct));
            Log($"{_result.Files.Count} photos, videos, audio files, documents and archives listed.");
        }
        progress?.Report("Scan complete.");
        return _result;
    }

    private void Log(string line)
    {
        _result.Log.Add(line);
        progress?.Report(line);
    }

    private void Limit(string line)
    {
        _result.Limits.Add(line);
        progress?.Report(line);
    }

    // ---- WhatsApp ----

    private void WhatsApp(string package, string app, CancellationToken ct)
    {
        progress?.Report($"Looking for {app}…");
        var work = Path.Combine(options.WorkFolder, package);
        var sources = new List<(string Name, WhatsAppDatabase Db)>();   // newest first

        var privateDb = $"/data/data/{package}/databases/msgstore.db";
        if (source.CanReadPrivateData)
        {
            if (source.FolderExists($"/data/data/{package}/databases")
                && Copy(privateDb, work) is { } msgstore)
            {
                var wa = Copy($"/data/data/{package}/databases/wa.db", work);
                Copy(privateDb + "-wal", work);
                if (Load(app + " msgstore.db", () => WhatsAppDatabase.Load(SqliteFile.Open(msgstore), wa is null ? null : SqliteFile.Open(wa))) is { } db)
                    sources.Add(("msgstore.db", db));
            }
        }
        else if (source.FolderExists($"/data/data/{package}") || source.FolderExists($"/sdcard/Android/media/{package}"))
            Limit($"{app}: the live database ({privateDb}) is app data, which needs a rooted phone or a copy that holds /data.");

        var backups = Backups(package, app, ct);
        if (backups.Count > 0 && options.BackupKey is null)
            Limit($"{app}: {backups.Count} encrypted backups found ({backups[0].Folder}) but no backup key was given, so their messages were not read.");
        else if (backups.Count > 0)
            foreach (var b in backups)
            {
                ct.ThrowIfCancellationRequested();
                var format = WhatsAppBackup.FormatOf(b.Name);
                if (BackupKey(format) is not { } key) break;
                byte[] file;
                try { file = Read(b, work); }
                catch (IOException e) { Limit($"{app}: {e.Message}"); continue; }
                var result = WhatsAppBackup.Decrypt(file, format, key);
                if (!result.Success) { Limit($"{app}: {b.Name}: {result.Message}"); continue; }
                var path = Path.Combine(work, b.Name + ".db");
                File.WriteAllBytes(path, result.Database);
                if (Load($"{app} {b.Name}", () => WhatsAppDatabase.Load(SqliteFile.Open(path), carveDeleted: sources.Count == 0)) is { } db)
                    sources.Add((b.Name, db));
            }
        var found = new List<WaMessage>();
        if (sources.Count > 0)
        {
            var (newestName, newest) = sources[0];
            var keys = newest.Messages.Select(WhatsAppDatabase.MessageKey).ToHashSet();
            found.AddRange(newest.Messages);
            foreach (var (name, older) in sources.Skip(1))
                foreach (var m in older.Messages.Where(m => m.Origin is MessageOrigin.Live or MessageOrigin.RevokedForEveryone))
                    if (keys.Add(WhatsAppDatabase.MessageKey(m)))
                        found.Add(m with { Origin = MessageOrigin.BackupDeleted, Note = $"only in the older backup {name}" });
            _result.Messages.AddRange(found);
            var jids = _result.Chats.Select(c => c.Jid).ToHashSet();
            foreach (var chat in sources.SelectMany(s => s.Db.Chats.Values))
                if (jids.Add(chat.Jid)) _result.Chats.Add(chat);
            foreach (var note in newest.Notes) Log($"{app}: {note}");
            Log($"{app}: {found.Count} messages ({found.Count(m => m.Origin == MessageOrigin.DeletedRecord)} carved after deletion, " +
                $"{found.Count(m => m.Origin == MessageOrigin.BackupDeleted)} only in older backups) from {newestName}" +
                (sources.Count > 1 ? $" and {sources.Count - 1} older backups." : "."));
        }
        if (options.WhatsAppMedia) Media(package, app, found, ct);
    }

    private List<PhoneFile> Backups(string package, string app, CancellationToken ct)
    {
        var folders = new[] { $"/sdcard/Android/media/{package}/{app}/Databases", $"/sdcard/{app}/Databases" };
        return folders.Where(source.FolderExists)
            .SelectMany(f => source.List(f, ct))
            .Where(f => BackupName.IsMatch(f.Name))
            .OrderBy(f => BackupName.Match(f.Name).Groups["date"].Success ? 1 : 0)        // the undated backup is the newest
            .ThenByDescending(f => BackupName.Match(f.Name).Groups["date"].Value)
            .ToList();
    }

    /// <summary>The backup key: a key file's path, or the 64 hex digits WhatsApp shows.</summary>
    private WhatsAppKey? BackupKey(CryptFormat format)
    {
        var given = options.BackupKey!;
        try
        {
            if (!File.Exists(given)) return WhatsAppKey.FromHex64(given);
            var file = File.ReadAllBytes(given);
            // crypt15's key file holds the same 32-byte root the 64 digits spell; crypt12/14's holds the key itself
            return format == CryptFormat.Crypt15 && file.Length >= 32 ? WhatsAppKey.FromHex64(Convert.ToHexString(file[^32..])) : WhatsAppKey.FromKeyFile(file);
        }
        catch (FormatException e)
        {
            Limit("The backup key could not be used: " + e.Message);
            return null;
        }
    }

    private WhatsAppDatabase? Load(string what, Func<WhatsAppDatabase> load)
    {
        try { return load(); }
        catch (InvalidDataException e)
        {
            Limit($"{what} could not be read: {e.Message}");
            return null;
        }
    }

    /// <summary>Copies a phone file into the work folder; null when it is not there or cannot be read.</summary>
    private string? Copy(string phonePath, string work)
    {
        var folder = new PhoneFile(phonePath, 0, null).Folder;
        if (source.List(folder).FirstOrDefault(f => f.Path == phonePath) is not { } file) return null;     // listed, for its true size
        var local = Path.Combine(work, file.Name);
        return source.CopyTo(file, local) ? local : null;
    }

    private byte[] Read(PhoneFile file, string work)
    {
        var local = Path.Combine(work, file.Name);
        if (!source.CopyTo(file, local)) throw new IOException($"{file.Path} could not be copied from the source.");
        return File.ReadAllBytes(local);
    }

    // ---- WhatsApp media ----

    private void Media(string package, string app, List<WaMessage> messages, CancellationToken ct)
    {
        var byName = messages.Where(m => m.MediaPath is not null)
            .GroupBy(m => Path.GetFileName(m.MediaPath!), StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
        bool anyLive = messages.Any(m => m.Origin == MessageOrigin.Live);
        int before = _result.Media.Count;
        var folders = new[] { $"/sdcard/Android/media/{package}/{app}/Media", $"/sdcard/{app}/Media" }.Where(source.FolderExists).ToList();
        if (folders.Count == 0) return;
        foreach (var folder in folders)
            foreach (var f in source.List(folder, ct))
            {
                if (f.Name.StartsWith('.')) continue;                   // .nomedia and the like
                byName.TryGetValue(f.Name, out var linked);
                bool live = linked?.Any(m => m.Origin == MessageOrigin.Live) == true;
                var link = linked?.OrderBy(m => m.Origin == MessageOrigin.Live ? 0 : 1).First();
                _result.Media.Add(new MediaFile(f, KindOf(f.Folder), anyLive && !live,
                    link is null ? null : $"{link.ChatName}, {link.Time:yyyy-MM-dd HH:mm}"));
            }
        Log($"{app}: {_result.Media.Count - before} media files, {_result.Media.Skip(before).Count(m => m.Deleted)} no longer in any chat.");
    }

    private static string KindOf(string folder)
    {
        var f = folder.ToLowerInvariant();
        if (f.Contains(" images") || f.Contains(" stickers") || f.Contains(" profile photos")) return Strings.Get("media.kind.image");
        if (f.Contains(" video") || f.Contains(" animated gifs")) return Strings.Get("media.kind.video");
        if (f.Contains(" audio") || f.Contains(" voice notes")) return Strings.Get("media.kind.audio");
        if (f.Contains(" documents")) return Strings.Get("media.kind.document");
        return Strings.KFile;
    }

    // ---- call log ----

    private void CallLog()
    {
        progress?.Report("Reading the call log…");
        List<CallLogEntry>? calls = null;
        if (source.CanReadPrivateData && Copy(CallLogDb, Path.Combine(options.WorkFolder, "calllog")) is { } db)
        {
            try
            {
                calls = CallLogReader.FromDatabase(SqliteFile.Open(db), out var stats);
                Log($"Call log: {calls.Count} entries from calllog.db ({calls.Count(c => c.Deleted)} recovered after deletion).");
            }
            catch (InvalidDataException e) { Limit("calllog.db could not be read: " + e.Message); }
        }
        if (calls is null && source is AdbPhoneSource phone)
        {
            var query = phone.ContentQuery("content://call_log/calls", string.Join(":", CallLogReader.ProviderColumns));
            if (query.Ok)
            {
                calls = CallLogReader.FromProviderRows(ContentRows.Parse(query.StdOut, CallLogReader.ProviderColumns));
                Log($"Call log: {calls.Count} entries from the phone's call log provider (deleted entries need root).");
            }
            else Limit("The phone's call log provider did not answer: " + query.StdErr.Trim());
        }
        if (calls is null)
        {
            Limit("Call log: calllog.db is app data (root or a copy that holds /data), and the call log provider needs a phone connected over USB.");
            return;
        }
        _result.Calls.AddRange(calls);
        Log($"{CallLogReader.MatchRecordings(_result.Calls, _result.Recordings)} recordings matched to their calls.");
    }
}
