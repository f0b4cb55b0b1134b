using System.Buffers.Binary;
using System.Text;

namespace SyteDor.Calls;

/// <summary>What the head of an audio file says: its container, codec and length, and whether it will play.</summary>
public sealed record AudioInfo(string Container, string Codec, double DurationSeconds, int SampleRate, int Channels, bool Valid, string Problem)
{
    public string DurationText => DurationSeconds <= 0 ? "?"
        : TimeSpan.FromSeconds(DurationSeconds).ToString(DurationSeconds < 3600 ? @"m\:ss" : @"h\:mm\:ss");
}

/// <summary>
/// Reads the container of a call recording from its first bytes: M4A/3GP (the moov index and its mvhd
/// duration), AMR-NB/WB frames, WAV (fmt/data), MP3 frames, OGG pages (Vorbis/Opus) and ADTS AAC.
/// </summary>
public static class AudioProbe
{
    public static AudioInfo Probe(byte[] head)
    {
        if (head.Length < 12) return Bad("unknown", "file too small");
        var h = head.AsSpan();
        if (h[4..8].SequenceEqual("ftyp"u8)) return IsoMedia(head);
        if (h.StartsWith("#!AMR-WB\n"u8)) return Amr(head, 9, true);
        if (h.StartsWith("#!AMR\n"u8)) return Amr(head, 6, false);
        if (h.StartsWith("RIFF"u8) && h[8..12].SequenceEqual("WAVE"u8)) return Wav(head);
        if (h.StartsWith("OggS"u8)) return Ogg(head);
        int start = h.StartsWith("ID3"u8) && head.Length >= 10 ? 10 + (h[6] << 21 | h[7] << 14 | h[8] << 7 | h[9]) : 0;
        if (start + 2 <= head.Length && head[start] == 0xFF && (head[start + 1] & 0xE0) == 0xE0)
            return (head[start + 1] & 0x06) == 0 ? Adts(head, start) : Mp3(head, start);
        return Bad("unknown", "not a recognised audio format");
    }

    private static AudioInfo Bad(string container, string problem, string codec = "") => new(container, codec, 0, 0, 0, false, problem);

    // ---- MP4 / M4A / 3GP ----

    private static AudioInfo IsoMedia(byte[] b)
    {
        string container = Encoding.ASCII.GetString(b, 8, 4).StartsWith("3g") ? "3GP" : "M4A";
        int moov = -1, moovEnd = 0;
        bool mdat = false;
        foreach (var (type, start, end) in Boxes(b, 0, b.Length))
        {
            if (type == "moov") (moov, moovEnd) = (start, end);
            if (type == "mdat") mdat = true;
        }
        if (moov < 0)
            return Bad(container, mdat ? "index (moov) missing — recording was interrupted; audio data present" : "no audio index");

        double duration = 0;
        string codec = "";
        int rate = 0, channels = 0;
        foreach (var (type, start, end) in Boxes(b, moov, moovEnd))
        {
            if (type == "mvhd" && end - start >= 20)
            {
                bool v1 = b[start] == 1;
                if (v1 && end - start < 32) continue;
                uint scale = BinaryPrimitives.ReadUInt32BigEndian(b.AsSpan(start + (v1 ? 20 : 12)));
                ulong length = v1 ? BinaryPrimitives.ReadUInt64BigEndian(b.AsSpan(start + 24)) : BinaryPrimitives.ReadUInt32BigEndian(b.AsSpan(start + 16));
                if (scale > 0) duration = length / (double)scale;
            }
            if (type == "trak" && codec.Length == 0 && Find(b, start, end, "mdia", "minf", "stbl", "stsd") is var (s, e) && e - s >= 16 + 28)
            {
                int entry = s + 8;                      // version/flags + entry count
                codec = Encoding.ASCII.GetString(b, entry + 4, 4) switch
                {
                    "mp4a" => "AAC",
                    "samr" => "AMR-NB",
                    "sawb" => "AMR-WB",
                    var other => other.Trim(),
                };
                channels = BinaryPrimitives.ReadUInt16BigEndian(b.AsSpan(entry + 24));
                rate = BinaryPrimitives.ReadUInt16BigEndian(b.AsSpan(entry + 32));
            }
        }
        return duration > 0
            ? new(container, codec, duration, rate, channels, true, "")
            : new(container, codec, 0, rate, channels, false, "zero duration");
    }

