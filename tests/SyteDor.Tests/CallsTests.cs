using SyteDor.Calls;
using SyteDor.Sources;
using SyteDor.WhatsApp.Sqlite;
using static SyteDor.Tests.Fixtures;

namespace SyteDor.Tests;

public class CallsTests
{
    [Fact]
    public void RecordingsAreFoundParsedAndProbed()
    {
        using var dir = new TempDir();
        var root = PhoneCopy(dir["phone"], appData: false);
        File.WriteAllBytes(Path.Combine(root, "Recordings/Call/.trashed-1705312800-recording-2024-01-15-13-00-00-+15553333333.m4a"), Iso("M4A ", 5));
        using var source = new LocalFolderSource(root, null);

        var recordings = new CallRecordingScanner(source).Scan().ToDictionary(r => r.Parsed.Number!);

        Assert.Equal(4, recordings.Count);
        var good = recordings[CalledNumber];
        Assert.Equal(("Samsung", CallTime, RecordingState.Present, "1:05", true), (good.Brand, good.When, good.State, good.Audio!.DurationText, good.CallFolder));
        Assert.Equal(("M4A", "AAC", 16000, 1), (good.Audio.Container, good.Audio.Codec, good.Audio.SampleRate, good.Audio.Channels));
        var interrupted = recordings["+15557654321"];
        Assert.Equal(RecordingState.Damaged, interrupted.State);
        Assert.Contains("recording was interrupted", interrupted.Audio!.Problem);
        Assert.Equal(RecordingState.InRecycleBin, recordings["+15550000000"].State);
        Assert.Equal(RecordingState.InRecycleBin, recordings["+15553333333"].State);
        Assert.Equal(new ParsedCallName(null, null, new DateTime(2015, 1, 15, 10, 25, 45), "record"), CallFileName.Parse("Record_20150115_102545.mp3"));
    }

    [Fact]
    public void CallLogGivesLiveAndCarvedCallsMatchedToRecordings()
    {
        using var dir = new TempDir();
        using var source = new LocalFolderSource(PhoneCopy(dir["phone"], appData: false), null);
        var recordings = new CallRecordingScanner(source).Scan();

        var calls = CallLogReader.FromDatabase(SqliteFile.Open(CallLog(dir["calllog.db"])), out _);
        int matched = CallLogReader.MatchRecordings(calls, recordings);

        Assert.Equal(["+15559990000", "+15557654321", CalledNumber], calls.Select(c => c.Number));
        Assert.Equal([true, false, false], calls.Select(c => c.Deleted));
        Assert.Equal((CallDirection.Missed, "Deleted Person"), (calls[0].Direction, calls[0].Name));
        Assert.Equal(2, matched);
        Assert.Equal(recordings.Single(r => r.Parsed.Number == CalledNumber), calls[2].Recording);
        Assert.Null(calls[0].Recording);
    }

    public static TheoryData<byte[], string, string, double, bool, string> Audio => new()
    {
        { [.. "#!AMR\n"u8, .. Repeat([0x3C, .. new byte[31]], 50)], "AMR", "AMR-NB", 1.0, true, "" },
        { [.. "#!AMR-WB\n"u8, 0x0C, .. new byte[23], 0x54, 1, 2], "AMR", "AMR-WB", 0.02, false, "damaged after 1 frames" },
        { Wav(8000, 2, 32000 * 3), "WAV", "PCM", 3.0, true, "" },
        { [.. "RIFF"u8, 4, 0, 0, 0, .. "WAVE"u8, .. new byte[8]], "WAV", "", 0, false, "no audio data" },
        { [.. "RIFF"u8, 0, 0, 0, 0, .. "WAVE"u8, .. "LIST"u8, 0xF0, 0xFF, 0xFF, 0xFF, .. new byte[8]], "WAV", "", 0, false, "no audio data" },
        { Ogg("OpusHead"u8.ToArray(), 48000 * 2 + 312), "OGG", "Opus", 2.0, true, "" },
        { Repeat([0xFF, 0xFB, 0x90, 0x64, .. new byte[413]], 38), "MP3", "MP3", 38 * 1152 / 44100.0, true, "" },
        { Repeat([0xFF, 0xF1, 0x50, 0x80, 0x02, 0x1F, 0xFC, .. new byte[9]], 16), "AAC", "AAC", 16 * 1024 / 44100.0, true, "" },
        { Iso("3gp4", 0), "3GP", "AAC", 0, false, "zero duration" },
        { new byte[5], "unknown", "", 0, false, "file too small" },
        { new byte[64], "unknown", "", 0, false, "not a recognised audio format" },
    };

    [Theory, MemberData(nameof(Audio))]
    public void AudioProbeReadsEachContainer(byte[] head, string container, string codec, double seconds, bool valid, string problem)
    {
        var info = AudioProbe.Probe(head);

        Assert.Equal((container, codec, valid, problem), (info.Container, info.Codec, info.Valid, info.Problem));
        Assert.Equal(seconds, info.DurationSeconds, 3);
    }

    private static byte[] Wav(int rate, int channels, int dataBytes) =>
        [.. "RIFF"u8, 0, 0, 0, 0, .. "WAVE"u8, .. "fmt "u8, 16, 0, 0, 0, 1, 0, (byte)channels, 0, .. Le(rate), .. Le(rate * channels * 2), 4, 0, 16, 0,
         .. "data"u8, .. Le(dataBytes)];

    private static byte[] Ogg(byte[] id, long granule)
    {
        byte[] Page(long g, byte[] body) => [.. "OggS"u8, 0, 0, .. BitConverter.GetBytes(g), .. new byte[12], 1, (byte)body.Length, .. body];
        return [.. Page(0, [.. id, 1, 1, 0x38, 0x01, .. Le(48000), 0, 0, 0]), .. Page(granule, new byte[40])];
    }

    private static byte[] Le(int n) => BitConverter.GetBytes(n);
    private static byte[] Repeat(byte[] frame, int times) => [.. Enumerable.Repeat(frame, times).SelectMany(f => f)];
}
