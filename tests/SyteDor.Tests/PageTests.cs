using SyteDor.Adb;
using SyteDor.Core;
using SyteDor.Export;
using SyteDor.Licensing;
using SyteDor.Sources;
using SyteDor.Stubs;
using SyteDor.UI.ViewModels;
using SyteDor.WhatsApp;
using static SyteDor.Tests.Fixtures;

namespace SyteDor.Tests;

[Collection("adb")]
public class PageTests
{
    [Fact]
    public void EveryNavItemOpensItsPageAndAPageIsBuiltOnce()
    {
        using var p = new ProgramHost();
        var types = new List<Type>();
        foreach (var item in p.Shell.Nav)
        {
            p.Shell.NavigateCommand.Execute(item);
            Assert.Equal(item.Key, p.Shell.CurrentKey);
            var page = p.Shell.Current!;
            p.Shell.Navigate("dashboard");
            p.Shell.Navigate(item.Key);
            Assert.Same(page, p.Shell.Current);
            types.Add(page.GetType());
        }
        Assert.Equal([typeof(HomeViewModel), typeof(ConnectViewModel), typeof(ScanViewModel), typeof(FilesViewModel), typeof(DeepViewModel),
            typeof(ChatsViewModel), typeof(RecordingsViewModel), typeof(CallsViewModel), typeof(MediaViewModel), typeof(SaveViewModel),
            typeof(CaseViewModel), typeof(LicenseViewModel), typeof(SettingsViewModel)], types);
        Assert.Same(p.Shell.License, p.Open<LicenseViewModel>("license"));
        Assert.Equal(("TRIAL", true, "No case open", "No source chosen"), (p.Shell.EditionText, p.Shell.ShowLicenseBanner, p.Shell.CaseTitle, p.Shell.SourceTitle));
    }

    [Fact]
    public async Task ConnectFindsThePhoneAndUsesItOrAFolder()
    {
        using var p = new ProgramHost();
        AdbStub.Serve(PhoneCopy(p.Dir["phone"]), unauthorized: "WAITING1");
        var connect = p.Open<ConnectViewModel>("connect");

        await connect.RefreshCommand.ExecuteAsync();
        Assert.Equal([AdbStub.Serial, "WAITING1"], connect.Devices.Select(d => d.Serial));
        Assert.Equal(AdbStub.Serial, connect.Selected!.Serial);
        Assert.StartsWith("1 ", connect.Status);
        Assert.Contains("tap Allow", connect.Devices[1].Advice);

        await connect.UsePhoneCommand.ExecuteAsync();
        Assert.Equal(("scan", SourceKind.AdbDevice), (p.Shell.CurrentKey, p.Session.Source!.Kind));
        Assert.Equal("google Pixel 7 (Android 14)", p.Shell.SourceTitle);

        p.Shell.Navigate("connect");
        connect.UseRoot = true;
        await connect.UsePhoneCommand.ExecuteAsync();                    // root asked, not granted
        Assert.False(p.Session.Source!.Device.Rooted);
        Assert.Single(p.Ui.Said, s => s.StartsWith("inform: "));
        AdbStub.Serve(p.Dir["phone"], rootGranted: true);
        await connect.UsePhoneCommand.ExecuteAsync();
        Assert.Equal((SourceKind.AdbRoot, true), (p.Session.Source!.Kind, p.Session.Source.CanReadPrivateData));

        p.Shell.Navigate("connect");
        p.Ui.Folders.Enqueue(p.Dir["phone"]);
        connect.UseFolderCommand.Execute(null);
        Assert.Equal(("scan", SourceKind.LocalFolder, p.Dir["phone"]), (p.Shell.CurrentKey, p.Session.Source!.Kind, p.Session.Settings.LastFolder));
    }

    [Fact]
    public async Task ScanFillsTheSessionAndEndsOnTheDashboard()
    {
        using var p = new ProgramHost();
        var home = p.Open<HomeViewModel>("dashboard");
        Assert.Equal(3, home.Cards.Count);

        var scan = await p.ScanAsync();

        Assert.Equal("dashboard", p.Shell.CurrentKey);
        Assert.StartsWith("Ready — ", scan.Status);
        Assert.Contains("199 chat messages", scan.Status);
        Assert.Contains("3 recordings, 3 calls", scan.Status);
        await ProgramHost.Until(() => scan.Lines.Count > 5);
        Assert.NotNull(p.Session.Result);
        Assert.Contains(p.Session.Case!.Log.Entries, e => e.Category == "Scan");
        Assert.Contains(home.Cards, c => c.Value == "199");
        Assert.Equal(("4", "3 תמונות · 1 סרטונים"), (home.Cards[0].Value, home.Cards[0].Detail));
        Assert.True(home.Cards.Count >= 7);
    }

