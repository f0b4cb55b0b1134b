using SyteDor.Adb;
using SyteDor.Calls;
using SyteDor.Sources;
using static SyteDor.Tests.Fixtures;

namespace SyteDor.Tests;

[Collection("adb")]
public class AdbTests
{
    [Fact]
    public void DeviceListIsParsedWithAdviceForEachState()
    {
        var devices = AdbClient.ParseDevices("""
            * daemon started successfully
            List of devices attached
            R58M12345     device usb:1-1 product:beyond1lte model:SM_G973F device:beyond1 transport_id:3
            ZY22ABCDE     unauthorized usb:1-2 transport_id:4
            0123456789    no permissions (user in plugdev group; are your udev rules wrong?); see [http://developer.android.com/tools/device.html]
            emulator-5554 offline

            """);

        Assert.Equal([("R58M12345", "device", true), ("ZY22ABCDE", "unauthorized", false), ("0123456789", "no permissions", false), ("emulator-5554", "offline", false)],
            devices.Select(d => (d.Serial, d.State, d.Ready)));
        Assert.Equal(("SM G973F", "beyond1lte"), (devices[0].Model, devices[0].Product));
        Assert.Contains("tap Allow", devices[1].Advice);
        Assert.Contains("no permission", devices[2].Advice);
        Assert.Contains("offline", devices[3].Advice);
        Assert.Equal("'it'\\''s'", AdbClient.Quote("it's"));
    }

    [Fact]
    public void PhoneOverAdbListsCopiesAndReads()
    {
        using var dir = new TempDir();
        AdbStub.Serve(PhoneCopy(dir["phone"]), unauthorized: "WAITING1");
        File.SetLastWriteTime(dir["phone/DCIM/Camera/IMG_0001.jpg"], CallTime.AddMilliseconds(250));
        var adb = new AdbClient();
        using var phone = new AdbPhoneSource(adb, AdbStub.Serial, useRoot: false);

        Assert.Equal(["device", "unauthorized"], adb.Devices().Select(d => d.State));
        Assert.Equal(new DeviceInfo("google", "Pixel 7", "14", AdbStub.Serial, false), phone.Device);
        Assert.Equal("google Pixel 7 (Android 14)", phone.Device.Display);
        Assert.Equal((SourceKind.AdbDevice, false), (phone.Kind, phone.CanReadPrivateData));
        Assert.Equal([("Internal storage", "/storage/emulated/0")], phone.StorageRoots());
        Assert.True(phone.FolderExists("/sdcard/DCIM"));
        Assert.False(phone.FolderExists("/sdcard/Nothing"));

        var camera = phone.List("/sdcard/DCIM/Camera").Single();
        Assert.Equal(("/sdcard/DCIM/Camera/IMG_0001.jpg", new FileInfo(dir["phone/DCIM/Camera/IMG_0001.jpg"]).Length, CallTime), (camera.Path, camera.Size, camera.Modified));
        Assert.True(phone.CopyTo(camera, dir["out/IMG_0001.jpg"]));
        Assert.Equal(File.ReadAllBytes(dir["phone/DCIM/Camera/IMG_0001.jpg"]), File.ReadAllBytes(dir["out/IMG_0001.jpg"]));
        Assert.Equal([0xFF, 0xD8, 0xFF, 0xE0], phone.ReadHead(camera, 4));

        var read = new Dictionary<string, byte[]>();
        phone.ReadMany(phone.List("/sdcard/Recordings/Call"), (f, s) => { var m = new MemoryStream(); s.CopyTo(m); read[f.Name] = m.ToArray(); });
        Assert.Equal(3, read.Count);
        Assert.Equal(File.ReadAllBytes(dir[$"phone/Recordings/Call/recording-{CallTime:yyyy-MM-dd-HH-mm-ss}-{CalledNumber}.m4a"]), read[$"recording-{CallTime:yyyy-MM-dd-HH-mm-ss}-{CalledNumber}.m4a"]);

        var query = phone.ContentQuery("content://call_log/calls", string.Join(":", CallLogReader.ProviderColumns));
        var calls = CallLogReader.FromProviderRows(ContentRows.Parse(query.StdOut, CallLogReader.ProviderColumns));
        Assert.Equal([(CalledNumber, "Alice", 65), ("+15557654321", null, 30)], calls.Select(c => (c.Number, c.Name, c.DurationSeconds)));
        Assert.Equal(CallTime.AddSeconds(-20), calls[0].Time);
        Assert.Empty(phone.List("/data/data/com.whatsapp/databases"));            // app data needs root
    }

    [Fact]
    public void RootIsUsedOnlyWhenThePhoneGrantsIt()
    {
        using var dir = new TempDir();
        AdbStub.Serve(PhoneCopy(dir["phone"]));
        var adb = new AdbClient();

        using var refused = new AdbPhoneSource(adb, AdbStub.Serial, useRoot: true);
        Assert.False(refused.Device.Rooted);
        Assert.False(refused.CanReadPrivateData);

        AdbStub.Serve(dir["phone"], rootGranted: true);
        using var rooted = new AdbPhoneSource(adb, AdbStub.Serial, useRoot: true);
        var msgstore = rooted.List("/data/data/com.whatsapp/databases").Single(f => f.Name == "msgstore.db");
        Assert.Equal((SourceKind.AdbRoot, true), (rooted.Kind, rooted.Device.Rooted));
        Assert.True(rooted.CopyTo(msgstore, dir["out/msgstore.db"]));
        Assert.Equal("SQLite format 3\0"u8.ToArray(), rooted.ReadHead(msgstore, 16));
    }

    [Fact]
    public void ContentRowsKeepValuesThatHoldCommas()
    {
        var rows = ContentRows.Parse("Row: 0 number=+1555, name=Smith, John, duration=NULL\nRow: 1 number=2, duration=5, name=multi\nline\n",
            ["number", "name", "duration"]);

        Assert.Equal(("Smith, John", ""), (rows[0]["name"], rows[0]["duration"]));
        Assert.Equal(("multi\nline", "5"), (rows[1]["name"], rows[1]["duration"]));
    }
}
