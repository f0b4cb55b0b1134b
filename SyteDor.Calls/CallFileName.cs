/*
 * Extracts a phone number, contact name and timestamp from a call recording's file name, along
 * with the label of the pattern that produced them. The name goes through
 * RecorderCatalog.OriginalName and loses its extension, and the result is tried against an ordered
 * pattern list. A match is kept only if ParseStamp finds a timestamp, except for the
 * fallback-contact pattern. If no match is kept, the first number-like run in the name becomes the
 * number, under the label "unparsed".
 */
using System.Globalization;
using System.Text.RegularExpressions;
using SyteDor.WhatsApp;

namespace SyteDor.Calls;

public sealed record ParsedCallName(string? Number, string? Contact, DateTime? Time, string Pattern);

public static class CallFileName
{
	/// <summary>
	/// Order matters: for "+1234567890_20240115103045", phone_record also matches but finds no
	/// date, so it is skipped. Without aresgalaxy ahead of it, fallback-contact would take
	/// "20240115103045" as the contact.
	/// </summary>
	private static readonly (Regex R, string Pattern)[] Patterns =
	{
		// +1234567890_20240115103045
		(new(@"^(?<num>\+?\d+)_(?<stamp>\d{14})$"), "aresgalaxy"),
		// recording-yyyy-MM-dd-HH-mm-ss-+15551234567.wav
		(new(@"^recording-(?<t>\d{4}-\d{2}-\d{2}-\d{2}-\d{2}-\d{2})(?:-(?<num>\+?\d{7,}))?"), "generic-oppo"),
		// 20240115_103045_+1234567890_(out).ogg  (phone_record)
		(new(@"^(?:(?<date>\d{8})_(?<time>\d{6})_)?(?<num>\+?\d+)"), "phone_record"),
		// Record_20150115_102545.mp3
		(new(@"^Record_(?<date>\d{8})_(?<time>\d{6})"), "record"),
		// Call_record-number-20150115-102545-in.amr
		(new(@"^Call_record-(?<num>\+?\d+)-(?<date>\d{8})-(?<time>\d{6})"), "call_record"),
		// Last resort: number first, contact after it; kept even without a timestamp.
		(new(@"^(?<num>\+?\d{4,})_(?<contact>.+)$"), "fallback-contact")
	};

	// "Saved-01-01-1970-123-456.amr" and similar: last resort, number only
	private static readonly Regex AnyNumber = new(@"[+\d()\- ]{7,}");

	/// <summary>Best-effort. Many recorders write no number at all in the file name.</summary>
	public static ParsedCallName Parse(string fileName)
	{
		var stem = Path.GetFileNameWithoutExtension(RecorderCatalog.OriginalName(fileName));

		foreach (var (rx, pattern) in Patterns)
		{
			var m = rx.Match(stem);
			if (!m.Success)
				continue;

			var time = ParseStamp(m);
			// Only the fallback pattern counts without a timestamp.
			if (time == null && pattern != "fallback-contact")
				continue;

			var who = m.Groups["contact"].Success ? m.Groups["contact"].Value.Trim(' ', '_', '-') : null;
			var num = m.Groups["num"].Success ? m.Groups["num"].Value : null;

			num ??= AnyNumber.Match(who ?? stem.Replace(m.Value, "")) is { Success: true } m2
				&& m2.Value.Count(char.IsDigit) >= 7
					? m2.Value
					: null;
			num = num is null ? null : new string(num.Where(c => char.IsDigit(c) || c == '+').ToArray());
			// The contact is dropped when its digits repeat the number, as in
			// "+15551234567_15551234567".
			if (who is not null && (who.Length == 0 || num is not null && new string(who.Where(char.IsDigit).ToArray()) == num.TrimStart('+')))
				who = null;

			return new(num, string.IsNullOrWhiteSpace(who) ? null : who, time, pattern);
		}

		return new(AnyNumber.Match(stem) is { Success: true } m3 ? new string(m3.Value.Where(c => char.IsDigit(c) || c == '+').ToArray()) : null, null, null, "unparsed");
	}

	/// <summary>
	/// Returns null when a group's text is not a real date, such as month 13.
	/// </summary>
	private static DateTime? ParseStamp(Match m)
	{
		if (m.Groups["stamp"].Success
			&& DateTime.TryParseExact(m.Groups["stamp"].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var t))
			return t;

		if (m.Groups["t"].Success
			&& DateTime.TryParseExact(m.Groups["t"].Value + m.Groups["time"].Value, "yyyy-MM-dd-HH-mm-ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
			return t;

		if (m.Groups["date"].Success && DateTime.TryParseExact(m.Groups["date"].Value + m.Groups["time"].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
			return t;

		if (m.Groups["msc"].Success && DateTime.TryParseExact(Regex.Replace(m.Groups["msc"].Value, @"[+._:-]", "-").Replace('.', '-').Replace(':', '-'), "dd-MM-yyyy-HH-mm-ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
			return t;

		return null;
	}
}
