using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SyteDor.WhatsApp.Sqlite;

/// <summary>
/// A SQLite database held fully in memory — b-tree walking per the file format spec
/// (sqlite.org/fileformat.html). Built for reading data out of a database even when it is damaged:
/// the walker tolerates loops and bogus page pointers by tracking visited pages.
/// </summary>
public sealed class SqliteFile
{
    readonly byte[] _data;
    public int PageSize { get; }
    public int Reserved { get; }
    public int UsableSize => PageSize - Reserved;
    public int TextEncoding { get; }
    public long PageCount => _data.Length / PageSize;
    public long FreelistTrunk { get; }
    public long FreelistCount { get; }
    public List<SqliteSchemaObject> Schema { get; } = [];
    public List<string> Problems { get; } = [];
    /// <summary>Page numbers (beyond the main file) holding older versions of pages, as sidecar rows.</summary>
    public HashSet<long> OlderVersionPages { get; } = [];
    /// <summary>WAL open detail — what was replayed. Null outside WAL mode.</summary>
    public string? WalInfo { get; private set; }

    SqliteFile(byte[] data)
    {
        _data = data;
        int ps = BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(16));
        PageSize = ps == 1 ? 65536 : ps;           // 1 encodes 65536
        Reserved = data[20];
        TextEncoding = (int)BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(56));
        FreelistTrunk = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(32));
        FreelistCount = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(36));
    }

    public static bool HasHeader(ReadOnlySpan<byte> b) =>
        b.Length >= 100 && b.Slice(0, 16).SequenceEqual("SQLite format 3\0"u8);

    public static SqliteFile Open(byte[] data)
    {
        if (!HasHeader(data)) throw new InvalidDataException(SqliteFileText.NotADatabase);
        var f = new SqliteFile(data);
        if (f.PageSize < 512 || (f.PageSize & (f.PageSize - 1)) != 0)
            throw new InvalidDataException($"{SqliteFileText.InvalidPageSize}{f.PageSize}{SqliteFileText.HeaderCorrupt}");
        f.LoadSchema();
        return f;
    }

    public static SqliteFile Open(string path)
    {
        var db = File.ReadAllBytes(path);
        var wal = File.Exists(path + SqliteFileText.WalSuffix) ? File.ReadAllBytes(path + SqliteFileText.WalSuffix) : null;
        return OpenWithWal(db, wal);
    }

    /// <summary>
    /// Opens the database after replaying the WAL over it. Older page versions found in the WAL that are
    /// table leaf pages are appended after the main file as extra pages and listed in <see cref="OlderVersionPages"/>.
    /// </summary>
    public static SqliteFile OpenWithWal(byte[] db, byte[]? wal)
    {
        if (wal == null || wal.Length == 0) return Open(db);
        if (!HasHeader(db)) throw new InvalidDataException(SqliteFileText.NotADatabase);
        var rep = SqliteWal.Apply(db, wal);
        int pageSize = BinaryPrimitives.ReadUInt16BigEndian(db.AsSpan(16)) is var raw && raw == 1 ? 65536 : raw;
        var olderVersions = rep.OlderPageVersions.Where(static b => b[0] == 0x0D).ToList();   // table leaf pages only
        var combined = new byte[rep.Database.Length + (long)olderVersions.Count * pageSize];
        rep.Database.CopyTo(combined, 0);
        for (int i = 0; i < olderVersions.Count; i++)
            olderVersions[i].CopyTo(combined, rep.Database.Length + (long)i * pageSize);
        var f = Open(combined);
        int firstSidecarPage = rep.Database.Length / pageSize + 1;
        for (int i = 0; i < olderVersions.Count; i++) f.OlderVersionPages.Add(firstSidecarPage + i);
        f.WalInfo = rep.Problem ?? $"replayed {rep.FramesApplied} frames ({rep.FramesIgnored} older-generation ignored), {olderVersions.Count} pages with older versions recovered";
        if (rep.Problem != null) f.Problems.Add(SqliteFileText.WalReplayedPartially + rep.Problem);
        return f;
    }

    /// <summary>Page <paramref name="n"/> (1-based). Empty span if out of range.</summary>
    public ReadOnlySpan<byte> Page(long n)
    {
        if (n < 1 || n > PageCount) return default;
        return _data.AsSpan((int)(n - 1) * PageSize, PageSize);
    }

    int HeaderOffset(long n) => n == 1 ? 100 : 0;           // page 1 starts after the file header

    // ---------- schema ----------

    void LoadSchema()
    {
        foreach (var row in TableRows(1))           // page 1 is always root of sqlite_master
        {
            if (row.Values.Length < 5) continue;
            string type = row.Values[0].Value as string ?? "";
            string name = row.Values[1].Value as string ?? "";
            string tbl = row.Values[2].Value as string ?? "";
            long rootPage = row.Values[3].Value is long r ? r : 0;
            string sql = row.Values[4].Value as string ?? "";
            string[] cols; int rowIdCol;
            if (type == SqliteFileText.Table) (cols, rowIdCol) = CreateTableParser.Columns(sql); else { cols = []; rowIdCol = -1; }
            Schema.Add(new(type, name, tbl, rootPage, sql) { Columns = cols, RowIdColumn = rowIdCol });
        }
    }

    public SqliteSchemaObject? Table(string name) =>
        Schema.FirstOrDefault(s => s.Type == SqliteFileText.Table && s.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

    /// <summary>All intact rows of the table b-tree rooted at <paramref name="rootPage"/> — interior pages followed,
    /// overflow chains stitched; skips what it can't decode.</summary>
    public IEnumerable<SqliteRow> TableRows(long rootPage)
    {
        var stack = new Stack<long>();
        var visited = new HashSet<long>();
        stack.Push(rootPage);
        var rows = new List<SqliteRow>();
        while (stack.Count > 0)
        {
            long pno = stack.Pop();
            if (!visited.Add(pno) || pno < 1 || pno > PageCount)
            {
                // Only a child pointer beyond the file is reported; revisits are skipped silently
                if (pno > PageCount) Problems.Add(SqliteFileText.ChildPageOutOfRange(pno));
                continue;
            }
            var page = Page(pno);
            int hdr = HeaderOffset(pno);
            byte type = page[hdr];
            int ncells = BinaryPrimitives.ReadUInt16BigEndian(page[(hdr + 3)..]);
            if (type == 0x05) // table interior: ncells dividers, rightmost-child at hdr+8
            {
                var children = new List<long>();
                for (int i = 0; i < ncells; i++)
                {
                    int ptrOff = hdr + 12 + 2 * i;
                    if (ptrOff + 2 > PageSize) break;
                    int off = BinaryPrimitives.ReadUInt16BigEndian(page[ptrOff..]);
                    if (off + 4 <= PageSize) children.Add(BinaryPrimitives.ReadUInt32BigEndian(page[off..]));
                }
                children.Add(BinaryPrimitives.ReadUInt32BigEndian(page[(hdr + 8)..]));
                // push in order so the leftmost is visited first (keeps rows in rowid order)
                for (int i = children.Count - 1; i >= 0; i--) stack.Push(children[i]);
            }
            else if (type == 0x0D) // table leaf
            {
                for (int i = 0; i < ncells; i++)
                {
                    int ptrOff = hdr + 8 + 2 * i;
                    if (ptrOff + 2 > PageSize) break;
                    int off = BinaryPrimitives.ReadUInt16BigEndian(page[ptrOff..]);
                    var row = ReadLeafCell(pno, off, RowSource.Live);
                    if (row != null) rows.Add(row);
                }
            }
            else
                Problems.Add(SqliteFileText.NotATablePage(pno, type));
        }
        return rows;
    }

    /// <summary>Decode one table leaf cell at page-local offset <paramref name="off"/>; null if it can't be decoded.</summary>
    public SqliteRow? ReadLeafCell(long pageNo, int off, RowSource source)
    {
        var page = Page(pageNo);
        if (off <= 0 || off >= PageSize) return null;
        int p = off;
        if (!Varint.TryRead(page, ref p, out long payloadLen) || payloadLen < 0 || payloadLen > 1 << 30) return null;
        if (!Varint.TryRead(page, ref p, out long rowid)) return null;
        var rec = ReadPayload(pageNo, p, payloadLen);
        if (rec == null) return null;
        var vals = RecordCodec.Decode(rec, TextEncoding);
        return vals == null ? null : new(rowid, vals, pageNo, off, source);
    }

    /// <summary>Reassemble <paramref name="total"/> payload bytes starting at page-local <paramref name="local"/>, following the overflow chain.</summary>
    internal byte[]? ReadPayload(long pageNo, int local, long total)
    {
        var page = Page(pageNo);
        int usable = UsableSize;
        int X = usable - 35;                                // max local payload, leaf
        int M = (usable - 12) * 32 / 255 - 23;              // min local payload
        int inPage;
        if (total <= X) inPage = (int)total;
        else
        {
            int K = M + (int)((total - M) % (usable - 4));
            inPage = K <= X ? K : M;
        }
        if (local + inPage > PageSize) return null;
        // the overflow part has to fit in the pages the file actually has
        long overflowPages = (total - inPage + usable - 5) / (usable - 4);
        if (overflowPages > PageCount) return null;
        var buf = new byte[total];
        page.Slice(local, inPage).CopyTo(buf);
        if (inPage == total) return buf;
        if (local + inPage + 4 > PageSize) return null;
        long next = BinaryPrimitives.ReadUInt32BigEndian(page[(local + inPage)..]);
        int copied = inPage, hops = 0;
        while (copied < total)
        {
            if (next < 1 || next > PageCount || ++hops > 100_000) return null;
            var ov = Page(next);
            int take = (int)Math.Min(usable - 4, total - copied);
            ov.Slice(4, take).CopyTo(buf.AsSpan(copied));
            copied += take;
            next = BinaryPrimitives.ReadUInt32BigEndian(ov);
        }
        return buf;
    }

    // ---------- freelist ----------

    /// <summary>Pages on the freelist (trunk pages and their leaf lists) — tolerates cycles and junk pointers.</summary>
    public HashSet<long> FreelistPages()
    {
        var result = new HashSet<long>();
        long trunk = FreelistTrunk;
        int hops = 0;
        while (trunk >= 1 && trunk <= PageCount && result.Add(trunk) && ++hops < 1_000_000)
        {
            var p = Page(trunk);
            long n = BinaryPrimitives.ReadUInt32BigEndian(p[4..]);
            for (int i = 0; i < n && 8 + 4 * i + 4 <= UsableSize; i++) result.Add(BinaryPrimitives.ReadUInt32BigEndian(p[(8 + 4 * i)..]));
            trunk = BinaryPrimitives.ReadUInt32BigEndian(p);
        }
        return result;
    }

    // ---------- used-page map ----------

    /// <summary>Walk each schema object's b-tree from its root page (plus page 1) and collect every page reachable
    /// through interior pages. Pages not in the result are unreachable from the schema.</summary>
    public HashSet<long> LivePages()
    {
        var used = new HashSet<long>();
        foreach (long root in Schema.Where(static s => s.RootPage > 0).Select(static s => s.RootPage).Append(1))
        {
            var stack = new Stack<long>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                long pno = stack.Pop();
                if (pno < 1 || pno > PageCount || !used.Add(pno)) continue;
                var page = Page(pno);
                int hdr = HeaderOffset(pno);
                byte type = page[hdr];
                int ncells = BinaryPrimitives.ReadUInt16BigEndian(page[(hdr + 3)..]);
                if (type is 0x02 or 0x05)           // index interior (divider cells carry a payload too) or table interior
                {
                    stack.Push(BinaryPrimitives.ReadUInt32BigEndian(page[(hdr + 8)..]));
                    for (int i = 0; i < ncells; i++)
                    {
                        if (hdr + 12 + 2 * i + 2 > PageSize) break;
                        int off = BinaryPrimitives.ReadUInt16BigEndian(page[(hdr + 12 + 2 * i)..]);
                        if (off + 4 <= PageSize) stack.Push(BinaryPrimitives.ReadUInt32BigEndian(page[off..]));
                    }
                }
            }
        }
        return used;
    }

    /// <summary>Freelist trunk-chain pages themselves. Cycles and out-of-range links end the chain, as in FreelistPages.</summary>
    public HashSet<long> FreelistTrunks()
    {
        var trunks = new HashSet<long>();
        for (long pno = FreelistTrunk; pno >= 1 && pno <= PageCount && trunks.Add(pno); pno = BinaryPrimitives.ReadUInt32BigEndian(Page(pno))) ;
        return trunks;
    }

    /// <summary>One page's raw bytes, exactly as stored; empty if out of range.</summary>
    public byte[] RawPage(long n) => Page(n).ToArray();
}