    /// <summary>The boxes directly inside [start, end): type and payload range, clipped to the bytes there are.</summary>
    private static IEnumerable<(string Type, int Start, int End)> Boxes(byte[] b, int start, int end)
    {
        for (long p = start; p + 8 <= end;)
        {
            long size = BinaryPrimitives.ReadUInt32BigEndian(b.AsSpan((int)p));
            int header = 8;
            if (size == 1 && p + 16 <= end) { size = (long)BinaryPrimitives.ReadUInt64BigEndian(b.AsSpan((int)p + 8)); header = 16; }
            else if (size == 0) size = end - p;
            if (size < header) yield break;
            yield return (Encoding.ASCII.GetString(b, (int)p + 4, 4), (int)p + header, (int)Math.Min(end, p + size));
            p += size;
        }
    }

    private static (int, int)? Find(byte[] b, int start, int end, params string[] path)
    {
        foreach (var (type, s, e) in Boxes(b, start, end))
            if (type == path[0]) return path.Length == 1 ? (s, e) : Find(b, s, e, path[1..]);
        return null;
    }

    // ---- AMR ----

    private static readonly int[] AmrNbSizes = [12, 13, 15, 17, 19, 20, 26, 31, 5, -1, -1, -1, -1, -1, -1, 0];
    private static readonly int[] AmrWbSizes = [17, 23, 32, 36, 40, 46, 50, 58, 60, 5, -1, -1, -1, -1, 0, 0];

    private static AudioInfo Amr(byte[] b, int p, bool wide)
    {
        string codec = wide ? "AMR-WB" : "AMR-NB";
        int frames = 0;
        while (p < b.Length)
        {
            int size = (b[p] & 0x80) != 0 ? -1 : (wide ? AmrWbSizes : AmrNbSizes)[(b[p] >> 3) & 0x0F];
            if (size < 0) return new("AMR", codec, frames * 0.02, wide ? 16000 : 8000, 1, false, "damaged after " + frames + " frames");
            if (p + 1 + size > b.Length) break;           // the head ends inside this frame
            p += 1 + size;
            frames++;
        }
        return frames > 0
            ? new("AMR", codec, frames * 0.02, wide ? 16000 : 8000, 1, true, "")
            : Bad("AMR", "zero duration", codec);
    }

    // ---- WAV ----

