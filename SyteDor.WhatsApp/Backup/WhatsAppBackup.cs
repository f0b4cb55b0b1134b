using System.IO.Compression;
using System.Security.Cryptography;
using SyteDor.WhatsApp.Sqlite;

namespace SyteDor.WhatsApp.Backup;

/// <summary>
/// Opens WhatsApp's encrypted backups (msgstore.db.crypt12 / .crypt14 / .crypt15): AES-256-GCM over a
/// zlib-compressed SQLite database. crypt12 carries its 16-byte IV at offset 51 and ends with the tag and a
/// 4-byte trailer; crypt14 carries its IV at offset 67 and the data from about offset 190; crypt15 starts with a
/// protobuf header holding the IV. crypt14 and crypt15 end with the tag and an MD5 checksum.
/// </summary>
public static class WhatsAppBackup
{
    public static CryptFormat FormatOf(string fileName) => Path.GetExtension(fileName).ToLowerInvariant() switch
    {
        ".crypt12" => CryptFormat.Crypt12,
        ".crypt14" => CryptFormat.Crypt14,
        ".crypt15" => CryptFormat.Crypt15,
        _ => CryptFormat.Unknown,
    };

    public static DecryptResult Decrypt(byte[] file, CryptFormat format, WhatsAppKey key)
    {
        // (IV offset, data offsets to try, bytes after the data)
        (int Iv, int[] Data, int Tail)? layout = format switch
        {
            CryptFormat.Crypt12 => (51, [67], 20),
            CryptFormat.Crypt14 => (67, [191, 190, 189, 192, 193], 32),
            CryptFormat.Crypt15 => Crypt15Header(file) is { } h ? (h.Iv, [h.Data], 32) : null,
            _ => null,
        };
        if (layout is not { } l || file.Length < l.Iv + 16)
            return Failed(format, "This is not a WhatsApp encrypted backup (its header is not there).");

        using var gcm = new GcmAnyIv(key.Key);
        bool anyFits = false;
        foreach (int start in l.Data)
        {
            int length = file.Length - start - l.Tail;
            if (length <= 0) continue;
            anyFits = true;
            var plain = new byte[length];
            try
            {
                gcm.Decrypt(file.AsSpan(l.Iv, 16), file.AsSpan(start, length), file.AsSpan(start + length, 16), plain);
            }
            catch (CryptographicException) { continue; }
            return Inflate(plain) is { } db && SqliteFile.HasHeader(db)
                ? new DecryptResult(true, db, format, $"Decrypted with the {key.Origin}.")
                : Failed(format, "The backup decrypted but its compressed database is truncated or damaged.");
        }
        return anyFits
            ? Failed(format, "Wrong key: the backup's authentication tag does not match this key (or the file is truncated).")
            : Failed(format, "The backup is truncated: it ends before its encrypted data.");
    }

    private static DecryptResult Failed(CryptFormat format, string message) => new(false, [], format, message);

    private static byte[]? Inflate(byte[] data)
    {
        try
        {
            using var z = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress);
            using var output = new MemoryStream();
            z.CopyTo(output);
            return output.ToArray();
        }
        catch (InvalidDataException) { return null; }
    }

    /// <summary>crypt15: [header size][optional 0x01 feature flag][protobuf]; the IV is field 1 of field 3.</summary>
    private static (int Iv, int Data)? Crypt15Header(byte[] f)
    {
        if (f.Length < 2) return null;
        int size = f[0], pos = f[1] == 0x01 ? 2 : 1, end = pos + size;
        if (end > f.Length) return null;
        while (pos < end)
        {
            int tag = f[pos++];
            if ((tag & 7) == 0) { while (pos < end && (f[pos++] & 0x80) != 0) { } continue; }
            if ((tag & 7) != 2 || pos >= end) return null;
            int len = f[pos++], inner = pos;
            if (tag >> 3 == 3 && len >= 18 && inner + len <= end && f[inner] == 0x0A && f[inner + 1] == 16) return (inner + 2, end);
            pos += len;
        }
        return null;
    }
}
