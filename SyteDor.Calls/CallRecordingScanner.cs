using SyteDor.Sources;

namespace SyteDor.Calls;

public sealed class CallRecordingScanner(IPhoneSource src)
{
	/// <param name="probeAudio">
	/// Read the first 64 MB of each file and check its audio header. Pass false to skip the reads.
	/// </param>
	public List<CallRecording> Scan(bool probeAudio = true, IProgress<string>? progress = null, CancellationToken ct = default)
	{
		var found = new Dictionary<string, CallRecording>(StringComparer.OrdinalIgnoreCase);

		// Deepest folders first, call-only ones before others at the same depth.
		foreach (var l in RecorderCatalog.Locations.OrderByDescending(b => b.Folder.Count(c => c == '/')).ThenByDescending(b => b.CallsOnly))
		{
			ct.ThrowIfCancellationRequested();
			if (l.Folder.StartsWith("/sdcard/Android/data/", StringComparison.Ordinal) && !src.CanReadPrivateData)
				continue;
			if (!src.FolderExists(l.Folder))
				continue;

			progress?.Report(l.Folder);

			foreach (var f in src.List(l.Folder, ct))
			{
				if (!RecorderCatalog.IsAudio(f.Name))
					continue;
				if (found.ContainsKey(f.Path))
					continue;

				// Only the head of the file is read for the probe.
				var audio = probeAudio ? AudioProbe.Probe(src.ReadHead(f, 64 * 1024 * 1024)) : null;
				var trashed = RecorderCatalog.IsTrashed(f);

				found[f.Path] = new()
				{
					File = f,
					Brand = l.Brand,
					CallFolder = l.CallsOnly || f.Folder.Contains("call", StringComparison.OrdinalIgnoreCase),
					State = trashed ? RecordingState.InRecycleBin : audio is { Valid: false } ? RecordingState.Damaged : RecordingState.Present,
					Parsed = CallFileName.Parse(f.Name),
					Audio = audio
				};
			}
		}

		return found.Values.OrderByDescending(b => b.When).ToList();
	}
}