    [Fact]
    public async Task ScanWithABackupKeyCancelAndFailure()
    {
        using var p = new ProgramHost();
        var root = PhoneCopy(p.Dir["phone"], appData: false);
        var hex = new string('7', 64);
        Directory.CreateDirectory(Path.Combine(root, "WhatsApp/Databases"));
        File.WriteAllBytes(Path.Combine(root, "WhatsApp/Databases/msgstore.db.crypt15"),
            Encrypt(File.ReadAllBytes(Msgstore(p.Dir["m.db"], 9, [])), SyteDor.WhatsApp.Backup.CryptFormat.Crypt15, SyteDor.WhatsApp.Backup.WhatsAppKey.FromHex64(hex)));
        p.Session.Source = new LocalFolderSource(root, null);
        var scan = p.Open<ScanViewModel>("scan");

        await scan.StartCommand.ExecuteAsync();                            // without the key
        Assert.Empty(p.Session.Result!.Messages);
        Assert.Contains(scan.Limits, l => l.Contains("no backup key"));
        p.Shell.Navigate("scan");
        scan.BackupKey = hex;
        await scan.StartCommand.ExecuteAsync();
        Assert.Equal(9, p.Session.Result!.Messages.Count);

        p.Shell.Navigate("scan");
        var run = scan.StartCommand.ExecuteAsync();
        scan.CancelCommand.Execute(null);
        await run;
        Assert.Equal("Scan canceled.", scan.Status);

        AdbStub.Serve(root);
        p.Session.Source = new AdbPhoneSource(new AdbClient(), AdbStub.Serial, false);
        Environment.SetEnvironmentVariable("ADB_STUB_SERIAL", "UNPLUGGED");      // the phone goes away
        await scan.StartCommand.ExecuteAsync();
        Assert.StartsWith("Scan failed: The phone is not connected", scan.Status);
    }

    [Fact]
    public async Task FilesPageFiltersPreviewsAndKeepsOpenForLicensed()
    {
        using var p = new ProgramHost();
        await p.ScanAsync();
        var files = p.Open<FilesViewModel>("files");
        int all = files.Items.Count;

        files.Category = "Photos";
        Assert.All(files.Items, f => Assert.Equal(FileCategory.Photo, f.Category));
        files.State = "Recycle bin";
        Assert.Equal(["IMG_0002.jpg", "old.png"], files.Items.Select(f => f.DisplayName).Order());
        files.State = "All";
        files.Search = "IMG_0001";
        Assert.Equal("1 shown", files.Shown);
        Assert.StartsWith("3 photos · 1 videos · 3 audio · 1 documents · 1 thumbnails · 3 in the recycle bin · ", files.Summary);
        files.Category = files.Search = "";
        files.Category = "All";
        Assert.Equal(all, files.Items.Count);

        File.WriteAllBytes(p.Dir["phone/Pictures/.Trash/old.png"], [.. Png(50, 50), .. new byte[16 << 20]]);   // slow to copy
        files.Selected = files.Items.Single(f => f.File.Name == "old.png");
        files.Selected = files.Items.Single(f => f.File.Name == "IMG_0001.jpg");    // a photo previews itself, though the last is still copying
        await ProgramHost.Until(() => files.PreviewImage is not null);
        Assert.StartsWith(p.Session.Case!.Working, files.PreviewPath);
        Assert.Equal(File.ReadAllBytes(p.Dir["phone/DCIM/Camera/IMG_0001.jpg"]), File.ReadAllBytes(files.PreviewPath!));
        Assert.False(files.OpenCommand.CanExecute(null));
    }

