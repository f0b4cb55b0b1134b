/*
 * Recovers table rows from an SQLite database that no longer belong to the live tables. It scans
 * freelist pages, older WAL page versions, freeblock chains and the unallocated gap on live table
 * leaf pages for bytes that decode as records. Each candidate is checked against every user
 * table's shape: column count, serial types allowed by the declared affinity, a NULL rowid-alias
 * column, and clean text. Carve first keys every live row, then walks pages in order, collecting
 * candidates through CarveLeafPage and CarveRange. CarveRange falls back on rebuilding records
 * whose first bytes a freeblock header overwrote. Finally Carve drops candidates equal to live
 * rows or to each other, and fills the caller's Stats.
 */
using System.Buffers.Binary;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SyteDor.WhatsApp.Sqlite;

public sealed class SqliteCarver
{
    private readonly SqliteFile _db;
    /// <summary>
    /// One entry per user table, in schema order. MatchTable takes the first entry that fits, and
    /// the shape searches keep the earlier table on equal length, so this order decides ambiguous
    /// candidates.
    /// </summary>
    private readonly List<(SqliteSchemaObject Object, ColumnKind[] Columns)> _tables;

    public SqliteCarver(SqliteFile db)
    {
        _db = db;
        // Views, indexes, tables without parsed columns and internal sqlite_ tables are excluded,
        // so carved rows are attributed only to user tables.
        _tables = db.Schema
            .Where(table => table.Type == "table" && table.Columns.Count > 0 && !table.Name.StartsWith("sqlite_", StringComparison.Ordinal))
            .Select(table => (table, KindsFor(table)))
            .ToList();
    }

    /// <summary>
    /// Any accepts every serial type except the reserved 10 and 11; Numeric accepts numbers and
    /// text.
    /// </summary>
    public enum ColumnKind { Any, Integer, Real, Text, Blob, Numeric }

    /// <summary>
    /// Counters are only ever incremented, so pass a fresh instance per call: LooksSecureDeleted
    /// compares FreePages with the zeroed pages of this call alone.
    /// </summary>
    public sealed class Stats
    {
        public int FreePages;
        public int FreePageRows;
        public int FreeBlocks;
        public int FreeBlockRows;
        public int UnallocatedRows;
        public int WalRows;
        public int DuplicatesOfLive;
        public bool LooksSecureDeleted;
    }

    /// <summary>
    /// Applies SQLite's affinity rules in their order, so INT wins over any other match. A column
    /// with no declared type, a BLOB type or no parsed entry becomes Any. Anything unmatched, such
    /// as DECIMAL or BOOLEAN, becomes Numeric.
    /// </summary>
    private static ColumnKind[] KindsFor(SqliteSchemaObject table)
    {
        Dictionary<string, string> types = ParseColumnTypes(table.Sql);
        return table.Columns.Select(column =>
        {
            string type = types.TryGetValue(column, out var declared) ? declared.ToUpperInvariant() : "";
            if (type.Contains("INT")) { return ColumnKind.Integer; }
            if (type.Contains("CHAR") || type.Contains("CLOB") || type.Contains("TEXT")) { return ColumnKind.Text; }
            if (type.Contains("BLOB") || type.Length == 0) { return ColumnKind.Any; }
            if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB")) { return ColumnKind.Real; }
            return ColumnKind.Numeric;
        }).ToArray();
    }

    /// <summary>
    /// Splits the text between the first '(' and the last ')' on commas at depth zero, so "n
    /// NUMERIC(10,2)" stays one definition. The first whitespace-delimited token, stripped of
    /// quotes and brackets, is the name; the rest up to the first constraint keyword is the type.
    /// Example: "(id INTEGER PRIMARY KEY, body TEXT NOT NULL)" gives id → " INTEGER " and body → "
    /// TEXT ". The whitespace is kept, which KindsFor's Contains checks tolerate.
    /// </summary>
    private static Dictionary<string, string> ParseColumnTypes(string sql)
    {
        Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        int open = sql.IndexOf('(');
        int close = sql.LastIndexOf(')');
        if (open < 0 || close <= open) { return types; }
        int depth = 0;
        int start = open + 1;
        for (int k = open + 1; k <= close; k++)
        {
            char c = sql[k];
            if (c == '(') { depth++; }
            else if (c == ')' && k != close) { depth--; }
            if ((c == ',' && depth == 0) || k == close)
            {
                string definition = sql.Substring(start, k - start).Trim();
                int space = definition.IndexOfAny([' ', '\t', '\n', '\r']);
                if (space > 0) { types[definition[..space].Trim('"', '`', '[', ']')] = Regex.Replace(definition[space..], @"\b(CONSTRAINT|PRIMARY|NOT|NULL|UNIQUE|CHECK|DEFAULT|COLLATE|REFERENCES|GENERATED|AS)\b.*", "", RegexOptions.IgnoreCase | RegexOptions.Singleline); }
                else if (definition.Length > 0) { types[definition.Trim('"', '`', '[', ']')] = ""; }
                start = k + 1;
            }
        }
        return types;
    }

