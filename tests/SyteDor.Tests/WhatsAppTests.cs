using Microsoft.Data.Sqlite;
using SyteDor.WhatsApp;
using SyteDor.WhatsApp.Backup;
using SyteDor.WhatsApp.Sqlite;
using static SyteDor.Tests.Fixtures;

namespace SyteDor.Tests;

public class WhatsAppTests
{
    [Fact]
    public void ModernStoreGivesChatsMessagesAndTheDeletedRows()
    {
        using var dir = new TempDir();
        // 400 messages over several pages: deleting 1-200 frees whole pages, deleting 300 leaves a free block in a live page
        var path = Msgstore(dir["msgstore.db"], 400, [.. Enumerable.Range(1, 200), 300],
            Message(401, 2, "", type: 15),
            "INSERT INTO message_media VALUES (399, 'Media/WhatsApp Images/IMG-1.jpg', 'image/jpeg', 1234)");
        var db = WhatsAppDatabase.Load(SqliteFile.Open(path), SqliteFile.Open(WaDb(dir["wa.db"])));

        Assert.Equal("WhatsApp v2+ (message/chat/jid)", db.Schema);
        Assert.Equal(["Alice", "Bob"], db.Chats.Values.Select(c => c.Name).Order());
        Assert.Equal(199, db.Messages.Count(m => m.Origin == MessageOrigin.Live));
        Assert.Equal(MessageOrigin.RevokedForEveryone, db.Messages.Single(m => m.KeyId == "KEY00401").Origin);
        Assert.Equal("image/jpeg", db.Messages.Single(m => m.KeyId == "KEY00399").MediaMime);

        var deleted = db.Messages.Where(m => m.Origin == MessageOrigin.DeletedRecord).ToDictionary(m => m.KeyId);
        Assert.Equal("message number 300 of the test chat", deleted["KEY00300"].Text);
        Assert.Equal("Alice", deleted["KEY00150"].ChatName);
        Assert.Contains(deleted.Values, m => m.Note!.Contains("FreeBlock"));
        Assert.Contains(deleted.Values, m => m.Note!.Contains("FreePage"));
        Assert.DoesNotContain(db.Messages.GroupBy(m => m.KeyId), g => g.Count() > 1);
    }

    [Fact]
    public void LegacyStoreGivesChatsAndMessages()
    {
        using var dir = new TempDir();
        var path = Sql(dir["msgstore.db"], [
            "CREATE TABLE messages (_id INTEGER PRIMARY KEY AUTOINCREMENT, key_remote_jid TEXT NOT NULL, key_from_me INTEGER, key_id TEXT NOT NULL, " +
            "data TEXT, timestamp INTEGER, media_wa_type INTEGER, media_mime_type TEXT, media_name TEXT, media_size INTEGER, remote_resource TEXT)",
            .. Enumerable.Range(1, 6).Select(n => "INSERT INTO messages (key_remote_jid, key_from_me, key_id, data, timestamp, media_wa_type) VALUES " +
                $"('{(n < 4 ? "15550001111@s.whatsapp.net" : "12345-678@g.us")}', {n % 2}, 'OLD{n}', 'old style message {n}', {Ms(Start.AddMinutes(n))}, 0)"),
            "DELETE FROM messages WHERE _id = 2"]);
        var db = WhatsAppDatabase.Load(SqliteFile.Open(path), SqliteFile.Open(WaDb(dir["wa.db"])));

        Assert.Equal("WhatsApp v1 (messages table)", db.Schema);
        Assert.Equal([("Alice", false), ("+12345-678", true)], db.Chats.Values.Select(c => (c.Name, c.IsGroup)));
        Assert.Equal(5, db.Messages.Count(m => m.Origin == MessageOrigin.Live));
        Assert.Equal("old style message 2", db.Messages.Single(m => m.Origin == MessageOrigin.DeletedRecord).Text);
    }

