using SyteDor.Sources;

namespace SyteDor.Tests;

public class SourcesTests
{
    [Fact]
    public void FolderCopyListsThePhonesFilesByCategoryAndState()
    {
        using var dir = new TempDir();
        using var source = new LocalFolderSource(Fixtures.PhoneCopy(dir["phone"]), null);

        var files = PhoneFiles.Scan(source, null, default).ToDictionary(f => f.File.Path);

        Assert.True(source.CanReadPrivateData);
        Assert.Equal((FileCategory.Photo, FileState.Present, "Selected folder"), Describe(files["/sdcard/DCIM/Camera/IMG_0001.jpg"]));
        Assert.Equal((FileCategory.Video, FileState.Present, "Selected folder"), Describe(files["/sdcard/Movies/clip.mp4"]));
        Assert.Equal(FileCategory.Audio, files["/sdcard/Music/song.mp3"].Category);
        Assert.Equal(FileCategory.Document, files["/sdcard/Documents/report.pdf"].Category);
        Assert.Equal(FileCategory.Archive, files["/sdcard/Download/photos.zip"].Category);
        var trashed = files["/sdcard/DCIM/.trashed-1705312800-IMG_0002.jpg"];
        Assert.Equal((FileState.RecycleBin, "IMG_0002.jpg", "Recycle bin"), (trashed.State, trashed.DisplayName, trashed.StateText));
        Assert.Equal(FileState.RecycleBin, files["/sdcard/Pictures/.Trash/old.png"].State);
        Assert.Equal(FileState.Thumbnail, files["/sdcard/DCIM/.thumbnails/1001.jpg"].State);
        Assert.DoesNotContain(files.Keys, p => p.Contains("/cache/") || p.EndsWith(".xyz") || p.Contains("/data/data/"));
    }

    [Fact]
    public void FolderCopyServesFilesAndRefusesPathsOutsideIt()
    {
        using var dir = new TempDir();
        using var source = new LocalFolderSource(Fixtures.PhoneCopy(dir["phone"]), null);
        var photo = source.List("/storage/emulated/0/DCIM/Camera").Single();

        Assert.Equal("/sdcard/DCIM/Camera/IMG_0001.jpg", photo.Path);
        Assert.True(source.CopyTo(photo, dir["out/copy.jpg"]));
        Assert.Equal(File.ReadAllBytes(dir["phone/DCIM/Camera/IMG_0001.jpg"]), File.ReadAllBytes(dir["out/copy.jpg"]));
        Assert.Equal([0xFF, 0xD8, 0xFF], source.ReadHead(photo, 3));
        Assert.True(source.FolderExists("/data/data/com.whatsapp/databases"));
        Assert.Single(source.List("data/data/com.whatsapp/databases"), f => f.Path == "/data/data/com.whatsapp/databases/msgstore.db");

        File.WriteAllText(dir["secret.txt"], "outside");
        Assert.Throws<UnauthorizedAccessException>(() => source.CopyTo(new PhoneFile("/sdcard/../secret.txt", 7, null), dir["out/x"]));
        Assert.Throws<UnauthorizedAccessException>(() => source.List("../").ToList());
        Assert.False(File.Exists(dir["out/x"]));
    }

    private static (FileCategory, FileState, string) Describe(PhoneMediaFile f) => (f.Category, f.State, f.Storage);
}
