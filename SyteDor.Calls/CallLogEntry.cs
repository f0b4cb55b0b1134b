using System;

namespace SyteDor.Calls;

/// <summary>one entry from the dialler's history.</summary>
public sealed record CallLogEntry
{
    /// <summary>the number as it was dialled — '?' when the row did not carry one.</summary>
    public string Number { get; init; } = "?";
    public string? Name { get; init; }
    /// <summary>the moment as a local DateTime — stored as epoch ms.</summary>
    public DateTime? Time { get; init; }
    public int DurationSeconds { get; init; }
    public CallDirection Direction { get; init; }
    /// <summary>the row was carved out of the database's free space.</summary>
    public bool Deleted { get; init; }
    public string Source { get; init; } = "?";
    public string Confidence { get; init; } = SyteDor.WhatsApp.Sqlite.Confidence.Certain;
    /// <summary>set by <see cref="CallLogReader.MatchRecordings"/> when a recording is the
    /// same call.</summary>
    public CallRecording? Recording { get; set; }
}