    [Fact]
    public void ChatsPageOrdersFiltersAndCapsTheTrialPreview()
    {
        using var p = new ProgramHost();
        var result = new ScanResult();
        WaMessage M(string chat, int minute, MessageOrigin origin, string text) =>
            new() { KeyId = $"{chat}{minute}", ChatJid = chat + "@s.whatsapp.net", ChatName = chat, Time = Start.AddMinutes(minute), Origin = origin, Text = text };
        result.Messages.AddRange(Enumerable.Range(1, 20).Select(i => M("Alice", i, MessageOrigin.Live, "hello " + i)));
        result.Messages.AddRange(Enumerable.Range(21, 8).Select(i => M("Alice", i, MessageOrigin.DeletedRecord, "secret " + i)));
        result.Messages.Add(M("Bob", 500, MessageOrigin.Live, "latest"));
        p.Session.Result = result;

        var chats = p.Open<ChatsViewModel>("chats");

        Assert.Equal(["Bob", "Alice"], chats.Chats.Select(c => c.Name));
        Assert.Equal(("Alice", 28, 8), (chats.Selected!.Name, chats.Selected.Messages, chats.Selected.Deleted));
        Assert.Equal(5 + 3, chats.Messages.Count(m => m.Hidden));
        Assert.Equal(Enumerable.Range(1, 15).Select(i => "hello " + i).Concat(Enumerable.Range(21, 5).Select(i => "secret " + i)),
            chats.Messages.Where(m => !m.Hidden).Select(m => m.Text));
        Assert.Contains("up to 5 deleted and 15 normal", chats.TrialNote);
        chats.DeletedOnly = true;
        Assert.Equal(8, chats.Messages.Count);
        chats.DeletedOnly = false;
        chats.Search = "hello 1";
        Assert.Equal(11, chats.Messages.Count);                          // hello 1 and hello 10-19
    }

    [Fact]
    public async Task RecordingsCallsAndMediaPagesListAndPlayNeedsALicence()
    {
        using var p = new ProgramHost();
        await p.ScanAsync();

        var recordings = p.Open<RecordingsViewModel>("recordings");
        Assert.Equal(3, recordings.Items.Count);
        Assert.StartsWith("3 recordings · 1 playable · 1 damaged · total 0:01:10", recordings.Summary);
        recordings.Selected = recordings.Items[0];
        await recordings.PlayCommand.ExecuteAsync();
        Assert.Equal("inform: Licence | " + LicenseManager.Explain(Feature.BulkExport), p.Ui.Said.Single());

        var calls = p.Open<CallsViewModel>("calls");
        Assert.Equal(("3 calls · 1 recovered after deletion · 2 with a recording", 3), (calls.Summary, calls.Items.Count));
        calls.DeletedOnly = true;
        Assert.Equal("+15559990000", calls.Items.Single().Number);

        var media = p.Open<MediaViewModel>("media");
        Assert.Equal(("1 deleted · 2 images · 1 linked to a message", 2), (media.Summary, media.Items.Count));
    }

    [Fact]
    public async Task DeepPageScansThePhoneAndAnImageAndSavingNeedsALicence()
    {
        using var p = new ProgramHost();
        var root = PhoneCopy(p.Dir["phone"], appData: false);
        File.WriteAllBytes(Path.Combine(root, "DCIM/.thumbnails/.thumbdata4--1"), [.. Jpeg(640, 480), .. Jpeg(200, 150)]);
        File.WriteAllBytes(p.Dir["card.img"], [.. new byte[1000], .. Png(40, 30), .. new byte[77], .. Iso("isom", 3, width: 640, height: 360, entry: "avc1")]);
        p.Session.Source = new LocalFolderSource(root, null);
        var deep = p.Open<DeepViewModel>("deep");
        Assert.StartsWith("Could not list the drives: ", deep.Status);    // no PowerShell here

        p.Session.Hasher = new DeepTests.SizeHasher();
        deep.HideSmall = false;
        await deep.PhoneScanCommand.ExecuteAsync();
        Assert.Equal("3 of 4 carved photos are not among the 3 photos on the phone.", deep.Status);
        Assert.Equal("Phone", deep.SourceFilter);
        Assert.Equal(["10 × 10", "200 × 150", "96 × 96"], deep.Items.Select(i => i.Resolution).Order());  // only those gone from the gallery
        deep.OnlyDeleted = false;
        Assert.Contains(deep.Items, i => i.Resolution == "640 × 480" && i.Source == DeepSource.Gallery);
        deep.HideSmall = true;
        Assert.DoesNotContain(deep.Items, i => i.Small);
        deep.ShowPhotos = false;
        Assert.Empty(deep.Items);
        deep.ShowPhotos = true;

        deep.Selected = deep.Items.First(i => i.IsPhoto);
        await ProgramHost.Until(() => deep.PreviewImage is not null);
        Assert.True(File.Exists(deep.PreviewImage));

        deep.OnlyDeleted = true;
        p.Ui.Files.Enqueue(p.Dir["card.img"]);
        await deep.ImageScanCommand.ExecuteAsync();
        deep.HideSmall = false;
        Assert.Equal(2, deep.Items.Count);                               // the phone scan's filters are gone
        deep.SourceFilter = "Disk image";
        Assert.Equal([("MP4", "640 × 360"), ("PNG", "40 × 30")], deep.Items.Select(i => (i.Kind, i.Resolution)).Order());

        await deep.SaveCommand.ExecuteAsync();
        Assert.Contains("inform: Deep scan | " + LicenseManager.Explain(Feature.DeepScan), p.Ui.Said);
        Assert.Empty(Directory.GetDirectories(p.Session.Case!.Recovered));
    }

