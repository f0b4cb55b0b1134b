using System.IO;

namespace SyteDor.Export;

public enum DeepSource
{
    Gallery,
    Messaging,
    OtherApp,
    MemoryCard
}

public enum DeepOrigin
{
    CacheCopy,
    Embedded,
    FreeSpace
}

public interface IPictureHasher
{
    (ulong, ulong)? Hash(Stream picture);
}
