/*
 * Holds a table of UTF-8 text kept as transformed bytes and turned back into strings on demand. It
 * also declares the enums and the read-only phone-source contract of the SyteDor sources. The
 * static constructor of StringResources allocates the string cache and rewrites every byte of
 * EncodedBytes in place. After that, each GetTextN accessor returns its cached string, or decodes
 * one fixed byte slice and caches it. The slices are laid end to end, each offset being the
 * previous offset plus its length. IPhoneSource then describes one phone as a volume whose files
 * can be listed, probed, copied or streamed in batches, whatever SourceKind backs it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
namespace Text.Resources
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    internal class StringResources
    {
        /// <summary>
        /// Shared input of every accessor. It is usable only after the static constructor has
        /// rewritten it, and the runtime runs that constructor before any member of the class is
        /// first used. The accessors address it purely by byte offset and byte count. Inserting or
        /// removing bytes would shift every later slice, and each hard-coded offset after that
        /// point would have to move with it.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// One slot per accessor, indexed by the accessor's number; a null slot means the text has
        /// not been decoded yet. Slots are filled lazily and never cleared, so under
        /// single-threaded use each string is decoded at most once. Two threads that race on the
        /// same empty slot may both decode, but each stores an equal string, so callers see the
        /// same text either way.
        /// </summary>
        internal static string[] StringCache;
        /// <summary>
        /// Turns bytes [offset, offset + length) of EncodedBytes into a string by UTF-8, stores it
        /// under index, then returns it. The length is a byte count, not a character count, so a
        /// slice holding multi-byte sequences yields a string whose Length is smaller than length.
        /// Encoding.UTF8.GetString throws ArgumentOutOfRangeException when the slice runs past the
        /// end of the array. The store throws IndexOutOfRangeException for an index of 172 or more.
        /// The index, offset and length in each accessor must therefore stay in step with the array
        /// and with the cache size.
        /// </summary>
        private static string Decode(int index, int offset, int length) { string text = global::System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length); StringCache[index] = text; return text; }
        /// <summary>
        /// Pattern shared by all accessors: the null-coalescing operator returns the cached string
        /// when present, and only otherwise calls Decode, whose result is both cached and returned.
        /// GetText0 covers bytes 0 to 10. The next accessor starts at 0 + 11 = 11, and that running
        /// sum of lengths fixes every later offset.
        /// </summary>
        public static string GetText0() => StringCache[0] ?? Decode(0, 0, 11);
        /// <summary>
        /// Offset 11 is the end of the previous 11-byte slice; these 9 bytes end at 20, where
        /// GetText2 begins.
        /// </summary>
        public static string GetText1() => StringCache[1] ?? Decode(1, 11, 9);
        public static string GetText2() => StringCache[2] ?? Decode(2, 20, 7);
        public static string GetText3() => StringCache[3] ?? Decode(3, 27, 14);
        public static string GetText4() => StringCache[4] ?? Decode(4, 41, 3);
        public static string GetText5() => StringCache[5] ?? Decode(5, 44, 7);
        public static string GetText6() => StringCache[6] ?? Decode(6, 51, 13);
        public static string GetText7() => StringCache[7] ?? Decode(7, 64, 10);
        public static string GetText8() => StringCache[8] ?? Decode(8, 74, 12);
        public static string GetText9() => StringCache[9] ?? Decode(9, 86, 16);
        public static string GetText10() => StringCache[10] ?? Decode(10, 102, 15);
        public static string GetText11() => StringCache[11] ?? Decode(11, 117, 14);
        public static string GetText12() => StringCache[12] ?? Decode(12, 131, 30);
        public static string GetText13() => StringCache[13] ?? Decode(13, 161, 9);
        /// <summary>
        /// A one-byte slice decodes to exactly one character, because Encoding.UTF8 substitutes a
        /// replacement character for a byte that is not valid on its own.
        /// </summary>
        public static string GetText14() => StringCache[14] ?? Decode(14, 170, 1);
        public static string GetText15() => StringCache[15] ?? Decode(15, 171, 17);
        public static string GetText16() => StringCache[16] ?? Decode(16, 188, 3);
        public static string GetText17() => StringCache[17] ?? Decode(17, 191, 2);
        public static string GetText18() => StringCache[18] ?? Decode(18, 193, 2);
        public static string GetText19() => StringCache[19] ?? Decode(19, 195, 9);
        /// <summary>
        /// From here to GetText58 most slices are 4 or 5 bytes long and sit back to back; for
        /// example 204 + 4 = 208 is where GetText21 starts.
        /// </summary>
        public static string GetText20() => StringCache[20] ?? Decode(20, 204, 4);
        public static string GetText21() => StringCache[21] ?? Decode(21, 208, 5);
        public static string GetText22() => StringCache[22] ?? Decode(22, 213, 4);
        public static string GetText23() => StringCache[23] ?? Decode(23, 217, 5);
        public static string GetText24() => StringCache[24] ?? Decode(24, 222, 5);
        public static string GetText25() => StringCache[25] ?? Decode(25, 227, 5);
        public static string GetText26() => StringCache[26] ?? Decode(26, 232, 4);
        public static string GetText27() => StringCache[27] ?? Decode(27, 236, 4);
        public static string GetText28() => StringCache[28] ?? Decode(28, 240, 4);
        public static string GetText29() => StringCache[29] ?? Decode(29, 244, 4);
        public static string GetText30() => StringCache[30] ?? Decode(30, 248, 4);
        public static string GetText31() => StringCache[31] ?? Decode(31, 252, 4);
        public static string GetText32() => StringCache[32] ?? Decode(32, 256, 4);
        public static string GetText33() => StringCache[33] ?? Decode(33, 260, 5);
        public static string GetText34() => StringCache[34] ?? Decode(34, 265, 4);
        public static string GetText35() => StringCache[35] ?? Decode(35, 269, 4);
        public static string GetText36() => StringCache[36] ?? Decode(36, 273, 4);
        public static string GetText37() => StringCache[37] ?? Decode(37, 277, 4);
        public static string GetText38() => StringCache[38] ?? Decode(38, 281, 4);
        public static string GetText39() => StringCache[39] ?? Decode(39, 285, 4);
        public static string GetText40() => StringCache[40] ?? Decode(40, 289, 4);
        public static string GetText41() => StringCache[41] ?? Decode(41, 293, 5);
        public static string GetText42() => StringCache[42] ?? Decode(42, 298, 4);
        public static string GetText43() => StringCache[43] ?? Decode(43, 302, 5);
        public static string GetText44() => StringCache[44] ?? Decode(44, 307, 4);
        public static string GetText45() => StringCache[45] ?? Decode(45, 311, 4);
        public static string GetText46() => StringCache[46] ?? Decode(46, 315, 4);
        public static string GetText47() => StringCache[47] ?? Decode(47, 319, 5);
        public static string GetText48() => StringCache[48] ?? Decode(48, 324, 4);
        public static string GetText49() => StringCache[49] ?? Decode(49, 328, 5);
        public static string GetText50() => StringCache[50] ?? Decode(50, 333, 4);
        public static string GetText51() => StringCache[51] ?? Decode(51, 337, 5);
        public static string GetText52() => StringCache[52] ?? Decode(52, 342, 4);
        public static string GetText53() => StringCache[53] ?? Decode(53, 346, 4);
        public static string GetText54() => StringCache[54] ?? Decode(54, 350, 4);
        public static string GetText55() => StringCache[55] ?? Decode(55, 354, 4);
        public static string GetText56() => StringCache[56] ?? Decode(56, 358, 4);
        public static string GetText57() => StringCache[57] ?? Decode(57, 362, 4);
        public static string GetText58() => StringCache[58] ?? Decode(58, 366, 4);
        public static string GetText59() => StringCache[59] ?? Decode(59, 370, 3);
        /// <summary>
        /// One of the three longest slices, with GetText62 and GetText148. 373 + 139 = 512, which
        /// is exactly where GetText61 starts, so even long entries keep the end-to-end layout.
        /// </summary>
        public static string GetText60() => StringCache[60] ?? Decode(60, 373, 139);
        public static string GetText61() => StringCache[61] ?? Decode(61, 512, 74);
        public static string GetText62() => StringCache[62] ?? Decode(62, 586, 170);
        /// <summary>
        /// A zero-length slice at 756: Decode returns an empty string, which is not null. After the
        /// first call the cached value therefore satisfies the ?? and Decode is not called again.
        /// GetText64 starts at the same offset because this entry consumes no bytes.
        /// </summary>
        public static string GetText63() => StringCache[63] ?? Decode(63, 756, 0);
        public static string GetText64() => StringCache[64] ?? Decode(64, 756, 9);
        public static string GetText65() => StringCache[65] ?? Decode(65, 765, 7);
        public static string GetText66() => StringCache[66] ?? Decode(66, 772, 9);
        public static string GetText67() => StringCache[67] ?? Decode(67, 781, 13);
        public static string GetText68() => StringCache[68] ?? Decode(68, 794, 9);
        public static string GetText69() => StringCache[69] ?? Decode(69, 803, 11);
        public static string GetText70() => StringCache[70] ?? Decode(70, 814, 1);
        public static string GetText71() => StringCache[71] ?? Decode(71, 815, 10);
        public static string GetText72() => StringCache[72] ?? Decode(72, 825, 1);
        public static string GetText73() => StringCache[73] ?? Decode(73, 826, 10);
        public static string GetText74() => StringCache[74] ?? Decode(74, 836, 8);
        public static string GetText75() => StringCache[75] ?? Decode(75, 844, 10);
        public static string GetText76() => StringCache[76] ?? Decode(76, 854, 19);
        public static string GetText77() => StringCache[77] ?? Decode(77, 873, 11);
        public static string GetText78() => StringCache[78] ?? Decode(78, 884, 11);
        public static string GetText79() => StringCache[79] ?? Decode(79, 895, 12);
        public static string GetText80() => StringCache[80] ?? Decode(80, 907, 4);
        public static string GetText81() => StringCache[81] ?? Decode(81, 911, 3);
        public static string GetText82() => StringCache[82] ?? Decode(82, 914, 3);
        public static string GetText83() => StringCache[83] ?? Decode(83, 917, 4);
        public static string GetText84() => StringCache[84] ?? Decode(84, 921, 4);
        public static string GetText85() => StringCache[85] ?? Decode(85, 925, 4);
        public static string GetText86() => StringCache[86] ?? Decode(86, 929, 11);
        public static string GetText87() => StringCache[87] ?? Decode(87, 940, 7);
        public static string GetText88() => StringCache[88] ?? Decode(88, 947, 14);
        public static string GetText89() => StringCache[89] ?? Decode(89, 961, 11);
        public static string GetText90() => StringCache[90] ?? Decode(90, 972, 11);
        public static string GetText91() => StringCache[91] ?? Decode(91, 983, 10);
        public static string GetText92() => StringCache[92] ?? Decode(92, 993, 11);
        public static string GetText93() => StringCache[93] ?? Decode(93, 1004, 12);
        public static string GetText94() => StringCache[94] ?? Decode(94, 1016, 15);
        public static string GetText95() => StringCache[95] ?? Decode(95, 1031, 4);
        public static string GetText96() => StringCache[96] ?? Decode(96, 1035, 4);
        public static string GetText97() => StringCache[97] ?? Decode(97, 1039, 4);
        public static string GetText98() => StringCache[98] ?? Decode(98, 1043, 4);
        public static string GetText99() => StringCache[99] ?? Decode(99, 1047, 4);
        public static string GetText100() => StringCache[100] ?? Decode(100, 1051, 4);
        public static string GetText101() => StringCache[101] ?? Decode(101, 1055, 4);
        public static string GetText102() => StringCache[102] ?? Decode(102, 1059, 4);
        public static string GetText103() => StringCache[103] ?? Decode(103, 1063, 4);
        public static string GetText104() => StringCache[104] ?? Decode(104, 1067, 4);
        public static string GetText105() => StringCache[105] ?? Decode(105, 1071, 4);
        public static string GetText106() => StringCache[106] ?? Decode(106, 1075, 4);
        public static string GetText107() => StringCache[107] ?? Decode(107, 1079, 5);
        public static string GetText108() => StringCache[108] ?? Decode(108, 1084, 3);
        public static string GetText109() => StringCache[109] ?? Decode(109, 1087, 2);
        public static string GetText110() => StringCache[110] ?? Decode(110, 1089, 3);
        public static string GetText111() => StringCache[111] ?? Decode(111, 1092, 3);
        public static string GetText112() => StringCache[112] ?? Decode(112, 1095, 3);
        public static string GetText113() => StringCache[113] ?? Decode(113, 1098, 4);
        public static string GetText114() => StringCache[114] ?? Decode(114, 1102, 4);
        public static string GetText115() => StringCache[115] ?? Decode(115, 1106, 4);
        public static string GetText116() => StringCache[116] ?? Decode(116, 1110, 4);
        /// <summary>
        /// 40 bytes from 1114 end at 1154, the offset GetText118 uses.
        /// </summary>
        public static string GetText117() => StringCache[117] ?? Decode(117, 1114, 40);
        public static string GetText118() => StringCache[118] ?? Decode(118, 1154, 4);
        public static string GetText119() => StringCache[119] ?? Decode(119, 1158, 4);
        public static string GetText120() => StringCache[120] ?? Decode(120, 1162, 4);
        public static string GetText121() => StringCache[121] ?? Decode(121, 1166, 4);
        public static string GetText122() => StringCache[122] ?? Decode(122, 1170, 4);
        public static string GetText123() => StringCache[123] ?? Decode(123, 1174, 4);
        public static string GetText124() => StringCache[124] ?? Decode(124, 1178, 4);
        public static string GetText125() => StringCache[125] ?? Decode(125, 1182, 4);
        public static string GetText126() => StringCache[126] ?? Decode(126, 1186, 4);
        public static string GetText127() => StringCache[127] ?? Decode(127, 1190, 4);
        public static string GetText128() => StringCache[128] ?? Decode(128, 1194, 4);
        public static string GetText129() => StringCache[129] ?? Decode(129, 1198, 4);
        public static string GetText130() => StringCache[130] ?? Decode(130, 1202, 4);
        public static string GetText131() => StringCache[131] ?? Decode(131, 1206, 4);
        public static string GetText132() => StringCache[132] ?? Decode(132, 1210, 4);
        public static string GetText133() => StringCache[133] ?? Decode(133, 1214, 17);
        public static string GetText134() => StringCache[134] ?? Decode(134, 1231, 5);
        public static string GetText135() => StringCache[135] ?? Decode(135, 1236, 5);
        public static string GetText136() => StringCache[136] ?? Decode(136, 1241, 3);
        public static string GetText137() => StringCache[137] ?? Decode(137, 1244, 5);
        public static string GetText138() => StringCache[138] ?? Decode(138, 1249, 17);
        public static string GetText139() => StringCache[139] ?? Decode(139, 1266, 8);
        public static string GetText140() => StringCache[140] ?? Decode(140, 1274, 9);
        public static string GetText141() => StringCache[141] ?? Decode(141, 1283, 8);
        public static string GetText142() => StringCache[142] ?? Decode(142, 1291, 14);
        public static string GetText143() => StringCache[143] ?? Decode(143, 1305, 13);
        public static string GetText144() => StringCache[144] ?? Decode(144, 1318, 9);
        public static string GetText145() => StringCache[145] ?? Decode(145, 1327, 25);
        public static string GetText146() => StringCache[146] ?? Decode(146, 1352, 36);
        public static string GetText147() => StringCache[147] ?? Decode(147, 1388, 14);
        /// <summary>
        /// 138 bytes from 1402 end at 1540, where GetText149 begins.
        /// </summary>
        public static string GetText148() => StringCache[148] ?? Decode(148, 1402, 138);
        public static string GetText149() => StringCache[149] ?? Decode(149, 1540, 6);
        public static string GetText150() => StringCache[150] ?? Decode(150, 1546, 7);
        public static string GetText151() => StringCache[151] ?? Decode(151, 1553, 6);
        public static string GetText152() => StringCache[152] ?? Decode(152, 1559, 8);
        public static string GetText153() => StringCache[153] ?? Decode(153, 1567, 12);
        public static string GetText154() => StringCache[154] ?? Decode(154, 1579, 4);
        public static string GetText155() => StringCache[155] ?? Decode(155, 1583, 3);
        public static string GetText156() => StringCache[156] ?? Decode(156, 1586, 2);
        public static string GetText157() => StringCache[157] ?? Decode(157, 1588, 3);
        public static string GetText158() => StringCache[158] ?? Decode(158, 1591, 4);
        public static string GetText159() => StringCache[159] ?? Decode(159, 1595, 4);
        public static string GetText160() => StringCache[160] ?? Decode(160, 1599, 4);
        public static string GetText161() => StringCache[161] ?? Decode(161, 1603, 3);
        public static string GetText162() => StringCache[162] ?? Decode(162, 1606, 4);
        public static string GetText163() => StringCache[163] ?? Decode(163, 1610, 4);
        public static string GetText164() => StringCache[164] ?? Decode(164, 1614, 19);
        public static string GetText165() => StringCache[165] ?? Decode(165, 1633, 7);
        public static string GetText166() => StringCache[166] ?? Decode(166, 1640, 11);
        public static string GetText167() => StringCache[167] ?? Decode(167, 1651, 21);
        /// <summary>
        /// 31 bytes from 1672 end at 1703, the offset of GetText169.
        /// </summary>
        public static string GetText168() => StringCache[168] ?? Decode(168, 1672, 31);
        public static string GetText169() => StringCache[169] ?? Decode(169, 1703, 8);
        public static string GetText170() => StringCache[170] ?? Decode(170, 1711, 15);
        /// <summary>
        /// Last accessor: its single byte at 1726 means the slices together reach 1727 bytes, so
        /// EncodedBytes must hold at least 1727 entries or this call throws.
        /// </summary>
        public static string GetText171() => StringCache[171] ?? Decode(171, 1726, 1);
        /// <summary>
        /// Runs once, before the first access to any static member of StringResources, and is the
        /// only place either field is assigned. Both steps must finish before an accessor runs.
        /// Without the cache array the first lookup would throw NullReferenceException. Without the
        /// byte rewrite, Decode would read the stored form instead of the text.
        /// </summary>
        static StringResources()
        {
            // 172 slots, one for each accessor from GetText0 to GetText171. Adding an accessor
            // means raising this size, otherwise its store in Decode throws.
            StringCache = new string[172];
            // Stored form of all the text; these bytes become valid UTF-8 input for Decode only
            // after the loop below has run.
            EncodedBytes = new byte[]{248, 206, 203, 208, 205, 195, 201, 141, 192, 202, 206, 245, 206, 210, 201, 199, 212, 218, 209, 213, 238, 205, 217, 206, 215, 221, 196, 225, 222, 216, 218, 208, 199, 238, 236, 224, 239, 201, 229, 225, 231, 163, 251, 161, 192, 238, 232, 224, 186, 166, 184, 181, 190, 220, 253, 233, 247, 244, 255, 227, 239, 183, 169, 181, 198, 203, 187, 157, 143, 155, 137, 205, 223, 195, 204, 193, 181, 147, 139, 151, 155, 156, 157, 217, 195, 223, 208, 221, 182, 154, 131, 129, 154, 150, 141, 187, 171, 166, 173, 233, 243, 239, 224, 237, 132, 172, 172, 165, 163, 181, 144, 160, 162, 175, 248, 228, 254, 243, 252, 142, 166, 178, 164, 180, 130, 178, 172, 161, 10, 22, 8, 119, 114, 1, 4, 89, 80, 66, 83, 73, 67, 67, 88, 85, 95, 85, 92, 80, 80, 88, 21, 16, 110, 87, 27, 28, 30, 25, 31, 28, 46, 37, 124, 123, 111, 124, 100, 104, 102, 46, 47, 77, 111, 116, 112, 108, 116, 124, 56, 127, 119, 115, 121, 110, 50, 124, 126, 49, 244, 151, 178, 47, 74, 37, 88, 73, 8, 6, 0, 8, 17, 129, 224, 199, 72, 13, 20, 2, 84, 17, 8, 28, 25, 81, 12, 19, 21, 93, 24, 20, 31, 20, 90, 29, 47, 34, 46, 103, 57, 42, 46, 61, 108, 36, 41, 39, 104, 35, 42, 34, 116, 57, 53, 41, 112, 50, 44, 105, 124, 96, 55, 33, 120, 58, 63, 35, 132, 198, 199, 223, 128, 216, 201, 207, 207, 141, 193, 215, 207, 137, 201, 145, 204, 149, 213, 201, 141, 145, 209, 137, 211, 157, 209, 220, 196, 153, 213, 212, 233, 165, 231, 238, 233, 161, 227, 253, 247, 240, 174, 246, 231, 241, 170, 227, 246, 250, 251, 183, 255, 232, 254, 179, 226, 247, 246, 191, 242, 248, 247, 187, 142, 132, 139, 145, 192, 151, 128, 158, 204, 155, 140, 146, 158, 201, 148, 149, 142, 213, 136, 137, 138, 135, 210, 137, 138, 135, 222, 146, 133, 129, 218, 135, 190, 173, 230, 166, 170, 187, 226, 187, 161, 165, 238, 187, 175, 183, 234, 183, 187, 169, 246, 238, 164, 240, 244, 129, 252, 236, 164, 163, 183, 164, 188, 137, 93, 1, 84, 117, 0, 16, 94, 72, 65, 90, 67, 77, 67, 123, 83, 15, 70, 103, 22, 6, 108, 90, 95, 68, 81, 95, 85, 115, 95, 89, 72, 105, 36, 77, 97, 101, 107, 66, 109, 99, 99, 100, 101, 115, 84, 98, 103, 124, 121, 119, 125, 107, 98, 67, 50, 34, 118, 118, 124, 116, 98, 114, 112, 73, 29, 65, 20, 53, 64, 80, 62, 8, 1, 6, 14, 21, 10, 30, 68, 90, 30, 30, 20, 28, 10, 26, 24, 1, 46, 93, 23, 29, 25, 21, 21, 25, 30, 57, 41, 58, 38, 51, 16, 99, 50, 43, 47, 53, 41, 20, 44, 36, 40, 62, 119, 5, 112, 43, 46, 60, 33, 59, 121, 121, 121, 43, 112, 124, 133, 131, 244, 135, 218, 199, 217, 192, 192, 205, 193, 200, 202, 212, 216, 249, 148, 207, 208, 204, 211, 221, 223, 220, 209, 219, 213, 205, 234, 153, 192, 221, 255, 230, 234, 250, 177, 243, 248, 229, 247, 238, 226, 239, 231, 238, 232, 222, 233, 198, 167, 229, 194, 177, 255, 252, 241, 251, 245, 190, 226, 255, 225, 248, 136, 183, 159, 195, 199, 199, 195, 145, 198, 202, 207, 160, 136, 131, 150, 138, 147, 159, 215, 150, 156, 157, 211, 129, 221, 219, 172, 223, 201, 148, 149, 150, 162, 174, 180, 170, 175, 172, 164, 168, 190, 160, 175, 165, 163, 152, 167, 164, 185, 179, 189, 165, 130, 241, 227, 186, 190, 186, 180, 180, 138, 160, 254, 169, 118, 5, 23, 64, 67, 78, 75, 72, 125, 64, 65, 66, 78, 66, 88, 121, 20, 4, 84, 86, 89, 99, 75, 23, 78, 111, 30, 14, 66, 82, 89, 69, 118, 87, 38, 54, 122, 98, 124, 36, 45, 127, 47, 64, 104, 99, 118, 106, 115, 127, 55, 125, 127, 107, 125, 50, 73, 77, 63, 76, 61, 56, 114, 124, 6, 14, 27, 70, 70, 14, 8, 30, 93, 31, 19, 17, 10, 6, 23, 13, 6, 30, 21, 22, 20, 22, 0, 14, 6, 26, 19, 26, 19, 5, 7, 74, 54, 57, 45, 58, 50, 46, 63, 62, 39, 55, 51, 61, 53, 44, 45, 43, 41, 100, 113, 118, 14, 55, 51, 51, 55, 21, 57, 61, 51, 7, 53, 33, 194, 139, 149, 137, 130, 143, 255, 196, 216, 198, 128, 156, 134, 139, 132, 232, 213, 223, 209, 223, 215, 218, 216, 157, 143, 147, 156, 145, 248, 214, 217, 208, 170, 182, 168, 165, 174, 201, 227, 225, 230, 230, 242, 161, 187, 167, 164, 165, 178, 218, 246, 253, 236, 240, 245, 249, 178, 186, 212, 244, 224, 254, 247, 240, 163, 133, 142, 134, 172, 157, 141, 131, 134, 195, 221, 193, 202, 199, 169, 138, 158, 158, 148, 217, 195, 223, 208, 221, 179, 157, 148, 131, 153, 158, 144, 163, 175, 185, 187, 160, 161, 161, 236, 240, 226, 239, 224, 146, 163, 181, 173, 164, 182, 251, 229, 249, 242, 255, 142, 178, 189, 167, 181, 181, 246, 234, 244, 249, 10, 111, 65, 90, 94, 67, 77, 84, 2, 30, 0, 107, 118, 98, 99, 117, 116, 124, 127, 112, 120, 104, 89, 95, 98, 123, 117, 120, 117, 23, 247, 162, 42, 72, 105, 123, 120, 106, 104, 64, 103, 103, 105, 96, 77, 110, 106, 97, 58, 38, 56, 53, 62, 90, 100, 105, 119, 125, 99, 120, 121, 121, 52, 40, 74, 71, 72, 38, 8, 9, 31, 8, 22, 67, 93, 65, 74, 71, 40, 0, 20, 28, 12, 17, 94, 66, 92, 81, 82, 36, 25, 21, 2, 31, 84, 72, 106, 103, 104, 1, 43, 38, 43, 37, 54, 99, 125, 97, 106, 103, 13, 54, 10, 51, 55, 45, 49, 127, 97, 125, 126, 115, 2, 52, 37, 56, 56, 32, 222, 194, 199, 199, 142, 146, 140, 197, 199, 202, 195, 201, 195, 209, 199, 205, 223, 210, 192, 212, 215, 217, 141, 208, 193, 213, 129, 217, 211, 222, 217, 221, 239, 226, 251, 232, 248, 230, 234, 252, 246, 163, 160, 204, 178, 198, 164, 200, 174, 217, 184, 216, 200, 214, 218, 179, 243, 229, 249, 247, 219, 216, 194, 166, 141, 216, 175, 185, 163, 219, 173, 160, 178, 215, 134, 149, 159, 151, 137, 138, 149, 141, 149, 157, 159, 139, 145, 152, 134, 146, 163, 158, 131, 133, 151, 144, 234, 174, 166, 173, 171, 171, 236, 175, 167, 165, 175, 179, 163, 231, 176, 173, 191, 251, 189, 183, 186, 255, 179, 187, 242, 167, 184, 180, 246, 190, 160, 176, 71, 5, 78, 91, 75, 74, 95, 70, 75, 83, 87, 72, 66, 66, 81, 80, 83, 95, 72, 93, 87, 81, 81, 82, 93, 85, 93, 87, 68, 86, 71, 65, 115, 123, 123, 96, 106, 119, 121, 105, 118, 98, 112, 111, 105, 115, 116, 119, 124, 119, 117, 111, 123, 103, 121, 112, 97, 116, 114, 116, 119, 122, 72, 73, 68, 55, 56, 1, 23, 28, 5, 14, 3, 15, 36, 19, 15, 17, 1, 33, 19, 8, 19, 89, 94, 157, 252, 233, 82, 67, 94, 65, 86, 48, 54, 85, 98, 107, 170, 201, 218, 111, 27, 36, 44, 39, 47, 54, 53, 103, 32, 44, 41, 48, 28, 48, 45, 52, 21, 51, 52, 60, 30, 36, 59, 53, 49, 39, 138, 150, 136, 133, 142, 237, 217, 222, 130, 158, 128, 141, 134, 245, 193, 200, 213, 205, 217, 219, 210, 218, 156, 128, 146, 159, 144, 248, 197, 228, 205, 198, 254, 238, 229, 169, 179, 175, 160, 173, 210, 226, 244, 233, 166, 186, 164, 165, 249, 250, 246, 247, 241, 235, 188, 255, 247, 179, 255, 225, 243, 249, 241, 241, 202, 195, 141, 155, 156, 128, 158, 205, 203, 205, 192, 179, 147, 137, 196, 145, 146, 158, 216, 137, 140, 144, 155, 143, 147, 158, 208, 144, 133, 215, 149, 145, 167, 162, 166, 160, 189, 187, 190, 172, 182, 172, 178, 239, 182, 168, 179, 160, 168, 168, 176, 188, 178, 179, 242, 184, 170, 182, 253, 159, 185, 135, 166, 186, 76, 66, 68, 76, 14, 2, 98, 66, 76, 106, 78, 85, 67, 85, 69, 70, 78, 82, 78, 92, 30, 18, 127, 82, 95, 94, 81, 95, 82, 23, 22, 114, 111, 127, 37, 77, 103, 124, 103, 45, 126, 35, 83, 100, 106, 98, 103, 113, 55, 84, 122, 115, 123, 124, 104, 61, 92, 102, 125, 115, 115, 101, 56, 83, 24, 2, 13, 7, 10, 3, 21, 35, 3, 14, 5, 77, 53, 14, 30, 0, 86, 57, 13, 10, 42, 6, 12, 24, 94, 58, 3, 51, 25, 24, 0, 89, 3, 56, 27, 48, 61, 59, 41, 32, 98, 63, 96, 2, 41, 41, 50, 32, 40, 47, 12, 54, 115, 21, 47, 50, 60, 115, 125, 18, 57, 58, 36, 39, 207, 216, 219, 139, 224, 218, 193, 207, 199, 209, 226, 212, 213, 243, 221, 213, 223, 242, 203, 251, 209, 208, 200, 244, 193, 224, 201, 194, 194, 210, 217, 243, 248, 226, 237, 231, 234, 227, 245, 195, 227, 238, 229, 210, 239, 253, 225, 208, 201, 217, 203, 221, 211, 210, 223, 206, 211, 199, 209, 223, 192, 218, 241, 199, 171, 162, 172, 186, 175, 188, 142, 152, 145, 195, 132, 128, 146, 134, 203, 150, 142, 148, 138, 152, 153, 154, 211, 152, 159, 134, 156, 144, 130, 146, 144, 218, 250, 228, 187, 173, 173, 174, 190, 169, 237, 174, 174, 181, 233, 180, 160, 166, 187, 169, 188, 246, 173, 171, 179, 175, 179, 180, 181, 254, 165, 178, 184, 179, 5, 91, 90, 64, 67, 78, 94, 84, 114, 66, 84, 73, 6, 72, 81, 81, 73, 82, 92, 92, 30, 75, 84, 88, 18, 64, 95, 68, 68, 84, 81, 21, 108, 100, 100, 109, 107, 125, 34, 34, 113, 103, 99, 96, 116, 99, 43, 86, 127, 119, 125, 122, 106, 122, 120, 61, 116, 124, 124, 117, 115, 101, 62};
            // Rewrites each byte in place by XOR with its own index and with 170. The int result
            // is cast back to byte, which keeps only the low eight bits. For index 256, 256 ^ 170
            // = 426 has the same low byte as 0 ^ 170, so the effective mask repeats every 256
            // bytes. XOR is its own inverse, so a second pass would restore the stored form. The
            // loop must run exactly once, which placing it in the static constructor ensures.
            for (int index = 0; index < EncodedBytes.Length; index++) { EncodedBytes[index] = (byte)(EncodedBytes[index] ^ index ^ 170); }
        }
    }
}
namespace SyteDor.Sources
{

/// <summary>
/// No explicit values are given, so the members are numbered 0 to 4 in declaration order and Photo
/// is default(FileCategory). Reordering them changes any integer value already stored or compared.
/// </summary>
public enum FileCategory { Photo, Video, Audio, Document, Archive }
/// <summary>
/// Present is 0 and is what an unset FileState holds; RecycleBin is 1 and Thumbnail is 2, following
/// declaration order.
/// </summary>
public enum FileState { Present, RecycleBin, Thumbnail }

/// <summary>
/// Acceso de LECTURA a los datos de un telefono. Un telefono es un volumen: podemos pedir "las fotos" sin
/// saber si las sacamos por un puerto USB abierto, por depuracion root, de una carpeta, o de una imagen de disco.
/// </summary>
public interface IPhoneSource : IDisposable {
/// <summary>
/// Display label of the source; the contract places no format or uniqueness rule on it.
/// </summary>
public string Name { get; }
/// <summary>
/// Which SourceKind value backs this source, read-only for the source's lifetime as far as the
/// contract shows.
/// </summary>
public SourceKind Kind { get; }
/// <summary>
/// Information about the device behind the source; the interface exposes it read-only and does not
/// say whether it may be null.
/// </summary>
public DeviceInfo Device { get; }
/// <summary>Lectura de la BD del dispositivo Y del contenido PROPIO de las apps (msgstore, WhatsApp...).
/// En un telefono sin cuenta blanca solo la SAF da acceso al contenido privado; una extraccion por USB no.</summary>
public bool CanReadPrivateData { get; }
/// <summary>Todos los ficheros bajo una carpeta, recursivo.</summary>
public IEnumerable<PhoneFile> List(string folder, CancellationToken ct = default);
/// <summary>Existe esta carpeta en el telefono (p. ej. WhatsApp/Databases). En USB el listado recursivo devuelve
/// cero SIN decir si falla o si no hay nada; comprobarlo es lo que distingue "no lo vi" de "no existe".</summary>
public bool FolderExists(string folder);
/// <summary>Copia un fichero a un destino local, completo o solo su arranque. Devuelve si pudo.</summary>
public bool CopyTo(PhoneFile file, string localPath, CancellationToken ct = default);
/// <summary>Solo los primeros bytes (se usa para distinguir una BD de un fichero de texto con el mismo nombre).</summary>
public byte[] ReadHead(PhoneFile file, int max);
/// <summary>Las RAICES donde se almacena el contenido del usuario, ya resueltas: texto para direccionar (/sdcard,
/// /storage/emulated/0) y referencia INTERNA de la fuente (que en montaje es la carpeta local). Definir que es
/// "mi carpeta" de escritura esta repetido en cada front; este es el unico lugar. Las de almacenamiento
/// de usuario (no /storage/emulated/0/DCIM sino lo que haya detras), no las abstractas FS_Roots.root de FlashTool.</summary>
public IReadOnlyList<(string Name, string Folder)> StorageRoots();
/// <summary>Lee varios ficheros RECICLANDO la conexion: el listado no le basta a un asistente para decidir
/// que traer, porque hay que mirar los bytes -cabecera y trailer- y eso, en USB, se hace leyendo todo el fichero.
/// Cada <paramref name="consume"/> recibe un flujo cuya longitud se da por adelantado (el protocolo lo exige) y
/// que se ha de vaciar ENTERO: si el consumidor corta antes, el canal queda desalineado y las siguientes lecturas
/// leerian basura sin decirlo.</summary>
public void ReadMany(IEnumerable<PhoneFile> files, Action<PhoneFile, Stream> consume, CancellationToken ct = default);
}
/// <summary>
/// Four ways a source reaches the phone, matching the volume kinds described on IPhoneSource.
/// AdbDevice is 0 and thus default(SourceKind), so an unset Kind value reads as AdbDevice.
/// </summary>
public enum SourceKind { AdbDevice, AdbRoot, LocalFolder, DiskImage }
}