    /// <summary>
    /// Serial types follow the SQLite record format: 0 NULL, 1–6 integers, 7 a float, 8 and 9 the
    /// constants 0 and 1, 10 and 11 reserved, even values from 12 blobs and odd from 13 text. NULL
    /// fits every kind. Real also takes integer types, since SQLite may store a real as an integer.
    /// Example: serial type 12 in an INTEGER column fails, rejecting the whole candidate.
    /// </summary>
    private static bool SerialTypeFits(long serialType, ColumnKind kind)
    {
        if (serialType == 0) { return true; }
        return kind switch
        {
            ColumnKind.Integer => serialType is >= 1 and <= 6 || serialType is 8 or 9,
            ColumnKind.Real => serialType is >= 1 and <= 9,
            ColumnKind.Text => serialType >= 13 && serialType % 2 == 1,
            ColumnKind.Numeric => serialType is >= 1 and <= 9 || serialType >= 13 && serialType % 2 == 1,
            _ => serialType is not (10 or 11),
        };
    }

    public List<CarvedRow> Carve(Stats stats)
    {
        List<CarvedRow> found = new List<CarvedRow>();
        Dictionary<string, HashSet<string>> liveKeys = new(StringComparer.OrdinalIgnoreCase);
        foreach (var entry in _tables)
        {
            (SqliteSchemaObject table, _) = entry;
            // Live rows are keyed exactly as carved rows are later, with affinity applied and the
            // rowid column blanked, so a carved copy of a present row can be recognised.
            liveKeys[table.Name] = _db.TableRows(table.RootPage).Select(row => { ApplyAffinity(row.Values, KindsFor(table)); return RowKey(row.Values, table.RowIdColumn); }).ToHashSet();
        }

        HashSet<long> freelist = _db.FreelistPages();
        HashSet<long> trunks = _db.FreelistTrunks();
        HashSet<long> live = _db.LivePages();
        int zeroedPages = 0;

        for (long pageNumber = 1; pageNumber <= _db.PageCount; pageNumber++)
        {
            var page = _db.Page(pageNumber);
            // Page 1 carries the 100-byte database header before its b-tree page header.
            int header = pageNumber == 1 ? 100 : 0;
            if (freelist.Contains(pageNumber))
            {
                stats.FreePages++;
                // A zeroed non-trunk free page has nothing to carve but counts toward the
                // secure-delete check; trunk pages always go on to be scanned.
                if (!trunks.Contains(pageNumber) && page.IndexOfAnyExcept((byte)0) < 0) { zeroedPages++; continue; }
                // Type byte 13 marks a table b-tree leaf whose cell pointer array is still usable.
                // Every other free page is scanned byte by byte from offset 8, past the trunk
                // layout's next-trunk pointer and leaf count.
                if (page[header] == 13) { CarveLeafPage(pageNumber, header, found, stats); }
                if (page[header] != 13) { CarveRange(pageNumber, 8, _db.UsableSize, RowSource.FreePage, found, stats, null); }
            }
            else if (_db.OlderVersionPages.Contains(pageNumber))
            {
                // Only leaf pages are carved here, and their type byte is read at offset 0 even
                // for page 1.
                if (page[0] == 13) { CarveLeafPage(pageNumber, 0, found, stats, RowSource.WalFrame); }
            }
            else if (live.Contains(pageNumber) && page[header] == 13)
            {
                // The field at header+1 holds the first freeblock's offset. Each freeblock begins
                // with a 2-byte next offset and a 2-byte size that includes those 4 bytes.
                int block = BinaryPrimitives.ReadUInt16BigEndian(page.Slice(header + 1, page.Length - (header + 1)));
                int hops = 0;
                // The hop cap stops a looping chain; a size under 4 or one running past the page
                // ends the walk.
                while (block > 0 && block + 4 <= _db.PageSize && ++hops < 1000)
                {
                    int size = BinaryPrimitives.ReadUInt16BigEndian(page.Slice(block + 2, page.Length - (block + 2)));
                    if (size < 4 || block + size > _db.PageSize) { break; }
                    stats.FreeBlocks++;
                    // The range includes the 4-byte freeblock header, which CarveRange uses to
                    // locate where the overwritten cell data resumes.
                    CarveRange(pageNumber, block, block + size, RowSource.FreeBlock, found, stats, null);
                    block = BinaryPrimitives.ReadUInt16BigEndian(page.Slice(block, page.Length - block));
                }
                int cellCount = BinaryPrimitives.ReadUInt16BigEndian(page.Slice(header + 3, page.Length - (header + 3)));
                // The leaf header is 8 bytes, followed by 2 bytes per cell pointer; the gap up to
                // the content area lies outside any cell.
                int pointersEnd = header + 8 + 2 * cellCount;
                int contentStart = BinaryPrimitives.ReadUInt16BigEndian(page.Slice(header + 5, page.Length - (header + 5)));
                // A stored content start of 0 means 65536 in the file format.
                if (contentStart == 0) { contentStart = 65536; }
                // Gaps of 4 bytes or fewer are skipped.
                if (contentStart > pointersEnd + 4 && contentStart <= _db.PageSize)
                {
                    CarveRange(pageNumber, pointersEnd, contentStart, RowSource.Unallocated, found, stats, null);
                }
            }
        }

        // Example: 10 free pages with 2 trunks leave 8; the flag is set only if all 8 were
        // zero-filled, not 7 of 8, and never when there are no free pages.
        int nonTrunkFreePages = stats.FreePages - trunks.Count;
        stats.LooksSecureDeleted = nonTrunkFreePages > 0 && zeroedPages == nonTrunkFreePages;

        List<CarvedRow> result = new List<CarvedRow>();
        HashSet<string> seen = new(StringComparer.Ordinal);
        foreach (CarvedRow row in found)
        {
            SqliteSchemaObject schemaObject = _tables.First(x => x.Object.Name == row.Table).Object;
            // Affinity is applied before keying so a REAL column holding an integer-encoded value
            // keys as a double, as the live rows were keyed.
            ApplyAffinity(row.Values, _tables.First(x => x.Object.Name == row.Table).Columns);
            string key = RowKey(row.Values, schemaObject.RowIdColumn);
            if (liveKeys[row.Table].Contains(key)) { stats.DuplicatesOfLive++; continue; }
            // The separator keeps table name and key apart; only the first candidate per table and
            // key survives, so the earliest page wins.
            if (seen.Add(row.Table + "\u0001" + key)) { result.Add(row); }
        }
        return result;
    }

