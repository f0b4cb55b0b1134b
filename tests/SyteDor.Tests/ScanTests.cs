using SyteDor.Adb;
using SyteDor.Calls;
using SyteDor.Core;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.Reports;
using SyteDor.Sources;
using SyteDor.WhatsApp;
using SyteDor.WhatsApp.Backup;
using static SyteDor.Tests.Fixtures;

namespace SyteDor.Tests;

[Collection("adb")]
public class ScanTests
{
    public static ScanResult Scan(IPhoneSource source, string work, string? key = null) =>
        new PhoneScan(source, new ScanOptions { WorkFolder = work, BackupKey = key }, null).Run(default);

    [Fact]
    public void ScanOfAFolderCopyFillsEveryList()
    {
        using var dir = new TempDir();
        using var source = new LocalFolderSource(PhoneCopy(dir["phone"]), null);

        var r = Scan(source, dir["work"]);

        Assert.Empty(r.Limits);
        Assert.NotEmpty(r.Log);
        Assert.Equal(["Alice", "Bob"], r.Chats.Select(c => c.Name).Order());
        Assert.Equal(199, r.Messages.Count(m => m.Origin == MessageOrigin.Live));
        Assert.Equal(r.Messages.Count(m => m.Origin == MessageOrigin.DeletedRecord), r.DeletedMessages);
        Assert.True(r.DeletedMessages > 50);
        Assert.Equal(3, r.Recordings.Count);
        Assert.Equal([true, false, false], r.Calls.Select(c => c.Deleted));
        Assert.Equal(r.Recordings.Single(x => x.Parsed.Number == CalledNumber), r.Calls.Single(c => c.Number == CalledNumber).Recording);
        var media = r.Media.ToDictionary(m => m.File.Name);
        Assert.Equal(("Images", false), (media["IMG-20240115-WA0001.jpg"].Kind, media["IMG-20240115-WA0001.jpg"].Deleted));
        Assert.StartsWith("Bob, ", media["IMG-20240115-WA0001.jpg"].LinkedMessage);
        Assert.Equal((true, null), (media["IMG-20240115-WA0002.jpg"].Deleted, media["IMG-20240115-WA0002.jpg"].LinkedMessage));
        Assert.Contains(r.Files, f => f.File.Name == "IMG_0001.jpg" && f.State == FileState.Present);
        Assert.True(File.Exists(Path.Combine(dir["work"], "com.whatsapp", "msgstore.db")));
    }

    public static TheoryData<CryptFormat, string, int, string?> Keys => new()
    {
        { CryptFormat.Crypt15, "hex", 7, null },
        { CryptFormat.Crypt14, "file", 7, null },
        { CryptFormat.Crypt15, "none", 0, "no backup key was given" },
        { CryptFormat.Crypt15, "wrong", 0, "Wrong key" },
        { CryptFormat.Crypt15, "older not copied", 5, "msgstore-2024-01-10.1.db.crypt15 could not be copied" },
    };

    [Theory, MemberData(nameof(Keys))]
    public void ScanOfEncryptedBackupsNeedsTheirKey(CryptFormat format, string given, int messages, string? limit)
    {
        using var dir = new TempDir();
        var root = PhoneCopy(dir["phone"], appData: false);
        var keyFile = System.Security.Cryptography.RandomNumberGenerator.GetBytes(158);
        File.WriteAllBytes(dir["key"], keyFile);
        var hex = Convert.ToHexString(keyFile[^32..]);
        var key = format == CryptFormat.Crypt15 ? WhatsAppKey.FromHex64(hex) : WhatsAppKey.FromKeyFile(keyFile);
        var folder = Path.Combine(root, "Android/media/com.whatsapp/WhatsApp/Databases");
        Directory.CreateDirectory(folder);
        var ext = format.ToString().ToLowerInvariant();
        File.WriteAllBytes(Path.Combine(folder, "msgstore.db." + ext), Encrypt(File.ReadAllBytes(Msgstore(dir["new.db"], 5, [])), format, key));
        File.WriteAllBytes(Path.Combine(folder, "msgstore-2024-01-10.1.db." + ext), Encrypt(File.ReadAllBytes(Msgstore(dir["old.db"], 7, [])), format, key));
        if (given == "older not copied") Directory.CreateDirectory(Path.Combine(dir["work"], "com.whatsapp", "msgstore-2024-01-10.1.db." + ext));
        using var source = new LocalFolderSource(root, null);

        var r = Scan(source, dir["work"], given switch { "hex" or "older not copied" => hex, "file" => dir["key"], "wrong" => new string('0', 64), _ => null });

        Assert.Equal(messages, r.Messages.Count);
        Assert.Contains(r.Limits, l => l.Contains("needs a rooted phone"));
        if (limit is null)
            Assert.Equal(["KEY00006", "KEY00007"], r.Messages.Where(m => m.Origin == MessageOrigin.BackupDeleted).Select(m => m.KeyId).Order());
        else
            Assert.Contains(r.Limits, l => l.Contains(limit));
    }

