using System.Diagnostics;
using System.Text.Json;

namespace SyteDor.Sources.Carving;

/// <summary>A physical drive of this computer, as Windows' Get-Disk reports it.</summary>
public sealed record DiskInfo(int Number, string Model, long Size, string Bus, bool Removable, bool IsSystem, string Path)
{
    public string Display => $"Disk {Number} — {Model} — {Size / 1e9:0.0} GB ({Bus})" + (IsSystem ? " — Windows disk" : "");
}

/// <summary>
/// Read-only access to a whole drive (\\.\PhysicalDriveN, Windows, administrator) or a disk image file. Reads
/// are made in whole sectors, as a raw drive requires, and the length is given up front because a raw drive
/// does not report one.
/// </summary>
public sealed class RawDiskStream : Stream
{
    private const int Sector = 4096;
    private readonly FileStream _file;
    private readonly long _length;
    private long _position;

    private RawDiskStream(FileStream file, long length) { _file = file; _length = length; }

    /// <summary>True for a physical drive, false for an image file.</summary>
    public bool IsDevice { get; private init; }

    /// <summary>The drives Get-Disk lists, through PowerShell.</summary>
    public static List<DiskInfo> ListDisks()
    {
        var psi = new ProcessStartInfo("powershell.exe",
            "-NoProfile -NonInteractive -Command \"Get-Disk | Select-Object Number,FriendlyName,Size,BusType,IsBoot,IsSystem | ConvertTo-Json -Compress\"")
        { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true };
        using var process = Process.Start(psi) ?? throw new InvalidOperationException("PowerShell could not be started.");
        var json = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (string.IsNullOrWhiteSpace(json)) return [];
        using var doc = JsonDocument.Parse(json);
        var disks = doc.RootElement.ValueKind == JsonValueKind.Array ? doc.RootElement.EnumerateArray().ToList() : [doc.RootElement];
        return disks.Select(d =>
        {
            int number = d.GetProperty("Number").GetInt32();
            var busValue = d.GetProperty("BusType");
            string bus = busValue.ValueKind == JsonValueKind.String ? busValue.GetString()! : busValue.GetInt32() switch
            {
                7 => "USB", 12 => "SD", 13 => "MMC", 11 => "SATA", 17 => "NVMe", 8 => "RAID", 10 => "SAS", var n => "bus " + n,
            };
            return new DiskInfo(number, d.GetProperty("FriendlyName").GetString() ?? "", d.GetProperty("Size").GetInt64(), bus,
                bus is "USB" or "SD" or "MMC", d.GetProperty("IsBoot").GetBoolean() || d.GetProperty("IsSystem").GetBoolean(),
                @"\\.\PhysicalDrive" + number);
        }).ToList();
    }

    public static RawDiskStream OpenDisk(int number, long size)
    {
        var path = @"\\.\PhysicalDrive" + number;
        try
        {
            return new RawDiskStream(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 0), size) { IsDevice = true };
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            throw new UnauthorizedAccessException(path + " cannot be opened (error " + e.HResult + "). Run the program as administrator.", e);
        }
    }

    public static RawDiskStream OpenImage(string path)
    {
        var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 0);
        return new RawDiskStream(file, file.Length);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        count = (int)Math.Min(count, _length - _position);
        if (count <= 0) return 0;
        long start = _position / Sector * Sector;
        int span = (int)((_position + count - start + Sector - 1) / Sector * Sector);
        var aligned = new byte[span];
        _file.Position = start;
        int got = _file.ReadAtLeast(aligned, span, throwOnEndOfStream: false);
        int done = (int)Math.Max(0, Math.Min(count, got - (_position - start)));
        Array.Copy(aligned, _position - start, buffer, offset, done);
        _position += done;
        return done;
    }

    public override bool CanRead => true;
    public override bool CanSeek => true;
    public override bool CanWrite => false;
    public override long Length => _length;
    public override long Position { get => _position; set => _position = Math.Clamp(value, 0, _length); }

    public override long Seek(long offset, SeekOrigin origin) => Position = origin switch
    {
        SeekOrigin.Current => _position + offset,
        SeekOrigin.End => _length + offset,
        _ => offset,
    };

    public override void Flush() { }
    public override void SetLength(long value) => throw new NotSupportedException();
    public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

    protected override void Dispose(bool disposing)
    {
        if (disposing) _file.Dispose();
        base.Dispose(disposing);
    }
}