    /// <summary>
    /// Reads cells through the page's own pointer array and attributes each to the first table
    /// whose shape fits. WalFrame rows get their own evidence text and counter; everything else
    /// counts as a free-page row.
    /// </summary>
    private void CarveLeafPage(long pageNumber, int header, List<CarvedRow> rows, Stats stats, RowSource source = RowSource.FreePage)
    {
        var page = _db.Page(pageNumber);
        int cellCount = BinaryPrimitives.ReadUInt16BigEndian(page.Slice(header + 3, page.Length - (header + 3)));
        // Rejects an implausible count, e.g. over 1024 cells on a 4096-byte page.
        if (cellCount > _db.PageSize / 4) { return; }
        for (int n = 0; n < cellCount; n++)
        {
            int cellOffset = BinaryPrimitives.ReadUInt16BigEndian(page.Slice(header + 8 + 2 * n, page.Length - (header + 8 + 2 * n)));
            var cell = _db.ReadLeafCell(pageNumber, cellOffset, source);
            // A cell that does not decode is skipped; the remaining pointers are still tried.
            if (cell == null) { continue; }
            string? table = MatchTable(cell.Values);
            if (table == null) { continue; }
            rows.Add(new CarvedRow(table, cell.RowId, cell.Values, pageNumber, cellOffset, source, source == RowSource.WalFrame ? "page type 13, in WAL older-version page" : "record, header decoded"));
            if (source == RowSource.WalFrame) { stats.WalRows++; }
            else { stats.FreePageRows++; }
        }
    }

