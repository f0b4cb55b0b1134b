namespace SyteDor.WhatsApp;

/// <summary>
/// Which side of the conversation a message came from.
/// </summary>
public enum MessageOrigin
{
    Unknown,
    Me,
    Contact,
    /// <summary>A row of the live message table.</summary>
    Live,
    /// <summary>Carved from free space, free pages or older WAL pages of the database.</summary>
    DeletedRecord,
    /// <summary>Found in an older backup but gone from the newest source.</summary>
    BackupDeleted,
    /// <summary>The notice left by "delete for everyone".</summary>
    RevokedForEveryone,
}

/// <summary>
/// One message from WhatsApp.
/// </summary>
public sealed record WaMessage
{
    public long? Id { get; init; }

    public string KeyId { get; init; } = string.Empty;

    /// <summary>Chat JID this belongs to. Use <see cref="ChatName"/>
    /// for the human label; <see cref="WaChat.Jid"/> is the stable identifier.</summary>
    public string ChatJid { get; init; } = string.Empty;

    public string ChatName { get; init; } = string.Empty;

    /// <summary>True when the phone's own account wrote this message; false when a
    /// contact did.</summary>
    public bool FromMe { get; init; }

    /// <summary>JID of whoever wrote this message.</summary>
    public string SenderJid { get; init; }

    public DateTime? Time { get; init; }

    /// <summary>WhatsApp's numeric message type; <see cref="TypeText"/> gives
    /// its short label.</summary>
    public int Type { get; init; }

    public string TypeText => Type switch
    {
        0 => @"Txt",
        1 => @"Img",
        2 => @"Aud",
        3 => @"Vid",
        4 => @"Con",
        5 => @"Loc",
        7 => @"Lnk",
        9 => @"Doc",
        13 => @"Gif",
        15 => @"Stk",
        16 => @"Liv",
        20 => @"Sta",
        42 => @"VoI",
        43 => @"VoV",
        _ => @$"Typ {Type}",
    };

    public string Text { get; init; } = string.Empty;

    public string MediaPath { get; init; }

    public string MediaMime { get; init; }

    public long? MediaSize { get; init; }

    public MessageOrigin Origin { get; init; }

    public string Confidence { get; init; } = @"";

    public string Note { get; init; } = @"";
}
