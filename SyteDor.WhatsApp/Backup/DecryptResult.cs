/*
 * Outcome of a decryption: success, database bytes, format and message.
 */
namespace SyteDor.WhatsApp.Backup;

public sealed record DecryptResult(bool Success, byte[] Database, CryptFormat Format, string Message);
