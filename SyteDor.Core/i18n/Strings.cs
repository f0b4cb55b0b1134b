namespace SyteDor.Core.i18n;

/// <summary>The program's words: the report, the pages and the file names it writes. Plain English.</summary>
public static class Strings
{
    // ---- page keys (also their titles) ----
    public const string NavHome = "dashboard";
    public const string NavConnect = "connect";
    public const string NavScan = "scan";
    public const string NavFiles = "files";
    public const string NavDeepDrive = "deep";
    public const string NavChats = "chats";
    public const string NavRecordings = "recordings";
    public const string NavCalls = "calls";
    public const string NavMedia = "media";
    public const string NavSaveToCase = "save";
    public const string NavCase = "case";
    public const string NavLicense = "license";
    public const string NavSettings = "settings";

    // ---- status bar ----
    public const string LicenseOpenerBanner = "TRIAL: scanning, counts and previews only. Activate a licence to save and export.";
    public const string CasePrefix = "Case ";
    public const string CaseNone = "No case open";
    public const string SourceNone = "No source chosen";

    // ---- case page ----
    public const string None = "";
    public const string NoCaseSelectedYet = "No case yet: one is created when you scan or save the details.";
    public const string CaseCategory = "Case";
    public const string CaseDetailsSaved = "Case details saved.";
    public const string ReportSaved = "Report";
    public const string ReportSavedMessage = "Report written to ";
    public const string OpenExistingCase = "Open an existing case folder";
    public const string NotCase = "Not a case folder";
    public const string NotCaseOpenMessage = "This folder holds no readable case.json: ";

    // ---- save to case ----
    public const string Activated = "Licence";
    public const string Recovered = "Recovered";
    public const string TranscriptHtml = "whatsapp-chats.html";
    public const string TranscriptCsv = "whatsapp-chats.csv";
    public const string TranscriptTitle = "WhatsApp chats";
    public const string CallsCsv = "call-log.csv";
    public const string RecordingsCsv = "call-recordings.csv";
    public const string PhoneFilesCopy = "Phone files";
    public const string RecordingsCopy = "Call recordings";
    public const string WhatsAppMediaCopy = "WhatsApp media";
    public const string FallbackFileName = "file";

    // ---- report ----
    public const string SubtitleReport = "Android phone recovery report";
    public const string SiteUrl = Branding.WebsiteDisplay;
    public const string Case = "Case";
    public const string Client = "Client";
    public const string Phone = "Phone number";
    public const string Device = "Device";
    public const string Serial = "Serial number";
    public const string Access = "Access";
    public const string RowAccessAdb = "USB debugging with root: app data read";
    public const string RowAccessAdbSn = "USB debugging: shared storage only";
    public const string RowAccessOther = "Folder copy or image";
    public const string Source = "Source";
    public const string Technician = "Technician";
    public const string ReportDate = "Report date";
    public const string RowLicense = "Software";
    public const string Version = "Version";
    public const string FmtDateTime = "yyyy-MM-dd HH:mm";
    public const string FmtNumber = "N0";
    public const string ReportMessages = "WhatsApp messages";
    public const string FChats = "chats";
    public const string ReportDeleted = "Deleted messages recovered";
    public const string FFreeSpaceOrBackups = "from free database space / from older backups";
    public const string ReportRevokedNotices = "Deleted for everyone";
    public const string FPlaceholderOnly = "only the notice is left; the content is gone";
    public const string ReportCallRecordings = "Call recordings";
    public const string FPlayable = "playable";
    public const string FDamaged = "damaged";
    public const string ReportCallsInDb = "Call log entries";
    public const string FDeletedInDb = "recovered after deletion";
    public const string ReportMediaFiles = "WhatsApp media files";
    public const string FDeletedFromDb = "no longer in any chat";
    public const string KFile = "Files";
    public const string WhatWasNotRetrieved = "What could not be read";
    public const string ConversationsWithDeletedMessages = "Conversations with deleted messages";
    public const string CConversation = "Conversation";
    public const string CWa = "Messages";
    public const string CDeleted = "Deleted";
    public const string CRevokedNotices = "Deleted-for-everyone notices";
    public const string RecordingsFound = "Call recordings found";
    public const string CWhen = "When";
    public const string CTo = "With";
    public const string CDuration = "Duration";
    public const string CState = "State";
    public const string CFileName = "File";
    public const string RecordingPlayable = "Playable";
    public const string RecordingDamaged = "Damaged: ";
    public const string RecordingInRecycleBin = "In the recycle bin";
    public const string ReportFooterTagline = "Recovered with " + Branding.ProductName;
    public const string DisclaimerReportIssued = "This report lists what was read from the source, which was not altered.";

