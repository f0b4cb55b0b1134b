using System.Collections.Generic;
using System.Linq;
using SyteDor.Calls;
using SyteDor.Sources;
using SyteDor.WhatsApp;

namespace SyteDor.Export;

/// <summary>
/// What a scan produced, in memory. The I/O side (database writes, exports)
/// takes this and acts on it, so a command can scan without writing,
/// preview, or skip.
/// </summary>
public sealed class ScanResult
{
    public DeviceInfo Device { get; set; } =
        new("", "", "", "", false);

    public List<WaMessage> Messages { get; } = [];
    public List<WaChat> Chats { get; } = [];
    public List<CallRecording> Recordings { get; } = [];
    public List<CallLogEntry> Calls { get; } = [];
    public List<MediaFile> Media { get; } = [];
    public List<PhoneMediaFile> Files { get; } = [];

    /// <summary>
    /// Diagnostic output: warnings and failures. In memory so the same scan
    /// can go to a console, a GUI log panel, or a file.
    /// </summary>
    public List<string> Log { get; } = [];

    /// <summary>
    /// Places a scan stopped looking before it finished: a message database
    /// that hit its row cap, a database it gave up on. Each entry is a scope
    /// the report should say was cut short, not a hole to hide.
    /// </summary>
    public List<string> Limits { get; } = [];

    public int DeletedMessages => Messages.Count(static m =>
        m.Origin is MessageOrigin.DeletedRecord
                 or MessageOrigin.BackupDeleted);

    public int RevokedMessages => Messages.Count(static m =>
        m.Origin is MessageOrigin.RevokedForEveryone);
}