    [Fact]
    public void CommittedWalFramesAreReplayed()
    {
        using var dir = new TempDir();
        string path = dir["live.db"], copy = dir["msgstore.db"];
        using (var db = new SqliteConnection($"Data Source={path};Pooling=False"))
        {
            db.Open();
            foreach (var sql in new[] { "PRAGMA journal_mode=WAL", "PRAGMA wal_autocheckpoint=0", ModernSchema, Message(1), Message(2), Message(3) })
            {
                using var cmd = db.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            File.Copy(path, copy);                       // taken while open: the rows are still only in the WAL
            File.Copy(path + "-wal", copy + "-wal");
        }

        var file = SqliteFile.Open(copy);
        var messages = WhatsAppDatabase.Load(file).Messages;

        Assert.StartsWith("replayed ", file.WalInfo);
        Assert.Equal(["KEY00001", "KEY00002", "KEY00003"], messages.Select(m => m.KeyId).Order());
        var fromWalOnly = SqliteWal.Apply([], File.ReadAllBytes(copy + "-wal"));    // the main file not yet written
        Assert.Equal(3, WhatsAppDatabase.Load(SqliteFile.Open(fromWalOnly.Database)).Messages.Count);
    }

    [Fact]
    public void StoreWithNothingRecoverableGetsTheSecureDeleteNote()
    {
        using var dir = new TempDir();
        var path = Sql(dir["msgstore.db"], ["PRAGMA secure_delete=ON", ModernSchema, .. Enumerable.Range(1, 400).Select(n => Message(n)),
            "DELETE FROM message WHERE _id <= 200"]);
        var db = WhatsAppDatabase.Load(SqliteFile.Open(path));

        Assert.True(db.CarveStats.LooksSecureDeleted);
        Assert.DoesNotContain(db.Messages, m => m.Origin == MessageOrigin.DeletedRecord);
        Assert.Contains(db.Notes, n => n.Contains("secure_delete"));
    }

    public static TheoryData<CryptFormat, bool> Backups => new() { { CryptFormat.Crypt15, true }, { CryptFormat.Crypt14, false }, { CryptFormat.Crypt12, false } };

    [Theory, MemberData(nameof(Backups))]
    public void BackupDecryptsWithTheHexKeyOrTheKeyFile(CryptFormat format, bool hex)
    {
        using var dir = new TempDir();
        var database = File.ReadAllBytes(Msgstore(dir["msgstore.db"], 5, [2]));
        var key = hex ? WhatsAppKey.FromHex64(Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)))
                      : WhatsAppKey.FromKeyFile(System.Security.Cryptography.RandomNumberGenerator.GetBytes(158));
        var name = "msgstore.db." + format.ToString().ToLowerInvariant();

        var result = WhatsAppBackup.Decrypt(Encrypt(database, format, key), WhatsAppBackup.FormatOf(name), key);

        Assert.True(result.Success, result.Message);
        Assert.Equal(format, result.Format);
        Assert.Equal(4, WhatsAppDatabase.Load(SqliteFile.Open(result.Database)).Messages.Count(m => m.Origin == MessageOrigin.Live));
    }

    [Fact]
    public void BackupFailuresSayWhy()
    {
        using var dir = new TempDir();
        var database = File.ReadAllBytes(Msgstore(dir["msgstore.db"], 5, []));
        var key = WhatsAppKey.FromHex64(new string('1', 64));
        var other = WhatsAppKey.FromHex64(new string('2', 64));
        var backup = Encrypt(database, CryptFormat.Crypt15, key);

        var wrongKey = WhatsAppBackup.Decrypt(backup, CryptFormat.Crypt15, other);
        var notBackup = WhatsAppBackup.Decrypt(database, CryptFormat.Crypt15, key);
        var truncated = WhatsAppBackup.Decrypt(backup[..60], CryptFormat.Crypt15, key);

        Assert.False(wrongKey.Success);
        Assert.Contains("Wrong key", wrongKey.Message);
        Assert.Contains("not a WhatsApp encrypted backup", notBackup.Message);
        Assert.Contains("truncated", truncated.Message);
        Assert.Throws<FormatException>(() => WhatsAppKey.FromHex64("12ab"));
    }
}
