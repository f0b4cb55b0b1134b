using System.Buffers.Binary;
using System.Text;

namespace SyteDor.Sources.Carving;

/// <summary>A photo or video found inside raw bytes: where it starts, how long it truly is, and its picture size.</summary>
public sealed record CarvedMedia(string Kind, string Extension, long Offset, long Length, int Width, int Height)
{
    public bool IsPhoto => Kind is not ("MP4" or "MOV" or "3GP");
    public string Resolution => Width > 0 && Height > 0 ? Width + " × " + Height : "";
}

/// <summary>
/// Finds JPEG, PNG, GIF, WebP and ISO media (MP4, MOV, 3GP, HEIC, AVIF) by their signatures and measures each from
/// its own structure. An item that runs past the end of its source is cut there; nothing is read past the end.
/// </summary>
public static class MediaCarver
{
    private const long MaxJpeg = 64L << 20;
    private static readonly byte[] PngSignature = [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A];
    private const int Block = 1 << 20, Overlap = 16;

    private static readonly HashSet<string> TopLevelBoxes =
        ["ftyp", "moov", "mdat", "meta", "free", "skip", "wide", "uuid", "pdin", "moof", "mfra", "styp", "sidx", "udta", "pnot", "prfl", "mvex", "emsg", "beam"];

    /// <summary>Every item that starts in <paramref name="data"/> (a seekable stream); <paramref name="scanned"/> gets the bytes done.</summary>
    public static IEnumerable<CarvedMedia> Scan(Stream data, CancellationToken ct = default, Action<long>? scanned = null)
    {
        long length = data.Length;
        for (long pos = 0; pos < length;)
        {
            ct.ThrowIfCancellationRequested();
            var block = Read(data, pos, Block + Overlap);
            int limit = Math.Min(Block, block.Length);
            long next = pos + limit;
            for (int i = 0; i < limit; i++)
            {
                if (!LooksLikeStart(block, i)) continue;
                if (Measure(data, pos + i) is not { } item) continue;
                yield return item;
                next = Math.Max(next, item.Offset + item.Length);
                if (item.Offset + item.Length >= pos + limit) break;
                i += (int)item.Length - 1;
            }
            scanned?.Invoke(Math.Min(next, length));
            pos = next;
        }
    }

    private static bool LooksLikeStart(byte[] b, int i) => (b[i], i + 12 <= b.Length) switch
    {
        (0xFF, _) => i + 3 <= b.Length && b[i + 1] == 0xD8 && b[i + 2] == 0xFF,
        (0x89, true) => b.AsSpan(i, 8).SequenceEqual(PngSignature),
        ((byte)'G', true) => b.AsSpan(i, 6).SequenceEqual("GIF89a"u8) || b.AsSpan(i, 6).SequenceEqual("GIF87a"u8),
        ((byte)'R', true) => b.AsSpan(i, 4).SequenceEqual("RIFF"u8) && b.AsSpan(i + 8, 4).SequenceEqual("WEBP"u8),
        (0, true) => b.AsSpan(i + 4, 4).SequenceEqual("ftyp"u8),
        _ => false,
    };

    /// <summary>The item starting at <paramref name="offset"/>, or null when its structure does not hold.</summary>
    public static CarvedMedia? Measure(Stream s, long offset)
    {
        var head = Read(s, offset, 64);
        if (head.Length < 12) return null;
        if (head[0] == 0xFF) return Jpeg(s, offset);
        if (head[0] == 0x89) return Png(s, offset);
        if (head[0] == 'G') return Gif(s, offset);
        if (head[0] == 'R') return WebP(s, offset, head);
        return IsoMedia(s, offset, head);
    }

    /// <summary>Up to <paramref name="count"/> bytes from <paramref name="offset"/>; fewer where the stream ends.</summary>
    public static byte[] Read(Stream s, long offset, int count)
    {
        count = (int)Math.Max(0, Math.Min(count, s.Length - offset));
        var buffer = new byte[count];
        s.Position = offset;
        int done = 0, n;
        while (done < count && (n = s.Read(buffer, done, count - done)) > 0) done += n;
        return done == count ? buffer : buffer[..done];
    }

    private static long Cut(Stream s, long offset, long length) => Math.Min(length, s.Length - offset);

    // ---- JPEG: segments up to the scan, then the entropy-coded data up to EOI ----

