/*
 * Implements AES-GCM for IVs of any length on top of one AES-ECB encryptor, and supplies the
 * 32-byte key it uses. The constructor derives the hash subkey and precomputes its tables. Encrypt
 * and Decrypt then share one path: Compute turns the IV into the initial counter block J0, Stream
 * XORs counter-mode keystream derived from it, and Tag runs GHASH over the ciphertext and masks
 * the result with the encryption of J0.
 */
using System;
using System.Buffers.Binary;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SyteDor.WhatsApp.Backup;

/// <summary>
/// AES-GCM built on AES-ECB that accepts IVs of any length: a
/// twelve-byte IV forms the counter block directly, any other length
/// is hashed through GHASH. Only the ciphertext is authenticated;
/// there is no additional data.
/// </summary>
public sealed class GcmAnyIv : IDisposable
{
    private readonly Aes _aes;
    private readonly ICryptoTransform _ecb;
    /// <summary>
    /// Multiples of the hash subkey H indexed by a 4-bit value, split into high and low 64-bit
    /// halves; GbInit fills them once and nothing writes them afterwards.
    /// </summary>
    private readonly ulong[] _hih = new ulong[16], _hil = new ulong[16];

    public GcmAnyIv(byte[] key)
    {
        _aes = Aes.Create();
        _aes.Key = key;
        _aes.Mode = CipherMode.ECB;
        _aes.Padding = PaddingMode.None;
        _ecb = _aes.CreateEncryptor();
        var h = new byte[16];
        // Encrypting a zero block gives the hash subkey H.
        _ecb.TransformBlock(new byte[16], 0, 16, h, 0);
        GbInit(BinaryPrimitives.ReadUInt64BigEndian(h), BinaryPrimitives.ReadUInt64BigEndian(h.AsSpan(8)));
    }

    /// <summary>
    /// Reduction terms for the four bits that GbMul shifts out of the low end on each nibble step,
    /// applied to the top 16 bits of the high half.
    /// </summary>
    private static readonly ulong[] R = [
        0x0000, 0x1c20, 0x3840, 0x2460,
        0x7080, 0x6ca0, 0x48c0, 0x54e0,
        0xe100, 0xfd20, 0xd940, 0xc560,
        0x9180, 0x8da0, 0xa9c0, 0xb5e0
    ];

    /// <summary>
    /// Index 8 holds H, and 4, 2 and 1 hold copies shifted one, two and three bits with reduction.
    /// The second loop fills the rest by XOR, e.g. index 13 is _hih[8] ^ _hih[5]. Index 0 stays
    /// zero.
    /// </summary>
    private void GbInit(ulong h, ulong l)
    {
        _hih[8] = h;
        _hil[8] = l;
        for (int i = 4; i > 0; i >>= 1)
        {
            ulong carry = (l & 1) == 0 ? 0 : 0xe100000000000000;
            l = (h << 63) | (l >> 1);
            h = (h >> 1) ^ carry;
            _hih[i] = h;
            _hil[i] = l;
        }

        for (int i = 2; i <= 8; i <<= 1)
        {
            for (int j = 1; j < i; j++)
            {
                _hih[i + j] = _hih[i] ^ _hih[j];
                _hil[i + j] = _hil[i] ^ _hil[j];
            }
        }
    }

    /// <summary>
    /// Multiplies Z by H in place, reading nibbles from the last byte backwards, low nibble before
    /// high, with a 4-bit shift-and-reduce between lookups.
    /// </summary>
    private void GbMul(ref ulong zh, ref ulong zl)
    {
        Span<byte> x = stackalloc byte[16];
        BinaryPrimitives.WriteUInt64BigEndian(x, zh);
        BinaryPrimitives.WriteUInt64BigEndian(x[8..], zl);

        int v = x[15] & 0x0f;
        ulong lh = _hih[v], ll = _hil[v];
        for (int i = 15; i >= 0; i--)
        {
            v = x[i] & 0x0f;
            int hv = (x[i] >> 4) & 0x0f;
            // The last byte's low nibble already seeded the accumulator, so its shift is skipped.
            if (i != 15)
            {
                int rem = (int)(ll & 0x0f);
                ll = (lh << 60) | (ll >> 4);
                lh = (lh >> 4) ^ (R[rem] << 48);
                lh ^= _hih[v];
                ll ^= _hil[v];
            }

            {
                int rem = (int)(ll & 0x0f);
                ll = (lh << 60) | (ll >> 4);
                lh = (lh >> 4) ^ (R[rem] << 48);
                lh ^= _hih[hv];
                ll ^= _hil[hv];
            }
        }

        zh = lh;
        zl = ll;
    }

    /// <summary>
    /// XORs each 16-byte block into Y and multiplies by H. The buffer is cleared each time so a
    /// short final block is zero-padded, and empty data leaves Y unchanged.
    /// </summary>
    private void Ghash(ReadOnlySpan<byte> data, ref ulong yh, ref ulong yl)
    {
        var block = new byte[16];
        for (int off = 0; off < data.Length; off += 16)
        {
            int take = Math.Min(16, data.Length - off);
            Array.Clear(block);
            data.Slice(off, take).CopyTo(block);
            yh ^= BinaryPrimitives.ReadUInt64BigEndian(block);
            yl ^= BinaryPrimitives.ReadUInt64BigEndian(block.AsSpan(8));
            GbMul(ref yh, ref yl);
        }
    }

