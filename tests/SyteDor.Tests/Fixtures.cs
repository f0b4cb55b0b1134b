using System.IO.Compression;
using System.Security.Cryptography;
using Microsoft.Data.Sqlite;
using SyteDor.WhatsApp.Backup;

namespace SyteDor.Tests;

/// <summary>A folder that is removed when the test ends.</summary>
public sealed class TempDir : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("sytedor-").FullName;
    public string this[string relative] => System.IO.Path.Combine(Path, relative);
    public void Dispose() { SqliteConnection.ClearAllPools(); Directory.Delete(Path, true); }
}

/// <summary>Test data made on the spot: SQLite databases, WhatsApp stores and backups, audio and picture bytes.</summary>
public static class Fixtures
{
    public static readonly DateTime Start = new(2024, 1, 15, 10, 0, 0, DateTimeKind.Local);
    public static long Ms(DateTime t) => new DateTimeOffset(t).ToUnixTimeMilliseconds();

    /// <summary>Runs SQL on a new database (secure_delete off, rollback journal unless the SQL says otherwise).</summary>
    public static string Sql(string path, params string[] statements)
    {
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path)!);
        using var db = new SqliteConnection($"Data Source={path};Pooling=False");
        db.Open();
        foreach (var sql in statements.Prepend("PRAGMA auto_vacuum=NONE; PRAGMA secure_delete=OFF; PRAGMA page_size=4096;"))
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }
        return path;
    }

    public const string ModernSchema = """
        CREATE TABLE jid (_id INTEGER PRIMARY KEY AUTOINCREMENT, user TEXT, server TEXT, raw_string TEXT);
        CREATE TABLE chat (_id INTEGER PRIMARY KEY AUTOINCREMENT, jid_row_id INTEGER UNIQUE, subject TEXT);
        CREATE TABLE message (_id INTEGER PRIMARY KEY AUTOINCREMENT, chat_row_id INTEGER, from_me INTEGER, key_id TEXT NOT NULL,
            sender_jid_row_id INTEGER, timestamp INTEGER, message_type INTEGER, text_data TEXT);
        CREATE TABLE message_media (message_row_id INTEGER PRIMARY KEY, file_path TEXT, mime_type TEXT, file_size INTEGER);
        INSERT INTO jid (user, server, raw_string) VALUES ('15550001111', 's.whatsapp.net', '15550001111@s.whatsapp.net'),
            ('15550002222', 's.whatsapp.net', '15550002222@s.whatsapp.net');
        INSERT INTO chat (jid_row_id, subject) VALUES (1, NULL), (2, NULL);
        """;

    /// <summary>One message row of the modern schema, numbered n, in chat 1 or 2.</summary>
    public static string Message(int n, int chat = 1, string? text = null, int type = 0) =>
        $"INSERT INTO message (chat_row_id, from_me, key_id, sender_jid_row_id, timestamp, message_type, text_data) VALUES " +
        $"({chat}, {n % 2}, 'KEY{n:D5}', {chat}, {Ms(Start.AddMinutes(n))}, {type}, '{text ?? $"message number {n} of the test chat"}')";

    public static string WaDb(string path) => Sql(path,
        "CREATE TABLE wa_contacts (_id INTEGER PRIMARY KEY AUTOINCREMENT, jid TEXT, display_name TEXT, wa_name TEXT)",
        "INSERT INTO wa_contacts (jid, display_name, wa_name) VALUES ('15550001111@s.whatsapp.net', 'Alice', NULL), ('15550002222@s.whatsapp.net', NULL, 'Bob')");

    /// <summary>A msgstore.db whose messages <paramref name="deleted"/> were deleted after being written.</summary>
    public static string Msgstore(string path, int count, IEnumerable<int> deleted, params string[] extra) =>
        Sql(path, [ModernSchema, .. Enumerable.Range(1, count).Select(n => Message(n, 1 + n % 2)), .. extra,
            $"DELETE FROM message WHERE _id IN ({string.Join(",", deleted.Append(-1))})"]);

    // ---- encrypted backups ----

    public static byte[] Deflate(byte[] data)
    {
        var output = new MemoryStream();
        using (var z = new ZLibStream(output, CompressionLevel.Fastest, leaveOpen: true)) z.Write(data);
        return output.ToArray();
    }

    /// <summary>A crypt14 or crypt15 backup of <paramref name="database"/>, encrypted with <paramref name="key"/>.</summary>
    public static byte[] Encrypt(byte[] database, CryptFormat format, WhatsAppKey key)
    {
        var iv = RandomNumberGenerator.GetBytes(16);
        var plain = Deflate(database);
        var cipher = new byte[plain.Length];
        var tag = new byte[16];
        using (var gcm = new GcmAnyIv(key.Key)) gcm.Encrypt(iv, plain, cipher, tag);
        byte[] header = format switch
        {
            CryptFormat.Crypt15 => [22, 1, 0x08, 0x01, 0x1A, 18, 0x0A, 16, .. iv],
            CryptFormat.Crypt12 => [0, 1, 1, .. new byte[48], .. iv],
            _ => [.. new byte[67], .. iv, .. new byte[191 - 83]],
        };
        byte[] body = [.. header, .. cipher, .. tag];
        return format == CryptFormat.Crypt12 ? [.. body, 1, 2, 3, 4] : [.. body, .. MD5.HashData(body)];
    }

    // ---- a phone ----

    public const string CalledNumber = "+15551234567";
    public static readonly DateTime CallTime = new(2024, 1, 15, 10, 30, 45, DateTimeKind.Local);

    /// <summary>
    /// A copy of a phone's storage: photos, videos, audio, documents, an archive, a trashed photo, thumbnails, an
    /// app cache, call recordings (one interrupted, one trashed), WhatsApp media, and with <paramref name="appData"/>
    /// the private WhatsApp databases and calllog.db under data/data.
    /// </summary>
    public static string PhoneCopy(string root, bool appData = true)
    {
        void Put(string relative, byte[] bytes)
        {
            var path = System.IO.Path.Combine(root, relative);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path)!);
            File.WriteAllBytes(path, bytes);
        }
        Put("DCIM/Camera/IMG_0001.jpg", Jpeg(640, 480));
        Put("DCIM/.trashed-1705312800-IMG_0002.jpg", Jpeg(320, 240));
        Put("DCIM/.thumbnails/1001.jpg", Jpeg(96, 96));
        Put("Pictures/.Trash/old.png", Png(50, 50));
        Put("Movies/clip.mp4", Iso("isom", 12, width: 1280, height: 720, entry: "avc1"));
        Put("Music/song.mp3", [.. "ID3"u8, 3, 0, 0, 0, 0, 0, 0]);
        Put("Documents/report.pdf", "%PDF-1.4 report"u8.ToArray());
        Put("Download/photos.zip", "PK\u0003\u0004"u8.ToArray());
        Put("Android/data/com.example.app/cache/banner.jpg", Jpeg(10, 10));
        Put("notes.xyz", [1, 2, 3]);
        Put($"Recordings/Call/recording-{CallTime:yyyy-MM-dd-HH-mm-ss}-{CalledNumber}.m4a", Iso("M4A ", 65));
        Put("Recordings/Call/recording-2024-01-15-11-00-00-+15557654321.m4a", Iso("M4A ", 30, moov: false));
        Put("Recordings/Call/trash/recording-2024-01-15-12-00-00-+15550000000.m4a", Iso("M4A ", 5));
        Put("Android/media/com.whatsapp/WhatsApp/Media/WhatsApp Images/IMG-20240115-WA0001.jpg", Jpeg(800, 600));
        Put("Android/media/com.whatsapp/WhatsApp/Media/WhatsApp Images/IMG-20240115-WA0002.jpg", Jpeg(800, 600));
        if (appData)
        {
            var databases = System.IO.Path.Combine(root, "data/data/com.whatsapp/databases");
            Msgstore(System.IO.Path.Combine(databases, "msgstore.db"), 400, [.. Enumerable.Range(1, 200), 300],
                "INSERT INTO message_media VALUES (399, 'Media/WhatsApp Images/IMG-20240115-WA0001.jpg', 'image/jpeg', 1234)");
            WaDb(System.IO.Path.Combine(databases, "wa.db"));
            CallLog(System.IO.Path.Combine(root, "data/data/com.android.providers.contacts/databases/calllog.db"));
        }
        return root;
    }

    /// <summary>calllog.db: three calls, one deleted afterwards; the first is the recorded call.</summary>
    public static string CallLog(string path) => Sql(path,
        "CREATE TABLE calls (_id INTEGER PRIMARY KEY AUTOINCREMENT, number TEXT, date INTEGER, duration INTEGER, type INTEGER, name TEXT)",
        $"INSERT INTO calls (number, date, duration, type, name) VALUES ('{CalledNumber}', {Ms(CallTime.AddSeconds(-20))}, 65, 2, 'Alice')",
        $"INSERT INTO calls (number, date, duration, type, name) VALUES ('+15557654321', {Ms(CallTime.AddMinutes(30))}, 30, 1, NULL)",
        $"INSERT INTO calls (number, date, duration, type, name) VALUES ('+15559990000', {Ms(CallTime.AddHours(2))}, 12, 3, 'Deleted Person')",
        "DELETE FROM calls WHERE number = '+15559990000'");

    // ---- media ----

    /// <summary>A baseline JPEG skeleton: SOI, APP0, SOF0 with the size, SOS, some scan data, EOI.</summary>
    public static byte[] Jpeg(int width, int height, int scanBytes = 200, bool end = true)
    {
        var scan = Enumerable.Range(0, scanBytes).Select(i => (byte)(i * 7 % 251)).Select(b => b == 0xFF ? (byte)0x12 : b);
        byte[] head = [0xFF, 0xD8, 0xFF, 0xE0, 0, 16, .. "JFIF\0"u8, 1, 1, 0, 0, 1, 0, 1, 0, 0,
            0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0,
            0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 0x3F, 0];
        return end ? [.. head, .. scan, 0xFF, 0xD9] : [.. head, .. scan];
    }

    public static byte[] Png(int width, int height)
    {
        static byte[] Chunk(string type, byte[] data) => [.. Be(data.Length), .. System.Text.Encoding.ASCII.GetBytes(type), .. data, 0, 0, 0, 0];
        return [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, .. Chunk("IHDR", [.. Be(width), .. Be(height), 8, 2, 0, 0, 0]),
            .. Chunk("IDAT", new byte[50]), .. Chunk("IEND", [])];
    }

    public static byte[] Be(int n) => [(byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n];
    public static byte[] Box(string type, params byte[][] content) =>
        [.. Be(8 + content.Sum(c => c.Length)), .. System.Text.Encoding.ASCII.GetBytes(type), .. content.SelectMany(c => c)];

    /// <summary>An MP4/M4A: ftyp, a moov (mvhd duration, one track of the given size and sample entry), mdat. No moov when <paramref name="moov"/> is false.</summary>
    public static byte[] Iso(string brand, double seconds, bool moov = true, int width = 0, int height = 0, string entry = "mp4a")
    {
        var ftyp = Box("ftyp", System.Text.Encoding.ASCII.GetBytes(brand), new byte[4]);
        var mvhd = Box("mvhd", new byte[12], Be(1000), Be((int)(seconds * 1000)), new byte[80]);
        var tkhd = Box("tkhd", new byte[76], Be(width << 16), Be(height << 16));
        var sample = Box(entry, new byte[16], [0, 1, 0, 16, 0, 0, 0, 0], [0x3E, 0x80, 0, 0], new byte[8]);
        var stsd = Box("stsd", new byte[4], Be(1), sample);
        var trak = Box("trak", tkhd, Box("mdia", Box("minf", Box("stbl", stsd))));
        var mdat = Box("mdat", new byte[300]);
        return moov ? [.. ftyp, .. Box("moov", mvhd, trak), .. mdat] : [.. ftyp, .. mdat];
    }
}
