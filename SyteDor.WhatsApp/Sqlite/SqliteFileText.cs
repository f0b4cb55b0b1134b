namespace bl;

#pragma warning disable CS8981 // the names SqliteFile calls are lower-case

/// <summary>SqliteFile's messages and literals.</summary>
internal static class bs
{
    internal static string s() => "";
    internal static string table() => "table";
    internal static string _sql_wal() => "-wal";
    internal static string _Not_a_SQLite_database() => "Not a SQLite database (the header is missing).";
    internal static string _Invalid_page_size() => "Invalid page size ";
    internal static string _bytes_header_corrupt() => " bytes: the header is corrupt.";
    internal static string _PRIMARY_KEY_bsAUTOINCREMENT_b() => @"^\s*INTEGER\s+PRIMARY\s+KEY\b";
    internal static string _Child_page_pageRef_out_of_range_skipped(long page) => $"Child page {page} is out of range, skipped.";
    internal static string _Page_pageRef_not_btree_type_0x_skipped_Not_reachable_from_rootped(long page, byte type)
        => $"Page {page} is not a table b-tree page (type 0x{type:X2}), skipped. Not reachable from the root as a table page.";
    internal static string _WAL_replayed_partially_database_usable_from_main_file_too_() => "WAL replayed partially (the database is usable from the main file too): ";
}