    private static AudioInfo Wav(byte[] b)
    {
        string codec = "";
        int rate = 0, channels = 0, byteRate = 0;
        for (int p = 12; p + 8 <= b.Length;)
        {
            string id = Encoding.ASCII.GetString(b, p, 4);
            uint size = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(p + 4));
            if (id == "fmt " && p + 24 <= b.Length)
            {
                int tag = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(p + 8));
                codec = tag switch { 1 => "PCM", 3 => "PCM float", 6 => "A-law", 7 => "µ-law", 0x11 => "IMA ADPCM", _ => "format " + tag };
                channels = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(p + 10));
                rate = (int)BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(p + 12));
                byteRate = (int)BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(p + 16));
            }
            else if (id == "data")
            {
                double duration = byteRate > 0 ? size / (double)byteRate : 0;
                return duration > 0 ? new("WAV", codec, duration, rate, channels, true, "") : new("WAV", codec, 0, rate, channels, false, "zero duration");
            }
            p += 8 + (int)Math.Min(size + (size & 1L), b.Length - p);
        }
        return new("WAV", codec, 0, rate, channels, false, "no audio data");
    }

    // ---- MP3 / AAC ----

    private static readonly int[] Mp3V1Layer3 = [0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0];
    private static readonly int[] Mp3V2Layer3 = [0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 0];
    private static readonly int[] Mp3Rates = [44100, 48000, 32000, 0];

    private static AudioInfo Mp3(byte[] b, int p)
    {
        double seconds = 0;
        int frames = 0, rate = 0, channels = 0;
        while (p + 4 <= b.Length && b[p] == 0xFF && (b[p + 1] & 0xE0) == 0xE0)
        {
            int version = (b[p + 1] >> 3) & 3;               // 3 = MPEG1, 2 = MPEG2, 0 = MPEG2.5
            int layer = (b[p + 1] >> 1) & 3;                 // 1 = Layer III
            int kbps = (version == 3 ? Mp3V1Layer3 : Mp3V2Layer3)[b[p + 2] >> 4];
            rate = Mp3Rates[(b[p + 2] >> 2) & 3] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
            if (version == 1 || layer != 1 || kbps == 0 || rate == 0) break;
            int samples = version == 3 ? 1152 : 576;
            int length = samples / 8 * kbps * 1000 / rate + ((b[p + 2] >> 1) & 1);
            if (p + length > b.Length) break;
            channels = (b[p + 3] >> 6) == 3 ? 1 : 2;
            seconds += samples / (double)rate;
            frames++;
            p += length;
        }
        return frames > 0 ? new("MP3", "MP3", seconds, rate, channels, true, "") : Bad("MP3", "no MP3 frames", "MP3");
    }

    private static readonly int[] AacRates = [96000, 88200, 64000, 48000, 44100, 32000, 24000, 22050, 16000, 12000, 11025, 8000, 7350];

    private static AudioInfo Adts(byte[] b, int p)
    {
        int frames = 0, rate = 0, channels = 0;
        while (p + 7 <= b.Length && b[p] == 0xFF && (b[p + 1] & 0xF6) == 0xF0)
        {
            int index = (b[p + 2] >> 2) & 0x0F;
            if (index >= AacRates.Length) break;
            rate = AacRates[index];
            channels = ((b[p + 2] & 1) << 2) | (b[p + 3] >> 6);
            int length = ((b[p + 3] & 3) << 11) | (b[p + 4] << 3) | (b[p + 5] >> 5);
            if (length < 7 || p + length > b.Length) break;
            frames++;
            p += length;
        }
        return frames > 0 ? new("AAC", "AAC", frames * 1024.0 / rate, rate, channels, true, "") : Bad("AAC", "no audio data", "AAC");
    }

    // ---- OGG ----

    private static AudioInfo Ogg(byte[] b)
    {
        string codec = "";
        int rate = 0, channels = 0, preSkip = 0;
        long granule = -1;
        for (int p = 0; p + 27 <= b.Length && b.AsSpan(p).StartsWith("OggS"u8);)
        {
            int segments = b[p + 26], body = p + 27 + segments, size = 0;
            if (body > b.Length) break;
            for (int i = 0; i < segments; i++) size += b[p + 27 + i];
            if (body + size > b.Length) break;                // the head ends inside this page
            if (codec.Length == 0 && size >= 19)
            {
                if (b.AsSpan(body).StartsWith("\u0001vorbis"u8))
                    (codec, channels, rate) = ("Vorbis", b[body + 11], (int)BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(body + 12)));
                else if (b.AsSpan(body).StartsWith("OpusHead"u8))
                    (codec, channels, rate, preSkip) = ("Opus", b[body + 9], 48000, BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(body + 10)));
            }
            granule = BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(p + 6));
            p = body + size;
        }
        if (granule < 0) return Bad("OGG", "no complete pages", codec);
        double duration = rate > 0 ? Math.Max(0, granule - preSkip) / (double)rate : 0;
        return duration > 0 ? new("OGG", codec, duration, rate, channels, true, "") : new("OGG", codec, 0, rate, channels, false, "zero duration");
    }
}