    /// <summary>
    /// Lengths go in bits, e.g. a 20-byte ciphertext gives yl ^= 160.
    /// </summary>
    private void GhashLengths(ref ulong yh, ref ulong yl, long aadBytes, long cipherBytes)
    {
        yh ^= (ulong)(aadBytes * 8);
        yl ^= (ulong)(cipherBytes * 8);
        GbMul(ref yh, ref yl);
    }

    private byte[] Compute(ReadOnlySpan<byte> iv)
    {
        var j0 = new byte[16];
        // A 12-byte IV becomes IV followed by counter 1. Other lengths, zero included, are hashed:
        // a 16-byte IV is one block, then a length block of 128.
        if (iv.Length == 12)
        {
            iv.CopyTo(j0);
            j0[15] = 1;
            return j0;
        }

        ulong yh = 0, yl = 0;
        Ghash(iv, ref yh, ref yl);
        GhashLengths(ref yh, ref yl, 0, iv.Length);
        BinaryPrimitives.WriteUInt64BigEndian(j0, yh);
        BinaryPrimitives.WriteUInt64BigEndian(j0.AsSpan(8), yl);
        return j0;
    }

    /// <summary>
    /// Works in 4096-byte chunks of 256 blocks per ECB call. The counter is incremented before use,
    /// so keystream starts at J0's counter plus one. It only spans the last four bytes and wraps
    /// modulo 2^32.
    /// </summary>
    private void Stream(byte[] j0, ReadOnlySpan<byte> input, Span<byte> output)
    {
        var ctr = new byte[4096];
        var ks = new byte[4096];
        uint counter = BinaryPrimitives.ReadUInt32BigEndian(j0.AsSpan(12));
        for (int off = 0; off < input.Length; off += ctr.Length)
        {
            int n = Math.Min(ctr.Length, input.Length - off);
            // Rounds up so a partial block still gets keystream, e.g. 5000 bytes run as 256
            // blocks, then 57.
            int blocks = (n + 15) / 16;
            for (int b = 0; b < blocks; b++)
            {
                j0.AsSpan(0, 12).CopyTo(ctr.AsSpan(b * 16));
                BinaryPrimitives.WriteUInt32BigEndian(ctr.AsSpan(b * 16 + 12), ++counter);
            }

            _ecb.TransformBlock(ctr, 0, blocks * 16, ks, 0);
            for (int i = 0; i < n; i++)
                output[off + i] = (byte)(input[off + i] ^ ks[i]);
        }
    }

    private byte[] Tag(byte[] j0, ReadOnlySpan<byte> cipher)
    {
        ulong yh = 0, yl = 0;
        Ghash(cipher, ref yh, ref yl);
        GhashLengths(ref yh, ref yl, 0, cipher.Length);
        var tag = new byte[16];
        BinaryPrimitives.WriteUInt64BigEndian(tag, yh);
        BinaryPrimitives.WriteUInt64BigEndian(tag.AsSpan(8), yl);
        var ek0 = new byte[16];
        _ecb.TransformBlock(j0, 0, 16, ek0, 0);
        for (int i = 0; i < 16; i++)
            tag[i] ^= ek0[i];
        return tag;
    }

    public void Decrypt(ReadOnlySpan<byte> iv, ReadOnlySpan<byte> cipher, ReadOnlySpan<byte> tag, Span<byte> plain)
    {
        byte[] j0 = Compute(iv);
        // The tag is checked before plain is written. Only the first tag.Length bytes are
        // compared, and a tag longer than 16 bytes makes the slice throw.
        if (!CryptographicOperations.FixedTimeEquals(Tag(j0, cipher)[..tag.Length], tag))
            throw new CryptographicException("GCM tag mismatch");
        Stream(j0, cipher, plain);
    }

    public void Encrypt(ReadOnlySpan<byte> iv, ReadOnlySpan<byte> plain, Span<byte> cipher, Span<byte> tag)
    {
        byte[] j0 = Compute(iv);
        // The tag covers the ciphertext, so Stream must run first.
        Stream(j0, plain, cipher);
        Tag(j0, cipher)[..tag.Length].CopyTo(tag);
    }

    public void Dispose()
    {
        _ecb.Dispose();
        _aes.Dispose();
    }
}

/// <summary>
/// Backup key, either derived from a 64-digit hex string or taken
/// from the last 32 bytes of a key file.
/// </summary>
public sealed class WhatsAppKey
{
    public byte[] Key { get; }
    public string Origin { get; }

    private WhatsAppKey(byte[] key, string origin) { Key = key; Origin = origin; }

    public static WhatsAppKey FromHex64(string hex)
    {
        // Non-hex characters such as spaces or line breaks are dropped before the length check.
        string clean = new(hex.Where(Uri.IsHexDigit).ToArray());
        if (clean.Length != 64)
            throw new FormatException("A WhatsApp log-exported key is 32 bytes, i.e. 64 hex digits");
        byte[] raw = Convert.FromHexString(clean);
        // HMAC-SHA256 keyed with 32 zero bytes is the HKDF extract step, and expand then yields 32
        // bytes.
        return new(HKDF.Expand(HashAlgorithmName.SHA256, HMACSHA256.HashData(new byte[32], raw), 32, Encoding.ASCII.GetBytes("backup encryption")),
            "decoded from the 64-digit hex string in a log-exported key file");
    }

    public static WhatsAppKey FromKeyFile(byte[] file)
    {
        if (file.Length < 32)
            throw new FormatException("Key file is shorter than its own 32-byte identifier");
        // A file of exactly 32 bytes is used whole.
        byte[] key = file[^32..];
        return new(key, $"key file, {file.Length} bytes");
    }
}
