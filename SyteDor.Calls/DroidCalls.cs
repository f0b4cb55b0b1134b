/*
 * Holds a table of encoded text and hands out its strings one at a time, along with two small
 * enums for call records. The static constructor rewrites encodedData in place, XOR-ing each byte
 * with its own index and with 170, so every accessor reads only the restored bytes. Each StringN
 * accessor owns cache slot N and one fixed byte range. On its first call it asks Decode to turn
 * that range into UTF-8 text and store it, and later calls return the stored string. The ranges
 * sit end to end, each starting where the one before stops, covering bytes 0 through 2359.
 */
using System.Runtime.InteropServices;

namespace SyteDor.Calls.Strings
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    internal class EncodedStrings
    {
        /// <summary>
        /// Starts out holding the stored bytes and, once the static constructor has run, holds the
        /// restored bytes in the same array. Decode reads slices of it by absolute offset, and each
        /// byte's transform depends on its index, so inserting, removing or reordering elements
        /// shifts every later slice and changes every byte after the edit point.
        /// </summary>
        internal static byte[] encodedData;
        /// <summary>
        /// One slot per accessor, indexed by the accessor's own number, 0 to 168, which gives 169
        /// entries. A null slot means that string has not been built yet. A non-null slot, even an
        /// empty string, is returned as it is, with no further decoding.
        /// </summary>
        internal static string[] cache;
        /// <summary>
        /// Runs once, before the first access to either field or to any accessor, so no accessor
        /// can ever see the bytes in their stored form.
        /// </summary>
        static EncodedStrings()
        {
            // Sized as the highest slot number used, 168, plus one. An accessor using slot 169 or
            // above would throw IndexOutOfRangeException at its null check, before Decode is
            // reached.
            cache = new string[169];
            // Each value here is the stored form, and the loop below turns it into the UTF-8 byte
            // that Decode reads. There are 118 rows of 20 values, giving 2360 bytes, which is
            // exactly where the last slice ends (2346 + 14).
            encodedData = new byte[] {
                149, 198, 244, 147, 221, 220, 196, 241, 152, 206, 205, 253, 156, 212, 215, 228, 207, 223, 209, 214,
                247, 209, 218, 210, 146, 200, 144, 242, 217, 217, 192, 212, 227, 229, 237, 251, 174, 178, 172, 161,
                162, 192, 239, 229, 227, 228, 164, 184, 186, 183, 184, 221, 235, 237, 253, 233, 251, 252, 254, 194,
                243, 244, 251, 251, 142, 152, 200, 212, 206, 195, 204, 190, 131, 142, 144, 141, 131, 181, 133, 145,
                159, 219, 197, 217, 210, 223, 191, 149, 147, 157, 158, 148, 154, 132, 212, 200, 234, 231, 232, 159,
                175, 163, 165, 169, 226, 254, 224, 237, 230, 151, 182, 170, 184, 183, 189, 180, 254, 226, 252, 241,
                242, 151, 165, 163, 183, 163, 189, 186, 68, 127, 77, 81, 90, 15, 17, 13, 87, 77, 75, 79,
                73, 80, 74, 67, 83, 87, 93, 25, 74, 80, 83, 29, 65, 94, 81, 93, 90, 89, 91, 65,
                42, 106, 40, 123, 107, 108, 99, 106, 108, 106, 115, 100, 98, 39, 101, 112, 126, 114, 119, 57,
                120, 112, 110, 112, 115, 103, 35, 118, 91, 35, 85, 38, 45, 59, 6, 6, 78, 14, 25, 9,
                11, 12, 64, 8, 8, 3, 1, 29, 19, 21, 28, 28, 6, 95, 84, 16, 29, 28, 6, 88,
                86, 26, 29, 6, 57, 34, 38, 46, 110, 173, 204, 217, 98, 49, 37, 34, 41, 53, 32, 44,
                52, 60, 120, 46, 63, 44, 124, 52, 60, 39, 53, 35, 36, 34, 36, 33, 207, 207, 147, 137,
                207, 218, 200, 196, 205, 131, 196, 192, 210, 198, 132, 213, 200, 222, 203, 220, 208, 203, 198, 216,
                192, 220, 144, 213, 195, 197, 213, 193, 227, 228, 230, 200, 195, 221, 205, 192, 208, 174, 206, 195,
                199, 202, 214, 168, 205, 217, 252, 248, 243, 254, 251, 248, 246, 179, 241, 247, 226, 242, 230, 181,
                202, 141, 154, 136, 131, 138, 159, 189, 161, 174, 134, 140, 146, 199, 180, 166, 183, 219, 158, 149,
                145, 158, 136, 188, 223, 159, 145, 134, 52, 66, 217, 153, 171, 188, 129, 132, 143, 239, 141, 137,
                146, 128, 141, 167, 169, 181, 169, 164, 174, 251, 188, 184, 170, 190, 139, 156, 132, 189, 191, 241,
                183, 162, 176, 188, 69, 11, 76, 72, 90, 78, 97, 125, 17, 77, 79, 1, 107, 119, 23, 5,
                92, 73, 89, 84, 91, 76, 125, 124, 113, 101, 95, 67, 84, 94, 71, 122, 122, 126, 123, 70,
                73, 72, 98, 98, 34, 96, 111, 108, 118, 107, 97, 113, 127, 59, 104, 120, 121, 122, 111, 112,
                118, 114, 100, 124, 121, 120, 98, 97, 24, 10, 3, 4, 10, 6, 13, 0, 11, 13, 6, 18,
                18, 5, 8, 8, 12, 19, 28, 10, 10, 12, 24, 16, 2, 71, 17, 2, 23, 26, 6, 6,
                43, 60, 42, 10, 47, 35, 32, 1, 45, 36, 5, 47, 50, 53, 61, 11, 47, 54, 58, 60,
                44, 127, 97, 125, 126, 115, 30, 48, 59, 50, 116, 104, 138, 135, 136, 253, 199, 194, 201, 141,
                159, 131, 140, 129, 226, 206, 214, 192, 217, 207, 209, 214, 208, 159, 129, 157, 158, 147, 244, 212,
                218, 210, 192, 208, 238, 171, 181, 169, 162, 175, 223, 226, 247, 241, 227, 228, 166, 186, 164, 169,
                186, 216, 247, 247, 248, 246, 248, 248, 252, 240, 245, 177, 171, 183, 184, 181, 184, 142, 139, 134,
                156, 139, 133, 131, 133, 195, 221, 193, 165, 136, 138, 131, 147, 137, 149, 156, 154, 156, 157, 145,
                158, 128, 190, 158, 214, 148, 149, 153, 166, 184, 232, 189, 175, 173, 160, 168, 226, 170, 174, 225,
                178, 175, 173, 182, 250, 191, 185, 173, 191, 189, 189, 174, 183, 253, 190, 164, 187, 181, 177, 167,
                78, 74, 92, 76, 74, 90, 94, 76, 86, 74, 79, 79, 82, 94, 84, 64, 84, 90, 85, 92,
                93, 94, 80, 81, 94, 92, 87, 31, 82, 85, 20, 21, 34, 123, 105, 110, 107, 47, 37, 35,
                118, 113, 97, 114, 110, 98, 96, 40, 52, 107, 125, 119, 122, 118, 114, 122, 63, 60, 56, 77,
                56, 99, 102, 116, 25, 3, 20, 53, 64, 59, 30, 12, 17, 11, 28, 61, 72, 21, 1, 6,
                3, 24, 20, 28, 2, 35, 82, 47, 23, 16, 9, 18, 26, 18, 54, 28, 36, 55, 20, 103,
                28, 42, 47, 52, 33, 47, 37, 61, 26, 105, 54, 32, 57, 34, 59, 53, 59, 0, 62, 52,
                60, 47, 2, 52, 53, 46, 55, 57, 207, 233, 193, 199, 135, 135, 131, 209, 134, 138, 254, 253,
                136, 143, 208, 215, 219, 200, 208, 220, 218, 195, 204, 216, 220, 215, 217, 223, 209, 158, 153, 233,
                238, 160, 165, 161, 160, 164, 165, 169, 209, 226, 237, 242, 243, 233, 227, 170, 233, 255, 251, 248,
                236, 251, 179, 207, 247, 240, 255, 227, 242, 254, 250, 242, 153, 196, 171, 136, 130, 131, 195, 158,
                134, 128, 129, 147, 130, 200, 167, 132, 150, 151, 215, 138, 154, 156, 157, 143, 150, 220, 162, 148,
                149, 152, 134, 145, 163, 165, 175, 186, 225, 153, 163, 164, 161, 166, 224, 147, 163, 164, 171, 183,
                190, 190, 170, 246, 173, 187, 191, 188, 160, 183, 255, 130, 185, 162, 186, 177, 89, 115, 65, 72,
                65, 66, 69, 13, 13, 3, 114, 68, 66, 74, 77, 5, 21, 27, 104, 118, 125, 112, 19, 78,
                86, 80, 81, 67, 82, 24, 121, 124, 95, 66, 39, 122, 97, 122, 98, 105, 93, 113, 101, 98,
                105, 117, 96, 96, 104, 52, 123, 120, 114, 115, 67, 111, 119, 112, 63, 98, 114, 116, 117, 103,
                14, 68, 37, 32, 59, 38, 67, 30, 13, 22, 14, 5, 57, 21, 1, 6, 21, 9, 28, 28,
                12, 80, 15, 25, 17, 18, 2, 21, 89, 37, 17, 22, 37, 57, 44, 32, 32, 40, 63, 98,
                33, 34, 44, 45, 25, 53, 33, 38, 12, 50, 46, 54, 113, 44, 56, 62, 51, 33, 52, 126,
                4, 50, 55, 58, 216, 207, 135, 234, 207, 195, 192, 130, 209, 199, 195, 192, 212, 195, 139, 247,
                223, 216, 215, 203, 218, 214, 210, 218, 193, 156, 226, 212, 213, 216, 198, 209, 165, 200, 233, 229,
                226, 160, 255, 233, 225, 226, 242, 229, 169, 213, 225, 230, 245, 233, 252, 214, 238, 239, 243, 189,
                189, 179, 194, 244, 247, 251, 249, 240, 197, 152, 140, 138, 143, 157, 136, 194, 175, 150, 147, 136,
                133, 200, 182, 128, 153, 148, 138, 157, 151, 145, 155, 142, 221, 176, 145, 157, 154, 215, 166, 144,
                169, 164, 186, 173, 167, 161, 171, 190, 237, 176, 164, 162, 167, 181, 160, 234, 136, 190, 187, 182,
                172, 187, 181, 179, 181, 160, 255, 146, 183, 187, 184, 245, 120, 78, 75, 70, 92, 75, 69, 67,
                69, 80, 15, 82, 66, 68, 69, 87, 94, 20, 117, 76, 77, 86, 95, 18, 96, 86, 83, 94,
                68, 83, 93, 91, 109, 120, 71, 103, 107, 95, 96, 120, 113, 44, 115, 101, 101, 102, 118, 97,
                53, 73, 125, 122, 113, 109, 120, 50, 66, 123, 127, 127, 115, 69, 113, 118, 5, 25, 12, 70,
                29, 11, 15, 12, 16, 7, 79, 51, 3, 4, 11, 23, 30, 18, 22, 30, 13, 80, 44, 21,
                29, 29, 21, 35, 19, 20, 27, 7, 46, 12, 39, 38, 41, 35, 41, 109, 18, 43, 47, 47,
                35, 103, 108, 55, 53, 52, 44, 60, 58, 118, 115, 57, 51, 39, 49, 126, 50, 54, 32, 52,
                133, 200, 199, 196, 128, 200, 195, 194, 197, 207, 197, 143, 199, 201, 192, 215, 213, 210, 220, 151,
                218, 214, 221, 209, 215, 193, 159, 215, 223, 219, 209, 198, 165, 232, 233, 229, 226, 253, 233, 238,
                237, 241, 228, 232, 232, 224, 247, 194, 245, 244, 255, 245, 251, 191, 179, 189, 245, 246, 254, 244,
                228, 254, 247, 186, 153, 143, 139, 136, 156, 139, 195, 191, 135, 128, 143, 147, 130, 142, 138, 130,
                137, 186, 187, 171, 222, 156, 157, 145, 158, 211, 130, 148, 149, 152, 134, 145, 175, 185, 231, 186,
                170, 172, 173, 191, 166, 236, 129, 130, 148, 132, 165, 169, 182, 168, 247, 170, 186, 188, 189, 175,
                182, 252, 145, 191, 178, 165, 187, 188, 78, 4, 76, 72, 90, 78, 3, 78, 77, 78, 14, 79,
                74, 75, 10, 68, 89, 73, 23, 95, 87, 83, 89, 78, 113, 70, 82, 84, 22, 118, 119, 103,
                37, 120, 108, 106, 111, 125, 104, 34, 65, 118, 98, 100, 69, 102, 104, 105, 72, 126, 123, 118,
                108, 123, 121, 111, 61, 82, 124, 125, 81, 114, 122, 112, 24, 2, 11, 73, 28, 10, 15, 2,
                16, 7, 5, 19, 70, 6, 20, 21, 9, 84, 11, 29, 29, 30, 14, 25, 93, 48, 17, 29,
                26, 37, 17, 22, 37, 57, 44, 32, 32, 40, 63, 98, 49, 39, 35, 32, 52, 35, 107, 6,
                59, 55, 52, 121, 12, 58, 63, 50, 32, 55, 57, 63, 49, 36, 3, 61, 203, 223, 219, 232,
                222, 223, 140, 219, 205, 202, 195, 196, 134, 201, 203, 209, 223, 200, 151, 202, 218, 220, 221, 207,
                214, 156, 241, 223, 210, 197, 219, 220, 238, 164, 229, 236, 234, 230, 237, 162, 225, 236, 237, 175,
                241, 239, 229, 241, 233, 250, 232, 233, 177, 200, 244, 252, 230, 224, 209, 225, 230, 184, 217, 240,
                142, 130, 137, 198, 185, 135, 141, 153, 145, 162, 144, 145, 198, 177, 139, 140, 153, 158, 216, 183,
                145, 139, 153, 142, 221, 128, 148, 146, 151, 133, 144, 218, 157, 163, 169, 189, 189, 142, 188, 189,
                237, 142, 165, 165, 175, 166, 235, 146, 178, 186, 172, 170, 159, 175, 172, 253, 132, 188, 185, 178,
                179, 247, 154, 186, 94, 78, 91, 7, 67, 27, 77, 3, 79, 83, 19, 15, 71, 74, 86, 11,
                91, 76, 90, 23, 13, 88, 76, 19, 1, 84, 81, 31, 65, 86, 66, 27, 107, 106, 107, 39,
                97, 104, 107, 35, 109, 115, 117, 114, 40, 106, 116, 49, 74, 122, 106, 106, 123, 123, 95, 124,
                126, 127, 94, 112, 123, 114, 56, 53, 41, 4, 6, 29, 15, 12, 24, 77, 95, 67, 76, 65,
                54, 6, 16, 17, 31, 9, 22, 89, 67, 95, 24, 9, 11, 10, 9, 8, 59, 58, 16, 17,
                2, 3, 37, 36, 61, 60, 40, 57, 59, 58, 13, 12, 34, 35, 12, 13, 55, 54, 43, 42,
                58, 103, 53, 46, 61, 8, 112, 14, 11, 119, 45, 44, 211, 210, 133, 228, 227, 130, 200, 201,
                130, 235, 232, 140, 203, 202, 137, 214, 201, 207, 209, 212, 219, 204, 200, 220, 223, 195, 222, 196,
                219, 217, 219, 219, 239, 213, 160, 182, 178, 225, 237, 224, 231, 189, 174, 171, 185, 174, 216, 173,
                178, 164, 164, 247, 235, 242, 162, 193, 185, 172, 203, 205, 242, 183, 200, 184, 183, 144, 221, 197,
                220, 223, 145, 196, 190, 202, 191, 201, 217, 219, 128, 145, 196, 167, 156, 130, 207, 203, 129, 212,
                170, 154, 145, 158, 155, 158, 170, 221, 245, 241, 139, 168, 162, 163, 236, 191, 167, 160, 175, 179,
                162, 174, 170, 162, 250, 242, 231, 241, 225, 227, 178, 188, 191, 182, 238, 255, 253, 232, 253, 138,
                2, 20, 20, 77, 16, 115, 72, 86, 20, 94, 9, 126, 14, 24, 24, 81, 4, 103, 92, 66,
                8, 66, 21, 99, 26, 12, 10, 97, 94, 88, 90, 80, 88, 110, 107, 102, 124, 107, 83, 36,
                61, 43, 63, 61, 98, 63, 58, 89, 126, 96, 32, 100, 55, 64, 52, 34, 46, 103, 46, 77,
                114, 108, 34, 104, 67, 52, 64, 86, 82, 1, 13, 0, 7, 93, 78, 74, 79, 67, 58, 77,
                69, 71, 22, 24, 19, 26, 66, 83, 89, 76, 89, 46, 94, 72, 72, 17, 114, 117, 20, 45,
                53, 119, 49, 100, 29, 107, 127, 125, 50, 121, 24, 33, 33, 109, 37, 112, 17, 49, 57, 13,
                62, 38, 35, 113, 121, 119, 51, 48, 196, 206, 218, 192, 205, 241, 132, 146, 158, 205, 193, 204,
                195, 153, 138, 143, 133, 146, 227, 153, 225, 227, 145, 224, 152, 155, 143, 141, 223, 196, 219, 139,
                214, 239, 243, 189, 243, 162, 208, 233, 249, 177, 253, 172, 218, 227, 255, 183, 231, 192, 184, 198,
                195, 195, 248, 230, 160, 238, 203, 188, 184, 173, 201, 201, 142, 144, 218, 148, 181, 194, 194, 215,
                191, 191, 132, 154, 212, 154, 205, 179, 147, 141, 151, 217, 209, 223, 179, 141, 130, 156, 216, 206,
                202, 147, 128, 203, 150, 175, 179, 248, 250, 178, 229, 229, 253, 255, 225, 157, 162, 238, 152, 238,
                229, 135, 188, 130, 130, 187, 252, 129, 255, 142, 171, 231, 250, 230, 236, 168, 118, 79, 0, 22,
                15, 115, 72, 4, 97, 66, 76, 77, 116, 66, 71, 74, 72, 95, 81, 87, 89, 121, 85, 81,
                87, 19, 13, 17, 26, 23, 118, 71, 107, 101, 108, 41, 51, 47, 32, 45, 65, 98, 108, 109,
                64, 104, 104, 97, 127, 105, 56, 36, 62, 51, 60, 78, 102, 114, 100, 116, 54, 42, 52, 57,
                74, 59, 9, 27, 29, 10, 8, 77, 95, 67, 76, 65, 39, 18, 0, 12, 21, 91, 69, 89,
                82, 95, 56, 20, 1, 3, 28, 16, 15, 57, 21, 24, 47, 107, 117, 105, 98, 111, 27, 37,
                39, 45, 96, 124, 102, 104, 32, 36, 46, 58, 119, 58, 63, 51, 48, 45, 58, 60, 62, 52,
                118, 52, 53, 57, 198, 139, 196, 198, 201, 204, 205, 193, 206, 207, 207, 198, 136, 195, 198, 233,
                213, 216, 217, 205, 215, 208, 210, 255, 192, 210, 222, 213, 150, 138, 148, 153, 170, 205, 231, 229,
                234, 234, 254, 173, 191, 163, 172, 161, 197, 230, 232, 233, 233, 212, 246, 245, 231, 191, 161, 189};
            int index = 0;
            // The length is read once and the loop never resizes the array, so this bound holds
            // for the whole walk.
            int length = encodedData.Length;
            // Visits every position exactly once. Each result depends only on that position's byte
            // and index, so the direction of the walk does not change the outcome.
            while (index < length) {
                // The two XORs produce an int that is cast back to byte, keeping only the low
                // eight bits. From index 256 on, only index mod 256 takes effect: at index 300 the
                // byte is mixed with 44 and then with 170. XOR undoes itself, so a second pass
                // over the same array would bring back the stored bytes. That is why the pass must
                // run exactly once, which placing it in the static constructor ensures.
                encodedData[index] = (byte) ((encodedData[index] ^ index) ^ 170);
                index++;
            }
        }

        /// <summary>
        /// Builds the text for one slot from count bytes starting at offset, stores it in
        /// cache[slot] and returns that same instance. Count is in bytes, not characters: a slice
        /// holding multi-byte UTF-8 sequences yields a shorter string, and bytes that are not valid
        /// UTF-8 become U+FFFD replacement characters under Encoding.UTF8's default fallback. If
        /// offset plus count goes past 2360, GetString throws ArgumentOutOfRangeException and
        /// nothing is cached.
        /// </summary>
        private static string Decode(int slot, int offset, int count)
        {
            string text = System.Text.Encoding.UTF8.GetString(encodedData, offset, count);
            // Storing before returning lets the next call to the same accessor find a non-null
            // slot and skip decoding. There is no lock: two threads that both see null each decode
            // the same slice and write equal strings, and the later write replaces the earlier
            // one.
            cache[slot] = text;
            return text;
        }

        /// <summary>
        /// Every accessor below follows this shape with its own slot number and its own slice. This
        /// one takes the single byte at offset 0, so its text is at most one character long.
        /// </summary>
        public static string String0()
        {
            string str2;
            // Null is the only sign that this slot is still unbuilt. Decode never stores null, so
            // once a slot is filled it is reused for the life of the process.
            if (cache[0] == null) {
                str2 = Decode(0, 0, 1);
            } else {
                // Repeat calls return the cached instance, so callers that compare by reference
                // get the same object every time.
                str2 = cache[0];
            }
            return str2;
        }

        /// <summary>
        /// Starts at 1, right after String0's one byte, and runs 5 bytes, ending before offset 6.
        /// </summary>
        public static string String1()
        {
            string str2;
            if (cache[1] == null) {
                str2 = Decode(1, 1, 5);
            } else {
                str2 = cache[1];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 6 to 14. It ends at 15, where String3 begins.
        /// </summary>
        public static string String2()
        {
            string str2;
            if (cache[2] == null) {
                str2 = Decode(2, 6, 9);
            } else {
                str2 = cache[2];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 15 to 23, the same length as String2 and stored right after it.
        /// </summary>
        public static string String3()
        {
            string str2;
            if (cache[3] == null) {
                str2 = Decode(3, 15, 9);
            } else {
                str2 = cache[3];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 24 to 26. Its start, 24, is 15 plus String3's 9.
        /// </summary>
        public static string String4()
        {
            string str2;
            if (cache[4] == null) {
                str2 = Decode(4, 24, 3);
            } else {
                str2 = cache[4];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 27 to 38, so String6 starts at 39.
        /// </summary>
        public static string String5()
        {
            string str2;
            if (cache[5] == null) {
                str2 = Decode(5, 27, 12);
            } else {
                str2 = cache[5];
            }
            return str2;
        }

        /// <summary>
        /// Ten bytes, 39 through 48. 39 + 10 = 49 is where String7 begins.
        /// </summary>
        public static string String6()
        {
            string str2;
            if (cache[6] == null) {
                str2 = Decode(6, 39, 10);
            } else {
                str2 = cache[6];
            }
            return str2;
        }

        /// <summary>
        /// Twenty bytes, 49 through 68. The count is in bytes, so the resulting text may hold fewer
        /// characters.
        /// </summary>
        public static string String7()
        {
            string str2;
            if (cache[7] == null) {
                str2 = Decode(7, 49, 20);
            } else {
                str2 = cache[7];
            }
            return str2;
        }

        /// <summary>
        /// Fifteen bytes from 69, since 49 + 20 = 69, ending before 84.
        /// </summary>
        public static string String8()
        {
            string str2;
            if (cache[8] == null) {
                str2 = Decode(8, 69, 15);
            } else {
                str2 = cache[8];
            }
            return str2;
        }

        /// <summary>
        /// Thirteen bytes, 84 to 96.
        /// </summary>
        public static string String9()
        {
            string str2;
            if (cache[9] == null) {
                str2 = Decode(9, 84, 13);
            } else {
                str2 = cache[9];
            }
            return str2;
        }

        /// <summary>
        /// Ten bytes from 97, ending at 106 inclusive.
        /// </summary>
        public static string String10()
        {
            string str2;
            if (cache[10] == null) {
                str2 = Decode(10, 97, 10);
            } else {
                str2 = cache[10];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 107 to 118. Its start comes from 97 + 10.
        /// </summary>
        public static string String11()
        {
            string str2;
            if (cache[11] == null) {
                str2 = Decode(11, 107, 12);
            } else {
                str2 = cache[11];
            }
            return str2;
        }

        /// <summary>
        /// Seventeen bytes from 119, reaching 135, so String13 starts at 136.
        /// </summary>
        public static string String12()
        {
            string str2;
            if (cache[12] == null) {
                str2 = Decode(12, 119, 17);
            } else {
                str2 = cache[12];
            }
            return str2;
        }

        /// <summary>
        /// Seven bytes, 136 to 142, after which String14 starts at 143.
        /// </summary>
        public static string String13()
        {
            string str2;
            if (cache[13] == null) {
                str2 = Decode(13, 136, 7);
            } else {
                str2 = cache[13];
            }
            return str2;
        }

        /// <summary>
        /// The count is 0, so Decode returns an empty string for offset 143 and caches it. Because
        /// that value is not null, later calls skip Decode. This slice takes no bytes, so String15
        /// begins at the same offset.
        /// </summary>
        public static string String14()
        {
            string str2;
            if (cache[14] == null) {
                str2 = Decode(14, 143, 0);
            } else {
                str2 = cache[14];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes from 143, sharing its start with the zero-length String14, and reaching
        /// 156.
        /// </summary>
        public static string String15()
        {
            string str2;
            if (cache[15] == null) {
                str2 = Decode(15, 143, 14);
            } else {
                str2 = cache[15];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-nine bytes, 157 to 185.
        /// </summary>
        public static string String16()
        {
            string str2;
            if (cache[16] == null) {
                str2 = Decode(16, 157, 29);
            } else {
                str2 = cache[16];
            }
            return str2;
        }

        /// <summary>
        /// Two bytes, 186 and 187. If they form one two-byte UTF-8 sequence, they decode to a
        /// single character.
        /// </summary>
        public static string String17()
        {
            string str2;
            if (cache[17] == null) {
                str2 = Decode(17, 186, 2);
            } else {
                str2 = cache[17];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 188 to 190.
        /// </summary>
        public static string String18()
        {
            string str2;
            if (cache[18] == null) {
                str2 = Decode(18, 188, 3);
            } else {
                str2 = cache[18];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 191 to 193, directly after String18's three.
        /// </summary>
        public static string String19()
        {
            string str2;
            if (cache[19] == null) {
                str2 = Decode(19, 191, 3);
            } else {
                str2 = cache[19];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 194 to 207.
        /// </summary>
        public static string String20()
        {
            string str2;
            if (cache[20] == null) {
                str2 = Decode(20, 194, 14);
            } else {
                str2 = cache[20];
            }
            return str2;
        }

        /// <summary>
        /// Seventy bytes, 208 to 277, one of the longest slices. 208 + 70 = 278 is where String22
        /// starts.
        /// </summary>
        public static string String21()
        {
            string str2;
            if (cache[21] == null) {
                str2 = Decode(21, 208, 70);
            } else {
                str2 = cache[21];
            }
            return str2;
        }

        /// <summary>
        /// Thirteen bytes, 278 to 290.
        /// </summary>
        public static string String22()
        {
            string str2;
            if (cache[22] == null) {
                str2 = Decode(22, 278, 13);
            } else {
                str2 = cache[22];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 291 to 293.
        /// </summary>
        public static string String23()
        {
            string str2;
            if (cache[23] == null) {
                str2 = Decode(23, 291, 3);
            } else {
                str2 = cache[23];
            }
            return str2;
        }

        /// <summary>
        /// Six bytes, 294 to 299.
        /// </summary>
        public static string String24()
        {
            string str2;
            if (cache[24] == null) {
                str2 = Decode(24, 294, 6);
            } else {
                str2 = cache[24];
            }
            return str2;
        }

        /// <summary>
        /// Six bytes, 300 to 305, the same length as String24 and stored right after it.
        /// </summary>
        public static string String25()
        {
            string str2;
            if (cache[25] == null) {
                str2 = Decode(25, 300, 6);
            } else {
                str2 = cache[25];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 306 to 319.
        /// </summary>
        public static string String26()
        {
            string str2;
            if (cache[26] == null) {
                str2 = Decode(26, 306, 14);
            } else {
                str2 = cache[26];
            }
            return str2;
        }

        /// <summary>
        /// Seven bytes, 320 to 326.
        /// </summary>
        public static string String27()
        {
            string str2;
            if (cache[27] == null) {
                str2 = Decode(27, 320, 7);
            } else {
                str2 = cache[27];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 327 to 329.
        /// </summary>
        public static string String28()
        {
            string str2;
            if (cache[28] == null) {
                str2 = Decode(28, 327, 3);
            } else {
                str2 = cache[28];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 330 to 333.
        /// </summary>
        public static string String29()
        {
            string str2;
            if (cache[29] == null) {
                str2 = Decode(29, 330, 4);
            } else {
                str2 = cache[29];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 334 to 342.
        /// </summary>
        public static string String30()
        {
            string str2;
            if (cache[30] == null) {
                str2 = Decode(30, 334, 9);
            } else {
                str2 = cache[30];
            }
            return str2;
        }

        /// <summary>
        /// Five bytes, 343 to 347.
        /// </summary>
        public static string String31()
        {
            string str2;
            if (cache[31] == null) {
                str2 = Decode(31, 343, 5);
            } else {
                str2 = cache[31];
            }
            return str2;
        }

        /// <summary>
        /// Six bytes, 348 to 353.
        /// </summary>
        public static string String32()
        {
            string str2;
            if (cache[32] == null) {
                str2 = Decode(32, 348, 6);
            } else {
                str2 = cache[32];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 354 to 362.
        /// </summary>
        public static string String33()
        {
            string str2;
            if (cache[33] == null) {
                str2 = Decode(33, 354, 9);
            } else {
                str2 = cache[33];
            }
            return str2;
        }

        /// <summary>
        /// Seven bytes, 363 to 369.
        /// </summary>
        public static string String34()
        {
            string str2;
            if (cache[34] == null) {
                str2 = Decode(34, 363, 7);
            } else {
                str2 = cache[34];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 370 to 373.
        /// </summary>
        public static string String35()
        {
            string str2;
            if (cache[35] == null) {
                str2 = Decode(35, 370, 4);
            } else {
                str2 = cache[35];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 374 to 376.
        /// </summary>
        public static string String36()
        {
            string str2;
            if (cache[36] == null) {
                str2 = Decode(36, 374, 3);
            } else {
                str2 = cache[36];
            }
            return str2;
        }

        /// <summary>
        /// Thirteen bytes, 377 to 389.
        /// </summary>
        public static string String37()
        {
            string str2;
            if (cache[37] == null) {
                str2 = Decode(37, 377, 13);
            } else {
                str2 = cache[37];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 390 to 392.
        /// </summary>
        public static string String38()
        {
            string str2;
            if (cache[38] == null) {
                str2 = Decode(38, 390, 3);
            } else {
                str2 = cache[38];
            }
            return str2;
        }

        /// <summary>
        /// Thirteen bytes, 393 to 405, matching String37's length.
        /// </summary>
        public static string String39()
        {
            string str2;
            if (cache[39] == null) {
                str2 = Decode(39, 393, 13);
            } else {
                str2 = cache[39];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 406 to 408.
        /// </summary>
        public static string String40()
        {
            string str2;
            if (cache[40] == null) {
                str2 = Decode(40, 406, 3);
            } else {
                str2 = cache[40];
            }
            return str2;
        }

        /// <summary>
        /// Six bytes, 409 to 414.
        /// </summary>
        public static string String41()
        {
            string str2;
            if (cache[41] == null) {
                str2 = Decode(41, 409, 6);
            } else {
                str2 = cache[41];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 415 to 418.
        /// </summary>
        public static string String42()
        {
            string str2;
            if (cache[42] == null) {
                str2 = Decode(42, 415, 4);
            } else {
                str2 = cache[42];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 419 to 421.
        /// </summary>
        public static string String43()
        {
            string str2;
            if (cache[43] == null) {
                str2 = Decode(43, 419, 3);
            } else {
                str2 = cache[43];
            }
            return str2;
        }

        /// <summary>
        /// Seventeen bytes, 422 to 438. It ends where a run of eleven four-byte slices, String45
        /// through String55, begins.
        /// </summary>
        public static string String44()
        {
            string str2;
            if (cache[44] == null) {
                str2 = Decode(44, 422, 17);
            } else {
                str2 = cache[44];
            }
            return str2;
        }

        /// <summary>
        /// First slice of the four-byte run, 439 to 442.
        /// </summary>
        public static string String45()
        {
            string str2;
            if (cache[45] == null) {
                str2 = Decode(45, 439, 4);
            } else {
                str2 = cache[45];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 443. Each slice in this run starts 4 past the one before it.
        /// </summary>
        public static string String46()
        {
            string str2;
            if (cache[46] == null) {
                str2 = Decode(46, 443, 4);
            } else {
                str2 = cache[46];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 447, which is 439 + 2 × 4.
        /// </summary>
        public static string String47()
        {
            string str2;
            if (cache[47] == null) {
                str2 = Decode(47, 447, 4);
            } else {
                str2 = cache[47];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 451, which is 439 + 3 × 4.
        /// </summary>
        public static string String48()
        {
            string str2;
            if (cache[48] == null) {
                str2 = Decode(48, 451, 4);
            } else {
                str2 = cache[48];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 455, which is 439 + 4 × 4.
        /// </summary>
        public static string String49()
        {
            string str2;
            if (cache[49] == null) {
                str2 = Decode(49, 455, 4);
            } else {
                str2 = cache[49];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 459, which is 439 + 5 × 4.
        /// </summary>
        public static string String50()
        {
            string str2;
            if (cache[50] == null) {
                str2 = Decode(50, 459, 4);
            } else {
                str2 = cache[50];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 463, which is 439 + 6 × 4.
        /// </summary>
        public static string String51()
        {
            string str2;
            if (cache[51] == null) {
                str2 = Decode(51, 463, 4);
            } else {
                str2 = cache[51];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 467, which is 439 + 7 × 4.
        /// </summary>
        public static string String52()
        {
            string str2;
            if (cache[52] == null) {
                str2 = Decode(52, 467, 4);
            } else {
                str2 = cache[52];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 471, which is 439 + 8 × 4.
        /// </summary>
        public static string String53()
        {
            string str2;
            if (cache[53] == null) {
                str2 = Decode(53, 471, 4);
            } else {
                str2 = cache[53];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 475, which is 439 + 9 × 4.
        /// </summary>
        public static string String54()
        {
            string str2;
            if (cache[54] == null) {
                str2 = Decode(54, 475, 4);
            } else {
                str2 = cache[54];
            }
            return str2;
        }

        /// <summary>
        /// Last slice of the four-byte run, at 479 = 439 + 10 × 4, ending at 482.
        /// </summary>
        public static string String55()
        {
            string str2;
            if (cache[55] == null) {
                str2 = Decode(55, 479, 4);
            } else {
                str2 = cache[55];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 483 to 494, right after the four-byte run.
        /// </summary>
        public static string String56()
        {
            string str2;
            if (cache[56] == null) {
                str2 = Decode(56, 483, 12);
            } else {
                str2 = cache[56];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 495 to 503.
        /// </summary>
        public static string String57()
        {
            string str2;
            if (cache[57] == null) {
                str2 = Decode(57, 495, 9);
            } else {
                str2 = cache[57];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 504 to 512.
        /// </summary>
        public static string String58()
        {
            string str2;
            if (cache[58] == null) {
                str2 = Decode(58, 504, 9);
            } else {
                str2 = cache[58];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 513 to 521, the third nine-byte slice in a row.
        /// </summary>
        public static string String59()
        {
            string str2;
            if (cache[59] == null) {
                str2 = Decode(59, 513, 9);
            } else {
                str2 = cache[59];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 522 to 535.
        /// </summary>
        public static string String60()
        {
            string str2;
            if (cache[60] == null) {
                str2 = Decode(60, 522, 14);
            } else {
                str2 = cache[60];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 536 to 547.
        /// </summary>
        public static string String61()
        {
            string str2;
            if (cache[61] == null) {
                str2 = Decode(61, 536, 12);
            } else {
                str2 = cache[61];
            }
            return str2;
        }

        /// <summary>
        /// Eleven bytes, 548 to 558.
        /// </summary>
        public static string String62()
        {
            string str2;
            if (cache[62] == null) {
                str2 = Decode(62, 548, 11);
            } else {
                str2 = cache[62];
            }
            return str2;
        }

        /// <summary>
        /// Fifteen bytes, 559 to 573.
        /// </summary>
        public static string String63()
        {
            string str2;
            if (cache[63] == null) {
                str2 = Decode(63, 559, 15);
            } else {
                str2 = cache[63];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 574 to 587.
        /// </summary>
        public static string String64()
        {
            string str2;
            if (cache[64] == null) {
                str2 = Decode(64, 574, 14);
            } else {
                str2 = cache[64];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 588 to 596.
        /// </summary>
        public static string String65()
        {
            string str2;
            if (cache[65] == null) {
                str2 = Decode(65, 588, 9);
            } else {
                str2 = cache[65];
            }
            return str2;
        }

        /// <summary>
        /// Five bytes, 597 to 601.
        /// </summary>
        public static string String66()
        {
            string str2;
            if (cache[66] == null) {
                str2 = Decode(66, 597, 5);
            } else {
                str2 = cache[66];
            }
            return str2;
        }

        /// <summary>
        /// Thirty-two bytes, 602 to 633, so String68 starts at 634.
        /// </summary>
        public static string String67()
        {
            string str2;
            if (cache[67] == null) {
                str2 = Decode(67, 602, 32);
            } else {
                str2 = cache[67];
            }
            return str2;
        }

        /// <summary>
        /// Six bytes, 634 to 639.
        /// </summary>
        public static string String68()
        {
            string str2;
            if (cache[68] == null) {
                str2 = Decode(68, 634, 6);
            } else {
                str2 = cache[68];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 640 to 643.
        /// </summary>
        public static string String69()
        {
            string str2;
            if (cache[69] == null) {
                str2 = Decode(69, 640, 4);
            } else {
                str2 = cache[69];
            }
            return str2;
        }

        /// <summary>
        /// Eight bytes, 644 to 651.
        /// </summary>
        public static string String70()
        {
            string str2;
            if (cache[70] == null) {
                str2 = Decode(70, 644, 8);
            } else {
                str2 = cache[70];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 652 to 655.
        /// </summary>
        public static string String71()
        {
            string str2;
            if (cache[71] == null) {
                str2 = Decode(71, 652, 4);
            } else {
                str2 = cache[71];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 656 to 659, directly after String71's four.
        /// </summary>
        public static string String72()
        {
            string str2;
            if (cache[72] == null) {
                str2 = Decode(72, 656, 4);
            } else {
                str2 = cache[72];
            }
            return str2;
        }

        /// <summary>
        /// Eleven bytes, 660 to 670.
        /// </summary>
        public static string String73()
        {
            string str2;
            if (cache[73] == null) {
                str2 = Decode(73, 660, 11);
            } else {
                str2 = cache[73];
            }
            return str2;
        }

        /// <summary>
        /// Seven bytes, 671 to 677.
        /// </summary>
        public static string String74()
        {
            string str2;
            if (cache[74] == null) {
                str2 = Decode(74, 671, 7);
            } else {
                str2 = cache[74];
            }
            return str2;
        }

        /// <summary>
        /// One byte at 678, which decodes to at most one character.
        /// </summary>
        public static string String75()
        {
            string str2;
            if (cache[75] == null) {
                str2 = Decode(75, 678, 1);
            } else {
                str2 = cache[75];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 679 to 687. Its start is String75's single byte plus one.
        /// </summary>
        public static string String76()
        {
            string str2;
            if (cache[76] == null) {
                str2 = Decode(76, 679, 9);
            } else {
                str2 = cache[76];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 688 to 696.
        /// </summary>
        public static string String77()
        {
            string str2;
            if (cache[77] == null) {
                str2 = Decode(77, 688, 9);
            } else {
                str2 = cache[77];
            }
            return str2;
        }

        /// <summary>
        /// Eighty-one bytes, 697 to 777, the longest slice in the table. 697 + 81 = 778 is where
        /// String79 starts.
        /// </summary>
        public static string String78()
        {
            string str2;
            if (cache[78] == null) {
                str2 = Decode(78, 697, 81);
            } else {
                str2 = cache[78];
            }
            return str2;
        }

        /// <summary>
        /// Thirty bytes, 778 to 807.
        /// </summary>
        public static string String79()
        {
            string str2;
            if (cache[79] == null) {
                str2 = Decode(79, 778, 30);
            } else {
                str2 = cache[79];
            }
            return str2;
        }

        /// <summary>
        /// Seven bytes, 808 to 814.
        /// </summary>
        public static string String80()
        {
            string str2;
            if (cache[80] == null) {
                str2 = Decode(80, 808, 7);
            } else {
                str2 = cache[80];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-three bytes, 815 to 837.
        /// </summary>
        public static string String81()
        {
            string str2;
            if (cache[81] == null) {
                str2 = Decode(81, 815, 23);
            } else {
                str2 = cache[81];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 838 to 849.
        /// </summary>
        public static string String82()
        {
            string str2;
            if (cache[82] == null) {
                str2 = Decode(82, 838, 12);
            } else {
                str2 = cache[82];
            }
            return str2;
        }

        /// <summary>
        /// Thirty-three bytes, 850 to 882.
        /// </summary>
        public static string String83()
        {
            string str2;
            if (cache[83] == null) {
                str2 = Decode(83, 850, 33);
            } else {
                str2 = cache[83];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 883 to 896.
        /// </summary>
        public static string String84()
        {
            string str2;
            if (cache[84] == null) {
                str2 = Decode(84, 883, 14);
            } else {
                str2 = cache[84];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-one bytes, 897 to 917.
        /// </summary>
        public static string String85()
        {
            string str2;
            if (cache[85] == null) {
                str2 = Decode(85, 897, 21);
            } else {
                str2 = cache[85];
            }
            return str2;
        }

        /// <summary>
        /// Thirty-six bytes, 918 to 953.
        /// </summary>
        public static string String86()
        {
            string str2;
            if (cache[86] == null) {
                str2 = Decode(86, 918, 36);
            } else {
                str2 = cache[86];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-seven bytes, 954 to 980.
        /// </summary>
        public static string String87()
        {
            string str2;
            if (cache[87] == null) {
                str2 = Decode(87, 954, 27);
            } else {
                str2 = cache[87];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-seven bytes, 981 to 1007, the same length as String87.
        /// </summary>
        public static string String88()
        {
            string str2;
            if (cache[88] == null) {
                str2 = Decode(88, 981, 27);
            } else {
                str2 = cache[88];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 1008 to 1011.
        /// </summary>
        public static string String89()
        {
            string str2;
            if (cache[89] == null) {
                str2 = Decode(89, 1008, 4);
            } else {
                str2 = cache[89];
            }
            return str2;
        }

        /// <summary>
        /// Nineteen bytes, 1012 to 1030.
        /// </summary>
        public static string String90()
        {
            string str2;
            if (cache[90] == null) {
                str2 = Decode(90, 1012, 19);
            } else {
                str2 = cache[90];
            }
            return str2;
        }

        /// <summary>
        /// Thirty bytes, 1031 to 1060.
        /// </summary>
        public static string String91()
        {
            string str2;
            if (cache[91] == null) {
                str2 = Decode(91, 1031, 30);
            } else {
                str2 = cache[91];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 1061 to 1074.
        /// </summary>
        public static string String92()
        {
            string str2;
            if (cache[92] == null) {
                str2 = Decode(92, 1061, 14);
            } else {
                str2 = cache[92];
            }
            return str2;
        }

        /// <summary>
        /// Thirteen bytes, 1075 to 1087.
        /// </summary>
        public static string String93()
        {
            string str2;
            if (cache[93] == null) {
                str2 = Decode(93, 1075, 13);
            } else {
                str2 = cache[93];
            }
            return str2;
        }

        /// <summary>
        /// Forty bytes, 1088 to 1127.
        /// </summary>
        public static string String94()
        {
            string str2;
            if (cache[94] == null) {
                str2 = Decode(94, 1088, 40);
            } else {
                str2 = cache[94];
            }
            return str2;
        }

        /// <summary>
        /// Thirty-four bytes, 1128 to 1161.
        /// </summary>
        public static string String95()
        {
            string str2;
            if (cache[95] == null) {
                str2 = Decode(95, 1128, 34);
            } else {
                str2 = cache[95];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-four bytes, 1162 to 1185.
        /// </summary>
        public static string String96()
        {
            string str2;
            if (cache[96] == null) {
                str2 = Decode(96, 1162, 24);
            } else {
                str2 = cache[96];
            }
            return str2;
        }

        /// <summary>
        /// Seven bytes, 1186 to 1192.
        /// </summary>
        public static string String97()
        {
            string str2;
            if (cache[97] == null) {
                str2 = Decode(97, 1186, 7);
            } else {
                str2 = cache[97];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-six bytes, 1193 to 1218.
        /// </summary>
        public static string String98()
        {
            string str2;
            if (cache[98] == null) {
                str2 = Decode(98, 1193, 26);
            } else {
                str2 = cache[98];
            }
            return str2;
        }

        /// <summary>
        /// Thirty bytes, 1219 to 1248.
        /// </summary>
        public static string String99()
        {
            string str2;
            if (cache[99] == null) {
                str2 = Decode(99, 1219, 30);
            } else {
                str2 = cache[99];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-one bytes, 1249 to 1269.
        /// </summary>
        public static string String100()
        {
            string str2;
            if (cache[100] == null) {
                str2 = Decode(100, 1249, 21);
            } else {
                str2 = cache[100];
            }
            return str2;
        }

        /// <summary>
        /// Fifty-seven bytes, 1270 to 1326. 1270 + 57 = 1327 starts String102.
        /// </summary>
        public static string String101()
        {
            string str2;
            if (cache[101] == null) {
                str2 = Decode(101, 1270, 57);
            } else {
                str2 = cache[101];
            }
            return str2;
        }

        /// <summary>
        /// Sixteen bytes, 1327 to 1342.
        /// </summary>
        public static string String102()
        {
            string str2;
            if (cache[102] == null) {
                str2 = Decode(102, 1327, 16);
            } else {
                str2 = cache[102];
            }
            return str2;
        }

        /// <summary>
        /// Eighteen bytes, 1343 to 1360.
        /// </summary>
        public static string String103()
        {
            string str2;
            if (cache[103] == null) {
                str2 = Decode(103, 1343, 18);
            } else {
                str2 = cache[103];
            }
            return str2;
        }

        /// <summary>
        /// Seventeen bytes, 1361 to 1377.
        /// </summary>
        public static string String104()
        {
            string str2;
            if (cache[104] == null) {
                str2 = Decode(104, 1361, 17);
            } else {
                str2 = cache[104];
            }
            return str2;
        }

        /// <summary>
        /// Sixteen bytes, 1378 to 1393.
        /// </summary>
        public static string String105()
        {
            string str2;
            if (cache[105] == null) {
                str2 = Decode(105, 1378, 16);
            } else {
                str2 = cache[105];
            }
            return str2;
        }

        /// <summary>
        /// Thirty-eight bytes, 1394 to 1431.
        /// </summary>
        public static string String106()
        {
            string str2;
            if (cache[106] == null) {
                str2 = Decode(106, 1394, 38);
            } else {
                str2 = cache[106];
            }
            return str2;
        }

        /// <summary>
        /// Eight bytes, 1432 to 1439.
        /// </summary>
        public static string String107()
        {
            string str2;
            if (cache[107] == null) {
                str2 = Decode(107, 1432, 8);
            } else {
                str2 = cache[107];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-eight bytes, 1440 to 1467.
        /// </summary>
        public static string String108()
        {
            string str2;
            if (cache[108] == null) {
                str2 = Decode(108, 1440, 28);
            } else {
                str2 = cache[108];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-one bytes, 1468 to 1488.
        /// </summary>
        public static string String109()
        {
            string str2;
            if (cache[109] == null) {
                str2 = Decode(109, 1468, 21);
            } else {
                str2 = cache[109];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-two bytes, 1489 to 1510.
        /// </summary>
        public static string String110()
        {
            string str2;
            if (cache[110] == null) {
                str2 = Decode(110, 1489, 22);
            } else {
                str2 = cache[110];
            }
            return str2;
        }

        /// <summary>
        /// Twenty-three bytes, 1511 to 1533.
        /// </summary>
        public static string String111()
        {
            string str2;
            if (cache[111] == null) {
                str2 = Decode(111, 1511, 23);
            } else {
                str2 = cache[111];
            }
            return str2;
        }

        /// <summary>
        /// Twenty bytes, 1534 to 1553.
        /// </summary>
        public static string String112()
        {
            string str2;
            if (cache[112] == null) {
                str2 = Decode(112, 1534, 20);
            } else {
                str2 = cache[112];
            }
            return str2;
        }

        /// <summary>
        /// Seventy bytes, 1554 to 1623, as long as String21.
        /// </summary>
        public static string String113()
        {
            string str2;
            if (cache[113] == null) {
                str2 = Decode(113, 1554, 70);
            } else {
                str2 = cache[113];
            }
            return str2;
        }

        /// <summary>
        /// Forty-three bytes, 1624 to 1666. It ends where a run of nine four-byte slices, String115
        /// through String123, begins.
        /// </summary>
        public static string String114()
        {
            string str2;
            if (cache[114] == null) {
                str2 = Decode(114, 1624, 43);
            } else {
                str2 = cache[114];
            }
            return str2;
        }

        /// <summary>
        /// First slice of the second four-byte run, 1667 to 1670.
        /// </summary>
        public static string String115()
        {
            string str2;
            if (cache[115] == null) {
                str2 = Decode(115, 1667, 4);
            } else {
                str2 = cache[115];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 1671, which is 1667 + 4.
        /// </summary>
        public static string String116()
        {
            string str2;
            if (cache[116] == null) {
                str2 = Decode(116, 1671, 4);
            } else {
                str2 = cache[116];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 1675, which is 1667 + 2 × 4.
        /// </summary>
        public static string String117()
        {
            string str2;
            if (cache[117] == null) {
                str2 = Decode(117, 1675, 4);
            } else {
                str2 = cache[117];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 1679, which is 1667 + 3 × 4.
        /// </summary>
        public static string String118()
        {
            string str2;
            if (cache[118] == null) {
                str2 = Decode(118, 1679, 4);
            } else {
                str2 = cache[118];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 1683, which is 1667 + 4 × 4.
        /// </summary>
        public static string String119()
        {
            string str2;
            if (cache[119] == null) {
                str2 = Decode(119, 1683, 4);
            } else {
                str2 = cache[119];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 1687, which is 1667 + 5 × 4.
        /// </summary>
        public static string String120()
        {
            string str2;
            if (cache[120] == null) {
                str2 = Decode(120, 1687, 4);
            } else {
                str2 = cache[120];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 1691, which is 1667 + 6 × 4.
        /// </summary>
        public static string String121()
        {
            string str2;
            if (cache[121] == null) {
                str2 = Decode(121, 1691, 4);
            } else {
                str2 = cache[121];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes at 1695, which is 1667 + 7 × 4.
        /// </summary>
        public static string String122()
        {
            string str2;
            if (cache[122] == null) {
                str2 = Decode(122, 1695, 4);
            } else {
                str2 = cache[122];
            }
            return str2;
        }

        /// <summary>
        /// Last slice of that run, at 1699 = 1667 + 8 × 4, ending at 1702.
        /// </summary>
        public static string String123()
        {
            string str2;
            if (cache[123] == null) {
                str2 = Decode(123, 1699, 4);
            } else {
                str2 = cache[123];
            }
            return str2;
        }

        /// <summary>
        /// Five bytes, 1703 to 1707, breaking the four-byte pattern.
        /// </summary>
        public static string String124()
        {
            string str2;
            if (cache[124] == null) {
                str2 = Decode(124, 1703, 5);
            } else {
                str2 = cache[124];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 1708 to 1711.
        /// </summary>
        public static string String125()
        {
            string str2;
            if (cache[125] == null) {
                str2 = Decode(125, 1708, 4);
            } else {
                str2 = cache[125];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 1712 to 1725.
        /// </summary>
        public static string String126()
        {
            string str2;
            if (cache[126] == null) {
                str2 = Decode(126, 1712, 14);
            } else {
                str2 = cache[126];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 1726 to 1737.
        /// </summary>
        public static string String127()
        {
            string str2;
            if (cache[127] == null) {
                str2 = Decode(127, 1726, 12);
            } else {
                str2 = cache[127];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 1738 to 1749, the same length as String127.
        /// </summary>
        public static string String128()
        {
            string str2;
            if (cache[128] == null) {
                str2 = Decode(128, 1738, 12);
            } else {
                str2 = cache[128];
            }
            return str2;
        }

        /// <summary>
        /// Two bytes, 1750 and 1751.
        /// </summary>
        public static string String129()
        {
            string str2;
            if (cache[129] == null) {
                str2 = Decode(129, 1750, 2);
            } else {
                str2 = cache[129];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 1752 to 1765.
        /// </summary>
        public static string String130()
        {
            string str2;
            if (cache[130] == null) {
                str2 = Decode(130, 1752, 14);
            } else {
                str2 = cache[130];
            }
            return str2;
        }

        /// <summary>
        /// One byte at 1766, which gives at most one character.
        /// </summary>
        public static string String131()
        {
            string str2;
            if (cache[131] == null) {
                str2 = Decode(131, 1766, 1);
            } else {
                str2 = cache[131];
            }
            return str2;
        }

        /// <summary>
        /// One byte at 1767, right after String131's single byte.
        /// </summary>
        public static string String132()
        {
            string str2;
            if (cache[132] == null) {
                str2 = Decode(132, 1767, 1);
            } else {
                str2 = cache[132];
            }
            return str2;
        }

        /// <summary>
        /// Twelve bytes, 1768 to 1779.
        /// </summary>
        public static string String133()
        {
            string str2;
            if (cache[133] == null) {
                str2 = Decode(133, 1768, 12);
            } else {
                str2 = cache[133];
            }
            return str2;
        }

        /// <summary>
        /// Two bytes, 1780 and 1781.
        /// </summary>
        public static string String134()
        {
            string str2;
            if (cache[134] == null) {
                str2 = Decode(134, 1780, 2);
            } else {
                str2 = cache[134];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 1782 to 1784.
        /// </summary>
        public static string String135()
        {
            string str2;
            if (cache[135] == null) {
                str2 = Decode(135, 1782, 3);
            } else {
                str2 = cache[135];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 1785 to 1788.
        /// </summary>
        public static string String136()
        {
            string str2;
            if (cache[136] == null) {
                str2 = Decode(136, 1785, 4);
            } else {
                str2 = cache[136];
            }
            return str2;
        }

        /// <summary>
        /// One byte at 1789.
        /// </summary>
        public static string String137()
        {
            string str2;
            if (cache[137] == null) {
                str2 = Decode(137, 1789, 1);
            } else {
                str2 = cache[137];
            }
            return str2;
        }

        /// <summary>
        /// Nineteen bytes, 1790 to 1808.
        /// </summary>
        public static string String138()
        {
            string str2;
            if (cache[138] == null) {
                str2 = Decode(138, 1790, 19);
            } else {
                str2 = cache[138];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 1809 to 1817.
        /// </summary>
        public static string String139()
        {
            string str2;
            if (cache[139] == null) {
                str2 = Decode(139, 1809, 9);
            } else {
                str2 = cache[139];
            }
            return str2;
        }

        /// <summary>
        /// Three bytes, 1818 to 1820.
        /// </summary>
        public static string String140()
        {
            string str2;
            if (cache[140] == null) {
                str2 = Decode(140, 1818, 3);
            } else {
                str2 = cache[140];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 1821 to 1824.
        /// </summary>
        public static string String141()
        {
            string str2;
            if (cache[141] == null) {
                str2 = Decode(141, 1821, 4);
            } else {
                str2 = cache[141];
            }
            return str2;
        }

        /// <summary>
        /// Fifty-five bytes, 1825 to 1879.
        /// </summary>
        public static string String142()
        {
            string str2;
            if (cache[142] == null) {
                str2 = Decode(142, 1825, 55);
            } else {
                str2 = cache[142];
            }
            return str2;
        }

        /// <summary>
        /// Six bytes, 1880 to 1885.
        /// </summary>
        public static string String143()
        {
            string str2;
            if (cache[143] == null) {
                str2 = Decode(143, 1880, 6);
            } else {
                str2 = cache[143];
            }
            return str2;
        }

        /// <summary>
        /// Fifty-seven bytes, 1886 to 1942.
        /// </summary>
        public static string String144()
        {
            string str2;
            if (cache[144] == null) {
                str2 = Decode(144, 1886, 57);
            } else {
                str2 = cache[144];
            }
            return str2;
        }

        /// <summary>
        /// Fifty-five bytes, 1943 to 1997, as long as String142.
        /// </summary>
        public static string String145()
        {
            string str2;
            if (cache[145] == null) {
                str2 = Decode(145, 1943, 55);
            } else {
                str2 = cache[145];
            }
            return str2;
        }

        /// <summary>
        /// Thirty-eight bytes, 1998 to 2035.
        /// </summary>
        public static string String146()
        {
            string str2;
            if (cache[146] == null) {
                str2 = Decode(146, 1998, 38);
            } else {
                str2 = cache[146];
            }
            return str2;
        }

        /// <summary>
        /// Seventeen bytes, 2036 to 2052.
        /// </summary>
        public static string String147()
        {
            string str2;
            if (cache[147] == null) {
                str2 = Decode(147, 2036, 17);
            } else {
                str2 = cache[147];
            }
            return str2;
        }

        /// <summary>
        /// Seventy-four bytes, 2053 to 2126, second in length only to String78's 81.
        /// </summary>
        public static string String148()
        {
            string str2;
            if (cache[148] == null) {
                str2 = Decode(148, 2053, 74);
            } else {
                str2 = cache[148];
            }
            return str2;
        }

        /// <summary>
        /// Eleven bytes, 2127 to 2137.
        /// </summary>
        public static string String149()
        {
            string str2;
            if (cache[149] == null) {
                str2 = Decode(149, 2127, 11);
            } else {
                str2 = cache[149];
            }
            return str2;
        }

        /// <summary>
        /// Thirteen bytes, 2138 to 2150.
        /// </summary>
        public static string String150()
        {
            string str2;
            if (cache[150] == null) {
                str2 = Decode(150, 2138, 13);
            } else {
                str2 = cache[150];
            }
            return str2;
        }

        /// <summary>
        /// Thirty-three bytes, 2151 to 2183.
        /// </summary>
        public static string String151()
        {
            string str2;
            if (cache[151] == null) {
                str2 = Decode(151, 2151, 33);
            } else {
                str2 = cache[151];
            }
            return str2;
        }

        /// <summary>
        /// Thirteen bytes, 2184 to 2196.
        /// </summary>
        public static string String152()
        {
            string str2;
            if (cache[152] == null) {
                str2 = Decode(152, 2184, 13);
            } else {
                str2 = cache[152];
            }
            return str2;
        }

        /// <summary>
        /// Seven bytes, 2197 to 2203.
        /// </summary>
        public static string String153()
        {
            string str2;
            if (cache[153] == null) {
                str2 = Decode(153, 2197, 7);
            } else {
                str2 = cache[153];
            }
            return str2;
        }

        /// <summary>
        /// Ten bytes, 2204 to 2213.
        /// </summary>
        public static string String154()
        {
            string str2;
            if (cache[154] == null) {
                str2 = Decode(154, 2204, 10);
            } else {
                str2 = cache[154];
            }
            return str2;
        }

        /// <summary>
        /// Fifteen bytes, 2214 to 2228.
        /// </summary>
        public static string String155()
        {
            string str2;
            if (cache[155] == null) {
                str2 = Decode(155, 2214, 15);
            } else {
                str2 = cache[155];
            }
            return str2;
        }

        /// <summary>
        /// Ten bytes, 2229 to 2238.
        /// </summary>
        public static string String156()
        {
            string str2;
            if (cache[156] == null) {
                str2 = Decode(156, 2229, 10);
            } else {
                str2 = cache[156];
            }
            return str2;
        }

        /// <summary>
        /// Eleven bytes, 2239 to 2249.
        /// </summary>
        public static string String157()
        {
            string str2;
            if (cache[157] == null) {
                str2 = Decode(157, 2239, 11);
            } else {
                str2 = cache[157];
            }
            return str2;
        }

        /// <summary>
        /// Ten bytes, 2250 to 2259.
        /// </summary>
        public static string String158()
        {
            string str2;
            if (cache[158] == null) {
                str2 = Decode(158, 2250, 10);
            } else {
                str2 = cache[158];
            }
            return str2;
        }

        /// <summary>
        /// Sixteen bytes, 2260 to 2275.
        /// </summary>
        public static string String159()
        {
            string str2;
            if (cache[159] == null) {
                str2 = Decode(159, 2260, 16);
            } else {
                str2 = cache[159];
            }
            return str2;
        }

        /// <summary>
        /// Nine bytes, 2276 to 2284.
        /// </summary>
        public static string String160()
        {
            string str2;
            if (cache[160] == null) {
                str2 = Decode(160, 2276, 9);
            } else {
                str2 = cache[160];
            }
            return str2;
        }

        /// <summary>
        /// Six bytes, 2285 to 2290.
        /// </summary>
        public static string String161()
        {
            string str2;
            if (cache[161] == null) {
                str2 = Decode(161, 2285, 6);
            } else {
                str2 = cache[161];
            }
            return str2;
        }

        /// <summary>
        /// Four bytes, 2291 to 2294.
        /// </summary>
        public static string String162()
        {
            string str2;
            if (cache[162] == null) {
                str2 = Decode(162, 2291, 4);
            } else {
                str2 = cache[162];
            }
            return str2;
        }

        /// <summary>
        /// Fourteen bytes, 2295 to 2308.
        /// </summary>
        public static string String163()
        {
            string str2;
            if (cache[163] == null) {
                str2 = Decode(163, 2295, 14);
            } else {
                str2 = cache[163];
            }
            return str2;
        }

        /// <summary>
        /// Ten bytes, 2309 to 2318.
        /// </summary>
        public static string String164()
        {
            string str2;
            if (cache[164] == null) {
                str2 = Decode(164, 2309, 10);
            } else {
                str2 = cache[164];
            }
            return str2;
        }

        /// <summary>
        /// Eight bytes, 2319 to 2326.
        /// </summary>
        public static string String165()
        {
            string str2;
            if (cache[165] == null) {
                str2 = Decode(165, 2319, 8);
            } else {
                str2 = cache[165];
            }
            return str2;
        }

        /// <summary>
        /// Eight bytes, 2327 to 2334, directly after String165's eight.
        /// </summary>
        public static string String166()
        {
            string str2;
            if (cache[166] == null) {
                str2 = Decode(166, 2327, 8);
            } else {
                str2 = cache[166];
            }
            return str2;
        }

        /// <summary>
        /// Eleven bytes, 2335 to 2345.
        /// </summary>
        public static string String167()
        {
            string str2;
            if (cache[167] == null) {
                str2 = Decode(167, 2335, 11);
            } else {
                str2 = cache[167];
            }
            return str2;
        }

        /// <summary>
        /// Last slot, fourteen bytes from 2346 to 2359, ending at 2360, the array's length. Another
        /// accessor would need cache enlarged to 170 entries and its bytes appended after 2360,
        /// stored so that the index-based XOR in the constructor restores them.
        /// </summary>
        public static string String168()
        {
            string str2;
            if (cache[168] == null) {
                str2 = Decode(168, 2346, 14);
            } else {
                str2 = cache[168];
            }
            return str2;
        }
    }
}
namespace SyteDor.Calls
{
    /// <summary>
    /// Unknown is 0, so a default or unassigned CallDirection reads as Unknown rather than as any
    /// real direction. The named directions run 1 to 6, and casting an int outside 0 to 6 still
    /// compiles and yields an unnamed value.
    /// </summary>
    public enum CallDirection { Incoming=1, Outgoing=2, Missed=3, Voicemail=4, Rejected=5, Blocked=6, Unknown=0 }
    /// <summary>
    /// Present is 0, so a default RecordingState, such as an element of a new array or an
    /// unassigned field, counts as Present. Only 1 and 2 mark the other two states.
    /// </summary>
    public enum RecordingState { Present=0, InRecycleBin=1, Damaged=2 }
}
