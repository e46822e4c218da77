/*
 * Recipients and attachments pile up in two lists that are never cleared, so calling SendWithPopup
 * again sends to them again. SendWithPopup lays them out as unmanaged MAPI descriptor arrays
 * through Array and passes the message to MAPISendMail. It then frees every block in finally.
 * _lastError is set again on each call that reaches MAPISendMail or fails to load it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace CalbeVo.Net
{
    /// <summary>
    /// A mail prepared for the user's default mail client (Simple MAPI): recipients and attached
    /// files are added, then SendWithPopup opens the client's new-mail window filled with them.
    /// SendWithPopup returns 0 when the mail was handed over, 1 when the user gave up, -1 when
    /// there is no default mail client, and minus the MAPI error code otherwise (-3: the client
    /// could not log on, i.e. it is not set up); GetLastError tells the last error.
    /// </summary>
    public class Email
    {
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_TO = 1;
        private const int SUCCESS_SUCCESS = 0;
        private const int MAPI_USER_ABORT = 1;

        /// <summary>
        /// The entry at index n is the text for MAPI result n. Results outside the table become
        /// "Erreur MAPI n".
        /// </summary>
        private static readonly string[] Errors =
        {
            "OK", "Envoi annulé par l'utilisateur", "Erreur générale du client de messagerie",
            "Connexion au client de messagerie impossible", "Disque plein", "Mémoire insuffisante",
            "Accès refusé", "", "Trop de sessions", "Trop de fichiers joints", "Trop de destinataires",
            "Fichier joint introuvable", "Ouverture du fichier joint impossible",
            "Écriture du fichier joint impossible", "Destinataire inconnu", "Type de destinataire incorrect",
            "Pas de messages", "Message invalide", "Texte trop long", "Session invalide",
            "Type non supporté", "Destinataire ambigu", "Message en cours d'utilisation",
            "Erreur réseau", "Champs d'édition invalides", "Destinataires invalides", "Non supporté"
        };

        private readonly bool _logonUI;
        private readonly List<string> _recipientsTo = new List<string>();
        private readonly List<string> _attachments = new List<string>();
        private string _lastError = string.Empty;

        /// <param name="logonUI">true lets the mail client ask the user to log on when needed.</param>
        public Email(bool logonUI)
        {
            _logonUI = logonUI;
        }

        /// <summary>
        /// Blank addresses are ignored and the others are trimmed. Duplicates are kept.
        /// </summary>
        public void AddRecipientTo(string email)
        {
            if (!string.IsNullOrWhiteSpace(email))
                _recipientsTo.Add(email.Trim());
        }

        /// <summary>
        /// The path is kept as given. Only its file-name part, taken in SendWithPopup, names the
        /// attachment.
        /// </summary>
        public void AddAttachment(string filename)
        {
            if (!string.IsNullOrWhiteSpace(filename))
                _attachments.Add(filename);
        }

        public string GetLastError()
        {
            return _lastError;
        }

        public int SendWithPopup(string subject, string body)
        {
            var message = new MapiMessage { subject = subject, noteText = body };
            var allocated = new List<IntPtr>();
            try
            {
                // Each recipient is a To recipient whose display name is the bare address and
                // whose address carries the "SMTP:" prefix.
                message.recips = Array(allocated, _recipientsTo.ConvertAll(r => new MapiRecipDesc { recipClass = MAPI_TO, name = r, address = "SMTP:" + r }), out message.recipCount);
                // The position -1 keeps the attachment out of the body text.
                message.files = Array(allocated, _attachments.ConvertAll(f => new MapiFileDesc { position = -1, path = f, name = Path.GetFileName(f) }), out message.fileCount);

                // No session and no parent window are passed. The dialog flag is always set, and
                // the logon flag is set only when logonUI was true.
                int error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_DIALOG | (_logonUI ? MAPI_LOGON_UI : 0), 0);
                _lastError = error >= 0 && error < Errors.Length ? Errors[error] : "Erreur MAPI " + error;
                // A result of 0 gives 0 and a result of 1 gives 1. A result of 3 gives -3, with
                // _lastError set to Errors[3].
                return error == SUCCESS_SUCCESS || error == MAPI_USER_ABORT ? error : -error;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // MAPI32.DLL or its entry point could not be loaded, which is reported as -1.
                _lastError = "Aucun client de messagerie par défaut";
                return -1;
            }
            finally
            {
                // This runs even when the call throws, so no block from Array stays allocated.
                allocated.ForEach(Marshal.FreeHGlobal);
            }
        }

        /// <summary>
        /// The items are copied one after another into one block, at offsets 0, size and 2*size for
        /// three items. An empty list gives a null pointer, a count of 0 and no allocation. The
        /// block is recorded before it is filled, so a failed copy still frees it.
        /// </summary>
        private static IntPtr Array<T>(List<IntPtr> allocated, List<T> items, out int count)
        {
            count = items.Count;
            if (count == 0)
                return IntPtr.Zero;
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(size * count);
            allocated.Add(block);
            for (int i = 0; i < count; i++)
                Marshal.StructureToPtr(items[i], new IntPtr(block.ToInt64() + i * size), false);
            return block;
        }

        /// <summary>
        /// MapiMessage is a class, so it is passed as a pointer to its marshaled layout. Its
        /// strings are passed as ANSI.
        /// </summary>
        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// The field order must stay that of the Simple MAPI message structure. SendWithPopup fills
        /// only the subject, the body and the two count and pointer pairs; the rest stays zero or
        /// null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        /// <summary>
        /// The field order follows the Simple MAPI recipient structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        /// <summary>
        /// The field order follows the Simple MAPI file structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }
}
