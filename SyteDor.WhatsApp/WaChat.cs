namespace SyteDor.WhatsApp;

/// <summary>
/// One row of WhatsApp's chat list -- a conversation you'd find in the sidebar.
/// JID is WhatsApp's identifier for the chat.
/// </summary>
public sealed record WaChat(long Id, string Jid, string Name, bool IsGroup);