/// <summary>SQLite variable-length integer: 7 bits per byte, high bit = continue, 9th byte whole-byte (sqlite.org/fileformat.html).</summary>
public static class Varint
{
    public static bool TryRead(ReadOnlySpan<byte> b, ref int pos, out long value)
    {
        value = 0;
        for (int i = 0; i < 9; i++)
        {
            if (pos >= b.Length) return false;
            byte c = b[pos++];
            if (i == 8) { value = (value << 8) | c; return true; }
            value = (value << 7) | (c & 0x7F);
            if ((c & 0x80) == 0) return true;
        }
        return true;
    }
}

/// <summary>Record-format decoder (sqlite.org/fileformat.html): varint header size, varint serial types, serial-type lengths (0,8,9→0, 1→1, 2→2, 3→3, 4→4, 5→6, 6–7→8, 10,11→reserved, ≥12 even (n−12)/2, odd (n−13)/2 bytes).</summary>
public static class RecordCodec
{
    public static int ContentSize(long serialType) => serialType switch
    {
        0 or 8 or 9 => 0, 1 => 1, 2 => 2, 3 => 3, 4 => 4, 5 => 6, 6 or 7 => 8, 10 or 11 => -1,
        _ => (int)((serialType - (serialType % 2 == 0 ? 12 : 13)) / 2)
    };