    public const string ReportHead = """
<!DOCTYPE html><html lang="en"><head><meta charset="utf-8"><title>Android phone recovery report</title>
<style>
 :root{--ink:#1b1f24;--muted:#5b6470;--line:#d8dde3;--warn:#b3261e;--ok:#1e7a3a;--card:#f5f7f9}
 body{font-family:Segoe UI,Arial,sans-serif;color:var(--ink);margin:24px auto;max-width:1000px;padding:0 16px}
 header h1{margin:0}
 .muted{color:var(--muted)}
 table{border-collapse:collapse;width:100%;margin:12px 0}
 th,td{border-bottom:1px solid var(--line);padding:6px 8px;text-align:left;vertical-align:top}
 table.info th{width:200px;color:var(--muted);font-weight:normal}
 .grid{display:grid;grid-template-columns:repeat(3,1fr);gap:12px;margin:16px 0}
 .card{background:var(--card);border-radius:6px;padding:12px}
 .card .n{color:var(--muted);font-size:13px}
 .card .num{font-size:28px;font-weight:bold}
 .card .l{color:var(--muted);font-size:12px}
 .warn{color:var(--warn)}
 .ok{color:var(--ok)}
 footer{margin-top:32px;color:var(--muted);font-size:12px}
</style></head><body>
""";

    private static readonly Dictionary<string, string> Words = new()
    {
        ["ui.dash"] = "—",
        ["ui.viewer_time"] = "yyyy-MM-dd HH:mm",
        ["ui.dir_me"] = "Me",
        ["ui.dir_contact"] = "Contact",
        ["ui.row_hidden_text"] = "(hidden in TRIAL: activate a licence to read it)",
        ["ui.row_media"] = "[",
        ["ui.row_media_file"] = "] ",
        ["ui.row_media_suffix"] = "] (no file)",
        ["ui.row_no_file"] = "(deleted for everyone: the content is gone)",
        ["ui.row_trust"] = " · ",
        ["ui.not_extracted"] = "Run a scan first.",
        ["ui.could_not_extract"] = "The recording could not be copied from the source.",
        ["lic.title"] = "Licence",
        ["dir.recovered_records"] = "Recordings",
        ["dir.recovered_record_default"] = "recording",
        ["sec_recordings.N"] = " recordings · ",
        ["sec_recordings.intact"] = " playable · ",
        ["sec_recordings.partial"] = " damaged · total ",
        ["sec_recordings.total"] = @"h\:mm\:ss",
        ["sec_calls.N"] = " calls · ",
        ["sec_calls.deleted"] = " recovered after deletion · ",
        ["sec_calls.recordings"] = " with a recording",
        ["sec_media.deleted"] = " deleted · ",
        ["sec_media.attached_pics"] = " images · ",
        ["sec_media.attached_linked"] = " linked to a message",
        ["media.kind.image"] = "Images",
        ["media.kind.video"] = "Video",
        ["media.kind.audio"] = "Audio",
        ["media.kind.document"] = "Documents",
    };

    /// <summary>The words for a dotted key; the key itself when there are none.</summary>
    public static string Get(string key) => Words.TryGetValue(key, out var text) ? text : key;
}
