using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;

namespace Tests.CaldelixNetLib
{
    /// <summary>
    /// Test data through CaldelixNetLib's own classes: a key segment on a field of a record, a data
    /// file created from a caldelixFileSpec, records inserted, all in a fresh folder.
    /// </summary>
    internal static class BtrieveFiles
    {
        internal const short Unique = 0, Duplicates = (short)CaldelixFlagKey.Duplicate, ModifiableDuplicates = (short)(CaldelixFlagKey.Duplicate | CaldelixFlagKey.Modifiable);

        internal static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "btrieve-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            CaldelixNetManager.InitBtrieve(dir, null);
            return dir;
        }

        /// <summary>
        /// A segment on a field of T given by its path ("etCiv.numero"); type 14 unsigned binary,
        /// 1 integer, 0 string.
        /// </summary>
        internal static InteropBtrieve.caldelixKey Segment<T>(string fieldPath, short length, byte type, short flags = Duplicates)
        {
            Type t = typeof(T);
            int offset = 0;
            foreach (var name in fieldPath.Split('.'))
            {
                offset += (int)Marshal.OffsetOf(t, name);
                t = t.GetField(name).FieldType;
            }
            return new InteropBtrieve.caldelixKey { Position = (short)(offset + 1), Length = length, Type = type, IndexFlag = (short)(flags | (short)CaldelixFlagKey.Extended_Type) };
        }

        internal static CaldelixErrorEnum Create<T>(string path, params InteropBtrieve.caldelixKey[][] keys) where T : struct
            => Create<T>(path, 0, keys);

        /// <summary>
        /// A file whose records end with a variable zone of up to variableZone bytes.
        /// </summary>
        internal static CaldelixErrorEnum Create<T>(string path, short variableZone, params InteropBtrieve.caldelixKey[][] keys) where T : struct
        {
            var segments = keys.SelectMany(k => k.Select((s, i) =>
            {
                if (i < k.Length - 1) s.IndexFlag |= (short)CaldelixFlagKey.Segmented;
                return s;
            })).ToArray();
            var spec = new InteropBtrieve.caldelixFileSpec
            {
                Length = (short)(Marshal.SizeOf(typeof(T)) - variableZone),
                Flags = (short)(variableZone > 0 ? 1 : 0),
                PageSize = 4096,
                NumberIndex = (byte)keys.Length,
                arKeys = segments,
            };
            using (var file = new CaldelixFileBase<T>(path))
                return file.CreateNewFile(spec);
        }

        internal static void Insert<T>(string path, params T[] records) where T : struct
        {
            using (var file = new CaldelixFileBase<T>(path))
            {
                if (file.Open(0) != 0)
                    throw new InvalidOperationException("open " + path);
                foreach (var r in records)
                {
                    var rec = r;
                    var status = file.Index(CaldelixOperationEnum.BINSERT, ref rec);
                    if (status != CaldelixErrorEnum.NO_ERROR)
                        throw new InvalidOperationException("insert " + status);
                }
            }
        }

        /// <summary>
        /// A fixed char field as the files hold it: the text, padded to its width with spaces.
        /// </summary>
        internal static char[] Text(string s, int width) => s.PadRight(width).Substring(0, width).ToCharArray();
    }
}
