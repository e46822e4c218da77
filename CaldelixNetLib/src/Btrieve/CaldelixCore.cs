/*
 * Static wrappers that log each call, pass it to the native Btrieve entry points in
 * InteropBtrieve, and turn any managed exception into status -1 after logging it, so callers only
 * see short status codes. InitBtrieve and StopBtrieve use their own entry points. The transaction
 * and version methods go through caldelixCall with a null position block and key, and free the
 * unmanaged blocks they allocate in a finally. The logger is read once from CaldelixNetManager
 * when the class is first used and may be null, so each log call is null-conditional.
 */
using System;
using System.Runtime.InteropServices;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;

namespace CaldelixNetLib.Btrieve
{
    internal static class CaldelixCore
    {
        private static readonly CalbeVo.Diagnostic.ILogManager Logger = CaldelixNetManager.Logger;
        
        internal static short InitBtrieve(string op) {
            Logger?.Info($"##### InitBtrieve #####");
            try {
                return InteropBtrieve.caldelixInit(Marshal.StringToHGlobalAnsi(op));
            }
            catch (Exception ex) {
                Logger?.Error(@"Erreur sur InitBtrieve", ex);
                return -1;
            }
        }

        internal static short StopBtrieve() {
            Logger?.Info($"##### StopBtrieve #####");
            try {
                return InteropBtrieve.caldelixStop();
            }
            catch (Exception ex) {
                Logger?.Error(@"Erreur sur StopBtrieve", ex);
                return -1;
            }
        }

        internal static short BeginTransaction(short transactionType)
        {
            // The transaction type is added to the begin-transaction code 19, so 0 gives 19 and a
            // CaldelixLock bias of 200 gives 219.
            short operation = (short)((short)CaldelixOperationEnum.BBEGIN + transactionType);
            Logger?.Info($"##### BeginTransaction {operation} #####");
            IntPtr ptrDataLen = Marshal.AllocHGlobal(2);

            try {
                return InteropBtrieve.caldelixCall(operation, IntPtr.Zero, IntPtr.Zero, ptrDataLen, IntPtr.Zero, 0, (char)0);
            }
            catch (Exception ex) {
                Logger?.Error(@"Erreur sur BeginTransaction", ex);
                return -1;
            }
            finally {
                Marshal.FreeHGlobal(ptrDataLen);
            }
        }

        internal static short StopTransaction(bool abort) {
            Logger?.Info($"##### StopTransaction {(abort ? CaldelixOperationEnum.BABORT : CaldelixOperationEnum.BEND)} #####");
            IntPtr ptrDataLen = Marshal.AllocHGlobal(2);
            try {
                // abort selects code 21, which rolls the transaction back, instead of code 20,
                // which ends and commits it.
                return InteropBtrieve.caldelixCall(abort ? (short)CaldelixOperationEnum.BABORT : (short)CaldelixOperationEnum.BEND, IntPtr.Zero, IntPtr.Zero, ptrDataLen, IntPtr.Zero, 0, (char)0);
            }
            catch (Exception ex) {
                Logger?.Error(@"Erreur sur StopTransaction", ex);
                return -1;
            }
            finally {
                Marshal.FreeHGlobal(ptrDataLen);
            }
        }

        internal static short GetVersion(out short version, out short revision, out byte MKDEId) {
            // The outputs are zeroed first, so a nonzero status or an exception leaves all three
            // at 0.
            version = 0;
            revision = 0;
            MKDEId = 0;

            int versionLength = 15;
            IntPtr ptrDataLen = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            // caldelixCall gets only a pointer to the length, so the 15-byte buffer size is
            // written into this 4-byte slot before the call.
            System.Runtime.InteropServices.Marshal.WriteInt32(ptrDataLen, versionLength);
            IntPtr ptrBuffer = Marshal.AllocHGlobal(versionLength);

            try {
                var retour = InteropBtrieve.caldelixCall((short)CaldelixOperationEnum.BVERS, IntPtr.Zero, ptrBuffer, ptrDataLen, IntPtr.Zero, 0, (char)0);
                // The structure is read from the buffer only when the engine returns 0.
                if (retour == 0) {
                    var ver = (InteropBtrieve.caldelixEngineVersion)Marshal.PtrToStructure(ptrBuffer, typeof(InteropBtrieve.caldelixEngineVersion));
                    version = ver.Version;
                    revision = ver.Revision;
                    MKDEId = ver.MKDEId;
                }
                return retour;
            }
            catch (Exception ex) {
                Logger?.Error(@"Erreur lors de la récupération de la version de l'engine", ex);
                return -1;
            }
            finally {
                Marshal.FreeHGlobal(ptrDataLen);
                Marshal.FreeHGlobal(ptrBuffer);
            }
        }

    }
}