    [Fact]
    public void ScanOverAdbReadsTheCallLogProvider()
    {
        using var dir = new TempDir();
        AdbStub.Serve(PhoneCopy(dir["phone"]));
        using var phone = new AdbPhoneSource(new AdbClient(), AdbStub.Serial, false);

        var r = Scan(phone, dir["work"]);

        Assert.Equal([CalledNumber, "+15557654321"], r.Calls.OrderBy(c => c.Time).Select(c => c.Number));
        Assert.All(r.Calls, c => Assert.Equal("provider", c.Source));
        Assert.NotNull(r.Calls.Single(c => c.Number == CalledNumber).Recording);
        Assert.Equal(3, r.Recordings.Count);
        Assert.Equal("google Pixel 7 (Android 14)", r.Device.Display);
        Assert.Contains(r.Limits, l => l.Contains("needs a rooted phone"));
        Assert.Contains(r.Files, f => f.File.Path == "/storage/emulated/0/DCIM/Camera/IMG_0001.jpg");
    }

    [Fact]
    public void ExportsWriteChatsCallsAndCopies()
    {
        using var dir = new TempDir();
        using var source = new LocalFolderSource(PhoneCopy(dir["phone"]), null);
        var r = Scan(source, dir["work"]);
        var odd = new WaMessage { KeyId = "X", ChatJid = "1@s.whatsapp.net", ChatName = "Semi;colon", Text = "said \"hi\"; left", Origin = MessageOrigin.BackupDeleted };
        var group = new WaMessage { KeyId = "G", ChatJid = "123-456@g.us", ChatName = "Family", SenderJid = "15550002222@s.whatsapp.net", Text = "hi all" };

        WhatsAppExporter.WriteHtml([.. r.Messages, odd, group], dir["chats.html"], "Chats", "case line");
        WhatsAppExporter.WriteCsv([.. r.Messages, odd], dir["chats.csv"]);
        CallExporter.WriteCallsCsv(r.Calls, dir["calls.csv"]);
        CallExporter.WriteRecordingsCsv(r.Recordings, dir["recordings.csv"]);
        var (copied, skipped) = FileExporter.Copy(source, r.Files, dir["files"]);
        int recordings = CallExporter.CopyRecordings(source, r.Recordings, dir["recs"]);

        var html = File.ReadAllText(dir["chats.html"]);
        Assert.Contains("Alice", html);
        Assert.Contains("message number 300 of the test chat", html);
        Assert.Contains("from 15550002222@s.whatsapp.net</div><div class='t'>hi all", html);
        var csv = File.ReadAllLines(dir["chats.csv"]);
        Assert.Equal(r.Messages.Count + 2, csv.Length);
        Assert.Contains("\"Semi;colon\";1@s.whatsapp.net;;Incoming;;Txt;\"said \"\"hi\"\"; left\";;✱ L;;", csv);
        Assert.Equal(4, File.ReadAllLines(dir["calls.csv"]).Length);
        Assert.Contains(File.ReadAllLines(dir["recordings.csv"]), l => l.Contains("1:05") && l.Contains(CalledNumber));
        Assert.Equal((r.Files.Count, 0), (copied, skipped));
        Assert.True(File.Exists(dir["files/Photo/DCIM/Camera/IMG_0001.jpg"]));
        Assert.True(File.Exists(dir["files/_Deleted/DCIM/IMG_0002.jpg"]));
        Assert.True(File.Exists(dir["files/_FromJournal/DCIM/.thumbnails/1001.jpg"]));
        Assert.Equal(3, recordings);
        Assert.Equal(3, Directory.GetFiles(dir["recs"]).Length);
    }

    [Fact]
    public void ReportHoldsTheCaseTheCountsAndTheConversations()
    {
        using var dir = new TempDir();
        using var source = new LocalFolderSource(PhoneCopy(dir["phone"], appData: false), new DeviceInfo("Samsung", "SM-G973F", "12", "R58M", false));
        var r = Scan(source, dir["work"]);
        r.Messages.Add(new WaMessage { KeyId = "D1", ChatJid = "1@s.whatsapp.net", ChatName = "Carol", Text = "gone", Origin = MessageOrigin.DeletedRecord });
        var kase = CaseFolder.Create(dir["cases"], new CaseInfo { CaseId = "AS-D-report", CustomerName = "Dana" });

        ScanReport.Write(dir["report.html"], kase, r, source.Name, new LicenseManager(new LicenseStore(dir["lic"])).Status);

        var html = File.ReadAllText(dir["report.html"]);
        foreach (var text in new[] { "AS-D-report", "Dana", "Samsung SM-G973F (Android 12)", "R58M", "TRIAL", "Conversations with deleted messages", "Carol",
                     "What could not be read", "needs a rooted phone", "Call recordings found", "1 playable / 1 damaged" })
            Assert.Contains(text, html);
    }
}
