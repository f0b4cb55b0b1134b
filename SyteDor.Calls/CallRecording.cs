using SyteDor.Sources;

namespace SyteDor.Calls;

public sealed record CallRecording
{
	public required PhoneFile File { get; init; }

	/// <summary>Which stock recorder app this file came from.</summary>
	public required string Brand { get; init; }

	/// <summary>True when found in a call-only location or in a folder whose path says "call".</summary>
	public bool CallFolder { get; init; }

	public RecordingState State { get; init; } = RecordingState.Present;

	/// <summary>From the file name.</summary>
	public ParsedCallName Parsed { get; init; } = new(null, null, null, "unparsed");

	/// <summary>Container/codec check. Null when the file wasn't probed.</summary>
	public AudioInfo? Audio { get; init; }

	public string DisplayName => RecorderCatalog.OriginalName(File.Name);

	public DateTime? When => Parsed.Time ?? File.Modified;
}