    /// <summary>
    /// Slides through [start, end) one byte at a time, jumping past each match by its length. The
    /// loop stops once fewer than 3 bytes remain.
    /// </summary>
    private void CarveRange(long pageNumber, int start, int end, RowSource source, List<CarvedRow> rows, Stats stats, HashSet<int>? skip)
    {
        var page = _db.Page(pageNumber);
        int offset = start;
        while (offset < end - 2)
        {
            var match = TryRecordAt(page, offset, end, source == RowSource.FreeBlock);
            // When a cell is freed, its first 4 bytes become the freeblock's next pointer and
            // size. Those bytes cover the payload-size and rowid varints and can reach the
            // header-size byte. The fallbacks rebuild such records, but only right after a block
            // header: at start+4, or where the preceding 4 bytes read as another header.
            bool afterBlockHeader = source == RowSource.FreeBlock && (offset == start + 4 || LooksLikeFreeBlockHeader(page, offset - 4, end));
            if (match == null && afterBlockHeader) { match = TryHeaderlessRecord(page, offset, end); }
            if (match == null && afterBlockHeader) { match = TryRowIdAliasRecord(page, offset, end); }
            if (match != null)
            {
                var (table, values, length, rowId) = match.Value;
                // The shape-based decoders return rowid -1, which marks a bare record with no cell
                // header.
                rows.Add(new CarvedRow(table, rowId, values, pageNumber, offset, source, rowId >= 0 ? "record, header decoded" : "bare record, table shape inferred from trailer"));
                if (source == RowSource.FreeBlock) { stats.FreeBlockRows++; }
                else if (source == RowSource.FreePage) { stats.FreePageRows++; }
                else { stats.UnallocatedRows++; }
                // Math.Max guarantees progress even for a zero length.
                offset += Math.Max(1, length);
                continue;
            }
            offset++;
        }
    }

    /// <summary>
    /// First assumes a complete leaf cell: payload-size varint, positive rowid varint, then the
    /// record, all before end. Example: bytes 05 07 followed by a 5-byte record give rowId 7 and
    /// length 2 + 5 = 7. Otherwise offset is taken as the start of a bare record with a header size
    /// below 512. The table shape consuming the most bytes is kept, the earlier table winning ties.
    /// </summary>
    private (string Table, SqlValue[] Values, int Length, long RowId)? TryRecordAt(ReadOnlySpan<byte> data, int offset, int end, bool inFreeBlock)
    {
        int pos = offset;
        if (Varint.TryRead(data, ref pos, out long payloadSize) && payloadSize > 1 && payloadSize < 65536 && Varint.TryRead(data, ref pos, out long rowId) && rowId > 0 && pos + payloadSize <= Math.Min(end, data.Length))
        {
            SqlValue[]? values = RecordCodec.Decode(data.Slice(pos, (int)payloadSize), _db.TextEncoding);
            if (values != null)
            {
                string? table = MatchTable(values);
                if (table != null) { return (table, values, pos - offset + (int)payloadSize, rowId); }
            }
        }
        pos = offset;
        if (!Varint.TryRead(data, ref pos, out long headerSize) || headerSize < 2 || headerSize >= 512) { return null; }
        (string, SqlValue[], int, long)? best = null;
        foreach (var (table, kinds) in _tables)
        {
            var decoded = TryDecodeWithShape(data, offset, (int)headerSize, pos, end, table, kinds);
            if (decoded != null && (best == null || decoded.Value.Consumed > best.Value.Item3))
            {
                best = (table.Name, decoded.Value.Values, decoded.Value.Consumed, -1);
            }
        }
        return best;
    }

    /// <summary>
    /// Returns the non-null candidate when one is null; otherwise the one with more consumed bytes
    /// (Item3), keeping a on a tie.
    /// </summary>
    private static (string, SqlValue[], int, long)? Longer((string, SqlValue[], int, long)? a, (string, SqlValue[], int, long)? b)
    {
        if (a == null) { return b; }
        if (b == null) { return a; }
        return b.Value.Item3 > a.Value.Item3 ? b : a;
    }

