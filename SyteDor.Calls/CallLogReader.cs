using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyteDor.WhatsApp.Sqlite;

namespace SyteDor.Calls;

/// <summary>the dialler's call history.</summary>
public static class CallLogReader
{
    /// <summary>`calls`' columns — Android's CallLog provider projection.</summary>
    public static readonly string[] ProviderColumns =
        ["number", "date", "duration", "type", "name"];

    /// <summary>rows of the provider's `calls` table, each column as text.</summary>
    public static List<CallLogEntry> FromProviderRows(IEnumerable<IReadOnlyDictionary<string, string>> rows)
        => rows.Select(r => new CallLogEntry
        {
            Number = r.GetValueOrDefault("number") ?? "?",
            Name = r.GetValueOrDefault("name") is { Length: > 0 } n ? n : null,
            Time = long.TryParse(r.GetValueOrDefault("date"), out var t)
                ? DateTimeOffset.FromUnixTimeMilliseconds(t).LocalDateTime : null,
            DurationSeconds = int.TryParse(r.GetValueOrDefault("duration"), out var d) ? d : 0,
            Direction = (CallDirection)(int.TryParse(r.GetValueOrDefault("type"), out var ty) && Enum.IsDefined(typeof(CallDirection), ty) ? ty : 0),
            Source = "provider",
        }).ToList();

    /// <summary>the database file alone: live rows plus the deleted rows carved from it.</summary>
    public static List<CallLogEntry> FromDatabase(SqliteFile db, out SqliteCarver.Stats stats)
    {
        stats = new SqliteCarver.Stats();
        var table = db.Table("calls") ?? throw new InvalidDataException("calls.db has no `calls` table");
        var columns = table.Columns.ToList();
        int col(string name) => columns.FindIndex(c => c.Equals(name, StringComparison.OrdinalIgnoreCase));
        var cNumber = col("number");
        var cName = col("name");
        var cDate = col("date");
        var cDuration = col("duration");
        var cType = col("type");

        var list = db.TableRows(table.RootPage).Select(ParseRow).ToList();

        // deleted rows carved out of the free pages
        foreach (var r in new SqliteCarver(db).Carve(stats))
        {
            if (!r.Table.Equals("calls", StringComparison.OrdinalIgnoreCase)) continue;
            var entry = ParseOne(r.Values, deleted: true,
                $"calls.db (carved {r.Source}, page {r.Page})", r.Confidence);
            if (entry.Time is not null && entry.Number.Length > 0) list.Add(entry);
        }
        return list.OrderByDescending(c => c.Time).ToList();

        CallLogEntry ParseOne(SqlValue[] v, bool deleted, string source, string confidence)
        {
            return new()
            {
                Number = Get(cNumber)?.ToString() ?? "?",
                Name = Get(cName) is string nm && nm.Length > 0 ? nm : null,
                Time = Get(cDate) is long ms && ms > 946684800000L // after 2000
                    ? DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime : null,
                DurationSeconds = Get(cDuration) is long s ? (int)s : 0,
                Direction = Get(cType) is long ty && Enum.IsDefined(typeof(CallDirection), (int)ty)
                    ? (CallDirection)(int)ty : default,
                Deleted = deleted,
                Source = source,
                Confidence = confidence,
            };

            object? Get(int i) => i >= 0 && i < v.Length ? v[i].Value : null;
        }

        CallLogEntry ParseRow(SqliteRow r) => ParseOne(r.Values, false, "calls.db", Confidence.Certain);
    }

    /// <summary>cross-reference each recording against the calls near its time.
    /// Best evidence wins, then the smallest gap.</summary>
    public static int MatchRecordings(List<CallLogEntry> calls, IEnumerable<CallRecording> recordings,
        TimeSpan? tolerance = null)
    {
        tolerance ??= TimeSpan.FromSeconds(90);
        int matched = 0;
        foreach (var rec in recordings.Where(r => r.When is not null))
        {
            var best = calls.Where(c => c.Recording is null && c.Time is not null
                                        && Math.Abs((c.Time.Value - rec.When!.Value).TotalSeconds) <= tolerance!.Value.TotalSeconds)
                .Select(c => (Call: c, Score: Score(c, rec)))
                .Where(x => x.Score > 0)
                .OrderByDescending(x => x.Score)
                .ThenBy(x => Math.Abs((x.Call.Time!.Value - rec.When!.Value).TotalSeconds))
                .FirstOrDefault();
            if (best.Call is not null)
            {
                best.Call.Recording = rec;
                matched++;
            }
        }
        return matched;

        static int Score(CallLogEntry c, CallRecording rec)
        {
            // 3 = the recording's number agrees (last ten digits) — the strongest claim
            if (rec.Parsed.Number is { } n && Digits(n).Length >= 7 && Digits(n) == Digits(c.Number)) return 3;
            // 2 = the recording's contact name agrees
            if (rec.Parsed.Contact is { } who && c.Name is not null && who.Equals(c.Name, StringComparison.OrdinalIgnoreCase)) return 2;
            // 1 = the recording carries nothing to contradict the time
            if (rec.Parsed.Number is null && rec.Parsed.Contact is null) return 1;
            return 0;
        }
    }

    internal static string Digits(string s) => new string(s.Where(char.IsDigit).ToArray()) is { Length: > 10 } d
        ? d[^10..] : new string(s.Where(char.IsDigit).ToArray());
}
