using System.Security.Cryptography;
using SyteDor.Export;
using SyteDor.Sources;
using SyteDor.Sources.Carving;
using static SyteDor.Tests.Fixtures;

namespace SyteDor.Tests;

public class DeepTests
{
    [Fact]
    public void DiskImageGivesEveryItemWithItsTrueLengthAndSize()
    {
        using var dir = new TempDir();
        byte[] jpeg = Jpeg(1024, 768, 5000), png = Png(300, 200), mp4 = Iso("isom", 10, width: 1920, height: 1080, entry: "avc1"), cut = Jpeg(800, 600, 3000, end: false);
        var junk = RandomNumberGenerator.GetBytes(70_001).Select(b => b == 0xFF ? (byte)0 : b).ToArray();
        File.WriteAllBytes(dir["disk.img"], [.. junk, .. jpeg, .. junk[..333], .. png, .. junk[..4097], .. mp4, .. junk[..1], .. cut, .. jpeg, .. cut]);

        using var disk = RawDiskStream.OpenImage(dir["disk.img"]);
        var result = DeepScan.ScanDisk(disk, "disk.img", null, default);

        long at = junk.Length;
        Assert.Equal([("JPEG", at, jpeg.Length, 1024, 768), ("PNG", at += jpeg.Length + 333, png.Length, 300, 200),
                      ("MP4", at += png.Length + 4097, mp4.Length, 1920, 1080), ("JPEG", at += mp4.Length + 1, cut.Length, 800, 600),
                      ("JPEG", at += cut.Length, jpeg.Length, 1024, 768), ("JPEG", at += jpeg.Length, cut.Length, 800, 600)],
            result.Items.Select(i => (i.Kind, i.Media.Offset, i.Size, i.Media.Width, i.Media.Height)));
        Assert.All(result.Items, i => Assert.Equal((DeepOrigin.FreeSpace, DeepSource.DiskImage), (i.Origin, i.Source)));
        Assert.Equal(disk.Length, result.BytesScanned);

        var (saved, failed) = DeepScan.Save(result.Items, dir["saved"], null, disk);
        Assert.Equal((6, 0), (saved, failed));
        Assert.Equal(new[] { jpeg, png, mp4, cut, jpeg, cut }.Select(Convert.ToHexString).Order(),
            Directory.GetFiles(dir["saved"]).Select(f => Convert.ToHexString(File.ReadAllBytes(f))).Order());
    }

    [Fact]
    public void PhoneScanFindsPicturesInsideCachesAndDatabases()
    {
        using var dir = new TempDir();
        var root = PhoneCopy(dir["phone"]);
        byte[] first = Jpeg(640, 480), second = Jpeg(200, 150), png = Png(64, 64);
        File.WriteAllBytes(Path.Combine(root, "DCIM/.thumbnails/.thumbdata4--1967290299"), [.. new byte[100], .. first, .. new byte[50], .. second, .. new byte[10]]);
        Sql(Path.Combine(root, "data/data/com.example.notes/databases/images.db"),
            "CREATE TABLE images (_id INTEGER PRIMARY KEY, data BLOB)", $"INSERT INTO images (data) VALUES (X'{Convert.ToHexString(png)}')");
        using var source = new LocalFolderSource(root, null);

        var result = DeepScan.ScanPhone(source, dir["work"], null, default, null);

        var thumbs = result.Items.Where(i => i.Container.Name.StartsWith(".thumbdata")).ToList();
        Assert.Equal([(640, 480, DeepOrigin.CacheCopy, DeepSource.Gallery, 100L), (200, 150, DeepOrigin.CacheCopy, DeepSource.Gallery, 100L + first.Length + 50)],
            thumbs.Select(i => (i.Media.Width, i.Media.Height, i.Origin, i.Source, i.Media.Offset)));
        var fromDb = result.Items.Single(i => i.Container.Name == "images.db");
        Assert.Equal(("PNG", DeepOrigin.Database, DeepSource.OtherApp), (fromDb.Kind, fromDb.Origin, fromDb.Source));
        Assert.StartsWith("database_", fromDb.SuggestedName);
        Assert.DoesNotContain(result.Items, i => i.Container.Path == "/sdcard/DCIM/Camera/IMG_0001.jpg");   // an ordinary photo is not a container

        var (saved, failed) = DeepScan.Save([.. thumbs, fromDb], dir["saved"], source, null);
        Assert.Equal((3, 0), (saved, failed));
        Assert.Equal(new[] { first, second, png }.Select(Convert.ToHexString).Order(),
            Directory.GetFiles(dir["saved"]).Select(f => Convert.ToHexString(File.ReadAllBytes(f))).Order());
    }

    [Fact]
    public void CarvedPhotosAreComparedWithThePhotosOnThePhone()
    {
        using var dir = new TempDir();
        var root = PhoneCopy(dir["phone"], appData: false);
        File.WriteAllBytes(Path.Combine(root, "DCIM/.thumbnails/.thumbdata4--1"), [.. Jpeg(640, 480), .. Jpeg(200, 150)]);
        using var source = new LocalFolderSource(root, null);
        var hasher = new SizeHasher();
        var result = DeepScan.ScanPhone(source, dir["work"], null, default, hasher);
        var onPhone = PhoneFiles.Scan(source, null, default).Where(f => f.Category == FileCategory.Photo && f.State == FileState.Present).Select(f => f.File).ToList();

        DeepScan.MarkDeleted(result.Items, source, onPhone, hasher, null, default, 10);

        var carved = result.Items.Where(i => i.Container.Name == ".thumbdata4--1").ToDictionary(i => i.Media.Width);
        Assert.Equal((false, "Still on the phone"), (carved[640].NotOnPhone, carved[640].PhoneText));
        Assert.Equal((true, "Deleted from the phone"), (carved[200].NotOnPhone, carved[200].PhoneText));
    }

    /// <summary>A picture hasher for the test: the same fingerprint for pictures of the same size.</summary>
    internal sealed class SizeHasher : IPictureHasher
    {
        public (ulong Global, ulong Crop)? Hash(Stream picture)
        {
            var bytes = new MemoryStream();
            picture.CopyTo(bytes);
            if (MediaCarver.Measure(bytes, 0) is not { } m) return null;
            var print = BitConverter.ToUInt64(SHA256.HashData(BitConverter.GetBytes(m.Width * 100_000L + m.Height)));
            return (print, ~print);
        }
    }
}