    [Fact]
    public async Task SaveToCaseNeedsALicence()
    {
        using var p = new ProgramHost();
        await p.ScanAsync();
        var save = p.Open<SaveViewModel>("save");

        Assert.False(save.Licensed);
        await save.SaveCommand.ExecuteAsync();

        Assert.Equal("inform: Licence | " + LicenseManager.Explain(Feature.ExportFiles), p.Ui.Said.Single());
        Assert.Empty(Directory.GetFileSystemEntries(p.Session.Case!.Recovered));
    }

    [Fact]
    public async Task CasePageSavesReportsAndReopens()
    {
        using var p = new ProgramHost();
        var page = p.Open<CaseViewModel>("case");
        page.CustomerName = "Dana";
        page.PhoneNumber = "+1 555 0100";
        page.SaveInfoCommand.Execute(null);                              // the first save creates the case
        Assert.Equal(("Dana", "+1 555 0100"), (page.CustomerName, page.PhoneNumber));
        await p.ScanAsync();
        var first = p.Session.Case!;

        page.ReportCommand.Execute(null);
        page.OpenFolderCommand.Execute(null);

        Assert.Contains("\"CustomerName\": \"Dana\"", File.ReadAllText(Path.Combine(first.Root, "case.json")));
        var report = Directory.GetFiles(first.Reports).Single();
        Assert.Contains("Dana", File.ReadAllText(report));
        Assert.Equal(["open: " + report, "open: " + first.Root], p.Ui.Said);
        Assert.Contains(page.Log, l => l.Contains("Case details saved."));

        var other = CaseFolder.Create(p.Dir["cases"], new CaseInfo { CaseId = "AS-D-other", CustomerName = "Eve" });
        p.Ui.Folders.Enqueue(other.Root);
        page.OpenCaseCommand.Execute(null);
        Assert.Equal(("Eve", "Case AS-D-other"), (page.CustomerName, p.Shell.CaseTitle));
        p.Ui.Folders.Enqueue(first.Root);
        page.OpenCaseCommand.Execute(null);
        Assert.Equal("Dana", page.CustomerName);

        p.Ui.Folders.Enqueue(p.Dir["phone"]);
        page.OpenCaseCommand.Execute(null);
        Assert.StartsWith("error: Not a case folder | ", p.Ui.Said.Last());
    }

    [Fact]
    public async Task LicencePageStaysTrialAndSaysWhy()
    {
        using var p = new ProgramHost();
        var licence = p.Open<LicenseViewModel>("license");
        Assert.Equal(("TRIAL", "No licence installed."), (licence.Edition, licence.Message));

        licence.SignedKey = "AAAA-BBBB";
        licence.ActivateKeyCommand.Execute(null);
        Assert.Equal("That doesn't look like a valid SyteDor licence key.", licence.Message);

        using var server = new ActivationServerStandIn();
        var online = new LicenseViewModel(p.Session, new HttpsLicenseService(server.CreateClient(), server.Url)) { PurchaseCode = "0a1b2c3d-1111-2222-3333-444455556666" };
        await online.ActivateOnlineCommand.ExecuteAsync();
        Assert.Equal(ActivationServerStandIn.RefusalMessage, online.Message);
        Assert.Equal("TRIAL", p.Shell.EditionText);

        licence.CopyIdCommand.Execute(null);
        licence.BuyCommand.Execute(null);
        Assert.Equal(["copy: " + p.Session.License.MachineId, "open: " + Branding.BuyUrl], p.Ui.Said);
        Assert.False(licence.RemoveCommand.CanExecute(null));
    }

    [Fact]
    public void SettingsPageSwitchesThemeAndCasesRoot()
    {
        using var p = new ProgramHost();
        bool? dark = null;
        p.Shell.Settings.ThemeChanged += d => dark = d;
        var settings = p.Open<SettingsViewModel>("settings");

        settings.DarkTheme = true;
        p.Ui.Folders.Enqueue(p.Dir["elsewhere"]);
        settings.ChooseCasesRootCommand.Execute(null);

        Assert.Equal((true, true), (dark, p.Session.Settings.DarkTheme));
        Assert.Equal(p.Dir["elsewhere"], p.Session.Settings.CasesRoot);
        Assert.Equal("Version " + Branding.Version, settings.Version);
    }
}