    public static SqlValue[]? Decode(ReadOnlySpan<byte> rec, int encoding)
    {
        int p = 0;
        if (!Varint.TryRead(rec, ref p, out long hdrSize) || hdrSize < 1 || hdrSize > rec.Length) return null;
        var types = new List<long>();
        while (p < hdrSize)
        {
            if (!Varint.TryRead(rec, ref p, out long st) || st is 10 or 11 || st < 0) return null;
            types.Add(st);
        }
        if (p != hdrSize) return null;
        return DecodeBody(rec, (int)hdrSize, types, encoding);
    }

    public static SqlValue[]? DecodeBody(ReadOnlySpan<byte> rec, int bodyStart, IReadOnlyList<long> types, int encoding)
    {
        var vals = new SqlValue[types.Count];
        int body = bodyStart;
        for (int i = 0; i < types.Count; i++)
        {
            long st = types[i];
            int sz = ContentSize(st);
            if (sz < 0 || sz > rec.Length - body) return null;
            var c = rec.Slice(body, sz);
            object? v = st switch
            {
                0 => null,
                1 => (long)(sbyte)c[0],
                2 => (long)BinaryPrimitives.ReadInt16BigEndian(c),
                3 => (long)(((c[0] << 16 | c[1] << 8 | c[2]) << 8) >> 8),
                4 => (long)BinaryPrimitives.ReadInt32BigEndian(c),
                5 => ((long)BinaryPrimitives.ReadInt16BigEndian(c) << 32) | BinaryPrimitives.ReadUInt32BigEndian(c[2..]),
                6 => BinaryPrimitives.ReadInt64BigEndian(c),
                7 => BinaryPrimitives.ReadDoubleBigEndian(c),
                8 => 0L,
                9 => 1L,
                _ => st % 2 == 0 ? c.ToArray()
                    : encoding switch
                    {
                        2 => Encoding.Unicode.GetString(c),
                        3 => Encoding.BigEndianUnicode.GetString(c),
                        _ => Encoding.UTF8.GetString(c),
                    },
            };
            vals[i] = new(v, (int)Math.Min(st, int.MaxValue));
            body += sz;
        }
        return vals;
    }

}