    private static CarvedMedia? Jpeg(Stream s, long offset)
    {
        long p = offset + 2;
        int width = 0, height = 0;
        while (true)
        {
            var m = Read(s, p, 9);
            if (m.Length < 4 || m[0] != 0xFF) return null;
            byte marker = m[1];
            int size = m[2] << 8 | m[3];
            if (size < 2 || marker is 0xD8 or 0xD9 or 0x00 or 0xFF) return null;
            if (marker is >= 0xC0 and <= 0xCF and not (0xC4 or 0xC8 or 0xCC) && m.Length >= 9)
                (height, width) = (m[5] << 8 | m[6], m[7] << 8 | m[8]);
            p += 2 + size;
            if (marker == 0xDA) break;
        }
        if (width == 0 || height == 0) return null;
        for (var buffer = Read(s, p, 1 << 16); buffer.Length > 1; buffer = Read(s, p, 1 << 16))
        {
            for (int i = 0; i + 1 < buffer.Length; i++)
                if (buffer[i] == 0xFF && buffer[i + 1] is 0xD9 or 0xD8)      // a new start of image ends a JPEG cut short
                    return new("JPEG", ".jpg", offset, p + i + (buffer[i + 1] == 0xD9 ? 2 : 0) - offset, width, height);
            p += buffer.Length - 1;
            if (p - offset > MaxJpeg) return null;
        }
        return new("JPEG", ".jpg", offset, s.Length - offset, width, height);      // the source ended first
    }

    // ---- PNG: chunks up to IEND ----

    private static CarvedMedia? Png(Stream s, long offset)
    {
        var ihdr = Read(s, offset + 8, 16);
        if (ihdr.Length < 16 || !ihdr.AsSpan(4, 4).SequenceEqual("IHDR"u8)) return null;
        int width = BinaryPrimitives.ReadInt32BigEndian(ihdr.AsSpan(8)), height = BinaryPrimitives.ReadInt32BigEndian(ihdr.AsSpan(12));
        for (long p = offset + 8; ;)
        {
            var c = Read(s, p, 8);
            if (c.Length < 8) return new("PNG", ".png", offset, s.Length - offset, width, height);
            uint size = BinaryPrimitives.ReadUInt32BigEndian(c);
            if (size > int.MaxValue || !c[4..8].All(x => char.IsAsciiLetter((char)x))) return null;
            p += 12 + size;
            if (c.AsSpan(4, 4).SequenceEqual("IEND"u8)) return new("PNG", ".png", offset, Cut(s, offset, p - offset), width, height);
        }
    }

    // ---- GIF: blocks up to the trailer ----

    private static CarvedMedia? Gif(Stream s, long offset)
    {
        var h = Read(s, offset, 13);
        if (h.Length < 13) return null;
        int width = BinaryPrimitives.ReadUInt16LittleEndian(h.AsSpan(6)), height = BinaryPrimitives.ReadUInt16LittleEndian(h.AsSpan(8));
        long p = offset + 13 + ((h[10] & 0x80) != 0 ? 3 << ((h[10] & 7) + 1) : 0);
        while (true)
        {
            var b = Read(s, p, 10);
            if (b.Length == 0) return new("GIF", ".gif", offset, s.Length - offset, width, height);
            if (b[0] == 0x3B) return new("GIF", ".gif", offset, p + 1 - offset, width, height);
            if (b[0] == 0x21) p += 2;
            else if (b[0] == 0x2C && b.Length == 10) p += 10 + ((b[9] & 0x80) != 0 ? 3 << ((b[9] & 7) + 1) : 0) + 1;
            else return null;
            for (var sub = Read(s, p, 1); ; sub = Read(s, p, 1))         // data sub-blocks up to the 0 terminator
            {
                if (sub.Length == 0) return new("GIF", ".gif", offset, s.Length - offset, width, height);
                p += 1 + sub[0];
                if (sub[0] == 0) break;
            }
        }
    }

    // ---- WebP: the RIFF size ----

