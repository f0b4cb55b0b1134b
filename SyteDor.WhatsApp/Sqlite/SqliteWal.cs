using System;
using System.Buffers.Binary;
using System.Collections.Generic;

namespace SyteDor.WhatsApp.Sqlite;

/// <summary>
/// Write-ahead log application. Msgstore.db in WAL mode keeps its
/// latest pages in msgstore.db-wal; the pipeline has
/// to replay committed frames into a copy of the main file before
/// anything useful can be read out.
/// </summary>
public static class SqliteWal
{
    /// <summary>
    /// Returns the database with every committed WAL frame applied
    /// plus the older page versions it replaced. The older versions
    /// are what undelete walks: a row that was still committed in
    /// some superseded frame keeps its bytes even after the live
    /// database has moved on.
    /// </summary>
    /// <returns>
    /// The rebuilt database in the returned buffer. Frames after the
    /// last commit record are left out of the rebuilt database: SQLite only
    /// treats changes as durable once a frame with a non-zero
    /// database-size field has landed, so the tail fragment belongs
    /// to a transaction that never completed. Frames that fail the
    /// running checksum, or whose salt pair does not match the WAL
    /// header, stop processing at that point for the same reason.
    /// </returns>
    public static Result Apply(byte[] db, byte[] wal)
    {
        if (wal.Length < 32)
            return new(db, 0, 0, new(), wal.Length == 0 ? null : "WAL file is smaller than its own header");

        uint magic = BinaryPrimitives.ReadUInt32BigEndian(wal);
        if (magic is not (0x377f0682 or 0x377f0683))
            return new(db, 0, 0, [], "WAL header magic is wrong");

        bool sBe = magic == 0x377f0683;
        int pageSize = (int)BinaryPrimitives.ReadUInt32BigEndian(wal.AsSpan(8));
        uint salt1 = BinaryPrimitives.ReadUInt32BigEndian(wal.AsSpan(16));
        uint salt2 = BinaryPrimitives.ReadUInt32BigEndian(wal.AsSpan(20));

        uint s0 = 0, s1 = 0;
        Checksum(wal.AsSpan(0, 24), sBe, ref s0, ref s1);
        if (s0 != BinaryPrimitives.ReadUInt32BigEndian(wal.AsSpan(24)) ||
            s1 != BinaryPrimitives.ReadUInt32BigEndian(wal.AsSpan(28)))
            return new(db, 0, 0, [], "WAL header checksum does not match its own contents");

        int dbPage = db.Length < 18 ? pageSize : BinaryPrimitives.ReadUInt16BigEndian(db.AsSpan(16));   // no main file yet: the WAL's own size
        int dbPageSize = dbPage == 1 ? 65536 : dbPage;
        if (pageSize != dbPageSize)
            return new(db, 0, 0, [], "WAL page size does not match the database");

        var fs = new List<(uint pgno, int dataOffset, bool commit, uint size)>();
        int fsHdr = 24 + pageSize;
        int lastCommit = -1;
        for (int off = 32; off + fsHdr <= wal.Length; off += fsHdr)
        {
            var h = wal.AsSpan(off, 24);
            if (BinaryPrimitives.ReadUInt32BigEndian(h[8..]) != salt1) break;
            if (BinaryPrimitives.ReadUInt32BigEndian(h[12..]) != salt2) break;
            Checksum(h[..8], sBe, ref s0, ref s1);
            Checksum(wal.AsSpan(off + 24, pageSize), sBe, ref s0, ref s1);
            if (s0 != BinaryPrimitives.ReadUInt32BigEndian(h[16..])) break;
            if (s1 != BinaryPrimitives.ReadUInt32BigEndian(h[20..])) break;

            uint size = BinaryPrimitives.ReadUInt32BigEndian(h[4..]);
            fs.Add((BinaryPrimitives.ReadUInt32BigEndian(h), off + 24, size != 0, size));
            if (size != 0) lastCommit = fs.Count - 1;
        }

        int ignored = (wal.Length - 32) / fsHdr;
        if (lastCommit < 0)
            return new(db, 0, ignored, new(), null);

        uint finalPageCount = fs[lastCommit].size;
        if (finalPageCount * pageSize > Array.MaxLength)
            return new(db, 0, ignored, new(), "WAL commit record declares a database size too large to rebuild in memory");
        byte[] merged = new byte[finalPageCount * pageSize];
        Array.Copy(db, merged, Math.Min(db.Length, merged.Length));

        var superseded = new List<byte[]>();
        var older = new HashSet<uint>();
        for (int i = 0; i <= lastCommit; i++)
        {
            var (pgno, dataOffset, _, _) = fs[i];
            if (pgno == 0 || pgno > finalPageCount) continue;
            long at = (pgno - 1) * pageSize;
            if (!older.Add(pgno) || at + pageSize <= db.Length)
                superseded.Add(merged.AsSpan((int)at, pageSize).ToArray());

            Array.Copy(wal, dataOffset, merged, at, pageSize);
        }

        for (int i = lastCommit + 1; i < fs.Count; i++)
            superseded.Add(wal.AsSpan(fs[i].dataOffset, pageSize).ToArray());

        for (long pg = finalPageCount; (pg + 1) * pageSize <= db.Length; pg++)
            superseded.Add(db.AsSpan((int)(pg * pageSize), pageSize).ToArray());

        return new(merged, lastCommit + 1, ignored - lastCommit - 1, superseded, null);
    }

    private static void Checksum(ReadOnlySpan<byte> d, bool bigEndian, ref uint s0, ref uint s1)
    {
        for (int i = 0; i + 8 <= d.Length; i += 8)
        {
            uint a = bigEndian ? BinaryPrimitives.ReadUInt32BigEndian(d[i..]) : BinaryPrimitives.ReadUInt32LittleEndian(d[i..]);
            uint b = bigEndian ? BinaryPrimitives.ReadUInt32BigEndian(d[(i + 4)..]) : BinaryPrimitives.ReadUInt32LittleEndian(d[(i + 4)..]);
            s0 += a + s1;
            s1 += b + s0;
        }
    }

    public sealed record Result(byte[] Database, int FramesApplied, int FramesIgnored, List<byte[]> OlderPageVersions, string? Problem);
}