    /// <summary>
    /// Plausible when size is at least 4 and stays within end, and next is 0 or lies after this
    /// block inside the page, as in an ascending freeblock chain.
    /// </summary>
    private bool LooksLikeFreeBlockHeader(ReadOnlySpan<byte> data, int offset, int end)
    {
        if (offset < 0 || offset + 4 > end) { return false; }
        int next = BinaryPrimitives.ReadUInt16BigEndian(data.Slice(offset, data.Length - offset));
        int size = BinaryPrimitives.ReadUInt16BigEndian(data.Slice(offset + 2, data.Length - (offset + 2)));
        return size >= 4 && offset + size <= end && (next == 0 || (next > offset + size && next < _db.PageSize));
    }

    /// <summary>
    /// Handles a record whose header-size byte is lost but whose serial types start at offset. For
    /// each table it reads exactly one varint per column and adds the missing byte to size the
    /// header. Example: 3 columns whose serial types take 3 bytes give headerSize 4. The record is
    /// decoded as if it began at offset - 1, so Consumed is reduced by that byte.
    /// </summary>
    private (string, SqlValue[], int, long)? TryHeaderlessRecord(ReadOnlySpan<byte> data, int offset, int end)
    {
        (string, SqlValue[], int, long)? best = null;
        foreach (var (table, kinds) in _tables)
        {
            int pos = offset;
            for (int column = 0; column < kinds.Length; column++)
            {
                if (!Varint.TryRead(data, ref pos, out _)) { pos = -1; break; }
            }
            if (pos < 0) { continue; }
            int headerSize = 1 + (pos - offset);
            // A header of 128 or more would need a two-byte size varint, which one lost byte
            // cannot hold.
            if (headerSize >= 128) { continue; }
            var decoded = TryDecodeWithShape(data, offset - 1, headerSize, offset, end, table, kinds);
            if (decoded != null)
            {
                best = Longer(best, (table.Name, decoded.Value.Values, decoded.Value.Consumed - 1, -1));
            }
        }
        return best;
    }

    /// <summary>
    /// Handles tables whose column 0 is the rowid alias, when both the header-size byte and that
    /// column's NULL serial type are lost. Column counts are tried from full width down to
    /// MinColumns, keeping the first that decodes.
    /// </summary>
    private (string, SqlValue[], int, long)? TryRowIdAliasRecord(ReadOnlySpan<byte> data, int offset, int end)
    {
        (string, SqlValue[], int, long)? best = null;
        foreach (var (table, kinds) in _tables)
        {
            if (table.RowIdColumn != 0) { continue; }
            for (int columns = kinds.Length; columns >= MinColumns(kinds.Length); columns--)
            {
                int pos = offset;
                for (int column = 1; column < columns; column++)
                {
                    if (!Varint.TryRead(data, ref pos, out _) || pos > end) { pos = -1; break; }
                }
                if (pos < 0) { continue; }
                int headerSize = 2 + (pos - offset);
                if (headerSize >= 128) { continue; }
                // The copy gets the rebuilt header-size byte, and buffer[1] stays 0 as the NULL
                // serial type. Example: 3 remaining serial types in 3 bytes give headerSize 5 and
                // a prefix of 05 00. Consumed later drops these 2 bytes.
                var buffer = new byte[2 + (end - offset)];
                buffer[0] = (byte)headerSize;
                data[offset..end].CopyTo(buffer.AsSpan(2));
                var decoded = TryDecodeWithShape(buffer, 0, headerSize, 1, buffer.Length, table, kinds);
                if (decoded != null)
                {
                    best = Longer(best, (table.Name, decoded.Value.Values, decoded.Value.Consumed - 2, -1));
                    break;
                }
            }
        }
        return best;
    }

    /// <summary>
    /// Allows records up to a third shorter than the table, at most 4 and at least 1 column shorter
    /// from 3 columns on, since SQLite reads missing trailing columns as NULL. Examples: 1 → 1, 2 →
    /// 2, 3 → 2, 6 → 4, 12 → 8, 20 → 16.
    /// </summary>
    private static int MinColumns(int columnCount) => Math.Max(1, columnCount - Math.Min(4, Math.Max(columnCount / 3, columnCount >= 3 ? 1 : 0)));