    private static CarvedMedia? WebP(Stream s, long offset, byte[] h)
    {
        long length = 8 + (long)BinaryPrimitives.ReadUInt32LittleEndian(h.AsSpan(4));
        int width = 0, height = 0;
        if (h.Length >= 30)
        {
            var chunk = Encoding.ASCII.GetString(h, 12, 4);
            if (chunk == "VP8 " && h[23] == 0x9D && h[24] == 0x01 && h[25] == 0x2A)
                (width, height) = (BinaryPrimitives.ReadUInt16LittleEndian(h.AsSpan(26)) & 0x3FFF, BinaryPrimitives.ReadUInt16LittleEndian(h.AsSpan(28)) & 0x3FFF);
            else if (chunk == "VP8L" && h[20] == 0x2F)
            {
                uint bits = BinaryPrimitives.ReadUInt32LittleEndian(h.AsSpan(21));
                (width, height) = ((int)(bits & 0x3FFF) + 1, (int)((bits >> 14) & 0x3FFF) + 1);
            }
            else if (chunk == "VP8X")
                (width, height) = ((h[24] | h[25] << 8 | h[26] << 16) + 1, (h[27] | h[28] << 8 | h[29] << 16) + 1);
        }
        return length < 20 ? null : new("WebP", ".webp", offset, Cut(s, offset, length), width, height);
    }

    // ---- ISO media: the top-level boxes, named by the ftyp brand ----

    private static CarvedMedia? IsoMedia(Stream s, long offset, byte[] h)
    {
        uint ftypSize = BinaryPrimitives.ReadUInt32BigEndian(h);
        if (ftypSize is < 12 or > 256) return null;
        var brand = Encoding.ASCII.GetString(h, 8, 4);
        (string kind, string ext) = brand switch
        {
            "heic" or "hevc" or "heix" or "mif1" or "msf1" or "heim" or "heis" => ("HEIC", ".heic"),
            "avif" => ("AVIF", ".avif"),
            "qt  " => ("MOV", ".mov"),
            "M4A " or "M4B " => ("M4A", ".m4a"),
            _ when brand.StartsWith("3g") => ("3GP", ".3gp"),
            _ => ("MP4", ".mp4"),
        };
        if (kind == "M4A") return null;                                 // audio, not a photo or video

        long p = offset;
        bool content = false;
        int width = 0, height = 0;
        while (true)
        {
            var b = Read(s, p, 16);
            if (b.Length < 8) break;
            var type = Encoding.ASCII.GetString(b, 4, 4);
            if (!TopLevelBoxes.Contains(type) || p == offset && type != "ftyp") break;
            long size = BinaryPrimitives.ReadUInt32BigEndian(b);
            int header = 8;
            if (size == 1 && b.Length == 16) (size, header) = ((long)BinaryPrimitives.ReadUInt64BigEndian(b.AsSpan(8)), 16);
            else if (size == 0) size = s.Length - p;
            if (size < header) break;
            content |= type is "moov" or "mdat" or "meta" or "moof";
            if (type is "moov" or "meta" && (width, height) == (0, 0))
                (width, height) = Dimensions(Read(s, p + header, (int)Math.Min(size - header, 16 << 20)), type == "meta" ? 4 : 0);
            p += size;
        }
        return content ? new(kind, ext, offset, Cut(s, offset, p - offset), width, height) : null;
    }

    /// <summary>The picture size in a moov (the video track's tkhd) or a HEIF meta (the largest ispe).</summary>
    private static (int, int) Dimensions(byte[] b, int skip)
    {
        (int W, int H) best = (0, 0);
        for (int p = skip; p + 8 <= b.Length;)
        {
            int size = (int)Math.Min(BinaryPrimitives.ReadUInt32BigEndian(b.AsSpan(p)), (uint)(b.Length - p));
            if (size < 8) break;
            var type = Encoding.ASCII.GetString(b, p + 4, 4);
            var body = b.AsSpan(p + 8, size - 8);
            if (type is "trak" or "iprp" or "ipco")
            {
                var inner = Dimensions(body.ToArray(), 0);
                if (inner.Item1 * (long)inner.Item2 > best.W * (long)best.H) best = inner;
            }
            else if (type == "tkhd" && body.Length >= 84)
            {
                int at = body[0] == 1 ? 88 : 76;
                if (body.Length >= at + 8 && BinaryPrimitives.ReadUInt32BigEndian(body[at..]) >> 16 is var w and > 0)
                    best = ((int)w, (int)(BinaryPrimitives.ReadUInt32BigEndian(body[(at + 4)..]) >> 16));
            }
            else if (type == "ispe" && body.Length >= 12)
            {
                (int w, int h) = ((int)BinaryPrimitives.ReadUInt32BigEndian(body[4..]), (int)BinaryPrimitives.ReadUInt32BigEndian(body[8..]));
                if (w * (long)h > best.W * (long)best.H) best = (w, h);
            }
            p += size;
        }
        return best;
    }
}