/// <summary>Minimal CREATE TABLE parser: column names (the declared type is irrelevant here) and the INTEGER PRIMARY KEY rowid alias (stored as NULL in the record).</summary>
public static class CreateTableParser
{
    public static (string[] Cols, int RowIdCol) Columns(string sql)
    {
        int open = sql.IndexOf('('), close = sql.LastIndexOf(')');
        if (open < 0 || close <= open) return ([], -1);
        string body = sql[(open + 1)..close];
        var parts = new List<string>();
        int depth = 0, start = 0; char quote = '\0';
        for (int i = 0; i < body.Length; i++)
        {
            char ch = body[i];
            if (quote != 0) { if (ch == quote) quote = '\0'; continue; }
            if (ch is '\'' or '"' or '`') { quote = ch; continue; }
            if (ch == '[') { quote = ']'; continue; }
            if (ch == '(') depth++;
            else if (ch == ')') depth--;
            else if (ch == ',' && depth == 0) { parts.Add(body[start..i]); start = i + 1; }
        }
        parts.Add(body[start..]);
        var cols = new List<string>();
        int rowIdCol = -1;
        foreach (var raw in parts)
        {
            string p = raw.Trim();
            string first = p.Split([' ', '\t', '\r', '\n'], 2, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";
            string kw = first.ToUpperInvariant();
            if (kw is "PRIMARY" or "FOREIGN" or "UNIQUE" or "CHECK" or "CONSTRAINT" or "") continue;
            string col = first.Trim('"', '`', '[', ']', '\'');
            string rest = p.Length > first.Length ? p[first.Length..].ToUpperInvariant() : "";
            if (System.Text.RegularExpressions.Regex.IsMatch(rest, SqliteFileText.IntegerPrimaryKey)) rowIdCol = cols.Count;
            cols.Add(col);
        }
        return (cols.ToArray(), rowIdCol);
    }
}
