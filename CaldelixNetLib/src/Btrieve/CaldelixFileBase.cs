/*
 * Wraps one Btrieve file whose records are the struct T, and keeps four unmanaged blocks for the
 * object's lifetime: a work data buffer, the 128-byte position block through which the engine
 * tracks the file's position, a 4-byte data length slot and a 256-byte key buffer. Most engine
 * calls go through the private CaldelixCall, which writes the data length and builds the key
 * buffer from typed parameters. Afterwards it records the length read, the key bytes and any
 * physical position returned. Index marshals T into the data buffer before the call and back out
 * after it, and for lock-biased operations it retries conflict statuses 80 to 85 for about 15
 * seconds. Close frees all four blocks, after which Open fails with ERROR_BUFFER_INIT, so an
 * instance cannot be reopened.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetLib.Btrieve
{
    public class CaldelixFileBase<T> : ICaldelixFileBase, IDisposable where T : struct {
        #region Properties
        /// <summary>
        /// Last status stored by Open and Index; 0 is success and the other values match
        /// CaldelixErrorEnum.
        /// </summary>
        public int ErrorCaldelix { get; set; } = 0;
        public string FileName { get; internal set; } = "";
        /// <summary>
        /// Key number of the latest Open or Index call, -1 until the first one; it is set even when
        /// that call fails.
        /// </summary>
        public int caldelixCurKey { get; internal set; }
        public bool IsOpen { get; internal set; } = false;
        public byte[] DataBuffer { get; set; }
        public short BufferLength { get; set; }
        /// <summary>
        /// Data length that CaldelixCall sends when no explicit length is given, and the fallback
        /// size Index uses after DATA_BUFFER_LENGTH.
        /// </summary>
        public int RecordLength { get; internal set; }
        /// <summary>
        /// Byte count the engine left in the data length slot after the last successful
        /// CaldelixCall; 0 after a failed one.
        /// </summary>
        public int ReadRecordLength { get; internal set; }
        /// <summary>
        /// Key bytes captured after the last successful CaldelixCall, sized to the key length sent
        /// (255 when no key parameter was given); null until the first success.
        /// </summary>
        public byte[] BinaryKey { get { return _keyBinary; } }
        public CalbeVo.Diagnostic.ILogManager Log { get; private set; }

        #region Btrieve Buffer
        /// <summary>
        /// Buffer en lecture sequentiels
        /// </summary>
        private IntPtr ptrBuffer = IntPtr.Zero;
        /// <summary>
        /// Position block of the file
        /// </summary>
        private IntPtr ptrPosBlock = IntPtr.Zero;
        /// <summary>
        /// The data length as a 4-byte int: it is written before each call and overwritten by the
        /// engine with the length actually returned.
        /// </summary>
        private IntPtr ptrDataLen = IntPtr.Zero;
        /// <summary>
        /// 256-byte key buffer; CaldelixCall clears and fills its first 255 bytes, and
        /// CreateNewFile places the file name here.
        /// </summary>
        private IntPtr ptrKey = IntPtr.Zero;
        #endregion
        #endregion
        #region Constructors

        /// <summary>
        /// Initialisation du lien sur le fichier Caldelix
        /// </summary>
        /// <param name="nameFile"></param>
        /// <param name="logger"></param>
        public CaldelixFileBase(string nameFile, CalbeVo.Diagnostic.ILogManager logger=null)
        {
            Log = logger;
            FileName = nameFile;

            // 32 KB record maximum; with the 20 extra bytes the work buffer is 32788 bytes long.
            this.RecordLength = 32 * 1024;
            this.caldelixCurKey = -1;
            int lenBufferWork = this.RecordLength + 20;

            this.ptrBuffer = Marshal.AllocHGlobal(lenBufferWork);
            // Btrieve requires a 128-byte position block per open file; the engine fills it on
            // open and reads it on every later call.
            this.ptrPosBlock = Marshal.AllocHGlobal(128);
            this.ptrDataLen = Marshal.AllocHGlobal(4);
            this.ptrKey = Marshal.AllocHGlobal(256);
            // AllocHGlobal leaves the memory uninitialised, so the work buffer is zeroed through a
            // managed copy.
            byte[] buf = new byte[lenBufferWork];
            for (int i = 0; i < lenBufferWork; i++)
                buf[i] = 0;
            Marshal.Copy(buf, 0, this.ptrBuffer, lenBufferWork);
        }

        #endregion

        #region Methods

        #region Entry point
        /// <summary>
        /// Create a file btrieve with structine file
        /// </summary>
        /// <param name="specFile"></param>
        /// <returns></returns>
        public CaldelixErrorEnum CreateNewFile(InteropBtrieve.caldelixFileSpec specFile) {
            // The file name is copied as ANSI bytes including the terminating NUL (Length + 1
            // bytes) into the key buffer, where the create call reads the path.
            IntPtr ptrNameFile = Marshal.StringToHGlobalAnsi(FileName);
            IntPtr ptrNameFileRead = ptrNameFile;
            IntPtr ptrBuffW = ptrKey;
            for (int i = 0; i <= FileName.Length; i++) {
                Marshal.WriteByte(ptrBuffW, Marshal.ReadByte(ptrNameFileRead));
                ptrNameFileRead = IntPtr.Add(ptrNameFileRead, 1);
                ptrBuffW = IntPtr.Add(ptrBuffW, 1);
            }
            Marshal.FreeHGlobal(ptrNameFile);

            // Data length is the 16-byte file header plus 16 bytes per key spec, so 2 keys give
            // 48.
            var count = 16 + (16 * specFile.arKeys.Count());
            Marshal.WriteInt32(ptrDataLen, count);

            try {
                var ptrBufW = ptrBuffer;
                // Header layout: record length at offset 0, page size at 2, index count at 4,
                // record count at 6. Offsets 10 to 15 are skipped, and the key specs start at 16.
                Marshal.WriteInt16(ptrBufW, specFile.Length);
                ptrBufW += 2;
                Marshal.WriteInt16(ptrBufW, specFile.PageSize);
                ptrBufW += 2;
                Marshal.WriteInt16(ptrBufW, (short)specFile.NumberIndex);
                ptrBufW += 2;
                Marshal.WriteInt32(ptrBufW, specFile.NumberRecords);
                ptrBufW += 4;
                ptrBufW += 6;
                for (int i = 0; i < specFile.arKeys.Count(); i++) {
                    Marshal.StructureToPtr(specFile.arKeys[i], ptrBufW, false);
                    ptrBufW += 16;
                }
            }
            catch {
                // A marshalling failure returns before the engine is called, so no file is
                // created.
                return CaldelixErrorEnum.ERROR_BUFFER_INIT;
            }
            return (CaldelixErrorEnum)InteropBtrieve.caldelixCall((short)CaldelixOperationEnum.BCREATE, ptrPosBlock, ptrBuffer, ptrDataLen, ptrKey, 255, (char)255);
        }
        /// <summary>
        /// Open btrieve file
        /// </summary>
        /// <param name="cle"></param>
        /// <returns></returns>
        public int Open(int cle = 0) {
            if (cle < 0) cle = 0;

            // Close frees this buffer, so a closed instance is refused here.
            if (ptrBuffer == IntPtr.Zero) {
                this.ErrorCaldelix = (int)CaldelixErrorEnum.ERROR_BUFFER_INIT;
                return this.ErrorCaldelix;
            }
            //
            // open file btrieve
            // 
            if (IsOpen) {
                // When the file is already open the engine is not called again and 0 is returned,
                // leaving ErrorCaldelix unchanged.
                Log?.Warning($"CaldelixFileBase.Open - {FileName} already open");
                return 0;
            }

            // The string argument makes CaldelixCall copy the file name into the key buffer, and
            // the default 32 KB data length is sent.
            ErrorCaldelix = this.CaldelixCall(CaldelixOperationEnum.BOPEN, cle, FileName);
            this.caldelixCurKey = cle;
            // en cas de conflit on réessai pendant +- 15s
            if (ErrorCaldelix >= (int)CaldelixErrorEnum.CONFLICT && ErrorCaldelix <= (int)CaldelixErrorEnum.FILE_INUSE) {
                // Statuses 80 to 85 are retried back to back until a different status comes back
                // or 150,000,000 ticks, which is 15 seconds, have passed.
                var now = DateTime.Now;
                while (((DateTime.Now.Ticks - now.Ticks) < 150000000) && (ErrorCaldelix >= (int)CaldelixErrorEnum.CONFLICT && ErrorCaldelix <= (int)CaldelixErrorEnum.FILE_INUSE))
                    ErrorCaldelix = this.CaldelixCall(CaldelixOperationEnum.BOPEN, cle, FileName);
            }

            // END_OF_FILE (9) also counts as a successful open.
            if (ErrorCaldelix == (int)CaldelixErrorEnum.NO_ERROR || ErrorCaldelix == (int)CaldelixErrorEnum.END_OF_FILE)
                IsOpen = true;
            else {
                // Status 30 leaves the file closed like any other failure but is not logged.
                if (ErrorCaldelix != (int)CaldelixErrorEnum.NOT_A_BTRIEVE_FILE) // Fichier non Btrieve : pas d'erreur journalisée
                    Log?.Error($"CaldelixFileBase.Open - {FileName} failed to open : {ErrorCaldelix}");
                IsOpen = false;
            }

            return ErrorCaldelix;
        }
        /// <summary>
        /// Close file and release ressources allocated
        /// </summary>
        /// <returns></returns>
        public int Close() {

            // A default T only fills the ref parameter of Index; whatever the buffer holds after
            // the close is read back into it and dropped.
            var emptyRecord = new T();
            var retour = 0;
            if (IsOpen) {
                // Key 0 and the size of T are sent as the data length; IsOpen is cleared only when
                // the engine returns 0.
                retour = (int)Index(CaldelixOperationEnum.BCLOSE, 0, ref emptyRecord);
                this.IsOpen = retour == 0 ? false : true;
                if (IsOpen)
                    Log?.Error($"CaldelixFileBase.Close - {FileName} unable to close : {retour}.");
            }

            // The blocks are freed whether or not the close succeeded, and each pointer is zeroed
            // so that a second Close or Dispose skips it.
            if (ptrBuffer != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptrBuffer);
                ptrBuffer = IntPtr.Zero;
            }

            if (ptrPosBlock != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptrPosBlock);
                ptrPosBlock = IntPtr.Zero;
            }
            if (ptrDataLen != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptrDataLen);
                ptrDataLen = IntPtr.Zero;
            }
            if (ptrKey != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptrKey);
                ptrKey = IntPtr.Zero;
            }

            return retour;
        }
        /// <summary>
        /// Retourne les informations d'un fichier BTrieve
        /// </summary>
        /// <returns></returns>
        public BtrieveFileInfo GetInfoFile() {
            // BSTAT sends the default 32 KB length with a zeroed key. On success the file spec at
            // the start of the data buffer is converted to BtrieveFileInfo; otherwise null is
            // returned. ErrorCaldelix is not updated either way.
            if (CaldelixCall(CaldelixOperationEnum.BSTAT, 0) == 0)
                return CaldelixNetLib.Converter.CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixFileSpec, BtrieveFileInfo>((InteropBtrieve.caldelixFileSpec)Marshal.PtrToStructure(ptrBuffer, typeof(InteropBtrieve.caldelixFileSpec)));
            else
                return null;
        }
        /// <summary>
        /// Index btrieve operation
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public CaldelixErrorEnum Index(CaldelixOperationEnum operation, ref T data) {
            // This overload always uses key 0 with the exact size of T, and it does not retry
            // after DATA_BUFFER_LENGTH as the overload below does.
            return Index(operation, 0, Marshal.SizeOf(typeof(T)), ref data);
        }
        /// <summary>
        /// Index btrieve operation
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="numeroCle"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public CaldelixErrorEnum Index(CaldelixOperationEnum operation, int numeroCle, ref T data, params object[] paramsKey) {
            // The first attempt uses the size of T. On status 22 the call is repeated with
            // RecordLength (32768 bytes), marshalling again the value read back after the first
            // attempt.
            var retour = Index(operation, numeroCle, Marshal.SizeOf(typeof(T)), ref data, paramsKey);
            if (retour == CaldelixErrorEnum.DATA_BUFFER_LENGTH)
                retour = this.Index(operation, numeroCle, this.RecordLength, ref data, paramsKey);
            return retour;
        }
        /// <summary>
        /// Index btrieve operation
        /// </summary>
        /// <param name="operation">operation btrieve</param>
        /// <param name="numeroCle">numero of key</param>
        /// <param name="lenghtBuffer">length of buffer of data</param>
        /// <param name="data">data of structure</param>
        /// <returns></returns>
        public CaldelixErrorEnum Index(CaldelixOperationEnum operation, int numeroCle, int lenghtBuffer, ref T data, params object[] paramsKey) {

            // Only BSTAT keeps a negative key number; CaldelixCall sends -1 as key 255.
            if (numeroCle < 0 && operation != CaldelixOperationEnum.BSTAT) numeroCle = 0;

            try {
                // The struct is written into the buffer before every operation, because inserts
                // and updates read it and direct gets read the position from it.
                // The record's bytes are cleared first: a text field is written only up to its first
                // NUL, which would leave the rest of the last record read behind it.
                Marshal.Copy(new byte[Marshal.SizeOf(typeof(T))], 0, ptrBuffer, Marshal.SizeOf(typeof(T)));
                Marshal.StructureToPtr(data, ptrBuffer, false);
            }
            catch  {
                return CaldelixErrorEnum.ERROR_BUFFER_INIT;
            }
            // A null or empty paramsKey goes to the call without key parameters, which sends key
            // length 255.
            if (paramsKey == null || paramsKey.Count() == 0)
                ErrorCaldelix = CaldelixCall(operation, numeroCle, lenghtBuffer);
            else
                ErrorCaldelix = CaldelixCall(operation, numeroCle, lenghtBuffer, paramsKey);
            // Recorded even when the call fails.
            caldelixCurKey = numeroCle;

            //en cas de conflit on réessai pendant +- 15s
            if ((int)operation > 200 && ErrorCaldelix >= (int)CaldelixErrorEnum.CONFLICT && ErrorCaldelix <= (int)CaldelixErrorEnum.FILE_INUSE) {
                // Only codes above 200 are retried, meaning a base operation plus a lock bias of
                // 200 or more, for example 205 for get-equal with a single no-wait lock. The data
                // buffer is not marshalled again between attempts.
                var now = DateTime.Now;
                while (((DateTime.Now.Ticks - now.Ticks) < 150000000) && (ErrorCaldelix >= (int)CaldelixErrorEnum.CONFLICT && ErrorCaldelix <= (int)CaldelixErrorEnum.FILE_INUSE))
                    if (paramsKey == null || paramsKey.Count() == 0)
                        ErrorCaldelix = CaldelixCall(operation, numeroCle, lenghtBuffer);
                    else
                        ErrorCaldelix = CaldelixCall(operation, numeroCle, lenghtBuffer, paramsKey);
            }
            // A successful BCLOSE through Index marks the file closed.
            if (operation == CaldelixOperationEnum.BCLOSE && ErrorCaldelix == 0) IsOpen = false;

            try {
                // The buffer is read back into data after every call, success or not. A failing
                // read is retried once after 100 ms, and a second failure propagates to the
                // caller.
                data = (T)Marshal.PtrToStructure(ptrBuffer, typeof(T));
            }
            catch {
                System.Threading.Thread.Sleep(100);
                data = (T)Marshal.PtrToStructure(ptrBuffer, typeof(T));
            }
            return (CaldelixErrorEnum)ErrorCaldelix;
        }
        /// <summary>
        /// Create a serie of index for the BTrieve file
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public CaldelixErrorEnum CreateIndex(InteropBtrieve.caldelixKey[] keys) {
            // Data length is 16 bytes per key spec, so 3 keys give 48; the specs are written at a
            // 16-byte stride from the start of the buffer.
            var count = 16 * keys.Count();

            Marshal.WriteInt32(ptrDataLen, count);

            IntPtr ibuffer = ptrBuffer;
            for (int i = 0; i < keys.Count(); i++) {
                Marshal.StructureToPtr(keys[i], ibuffer, false);
                ibuffer += 16;
            }

            // Operation 31 is sent with key number 0 and key length 255, and the key buffer is
            // passed as the previous call left it.
            return (CaldelixErrorEnum)InteropBtrieve.caldelixCall((short)CaldelixOperationEnum.BCRTSUPIDX, ptrPosBlock, ptrBuffer, ptrDataLen, ptrKey, 255, (char)0);
        }
        /// <summary>
        /// Obtient la longueur des données lues
        /// </summary>
        /// <returns></returns>
        public int GetLengthDataRead() {
            // After a call the slot holds the length the engine returned; once Close has freed it,
            // -1 is returned.
            if (ptrDataLen != IntPtr.Zero)
                return Marshal.ReadInt32(ptrDataLen);
            return -1;
        }

        /// <summary>
        /// Close file
        /// </summary>
        public void Dispose() {
            Close();
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Call to the btrieve engine
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="numeroCle"></param>
        /// <param name="paramsKey"></param>
        /// <returns></returns>
        private int CaldelixCall(CaldelixOperationEnum operation, int numeroCle, params object[] paramsKey) {
            // RecordLength is used as the data length.
            return CaldelixCall(operation, numeroCle, this.RecordLength, paramsKey);
        }
        private int CaldelixCall(CaldelixOperationEnum operation, int numeroCle, int lenghtBuffer, params object[] paramsKey) {
            // 255 is the key length sent when no key parameter is written.
            byte lengthKey = 255;
            int i;
            IntPtr ptrBufferVar = IntPtr.Zero;
            IntPtr ptrBufferVarWrite = ptrKey;

            Marshal.WriteInt32(ptrDataLen, lenghtBuffer);
            // Get-next and get-previous keep the key buffer exactly as the previous call left it,
            // because Btrieve expects the key returned by that call there. Every other operation
            // starts from 255 zero bytes.
            if (operation != CaldelixOperationEnum.BGETNXT && operation != CaldelixOperationEnum.BGETPREV) {
                Marshal.Copy(new byte[lengthKey], 0, ptrBufferVarWrite, lengthKey);
            }
            // A direct get reads the physical position from the first 4 bytes of the data buffer,
            // overwriting the start of the struct that Index marshalled; the value comes from the
            // last successful BGETPOS.
            if (operation == CaldelixOperationEnum.BGETDRC)
                System.Runtime.InteropServices.Marshal.WriteInt32(ptrBuffer, this.positionBlockCurrent);
            lengthKey = 0;
            // Parameters are packed back to back into the key buffer. For example, (short 12, int
            // 5000) fills bytes 0-1 and 2-5 and gives a key length of 6.
            foreach (var param in paramsKey) {
                var type = param.GetType();
                if (type == typeof(string)) {
                    ptrBufferVar = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi((string)param);
                    var ptrBufferVarRead = ptrBufferVar;
                    for (i = 0; i <= ((string)param).Length; i++) {
                        System.Runtime.InteropServices.Marshal.WriteByte(ptrBufferVarWrite, System.Runtime.InteropServices.Marshal.ReadByte(ptrBufferVarRead));
                        ptrBufferVarRead = System.IntPtr.Add(ptrBufferVarRead, 1);
                        ptrBufferVarWrite = System.IntPtr.Add(ptrBufferVarWrite, 1);
                        lengthKey++;
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrBufferVar);

                    // A string ends key building, so any parameters after it are ignored; its key
                    // length includes the trailing NUL.
                    break;
                }
                if (type == typeof(int)) {
                    System.Runtime.InteropServices.Marshal.WriteInt32(ptrBufferVarWrite, (int)param);
                    ptrBufferVarWrite = System.IntPtr.Add(ptrBufferVarWrite, 4);
                    lengthKey += 4;
                } else if (type == typeof(uint)) {
                    System.Runtime.InteropServices.Marshal.WriteInt32(ptrBufferVarWrite, (int)(uint)param);
                    ptrBufferVarWrite = System.IntPtr.Add(ptrBufferVarWrite, 4);
                    lengthKey += 4;
                } else if (type == typeof(short)) {
                    System.Runtime.InteropServices.Marshal.WriteInt16(ptrBufferVarWrite, (short)param);
                    ptrBufferVarWrite = System.IntPtr.Add(ptrBufferVarWrite, 2);
                    lengthKey += 2;
                } else if (type == typeof(ushort)) {
                    System.Runtime.InteropServices.Marshal.WriteInt16(ptrBufferVarWrite, (short)(ushort)param);
                    ptrBufferVarWrite = System.IntPtr.Add(ptrBufferVarWrite, 2);
                    lengthKey += 2;
                } else if (type == typeof(DateTime)) {
                    // A date is written as the 4-byte value from CaldelixHelper.GetDateLongueV3.
                    System.Runtime.InteropServices.Marshal.WriteInt32(ptrBufferVarWrite, CaldelixHelper.GetDateLongueV3((DateTime)param));
                    ptrBufferVarWrite = System.IntPtr.Add(ptrBufferVarWrite, 4);
                    lengthKey += 4;
                } else if (type == typeof(byte[])) {
                    var buf = (byte[])param;
                    System.Runtime.InteropServices.Marshal.Copy(buf, 0, ptrBufferVarWrite, buf.Length);
                    ptrBufferVarWrite = System.IntPtr.Add(ptrBufferVarWrite, buf.Length);
                    lengthKey += (byte)buf.Length;
                } else {
                    // An unsupported parameter type returns KEY_NOT_FOUND without calling the
                    // engine, and leaves ReadRecordLength and the stored position unchanged.
                    return (int)CaldelixErrorEnum.KEY_NOT_FOUND;
                }
            }
            if (lengthKey == 0)
                lengthKey = 255;
            var retour = -1;
            // Key number -1 is sent as 255; any other value is passed as a char.
            if (numeroCle == -1) {
                retour = InteropBtrieve.caldelixCall((short)operation, ptrPosBlock, ptrBuffer, ptrDataLen, ptrKey, lengthKey, (char)255);
            } else {
                retour = InteropBtrieve.caldelixCall((short)operation, ptrPosBlock, ptrBuffer, ptrDataLen, ptrKey, lengthKey, (char)numeroCle);
            }
            if (retour == 0) {
                // On success the returned data length is captured, along with the key buffer,
                // which the engine may have rewritten.
                ReadRecordLength = Marshal.ReadInt32(ptrDataLen);
                _keyBinary = new byte[lengthKey];
                Marshal.Copy(ptrKey, _keyBinary, 0, lengthKey);
            } else {
                ReadRecordLength = 0;
            }
            // A position is kept only when a BGETPOS call succeeds and returns exactly 4 bytes.
            // Any other call resets it to 0, so BGETDRC must come straight after BGETPOS with no
            // call in between.
            if (operation == CaldelixOperationEnum.BGETPOS && ReadRecordLength == 4)
                this.positionBlockCurrent = Marshal.ReadInt32(ptrBuffer);
            else
                this.positionBlockCurrent = 0;
            return retour;
        }
        #endregion
        #endregion
        /// <summary>
        /// Position block for walking index
        /// </summary>
        private int positionBlockCurrent;
        /// <summary>
        /// Temporary key data read
        /// </summary>
        private byte[] _keyBinary;
    }
}