    /// <summary>
    /// Serial types are read from headerPos and must end exactly at recordStart + headerSize.
    /// headerPos differs from recordStart + 1 when header bytes are missing. The rowid-alias column
    /// must be NULL, because SQLite keeps that value only in the cell's rowid. Returns the values
    /// padded with NULL to full width and the bytes consumed from recordStart.
    /// </summary>
    private (SqlValue[] Values, int Consumed)? TryDecodeWithShape(ReadOnlySpan<byte> page, int recordStart, int headerSize, int headerPos, int limit, SqliteSchemaObject table, ColumnKind[] kinds)
    {
        List<long> serialTypes = [];
        int pos = headerPos;
        int headerEnd = recordStart + headerSize;
        if (headerEnd > limit) { return null; }
        while (pos < headerEnd)
        {
            if (!Varint.TryRead(page, ref pos, out long serialType)) { return null; }
            serialTypes.Add(serialType);
        }
        if (pos != headerEnd || serialTypes.Count == 0 || serialTypes.Count > kinds.Length || serialTypes.Count < MinColumns(kinds.Length)) { return null; }
        for (int n = 0; n < serialTypes.Count; n++)
        {
            if (!SerialTypeFits(serialTypes[n], kinds[n])) { return null; }
            if (n == table.RowIdColumn && serialTypes[n] != 0) { return null; }
        }
        int bodySize = 0;
        foreach (long serialType in serialTypes)
        {
            int size = RecordCodec.ContentSize(serialType);
            if (size < 0) { return null; }
            bodySize += size;
        }
        if (headerEnd + bodySize > limit) { return null; }
        var values = RecordCodec.DecodeBody(page.Slice(recordStart, headerSize + bodySize), headerSize, serialTypes, _db.TextEncoding);
        // All-NULL records are rejected: they carry no data, and runs of zero bytes would decode
        // as one in the fallbacks.
        if (values == null || !TextLooksClean(values) || serialTypes.All(serialType => serialType == 0)) { return null; }
        if (values.Length < kinds.Length) { values = values.Concat(Enumerable.Repeat(new SqlValue(null, 0), kinds.Length - values.Length)).ToArray(); }
        return (values, headerSize + bodySize);
    }

    /// <summary>
    /// Uses each decoded value's SerialType and returns the first table in schema order that fits,
    /// without looking for a better one.
    /// </summary>
    private string? MatchTable(SqlValue[] values)
    {
        foreach (var (sqliteSchemaObject, kinds) in _tables)
        {
            if (values.Length > kinds.Length || values.Length < MinColumns(kinds.Length)) { continue; }
            bool fits = true;
            for (int n = 0; n < values.Length && fits; n++)
            {
                fits = SerialTypeFits(values[n].SerialType, kinds[n]) && (n != sqliteSchemaObject.RowIdColumn || values[n].SerialType == 0);
            }
            if (fits && TextLooksClean(values)) { return sqliteSchemaObject.Name; }
        }
        return null;
    }

    /// <summary>
    /// Mutates values in place: in Real columns an integer value becomes a double with its serial
    /// type kept. Positions beyond the shorter array are left alone.
    /// </summary>
    public static void ApplyAffinity(SqlValue[] values, ColumnKind[] kinds)
    {
        for (int i = 0; i < values.Length && i < kinds.Length; i++)
        {
            if (kinds[i] == ColumnKind.Real && values[i].Value is long l)
            {
                values[i] = new SqlValue((double)l, values[i].SerialType);
            }
        }
    }

    /// <summary>
    /// First throws InvalidOperationException when no carved table has this name.
    /// </summary>
    public ColumnKind[] KindsOf(string table) => _tables.First(x => x.Object.Name.Equals(table, StringComparison.OrdinalIgnoreCase)).Columns;

    /// <summary>
    /// Rejects text containing U+FFFD, the Unicode replacement character, or any control character
    /// other than tab, LF or CR.
    /// </summary>
    private static bool TextLooksClean(SqlValue[] values)
    {
        foreach (var value in values)
        {
            if (value.Value is string s)
            {
                foreach (char c in s)
                {
                    if (c == '\uFFFD' || (char.IsControl(c) && c is not ('\t' or '\n' or '\r'))) { return false; }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The rowid-alias column is left empty, so a carved record, NULL there, matches a live row
    /// whatever that column holds. Blobs become hex and doubles use invariant round-trip format;
    /// NULL and empty text both give an empty field.
    /// </summary>
    private static string RowKey(SqlValue[] values, int rowIdColumn) => string.Join("\u0001", values.Select((v, i) => i == rowIdColumn ? "" : v.Value switch { null => "", byte[] b => Convert.ToHexString(b), double d => d.ToString("R", CultureInfo.InvariantCulture), _ => v.Value.ToString()! }));
}
