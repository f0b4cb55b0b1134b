/*
 * Defines enums tagging an extracted picture's source and origin, and an interface returning two
 * 64-bit hashes or null.
 */
using System.IO;

namespace SyteDor.Export;

public enum DeepSource
{
    Gallery,
    Messaging,
    OtherApp,
    MemoryCard,
    DiskImage,
    RawDevice,
    Backup
}

public enum DeepOrigin
{
    CacheCopy,
    Embedded,
    FreeSpace,
    Database
}

public interface IPictureHasher
{
    (ulong Global, ulong Crop)? Hash(Stream picture);
}
