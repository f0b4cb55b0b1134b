/*
 * Builds an HTML scan report as one string and writes it to a file. Write appends, in order, the
 * page head, a header, a case/device info table, a grid of summary cards, a list of limits, a
 * per-chat table and a recordings table, then a footer. The local helpers Row and Card append to
 * that same StringBuilder, and Escape HTML-encodes the values they insert.
 */
using System.Net;
using System.Text;
using SyteDor.Calls;
using SyteDor.Core;
using SyteDor.Core.i18n;
using SyteDor.Export;
using SyteDor.WhatsApp;

namespace SyteDor.Reports;

/// <summary>Generates the HTML scan report: case and device details, summary cards, what could not be
/// retrieved, conversations with deleted messages and the call recordings found.</summary>
public static class ScanReport
{
    public static void Write(string path, CaseFolder c, ScanResult r, string source,
                              Licensing.LicenseStatus license)
    {
        var s = new StringBuilder();
        var di = r.Device;
        s.Append(Strings.ReportHead);
        s.Append($"<header><h1>{Escape(Branding.ProductName)}</h1><p class=\"muted\">{Escape(Strings.SubtitleReport)} · " +
                 $"{Escape(Branding.RecoveryBrand)} · {Escape(Branding.Company)} · {Escape(Strings.SiteUrl)}</p></header>");
        s.Append("<table class=\"info\">");
        // Row appends nothing for a null or whitespace value, so empty case fields leave no row at
        // all.
        Row(Strings.Case, c.Info.CaseId); Row(Strings.Client, c.Info.CustomerName); Row(Strings.Phone, c.Info.PhoneNumber);
        // Falls back to brand and model joined by a space and trimmed: brand "" and model "A5"
        // gives "A5", and both empty gives "", which Row then skips.
        Row(Strings.Device, di.Display.Length > 0 ? di.Display : (c.Info.DeviceBrand + " " + c.Info.DeviceModel).Trim());
        // Rooted access takes precedence; otherwise a non-empty serial selects the ADB-with-serial
        // label, and anything else gets the generic label.
        Row(Strings.Serial, di.Serial); Row(Strings.Access, di.Rooted ? Strings.RowAccessAdb : di.Serial.Length > 0 ? Strings.RowAccessAdbSn : Strings.RowAccessOther);
        // The report date is the local time when the report is written, not when the scan ran.
        Row(Strings.Source, source); Row(Strings.Technician, c.Info.Technician); Row(Strings.ReportDate, DateTime.Now.ToString(Strings.FmtDateTime));
        Row(Strings.RowLicense, $"{Strings.Version} {Branding.Version} · {license.EditionName}");
        s.Append("</table>");
        s.Append($"<div class=\"grid\">");
        // Counts only messages whose origin is Live, so deleted, backup and revoked records are
        // left out of this number.
        Card(Strings.ReportMessages, r.Messages.Count(d => d.Origin == MessageOrigin.Live).ToString(Strings.FmtNumber),
             $"{r.Chats.Count} {Strings.FChats}");
        // The main value is r.DeletedMessages, while the note counts DeletedRecord and
        // BackupDeleted items in r.Messages separately; the warn class is added only when the
        // total is above zero.
        Card(Strings.ReportDeleted, r.DeletedMessages.ToString(Strings.FmtNumber),
             $"{r.Messages.Count(d=>d.Origin==MessageOrigin.DeletedRecord)} / {r.Messages.Count(d=>d.Origin==MessageOrigin.BackupDeleted)} {Strings.FFreeSpaceOrBackups}",
             r.DeletedMessages > 0 ? "warn" : "");
        Card(Strings.ReportRevokedNotices, r.RevokedMessages.ToString(Strings.FmtNumber), Strings.FPlaceholderOnly);
        Card(Strings.ReportCallRecordings, r.Recordings.Count.ToString(Strings.FmtNumber),
             $"{r.Recordings.Count(d=>d.State==RecordingState.Present)} {Strings.FPlayable} / {r.Recordings.Count(d=>d.State==RecordingState.Damaged)} {Strings.FDamaged}");
        Card(Strings.ReportCallsInDb, r.Calls.Count.ToString(Strings.FmtNumber), $"{r.Calls.Count(d=>d.Deleted)} {Strings.FDeletedInDb}");
        Card(Strings.ReportMediaFiles, r.Media.Count.ToString(Strings.FmtNumber),
             $"{r.Media.Count(d=>d.Deleted)} {Strings.FDeletedFromDb} / {r.Media.Count(d => d.Kind == Strings.KFile)} {Strings.KFile}");
        s.Append("</div>");
        // The section is left out entirely when nothing is listed.
        if (r.Limits.Count > 0)
        {
            s.Append($"<h2>{Strings.WhatWasNotRetrieved}</h2><ul>");
            foreach (var m in r.Limits) s.Append($"<li>{Escape(m)}</li>");
            s.Append("</ul>");
        }
        // N counts every message in the chat whatever its origin. Chats sort by deleted count,
        // then by N, keeping 40: a chat with 5 deleted of 10 ranks above one with 2 deleted of
        // 100.
        var topChats = r.Messages.GroupBy(d => d.ChatName).Select(x => (Chat: x.Key, N: x.Count(), Del: x.Count(d => d.Origin is MessageOrigin.DeletedRecord or MessageOrigin.BackupDeleted), Notices: x.Count(d => d.Origin == MessageOrigin.RevokedForEveryone)))
                        .OrderByDescending(x => x.Del).ThenByDescending(x => x.N).Take(40).ToList();
        if (topChats.Count > 0)
        {
            s.Append($"<h2>{Strings.ConversationsWithDeletedMessages}</h2><table><tr><th>{Strings.CConversation}</th><th>{Strings.CWa}</th><th>{Strings.CDeleted}</th><th>{Strings.CRevokedNotices}</th></tr>");
            foreach (var x in topChats) s.Append($"<tr><td>{Escape(x.Chat)}</td><td>{x.N.ToString(Strings.FmtNumber)}</td><td class=\"{(x.Del>0?"warn":"")}\">{x.Del.ToString(Strings.FmtNumber)}</td><td>{x.Notices.ToString(Strings.FmtNumber)}</td></tr>");
            s.Append("</table>");
        }
        if (r.Recordings.Count > 0)
        {
            s.Append($"<h2>{Strings.RecordingsFound}</h2><table><tr><th>{Strings.CWhen}</th><th>{Strings.CTo}</th><th>{Strings.CDuration}</th><th>{Strings.CState}</th><th>{Strings.CFileName}</th></tr>");
            // Only the first 300 recordings in list order are listed; a missing date renders as an
            // empty cell, and the contact name is preferred over the number.
            foreach (var x in r.Recordings.Take(300))
                s.Append($"<tr><td>{x.When?.ToString(Strings.FmtDateTime)}</td><td>{Escape(x.Parsed.Contact ?? x.Parsed.Number ?? "")}</td><td>{Escape(x.Audio?.DurationText)}</td>" +
                         $"<td class=\"{(x.State==RecordingState.Damaged?"warn":x.State==RecordingState.Present?"ok":"")}\">" +
                         $"{Escape(x.State==RecordingState.Present?Strings.RecordingPlayable:x.State==RecordingState.Damaged?Strings.RecordingDamaged + x.Audio?.Problem:Strings.RecordingInRecycleBin)}</td><td>{Escape(x.DisplayName)}</td></tr>");
            s.Append("</table>");
        }
        s.Append("<footer>");
        s.Append($"<p>{Escape(Strings.ReportFooterTagline)} · {Escape(Branding.Company)} · {Escape(Strings.DisclaimerReportIssued)}</p></footer>");
        // UTF8Encoding(false) writes no byte-order mark; an existing file at path is overwritten.
        File.WriteAllText(path, s.ToString(), new UTF8Encoding(false));

        void Row(string label, string? v) { if (!string.IsNullOrWhiteSpace(v)) s.Append($"<tr><th>{Escape(label)}</th><td>{Escape(v)}</td></tr>"); }
        // The cls argument goes into the class attribute unescaped, whereas label, value and note
        // are all HTML-encoded.
        void Card(string label, string value, string note, string cls = "") => s.Append($"<div class=\"card\"><div class=\"n\">{Escape(label)}</div><div class=\"num {cls}\">{Escape(value)}</div><div class=\"l\">{Escape(note)}</div></div>");
    }

    /// <summary>
    /// A null value becomes an empty string before encoding.
    /// </summary>
    internal static string Escape(string? s) => WebUtility.HtmlEncode(s ?? "");
}
