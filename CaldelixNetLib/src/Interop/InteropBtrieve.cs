/*
 * Declares the managed side of a native record engine in JWBtrdll.dll: three entry points bound by
 * ordinal, enums of key numbers, and packed structs that copy native record layouts byte for byte.
 * A caller fills one of the structs and marshals it into unmanaged memory. It then passes the
 * pointers to caldelixCall with a key number cast to char, and reads the buffer back into the same
 * struct type. caldelixInit and caldelixStop bracket the session those calls run in. Every struct
 * uses Pack = 1 and CharSet.Ansi, so each char is one byte and field order alone fixes every
 * offset.
 */
namespace CaldelixNetLib.Interop
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Static container with no managed state. It only groups the imports, enums and structs, so
    /// nothing here needs construction or disposal. The three imports are internal, so only code in
    /// this assembly calls the DLL directly, while the public enums and structs let other
    /// assemblies build and read buffers. No CallingConvention is given, so every import uses the
    /// platform default, Winapi (stdcall on 32-bit Windows). Nested structs are embedded by value,
    /// so changing the size of one moves every record that contains it. Nothing here allocates,
    /// frees or checks unmanaged memory; callers do all of that.
    /// </summary>
    public static class InteropBtrieve
    {
        /// <summary>
        /// Bound to export ordinal 5, looked up by number rather than by name, so a DLL build with
        /// different ordinals breaks the binding even if export names match. The DLL is loaded on
        /// the first call to any import here. A missing file or ordinal only shows up then, as
        /// DllNotFoundException or EntryPointNotFoundException. The argument is a raw IntPtr, so
        /// CharSet.Ansi converts nothing here: the caller must pass a pointer to an ANSI string it
        /// allocated itself, for example with Marshal.StringToHGlobalAnsi, and free it afterwards.
        /// The short result comes back unchanged.
        /// </summary>
        [DllImport("JWBtrdll.dll", EntryPoint = "#5", CharSet = CharSet.Ansi)]
        internal static extern short caldelixInit(IntPtr lpszopStr);

        /// <summary>
        /// Ordinal 6; ends the engine session opened by caldelixInit. Calls through caldelixCall after this
        /// are not expected to succeed until caldelixInit runs again.
        /// </summary>
        [DllImport("JWBtrdll.dll", EntryPoint = "#6", CharSet = CharSet.Ansi)]
        internal static extern short caldelixStop();

        /// <summary>
        /// Ordinal 1, the only import with data buffers. The four buffer arguments are raw IntPtr,
        /// so the caller allocates unmanaged memory sized with Marshal.SizeOf of the matching
        /// struct, copies the struct in with Marshal.StructureToPtr, reads it back with
        /// Marshal.PtrToStructure after the call, and frees it. lpdatalen is itself a pointer, so
        /// the length lives in caller memory that the native side can read and rewrite. keylen is a
        /// byte, which limits a key buffer to 255 bytes. keyNumber is a char that CharSet.Ansi
        /// sends as one byte, so key enum values are cast with (char).
        /// </summary>
        [DllImport("JWBtrdll.dll", EntryPoint = "#1", CharSet = CharSet.Ansi)]
        internal static extern short caldelixCall(short operation, IntPtr lpposblk, IntPtr lpdatabuf, IntPtr lpdatalen, IntPtr lpkeyBuf, byte keylen, char keyNumber);

        /// <summary>
        /// Key numbers for the first patient file, passed as the keyNumber of caldelixCall. The values
        /// are index positions in the file definition and must match it; do not renumber or reorder
        /// them.
        /// </summary>
        public enum EnumKeyClient : int
        {
            /// <summary>
            /// Key 0. (char)EnumKeyClient.NumeroFiche marshals as the byte 0, the same byte that
            /// every value-0 member of the other key enums produces once cast.
            /// </summary>
            NumeroFiche = 0,
            /// <summary>
            /// Key 1. NomPatient has the same number in EnumKeyClient3, so the two enums agree here
            /// but not on the key that follows it.
            /// </summary>
            NomPatient = 1,
            /// <summary>
            /// Key 2 in this enum. EnumKeyClient3 gives NumeroDossier the number 3 because it
            /// places PrenomPatient at 2.
            /// </summary>
            NumeroDossier = 2,
        }

        /// <summary>
        /// Declares only key 0. As a separate enum type it cannot be passed where EnumKeyClient is
        /// expected without a cast, although both produce the same byte once cast to char.
        /// </summary>
        public enum EnumKeyClient2 : int
        {
            /// <summary>
            /// The only key of this enum, numerically equal to EnumKeyClient.NumeroFiche and
            /// EnumKeyClient4.NumeroFiche.
            /// </summary>
            NumeroFiche = 0,
        }

        /// <summary>
        /// Four keys, numbered 0 to 3. It repeats the member names of EnumKeyClient but inserts
        /// PrenomPatient at 2, which moves NumeroDossier to 3. Values of the two enums are not
        /// interchangeable even where the names match.
        /// </summary>
        public enum EnumKeyClient3 : int
        {
            NumeroFiche = 0,
            NomPatient = 1,
            /// <summary>
            /// Number 2 here, the value that EnumKeyClient uses for NumeroDossier. Passing a value
            /// from the wrong enum for a file therefore selects a different index without any error
            /// on the managed side.
            /// </summary>
            PrenomPatient = 2,
            /// <summary>
            /// Number 3, a value that no member of EnumKeyClient has.
            /// </summary>
            NumeroDossier = 3,
        }

        /// <summary>
        /// Only key 0 is declared, as in EnumKeyClient2. The two are distinct types that carry the
        /// same single value.
        /// </summary>
        public enum EnumKeyClient4 : int
        {
            NumeroFiche = 0,
        }

        /// <summary>
        /// Two keys, 0 and 1. The member names join field names with an underscore, but only the
        /// numeric value reaches caldelixCall as keyNumber.
        /// </summary>
        public enum EnumKeyClientMutuelle : int
        {
            NumFiche_NumMut = 0,
            /// <summary>
            /// Key 1. Once cast, it is the same byte as EnumKeyClient.NomPatient, so nothing in the
            /// call itself shows which enum the number came from.
            /// </summary>
            NumMut_NumContrat = 1,
        }

        /// <summary>
        /// Eight keys numbered 0 to 7 with no gaps, the longest key list in this class. The bytes
        /// sent as keyNumber for this enum therefore run from 0 to 7.
        /// </summary>
        public enum EnumKeyMedicamentPatient : int
        {
            NumeroFiche = 0,
            NumeroMedicament = 1,
            NumeroFicheMedicament = 2,
            /// <summary>
            /// Key 3. DateDebut and DateFin here are key numbers only, separate from the DateDebut
            /// and DateFin int data fields of caldelixMedicamentPatient.
            /// </summary>
            DateDebut = 3,
            DateFin = 4,
            FicheMedicDateCab = 5,
            NumeroCabinet = 6,
            /// <summary>
            /// Highest key, 7. Keys added after it would take 8 and up, and existing numbers must
            /// stay as they are because the cast byte is all the native side receives.
            /// </summary>
            NumeroOrdonnance = 7,
        }

        /// <summary>
        /// Two keys, 0 and 1. Cast to char, they give the same bytes as the first two members of
        /// every other multi-key enum here.
        /// </summary>
        public enum EnumKeyMulticritere : int
        {
            Numero = 0,
            Cabinet = 1,
        }

        /// <summary>
        /// Three keys, 0 to 2.
        /// </summary>
        public enum EnumKeyQM : int
        {
            NumFiche_Date = 0,
            NumQM = 1,
            /// <summary>
            /// Key 2. Its name covers the parts of keys 0 and 1, but only the byte 2 reaches the
            /// native side.
            /// </summary>
            NumFiche_Date_NumQM = 2,
        }

        /// <summary>
        /// Three keys. DateSoin_NumSoin is 1 here but 0 in EnumKeySoin2 and EnumKeySoin3, so the
        /// member name alone does not fix the key number.
        /// </summary>
        public enum EnumKeySoin1 : int
        {
            NumFiche_DateSoin = 0,
            /// <summary>
            /// Number 1 here. The same name is 0 in EnumKeySoin2 and EnumKeySoin3.
            /// </summary>
            DateSoin_NumSoin = 1,
            /// <summary>
            /// Key 2, the only one of the three whose name joins three parts.
            /// </summary>
            NumFiche_DateSoin_NumSoin = 2,
        }

        /// <summary>
        /// Two keys. The numbering restarts at 0 with DateSoin_NumSoin, unlike EnumKeySoin1.
        /// </summary>
        public enum EnumKeySoin2 : int
        {
            /// <summary>
            /// 0 here and 1 in EnumKeySoin1.
            /// </summary>
            DateSoin_NumSoin = 0,
            /// <summary>
            /// Key 1, a number that EnumKeySoin1 gives to DateSoin_NumSoin.
            /// </summary>
            CommandeLabo = 1,
        }

        /// <summary>
        /// Declares a single key, DateSoin_NumSoin at 0, which is numerically equal to
        /// EnumKeySoin2.DateSoin_NumSoin.
        /// </summary>
        public enum EnumKeySoin3 : int
        {
            /// <summary>
            /// Key 0, the only value this enum can produce.
            /// </summary>
            DateSoin_NumSoin = 0,
        }

        /// <summary>
        /// Fixed 8-byte block: a 2-byte short, then 1 + 3 + 2 bytes of text. caldelixClients2Data
        /// and caldelixClients2FixeData embed it by value right after famSecu, so its width sets
        /// where sourceAMO starts in both. Each char array marshals through the ANSI code page, one
        /// byte per element. PtrToStructure returns each array at its full SizeConst length,
        /// trailing zero bytes included.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixCadreRemboursement
        {
            /// short->System.Int16
            public short CadreRemb;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] AvanceFrais;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] Monnaie;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] reserve;
        }

        /// <summary>
        /// 32 bytes packed. Because of Pack = 1, no padding is inserted: dateArret sits at 2,
        /// NbJourArret at 6, DateAT at 9, NumAT at 13, DateMater at 23 and DateAccident at 28. Most
        /// of these ints are not 4-byte aligned. caldelixSoins2Data embeds this block by value
        /// after CodeLieu, so a change in size here shifts Dep_Date and every later field of that
        /// record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAssurance
        {
            /// char->System.Char
            public char bCarnet;

            /// char->System.Char
            public char IsArret;

            /// int->System.Int32
            public int dateArret;

            /// short->System.Int16
            public short NbJourArret;

            /// char->System.Char
            public char IsAT;

            /// int->System.Int32
            public int DateAT;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] NumAT;

            /// char->System.Char
            public char CleAT;

            /// char->System.Char
            public char IsMater;

            /// int->System.Int32
            public int DateMater;

            /// char->System.Char
            public char IsAccident;

            /// int->System.Int32
            public int DateAccident;
        }

        /// <summary>
        /// 30 bytes: 1 + 2 + 3 + 4 + 2 + 10 bytes of text, one isPyx char and a 7-byte reserve.
        /// caldelixClients2Data and caldelixClients2FixeData embed it between Benef and etCivPay.
        /// In both it starts at byte 365: 61 for etCiv plus 304 for Benef.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAssure
        {
            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeIdent;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] GrRegime;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] Caisse;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] Centre;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeGest;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] CodeSesamSansVitale;

            /// char->System.Char
            public char isPyx;

            /// char[7]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] reserve;
        }

        /// <summary>
        /// Five 4-byte ints, 20 bytes, with no char data, so every field marshals as a plain copy
        /// with no conversion. The amount and date fields are raw ints; this layer neither scales
        /// nor interprets them. It reaches native records only through caldelixAutorite.Tarifs, and
        /// so through the zone arrays of caldelixCodeSS01.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMontantDate
        {
            /// Mnt->int
            public int mnt1;

            /// Mnt->int
            public int mnt2;

            /// Mnt->int
            public int mnt3;

            /// int
            public int date1;

            /// int
            public int date2;
        }

        /// <summary>
        /// Embeds caldelixMontantDate by value, so its 20 bytes sit inline right after the 2-byte
        /// Special field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAutorite
        {
            /// short
            public short Special;

            /// Montant_Date
            public caldelixMontantDate Tarifs;
        }

        /// <summary>
        /// 47-byte civil status: 4-byte number, then 3 + 20 + 20 bytes of text. This exact size is
        /// embedded several times in caldelixClientsData, including the array of 4 in etCivCor, so any
        /// change here moves most of that record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixEtatCivil
        {
            /// u_long->unsigned long
            public uint numero;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] civil;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] nom;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] prenom;
        }

        /// <summary>
        /// Same fields as caldelixEtatCivil with wider names, 4 + 3 + 27 + 27 = 61 bytes; the two
        /// layouts are not interchangeable.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixEtatCivil2
        {
            /// u_long->unsigned long
            public uint numero;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] civil;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] nom;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] prenom;
        }

        /// <summary>
        /// Widest civil-status variant, 4 + 30 + 80 + 80 = 194 bytes, used only by caldelixClients3Data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixEtatCivil3
        {
            /// u_long->unsigned long
            public uint numero;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] civil;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] nom;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] prenom;
        }

        /// <summary>
        /// One day record: a 62-byte head (six ushort values at 0 to 11 and a 50-char Reserve)
        /// followed by 150 slots of 92 bytes. That gives 12 + 50 + 13800 = 13862 bytes. Each
        /// marshal copies the whole table and, on reading, allocates 150 caldelixAgendaRV values
        /// with their inner arrays, however few slots hold data. caldelixAgendaFixe covers the
        /// first 62 bytes alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAgendaDay
        {
            /// uint16
            public ushort Jour;

            /// uint16
            public ushort OpenAM;

            /// uint16
            public ushort CloseAM;

            /// uint16
            public ushort OpenPM;

            /// uint16
            public ushort ClosePM;

            /// uint16
            public ushort NbRDV;

            /// char[50]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public char[] Reserve;

            /// caldelixAgendaRV[150]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 150)]
            public caldelixAgendaRV[] RDV;
        }

        /// <summary>
        /// Header of caldelixAgendaDay without the appointment table. Its fields match the first part of
        /// caldelixAgendaDay byte for byte, so it can read just the head of a day record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAgendaFixe
        {
            /// uint16
            public ushort Jour;

            /// uint16
            public ushort OpenAM;

            /// uint16
            public ushort CloseAM;

            /// uint16
            public ushort OpenPM;

            /// uint16
            public ushort ClosePM;

            /// uint16
            public ushort NbRDV;

            /// char[50]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public char[] Reserve;
        }

        /// <summary>
        /// 206 bytes. The head takes JourLog at 0, HeureLog at 2 to 7, JourRDV at 8, JourDEP at 10
        /// and CabDEP at 12. The four opening-hour ushort values follow at 13, 15, 17 and 19, and
        /// TypeLog sits at 21. Then come two full caldelixAgendaRV slots of 92 bytes, RDV at 22 and
        /// RDVold at 114. Because both slots are embedded by value, a size change in
        /// caldelixAgendaRV moves RDVold and the record end twice over.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAgendaLog
        {
            /// uint16
            public ushort JourLog;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] HeureLog;

            /// uint16
            public ushort JourRDV;

            /// uint16
            public ushort JourDEP;

            /// byte
            public byte CabDEP;

            /// uint16
            public ushort OpenAM;

            /// uint16
            public ushort CloseAM;

            /// uint16
            public ushort OpenPM;

            /// uint16
            public ushort ClosePM;

            /// byte
            public byte TypeLog;

            /// caldelixAgendaRV
            public caldelixAgendaRV RDV;

            /// caldelixAgendaRV
            public caldelixAgendaRV RDVold;
        }

        /// <summary>
        /// 4132 bytes: a 4-byte numero, a short, 30 reserved chars, then a 4096-char RemarqRDV area
        /// starting at byte 36. All 4096 chars are copied and converted on every marshal, whatever
        /// longueur holds. Being char, the text passes through the machine's ANSI code page and
        /// cannot carry characters outside it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAgendaObs
        {
            /// unsigned int
            public uint numero;

            /// short
            public short longueur;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] reserve;

            /// char[4096]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
            public char[] RemarqRDV;
        }

        /// <summary>
        /// One appointment slot, packed to 1 + 2 + 2 + 4 + 20 + 20 + 1 + 2 + 40 = 92 bytes. The
        /// 150-element table in caldelixAgendaDay multiplies this size, so any change here also moves
        /// everything after that table.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAgendaRV
        {
            /// byte
            public byte Fauteuil;

            /// uint16
            public ushort Heure;

            /// uint16
            public ushort Duree;

            /// int
            public uint Fiche;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] nom;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] prenom;

            /// byte
            public byte Flags;

            /// uint16
            public ushort Colors;

            /// byte[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] RemarqRDV;
        }

        /// <summary>
        /// 309 bytes packed. NumFiche and Type come first, then mostly fixed text, with DebutDroits
        /// at 68, FinDroits at 72 and DateSaisiePiece at 198. A 103-char reserve runs from 206 to
        /// the end. caldelixClientCarteAdri embeds this block whole as Attest_AMC, so its size
        /// feeds into each of the 19 entries of caldelixClientCarteStruct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAttestationAMC
        {
            /// unsigned int
            public uint NumFiche;

            /// short
            public short Type;

            /// char
            public char FromCarte;

            /// char
            public char RUF;

            /// char
            public char IsGestionUnique;

            /// char[17]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public char[] NumMut;

            /// char[17]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public char[] NumAMC;

            /// char[16]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] NumIdentAMC;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] NumAdh;

            /// int
            public int DebutDroits;

            /// int
            public int FinDroits;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] TrtMutuel;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeSTS;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] Domaine;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] Hote;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] Routage;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeService;

            /// char[18]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] Service;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] Garanties;

            /// char[17]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public char[] PriseEnCharge;

            /// char->System.Char
            public char PresentCMU_AMO;

            /// char->System.Char
            public char TPCoord;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] NumeroEDI;

            /// int
            public int DateSaisiePiece;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] TypeConvention;

            /// char->System.Char
            public char ContratTpiACS;

            /// char[103]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 103)]
            public char[] reserve;
        }

        /// <summary>
        /// Beneficiary block of a patient's second record. The caldelixJustificatif block is embedded in
        /// the middle, so its size (2 + 4 + 35 + 9 = 50 bytes) sets the offsets of the fields that
        /// follow it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixBeneficiaire
        {
            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] NomUsuel;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] Adresse1;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] Adresse2;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] Adresse3;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] Adresse4;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] Adresse5;

            /// char[12]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] DateNaiss;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Rang;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Qualite;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] DroitOuvert;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] CodeALD;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] CodeSituation;

            /// uint16
            public ushort FlagsBeneficiaire;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] NIRCertifie;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] reserve1;

            /// caldelixJustificatif
            public caldelixJustificatif Justif;

            /// char->System.Char
            public char reserve2;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] numSS;

            /// char->System.Char
            public char reserve;
        }

        /// <summary>
        /// Descriptor of a report boundary, used twice in caldelixRMStruct. Def is declared ushort
        /// although its native note says short.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixBorneStruct
        {
            /// short
            public ushort Def;

            /// char[60]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public char[] Desc;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] Titre;

            /// short
            public short x;

            /// short
            public short cx;

            /// short
            public short Style;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] reserv;
        }

        /// <summary>
        /// 4080 bytes: a 4-byte id followed by text fields of 254, 2048, 20 and 40 chars and a
        /// 1714-char reserve. Offsets are running sums. For example, Datas starts at 4 + 254 = 258
        /// and CodeClient at 258 + 2048 = 2306. With Pack = 1 nothing is inserted between them, so
        /// Marshal.SizeOf returns exactly 4080.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixCabinetDetails
        {
            /// int
            public int CabinetDetailsId;

            /// char[254]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 254)]
            public char[] EmailCabinet;

            /// char[2048]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
            public char[] Datas;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] CodeClient;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] DatasRefresh;

            /// char[1714]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1714)]
            public char[] reserve;
        }

        /// <summary>
        /// Letter address setting embedded as a 4-element array in caldelixClientsData. Packed size is 8
        /// + 4 + 10 + 2 + 4 + 1 + 1 + 8 = 38 bytes per entry, so the array takes 152 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixAdrLet
        {
            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] titre;

            /// int
            public int date;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] rubrique;

            /// short
            public short condition;

            /// int
            public int valeur;

            /// char->System.Char
            public char active;

            /// char->System.Char
            public char imprime;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] dossier;
        }

        /// <summary>
        /// Main patient record. It embeds caldelixEtatCivil several times, two families of 5 uint, a
        /// 4-element caldelixEtatCivil array and a 4-element caldelixAdrLet array, so its size depends on all
        /// of those layouts. Every array field must be filled to its SizeConst before writing.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClientsData
        {
            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] numPerso;

            /// caldelixEtatCivil
            public caldelixEtatCivil etCiv;

            /// uint16
            public ushort cabinet;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] snir;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] teinte;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] contrInd;

            /// uint16[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public ushort[] dateRV;

            /// uint16[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public ushort[] heureRV;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] cabinetRV;

            /// int[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public ushort[] plancheRadio;

            /// uint16
            public ushort ImgScan;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] adresse1;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] adresse2;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] codePost;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] ville;

            /// char[18]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] telPers;

            /// char[18]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] telProf;

            /// char[15]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] profes;

            /// char->System.Char
            public char CMUFlag;

            /// char->System.Char
            public char tierP;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] numSS;

            /// Mnt->int
            public uint ssTauxS;

            /// Mnt->int
            public uint ssTauxA;

            /// Mnt->int
            public uint ssTauxC;

            /// Mnt->int
            public uint muTauxS;

            /// Mnt->int
            public uint muTauxA;

            /// Mnt->int
            public uint muTauxC;

            /// Mnt->int
            public uint tpTauxS;

            /// Mnt->int
            public uint tpTauxA;

            /// Mnt->int
            public uint tpTauxC;

            /// ushort
            public ushort numMut;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] mutuel;

            /// int
            public int dateNais;

            /// int
            public int dateHisto;

            /// int
            public int dateDernSoin;

            /// int
            public int dateDevis;

            /// int
            public int dateDernRel;

            /// ushort
            public ushort nbrRel;

            /// Mnt->int
            public int debitSoin;

            /// Mnt->int
            public int debitPAdj;

            /// Mnt->int
            public int debitPCnj;

            /// char->System.Char
            public char enTrait;

            /// char->System.Char
            public char obsSec;

            /// char->System.Char
            public char planTrait;

            /// caldelixEtatCivil
            public caldelixEtatCivil etCivPay;

            /// uint[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public uint[] famPat;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] txtPerso1;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] txtPerso2;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] txtPerso3;

            /// char[60]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public char[] remarques;

            /// caldelixEtatCivil[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public caldelixEtatCivil[] etCivCor;

            /// char->System.Char
            public char fProtEC;

            /// char->System.Char
            public char devisEC;

            /// char->System.Char
            public char echeanEC;

            /// char->System.Char
            public char monacoIdent;

            /// caldelixAdrLet[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public caldelixAdrLet[] lettre;

            /// uint16
            public ushort debprefrv;

            /// uint16
            public ushort finprefrv;

            /// char->System.Char
            public char semprefrv;

            /// unsigned long[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public uint[] famPat2;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] rsrv1;

            /// char->System.Char
            public char IsMater;

            /// int
            public int DateMater;

            /// ushort
            public ushort jwCheck;

            /// char->System.Char
            public char IsSMS;

            /// char->System.Char
            public char modeSmsRdv;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] DelaiSmsRdv;

            /// int
            public int dateDevisValide;

            /// char->System.Char
            public char patientarchive;

            /// char->System.Char
            public char IsWebDentiste;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] profes2;

            /// unsigned long
            public uint newteinte;

            /// char->System.Char
            public char noSchemaLacteal;

            /// char
            public char alerteObserv;

            /// int
            public int lastModificationDate;

            /// ushort
            public ushort lastModificationHour;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] reserve;
        }

        /// <summary>
        /// Social security act code definition. The embedded ZoneA through ZoneD arrays each hold 5
        /// caldelixAutorite of 22 bytes (2 + 20), which is 110 bytes per zone and 440 bytes for all
        /// four.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixCodeSS01
        {
            /// short
            public short Index;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] CodeSecu;

            /// char[61]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 61)]
            public char[] NomDuCodeSecu;

            /// char->System.Char
            public char LettreCle;

            /// char->System.Char
            public char Assure;

            /// char->System.Char
            public char Ascendant;

            /// char->System.Char
            public char Conjoint;

            /// char->System.Char
            public char Divorce;

            /// char->System.Char
            public char Concubin;

            /// char->System.Char
            public char Separe;

            /// char->System.Char
            public char Enfant;

            /// char->System.Char
            public char Veuf;

            /// char->System.Char
            public char Autres;

            /// char[mt_max]->System.Char[]
            public char AM;

            /// char[mt_max]->System.Char[]
            public char Mater;

            /// char[mt_max]->System.Char[]
            public char Ordo;

            /// char->System.Char
            public char Coef;

            /// unsigned long
            public uint MinCoef;

            /// unsigned long
            public uint MaxCoef;

            /// char->System.Char
            public char ID;

            /// char->System.Char
            public char Maj;

            /// short
            public short TypeSoin;

            /// char->System.Char
            public char NonSecur;

            /// char->System.Char
            public char AT;

            /// char->System.Char
            public char IsCreate;

            /// char->System.Char
            public char IsCumulCCAM;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] reserv;

            /// char->System.Char
            public char Gratuit;

            /// char->System.Char
            public char Deplacement;

            /// char->System.Char
            public char Depassement;

            /// char->System.Char
            public char ED;

            /// char->System.Char
            public char HNR;

            /// short
            public short DEP;

            /// bit_DEP
            public ushort IsDEP;

            /// char->System.Char
            public char Benef_hors313;

            /// Mnt->int
            public int TR;

            /// Mnt->int
            public int TR_2;

            /// Mnt->int
            public int TR_3;

            /// int
            public int dateTR_1;

            /// int
            public int dateTR_2;

            /// Mnt->int
            public int TR_AMPI_3;

            /// Mnt->int
            public int TR_AMPI_3_2;

            /// Mnt->int
            public int TR_AMPI_3_3;

            /// int
            public int dateTR_AMPI_3_1;

            /// int
            public int dateTR_AMPI_3_2;

            /// Mnt->int
            public int TR_AMPI;

            /// Mnt->int
            public int TR_AMPI2;

            /// Mnt->int
            public int TR_AMPI3;

            /// int
            public int dateTR_AMPI_1;

            /// int
            public int dateTR_AMPI_2;

            /// Mnt->int
            public int TR_CRPCEN;

            /// Mnt->int
            public int TR_CRPCEN_2;

            /// Mnt->int
            public int TR_CRPCEN_3;

            /// int
            public int dateTR_CRPCEN_1;

            /// int
            public int dateTR_CRPCEN_2;

            /// caldelixAutorite[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public caldelixAutorite[] ZoneA;

            /// caldelixAutorite[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public caldelixAutorite[] ZoneB;

            /// caldelixAutorite[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public caldelixAutorite[] ZoneC;

            /// caldelixAutorite[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public caldelixAutorite[] ZoneD;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] reserve;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] EP_Def;
        }

        /// <summary>
        /// 64 bytes. The cabinet (2 chars) and CodeSS (5 chars) are text. Three tariff ints follow
        /// at 7, 11 and 15, then date ints at 19 and 23, and four flag chars at 27 to 30. A 33-char
        /// reserve brings the record to 64. Unlike caldelixContrat and caldelixDefContrat, cabinet
        /// here marshals as two ANSI characters rather than as a 2-byte integer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixCodeSecu
        {
            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] cabinet;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] CodeSS;

            /// Mnt->int
            public int Tarifs1;

            /// Mnt->int
            public int Tarifs2;

            /// Mnt->int
            public int Tarifs3;

            /// int
            public int Dat1SS;

            /// int
            public int Dat2SS;

            /// char->System.Char
            public char IsSnir;

            /// char->System.Char
            public char IsEuroTarif1;

            /// char->System.Char
            public char IsEuroTarif2;

            /// char->System.Char
            public char IsEuroTarif3;

            /// char[33]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public char[] reserve;
        }

        /// <summary>
        /// 134 bytes: three shorts, then 40 + 16 + 16 + 3 bytes of text ending at 81. TypeFamille
        /// sits at 81, TypeActe at 83, bCreate at 85, bPaieSS at 86, TypeContrat at 88 and
        /// IsBordereau at 90, followed by a 43-char reserve. The 3-byte reserve2 leaves TypeFamille
        /// and TypeActe at odd offsets, which Pack = 1 allows. bPaieSS is a 2-byte short even
        /// though its name starts like the one-byte flags.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixContrat
        {
            /// short
            public short Numero;

            /// short
            public short IndexContrat;

            /// short
            public short Cabinet;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] Nom;

            /// char[16]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] Mut_Ident;

            /// char[16]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] AMC_Ident;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] reserve2;

            /// Fam_Code->short
            public short TypeFamille;

            /// short
            public short TypeActe;

            /// char->System.Char
            public char bCreate;

            /// short
            public short bPaieSS;

            /// PRM_TypeContrat->short
            public short TypeContrat;

            /// char
            public char IsBordereau;

            /// char[43]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 43)]
            public char[] reserve;
        }

        /// <summary>
        /// Convention definition, text fields only. It is embedded inside caldelixClientMutuelle, so its
        /// total of 11 + 11 + 31 + 2 + 3 + 10 + 2 + 11 + 31 + 2 + 2 + 2 + 2 + 2 + 11 + 3 + 4 + 21 =
        /// 161 bytes sets the offset of the fields after Def there.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixConventionDef
        {
            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] Reference;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] Identifiant;

            /// char[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
            public char[] Libelle;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Groupe;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] Type;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] Critere;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Accord;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] Organisme;

            /// char[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
            public char[] LibelOrganisme;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Desactive;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Aiguillage;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Papier;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] DRE_Annul;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] DRE_Rectif;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] Operateur;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] Routage;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] Hote;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] Domaine;
        }

        /// <summary>
        /// 13 bytes: two date ints, then 1 + 4 chars. That makes the array stride 13, so the five
        /// sCouv entries of caldelixPeriodeDroit start at bytes 54, 67, 80, 93 and 106, and the
        /// last ends at 118.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixCouvPeriode
        {
            /// date
            public int DateDebut;

            /// date
            public int DateFin;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] CodeALD;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] CodeSituation;
        }

        /// <summary>
        /// 8 bytes, two ints and no char data, so arrays of it are plain copies. It is the element
        /// type of the 7-entry caldelixMaternitePeriodes and of both 3-entry arrays in
        /// caldelixPeriodeDroit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixDatePeriode
        {
            /// date
            public int DateDebut;

            /// date
            public int DateFin;
        }

        /// <summary>
        /// Holds exactly seven caldelixDatePeriode, 56 bytes. caldelixClients4Data and
        /// caldelixClientCarteAdri embed it by value. When read back, PeriodeDef always has seven
        /// elements, including any that hold no meaningful dates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMaternitePeriodes
        {
            /// caldelixDatePeriode[7]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public caldelixDatePeriode[] PeriodeDef;
        }

        /// <summary>
        /// 16 bytes: three reserved ints, then the short said at offset 12 and the short clientid
        /// at 14. Only the last four bytes carry named data. The 12 reserved bytes must still be
        /// present so that those two fields land where the native side has them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClientId
        {
            /// int->signed int
            public int reserve1;

            /// int->signed int
            public int reserve2;

            /// int->signed int
            public int reserve3;

            /// said_t
            public short said;

            /// short
            public short clientid;
        }

        /// <summary>
        /// Patient supplementary insurance link. It embeds caldelixMutuelleDef and caldelixConventionDef by
        /// value, so changes to either nested layout shift the fields after them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClientMutuelle
        {
            /// int
            public uint numero;

            /// ClientMutuelle
            public short NumMut;

            /// ClientMutuelle
            public short NumContrat;

            /// MutuelleDef
            public caldelixMutuelleDef Mutuelle;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] NomContrat;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] NumAdherent;

            /// char[16]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] IdentNumAMC;

            /// TarifConv_Type
            public char Tarification_STS_HTP;

            /// char
            public char Attest_AMO_CMU;

            /// char
            public char TPCoord;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] reserve1;

            /// char
            public char IsConventionLue;

            /// char
            public char IsGestionUnique;

            /// char
            public char PatTopMut;

            /// char
            public char PatEnvoiDirect;

            /// char
            public char CMUCaisse;

            /// char
            public char CMURef;

            /// char[16]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] szRef_PEC;

            /// caldelixConventionDef
            public caldelixConventionDef Def;

            /// char
            public char Mode_TransmetAMC;

            /// char
            public char UseParam;

            /// char
            public char SortantCMU;

            /// char
            public char TransmetAMC_Type;

            /// char[71]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 71)]
            public char[] reserve;
        }

        /// <summary>
        /// 1740 bytes packed. The fixed part is 714 bytes and matches caldelixClients2FixeData
        /// field for field; nbChamps follows at 714 and a 1024-byte arData area at 716. arData is
        /// declared byte[], so it is copied byte for byte with no ANSI conversion. The embedded
        /// blocks fix the early offsets: Benef at 61, Assur at 365, etCivPay at 395, etCivAss at
        /// 456 and famPat at 517.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClients2Data
        {
            /// caldelixEtatCivil2
            public caldelixEtatCivil2 etCiv;

            /// caldelixBeneficiaire
            public caldelixBeneficiaire Benef;

            /// caldelixAssure
            public caldelixAssure Assur;

            /// caldelixEtatCivil2
            public caldelixEtatCivil2 etCivPay;

            /// caldelixEtatCivil2
            public caldelixEtatCivil2 etCivAss;

            /// uint[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public uint[] famPat;

            /// uint[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public uint[] famSecu;

            /// caldelixCadreRemboursement
            public caldelixCadreRemboursement CadreRemb;

            /// short
            public short sourceAMO;

            /// short
            public short sourceAMC;

            /// int
            public int dateADR;

            /// int
            public int dateADRReference;

            /// char->System.Char
            public char CarteLue;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeCarte;

            /// char[Clients2Data.NumSerie]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] NumSerie;

            /// DateTyp->long
            public int DateLu;

            /// short
            public short IndiceCheque;

            /// char->System.Char
            public char IsAME;

            /// char->System.Char
            public char TitreMedecin;

            /// uint16
            public ushort jwCheck;

            /// char
            public char MedecinReferent;

            /// char
            public char TypeAMC;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] GestionnaireAT;

            /// char
            public char DeclareAT;

            /// uint8
            public byte FlagsForcage;

            /// uint8
            public byte bFAMO;

            /// uint8
            public byte bFAMC;

            /// uint8
            public byte bFCouv;

            /// uint8
            public byte bFMaternite;

            /// char
            public char AT_Certifie;

            /// char
            public char ExistenceMT;

            /// char
            public char CacherAge;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] reserve;

            /// short
            public short lngVar;

            /// short
            public short nbChamps;

            /// char[1024]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public byte[] arData;
        }

        /// <summary>
        /// Fixed head of caldelixClients2Data. It matches its fields up to lngVar but stops before
        /// nbChamps and the variable area, so it can be embedded where only the fixed part is
        /// stored, as in caldelixClientCarteAdri.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClients2FixeData
        {
            /// caldelixEtatCivil2
            public caldelixEtatCivil2 etCiv;

            /// caldelixBeneficiaire
            public caldelixBeneficiaire Benef;

            /// caldelixAssure
            public caldelixAssure Assur;

            /// caldelixEtatCivil2
            public caldelixEtatCivil2 etCivPay;

            /// caldelixEtatCivil2
            public caldelixEtatCivil2 etCivAss;

            /// uint[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public uint[] famPat;

            /// uint[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public uint[] famSecu;

            /// caldelixCadreRemboursement
            public caldelixCadreRemboursement CadreRemb;

            /// short
            public short sourceAMO;

            /// short
            public short sourceAMC;

            /// int
            public int dateADR;

            /// int
            public int dateADRReference;

            /// char->System.Char
            public char CarteLue;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeCarte;

            /// char[Clients2Data.NumSerie]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] NumSerie;

            /// DateTyp->long
            public int DateLu;

            /// short
            public short IndiceCheque;

            /// char->System.Char
            public char IsAME;

            /// char->System.Char
            public char TitreMedecin;

            /// uint16
            public ushort jwCheck;

            /// char
            public char MedecinReferent;

            /// char
            public char TypeAMC;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] GestionnaireAT;

            /// char
            public char DeclareAT;

            /// uint8
            public byte FlagsForcage;

            /// uint8
            public byte bFAMO;

            /// uint8
            public byte bFAMC;

            /// uint8
            public byte bFCouv;

            /// uint8
            public byte bFMaternite;

            /// char
            public char AT_Certifie;

            /// char
            public char ExistenceMT;

            /// char
            public char CacherAge;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] reserve;

            /// short
            public short lngVar;
        }

        /// <summary>
        /// Third patient record, with the wide caldelixEtatCivil3 names for both patient and payer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClients3Data
        {
            /// caldelixEtatCivil3
            public caldelixEtatCivil3 Patient;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] numPerso;

            /// caldelixEtatCivil3
            public caldelixEtatCivil3 Payeur;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] nom_vitale;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] prenom_vitale;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] numSS;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] adresse1;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] adresse2;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] codePost;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] NumTel1;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] NumTel2;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] NumTel3;

            /// uint16
            public ushort jwCheck;

            /// char[138]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 138)]
            public char[] reserve;
        }

        /// <summary>
        /// Fourth patient record. caldelixImageCarte at the end holds a length and a 4-byte int where
        /// the native layout has a pointer, so this layout assumes 32-bit pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClients4Data
        {
            /// unsigned int
            public uint numero;

            /// uint16
            public ushort jwCheck;

            /// caldelixVitalePatient
            public caldelixVitalePatient cVitale;

            /// caldelixMaternitePeriodes
            public caldelixMaternitePeriodes sPeriodesMaternite;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] reserve;

            /// caldelixImageCarte
            public caldelixImageCarte ImgCarte;
        }

        /// <summary>
        /// Eight nested blocks embedded by value in this order, followed by NoAttestation and a
        /// 22-char INSC. With the field sizes declared here, the total is 1010 (Client1) + 714
        /// (Client2) + 406 (MutDef) + 119 (Droits) + 648 (cVitale) + 6 + 56 + 309 + 4 + 22 = 3294
        /// bytes. Client2 is the fixed variant, so no 1024-byte arData area is included. Reading
        /// one back allocates every nested array, so each marshal of this type is large.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClientCarteAdri
        {
            /// caldelixClientsData
            public caldelixClientsData Client1;

            /// caldelixClients2FixeData
            public caldelixClients2FixeData Client2;

            /// caldelixClientMutuelle
            public caldelixClientMutuelle MutDef;

            /// caldelixPeriodeDroit
            public caldelixPeriodeDroit Droits;

            /// caldelixVitalePatient
            public caldelixVitalePatient cVitale;

            /// caldelixImageCarte
            public caldelixImageCarte BufImgCarte;

            /// caldelixMaternitePeriodes
            public caldelixMaternitePeriodes sPeriodesMaternite;

            /// caldelixAttestationAMC
            public caldelixAttestationAMC Attest_AMC;

            /// int
            public int NoAttestation;

            /// char[22]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
            public char[] INSC;
        }

        /// <summary>
        /// Holds 19 full caldelixClientCarteAdri entries inline, so the marshaled buffer is 19 times
        /// that aggregate plus 12 bytes. Allocate unmanaged memory from Marshal.SizeOf rather than
        /// a hand-computed size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixClientCarteStruct
        {
            /// ClientCarte
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 19)]
            public caldelixClientCarteAdri[] clients;

            /// short
            public short cab;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] pin;
        }

        /// <summary>
        /// Practitioner identity used in care-pathway data; same fields as caldelixIdentPratSoin.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixIdentPrat
        {
            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] NoIdent;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Cle;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Civil;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] Nom;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] Prenom;
        }

        /// <summary>
        /// Practitioner identity as held in the cabinet constants: caldelixIdentPrat with card type and
        /// identifier type in front and card-read flag and holder code after.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixIdentPratW2
        {
            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeCarte;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeIdent;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] NoIdent;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Cle;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Civil;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] Nom;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] Prenom;

            /// short
            public short CarteLue;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] CodePorteur;
        }

        /// <summary>
        /// 226 bytes, mostly text. The fields include a 40-char NomStruct, a 35-char NumEmetFic and
        /// the 17-char agRadio, agPano and agTeleRadio. TypeFamPS is at 153, four ints run from 206
        /// to 221, and BitFlagInformationDivers and reserve1 end the block at 226. constW2Cabinet
        /// ends with eight of these, so they fill the last 8 × 226 = 1808 bytes of that record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSituationPS
        {
            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] NumLogSituation;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ModeExerc;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatutExerc;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SecteurActivite;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] IdentStruct;

            /// char[14]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public char[] NoIdentStruc;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] CleStruct;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] NomStruct;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] NoIdentPS;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ClePS;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] NoIdentRemplace;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] CleRemplace;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] CodeConv;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeSpecial;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeZone;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ZoneIK;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Agree1;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Agree2;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Agree3;

            /// char->System.Char
            public char SigneFSE;

            /// char->System.Char
            public char SigneLot;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeEmetFic;

            /// char[35]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35)]
            public char[] NumEmetFic;

            /// short
            public short TypeFamPS;

            /// char[17]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public char[] agRadio;

            /// char[17]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public char[] agPano;

            /// char[17]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public char[] agTeleRadio;

            /// DateTyp->long
            public int OldMajorNuit;

            /// DateTyp->long
            public int OldMajorDim;

            /// Mnt->int
            public int ForfaitScan;

            /// Mnt->int
            public int ForfaitIRM;

            /// uint16
            public ushort BitFlagInformationDivers;

            /// short
            public short reserve1;
        }

        /// <summary>
        /// Byte-for-byte the same fields as caldelixIdentPrat, kept as a separate type for the
        /// care-pathway block of care acts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixIdentPratSoin
        {
            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] NoIdent;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Cle;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Civil;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] Nom;

            /// char[27]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public char[] Prenom;
        }

        /// <summary>
        /// Care-pathway situation built on caldelixIdentPrat.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSitParcours
        {
            /// IdentPrat
            public caldelixIdentPrat IdentMT;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SituationPdS;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Prevcommune;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] reserve;
        }

        /// <summary>
        /// Care-pathway situation built on caldelixIdentPratSoin. It is the last field of caldelixSoins2Data,
        /// so it sets that record's tail.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSituationParcoursDeSoin
        {
            /// caldelixIdentPratSoin
            public caldelixIdentPratSoin IdentMT;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SituationPdS;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Prevcommune;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] reserve;
        }

        /// <summary>
        /// 70 bytes. Four shorts come first, then TypeActe as a byte rather than a char, so it is
        /// copied without ANSI conversion. CodeActe (6 chars) and CodeSS (5 chars) follow, with
        /// CoefE at 20, CoefA at 24, IndexParam at 28 and a 40-char reserve. Its Cabinet, NumMut
        /// and NumContrat are 2-byte shorts, the same width as NumMut and NumContrat in
        /// caldelixClientMutuelle.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixDefContrat
        {
            /// short
            public short Cabinet;

            /// short
            public short NumMut;

            /// short
            public short NumContrat;

            /// short
            public short Famille;

            /// char
            public byte TypeActe;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] CodeActe;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] CodeSS;

            /// int
            public int CoefE;

            /// int
            public int CoefA;

            /// short
            public short IndexParam;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] reserve;
        }

        /// <summary>
        /// Formula definition with wide fixed text buffers; it appears twice in caldelixMutuelleParamEx,
        /// adding 1140 bytes each time.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixDefFormule
        {
            /// char[lpNumero+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] szlpNumero;

            /// char[lpMaxLibelle+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] szlpLibelle;

            /// char[lpMaxCalcul+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] szlpCalcul;

            /// char[lpMaxParam+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public char[] szlpParamNum;

            /// char[lpMaxParam+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 320)]
            public char[] szlpParamLibelle;

            /// char[lpMaxParam+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public char[] szlpParamType;

            /// char[lpMaxParam+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public char[] szlpParamDefaut;
        }

        /// <summary>
        /// Quote line. It embeds a whole caldelixSoinsData by value between numLigne and the two
        /// reimbursement amounts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixDevis
        {
            /// short
            public short cabinet;

            /// int
            public uint numPatient;

            /// short
            public short numDev;

            /// short
            public short numProp;

            /// date
            public int date;

            /// short
            public short numLigne;

            /// caldelixSoinsData
            public caldelixSoinsData soin;

            /// AFF_Montants_Prise_EnCharge->int
            public int rembSS;

            /// AFF_Montants_Prise_EnCharge->int
            public int rembMut;
        }

        /// <summary>
        /// Extended quote line. It embeds caldelixSoins3Data then caldelixSoins2Data at the end, in that
        /// order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixDevis2
        {
            /// short
            public short cabinet;

            /// int
            public uint numPatient;

            /// short
            public short numDev;

            /// short
            public short numProp;

            /// date
            public int date;

            /// short
            public short numLigne;

            /// int
            public int NumeroDevis;

            /// Mnt->int
            public int mntRemise;

            /// int
            public int rembSS_force;

            /// int
            public int rembMut_force;

            /// short
            public short NumSeance;

            /// Mnt->int
            public int prixVente;

            /// Mnt->int
            public int mntPrestSoins;

            /// Mnt->int
            public int mntCharge;

            /// Mnt->int
            public int prixAchat;

            /// char[1]
            public char isDMSM;

            /// char[1]
            public char isNPC;

            /// char[67]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 67)]
            public byte[] ReserveDevis;

            /// char->System.Char
            public char calculDone;

            /// caldelixSoins3Data
            public caldelixSoins3Data soin3;

            /// caldelixSoins2Data
            public caldelixSoins2Data soin2;
        }

        /// <summary>
        /// 30018 bytes. A 16-byte head holds cabinet, numPatient, numDev, numProp, date and
        /// numLigne, in the same order and widths as the start of caldelixDevis and caldelixDevis2.
        /// txtsize follows at 16, then 30000 chars of Texte from 18. 30000 still fits in the signed
        /// short txtsize, whose upper bound is 32767. Every marshal converts all 30000 chars in
        /// both directions.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixDevisObservation
        {
            /// short
            public short cabinet;

            /// int
            public uint numPatient;

            /// short
            public short numDev;

            /// short
            public short numProp;

            /// date
            public int date;

            /// short
            public short numLigne;

            /// uint16
            public short txtsize;

            /// char[30000]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30000)]
            public char[] Texte;
        }

        /// <summary>
        /// A 413-byte packed header, then ZoneFSE at offset 413. ZoneFSE has SizeConst = 1, so
        /// PtrToStructure copies only that one byte. Any longer zone in the native buffer must be
        /// read from raw memory starting at Marshal.OffsetOf(typeof(caldelixDRE), "ZoneFSE").
        /// Marshal.SizeOf reports 414, so a buffer sized from it has room for only one zone byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixDRE
        {
            /// unsigned long->unsigned int
            public int NumFSE;

            /// short
            public short Cabinet;

            /// unsigned long->unsigned int
            public int IndexLot;

            /// date
            public int Date;

            /// unsigned long->unsigned int
            public int Fiche;

            /// short
            public short Etat;

            /// short
            public short NumEmission;

            /// unsigned short->unsigned short
            public short lgFSE;

            /// unsigned short->unsigned short
            public short lgSecurFSE;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] Version;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Regroupe;

            /// date
            public int DateLot;

            /// short
            public short NumLOT;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeRoutage;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] reserve1;

            /// date
            public int DateARL;

            /// short
            public short TypeARL;

            /// date
            public int DateRetour;

            /// short
            public short TypeRetour;

            /// char[81]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 81)]
            public char[] LibelleRejet;

            /// char->System.Char
            public char GetRetour;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] reserve2;

            /// char->System.Char
            public char IsSesame;

            /// short
            public short OldNumLot;

            /// char->System.Char
            public char NoEnvoi;

            /// char->System.Char
            public char EuroCDC120;

            /// char->System.Char
            public char bAttenteEnvoi;

            /// char->System.Char
            public char bSynchro;

            /// unsigned short->unsigned short
            public short GrFSEOut;

            /// unsigned short->unsigned short
            public short GrDREOut;

            /// unsigned short->unsigned short
            public short lgIn;

            /// unsigned short->unsigned short
            public short lgFSEOut;

            /// unsigned short->unsigned short
            public short lgDREOut;

            /// uint8
            public byte TypeDRE;

            /// uint8
            public byte EtatDRE;

            /// int
            public int NumInitDRE;

            /// int
            public int NumAnnulDRE;

            /// int
            public int NumRectifDRE;

            /// char->System.Char
            public char bDuplicata;

            /// char->System.Char
            public char IsPyx;

            /// char->System.Char
            public char IsFromPyx;

            /// char->System.Char
            public char IsAnnulationDemande;

            /// char->System.Char
            public char IsForcePartAMCPaye;

            /// char->System.Char
            public char IsForceEtatEncaisse;

            /// date
            public int DateForceEtatEncaisse;

            /// char->System.Char
            public char IsInscritLitige;

            /// direct value->int
            public int MontantAMOForce;

            /// direct value->int
            public int MontantAMCForce;

            /// char[95]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 95)]
            public char[] reserve;

            /// char[] NOT SUPPORTED
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ZoneFSE;
        }

        /// <summary>
        /// 5 bytes: two shorts and a byte. Pack = 1 adds no padding after the byte, so a buffer
        /// sized with Marshal.SizeOf is exactly 5 bytes. No field is char, so no ANSI conversion
        /// happens.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixEngineVersion
        {
            /// int16
            public short Version;

            /// int16
            public short Revision;

            /// uint8
            public byte MKDEId;
        }

        /// <summary>
        /// 717 bytes. numFiche sits at 0, sexe at 4, iTaille at 5, iPoids at 7, and two ints at 9
        /// and 13. A 200-char observ runs from 17, then nine single bytes from 217 to 225.
        /// lTauxInsufRenaleMol is at 226, four chars follow, iPoidsGr is at 234, and a 481-char
        /// reserve closes the record. The NC_ fields are byte and the Is fields are char: both take
        /// one byte, but only the char ones go through ANSI conversion.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixEtatPhysioPatho
        {
            /// unsigned int
            public uint numFiche;

            /// char
            public char sexe;

            /// unsigned short
            public short iTaille;

            /// unsigned short
            public short iPoids;

            /// date
            public int DateGrossesse;

            /// direct value->int
            public int lTauxInsufRenale;

            /// char[200]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
            public char[] observ;

            /// unsigned char
            public byte allaitement;

            /// unsigned char
            public byte NC_Poids;

            /// unsigned char
            public byte NC_Taille;

            /// unsigned char
            public byte NC_Sexe;

            /// unsigned char
            public byte NC_Grossesse;

            /// unsigned char
            public byte NC_InsufRenale;

            /// unsigned char
            public byte NC_Allaitement;

            /// unsigned char
            public byte NC_InsufHepatique;

            /// unsigned char
            public byte InsufHepatique;

            /// direct value->int
            public int lTauxInsufRenaleMol;

            /// char
            public char IsGrossesse;

            /// char
            public char IsAllaitement;

            /// char
            public char IsInsufHepatique;

            /// char
            public char IsInsufRenale;

            /// short
            public short iPoidsGr;

            /// char[481]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 481)]
            public char[] reserve;
        }

        /// <summary>
        /// Claim record of the FSE kind. Like caldelixDRE it ends in a one-element placeholder zone
        /// whose real length comes from the length fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixFSE
        {
            /// unsigned long->unsigned int
            public int NumFSE;

            /// short
            public short Cabinet;

            /// unsigned long->unsigned int
            public int IndexLot;

            /// date
            public int Date;

            /// unsigned long->unsigned int
            public int Fiche;

            /// short
            public short Etat;

            /// unsigned short->unsigned short
            public short lgFSE;

            /// unsigned short->unsigned short
            public short lgSecurFSE;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] Version;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] Regroupe;

            /// date
            public int DateLot;

            /// short
            public short NumLOT;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] IdentSite;

            /// date
            public int DateARL;

            /// short
            public short TypeARL;

            /// date
            public int DateRetour;

            /// short
            public short TypeRetour;

            /// char[81]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 81)]
            public char[] LibelleRejet;

            /// char->System.Char
            public char GetRetour;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] IdentDest;

            /// char->System.Char
            public char IsSesame;

            /// short
            public short NumEmission;

            /// short
            public short OldNumLot;

            /// char->System.Char
            public char NoEnvoi;

            /// char->System.Char
            public char EuroCDC120;

            /// char->System.Char
            public char bAttenteEnvoi;

            /// char->System.Char
            public char bSynchro;

            /// unsigned short->unsigned short
            public short GrFSEOut;

            /// unsigned short->unsigned short
            public short GrDREOut;

            /// unsigned short->unsigned short
            public short lgIn;

            /// unsigned short->unsigned short
            public short lgFSEOut;

            /// unsigned short->unsigned short
            public short lgDREOut;

            /// char->System.Char
            public char bDuplicata;

            /// char->System.Char
            public char IsPyx;

            /// char->System.Char
            public char IsFromPyx;

            /// date
            public int DateForceEtatEncaisse;

            /// char->System.Char
            public char IsForcePartAMCPaye;

            /// char->System.Char
            public char IsForceEtatEncaisse;

            /// char->System.Char
            public char IsInscritLitige;

            /// direct value->int
            public int MontantAMOForce;

            /// direct value->int
            public int MontantAMCForce;

            /// char[] NOT SUPPORTED
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ZoneFSE;
        }

        /// <summary>
        /// Payment return invoice block, embedded in caldelixHeaderFactureRsp.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixFactureRsp
        {
            /// unsigned long
            public uint NumeroFacture;

            /// date
            public int DateFacture;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeFacture;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] NumeroLot;

            /// date
            public int DateLot;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeTraitementAMC;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] NatureAssurance;
        }

        /// <summary>
        /// 62 bytes: cabinet and numero as single bytes, a 20-char famille, four ushort values at
        /// 22, 24, 26 and 28, and a 32-char reserve. Because cabinet is one byte here, values above
        /// 255 cannot be stored in this record, unlike the 2-byte cabinet fields of other records.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixFamilleActe
        {
            /// uint8
            public byte cabinet;

            /// uint8
            public byte numero;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] famille;

            /// uint16
            public ushort NumIcon;

            /// uint16
            public ushort position;

            /// uint16
            public ushort suivant;

            /// uint16
            public ushort precedent;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] reserve;
        }

        /// <summary>
        /// 994 bytes. NumFichier at 0 and Cabinet at 36 are both noted as key parts, but the
        /// 32-char NomFichier separates them. Four 129-char fields from Subject to DateEnvoi run
        /// from 128 to 643, InReplyTo covers 737 to 865, and the two 32-char LibelleVirement fields
        /// close the record from 930 to 993. Most of the record is therefore fixed text that is
        /// converted through the ANSI code page on every marshal.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixFichierSesam
        {
            /// btrfichiersesam_clef
            public uint NumFichier;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] NomFichier;

            /// btrfichiersesam_clef
            public short Cabinet;

            /// short
            public short IndexSite;

            /// btrstatus
            public ushort Status;

            /// unsigned long
            public int LastBlocTrsf;

            /// btrlasterror
            public ushort LastError;

            /// btrtypetrsf
            public byte TypeTrsf;

            /// short
            public short DoNoemie;

            /// DateTyp->long
            public int JDate;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] Adresse;

            /// char->System.Char
            public char TypeFichier;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeRoutage;

            /// int
            public int MontantVirement;

            /// unsigned long
            public uint NumeroMandataire;

            /// unsigned long
            public uint NumeroDestinataire;

            /// int
            public int DateVirement;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrganismePayeur;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] StatutRspTraitement;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeEmetteur;

            /// short
            public short CodeTraitement;

            /// short
            public short NbFSE;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] GRegime;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] OrgDest;

            /// short
            public short TypeARL;

            /// short
            public short TypeRetour;

            /// short
            public short Remise;

            /// date
            public int DateCreation;

            /// char->System.Char
            public char IsSesame;

            /// char[129]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 129)]
            public char[] Subject;

            /// char[129]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 129)]
            public char[] FromAddr;

            /// char[129]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 129)]
            public char[] ToAddr;

            /// char[129]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 129)]
            public char[] DateEnvoi;

            /// date
            public int DateARL;

            /// date
            public int DateRetour;

            /// char[41]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 41)]
            public char[] CntDesc;

            /// char->System.Char
            public char bTest;

            /// char->System.Char
            public char bEnvoi;

            /// char[33]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public char[] reserve2;

            /// date
            public int DateReceptionVirement;

            /// unsigned short->unsigned short
            public short NombreVirements;

            /// unsigned char->unsigned char
            public byte VirementEncaisse;

            /// short
            public short nSituation;

            /// char[129]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 129)]
            public char[] InReplyTo;

            /// char->System.Char
            public char TypeFlux;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] EnteteFSE;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] Addr1;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] Addr2;

            /// char[Fichier_Sesam.NumOrganisme]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] NumOrganisme;

            /// unsigned char
            public byte NormeRSP;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] LibelleVirement1;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] LibelleVirement2;
        }

        /// <summary>
        /// File definition reply used to read file statistics and keys. The key array always holds
        /// 10 caldelixKey entries of 16 bytes, whatever NumberIndex reports; only the first NumberIndex
        /// entries describe real keys.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixFileSpec
        {
            /// int16
            public short Length;

            /// int16
            public short PageSize;

            /// uint8
            public byte NumberIndex;

            /// uint8
            public byte NumberVersion;

            /// int32
            public int NumberRecords;

            /// int16
            public short Flags;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] reserved1;

            /// btrkey[B_NUM_KEYS_6_X]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public caldelixKey[] arKeys;
        }

        /// <summary>
        /// Exactly 1024 bytes. The first 241 bytes hold numbers, flags, a 33-char NumeroSS from 30,
        /// and 81-char Nom and Prenom from 63 and 144. A 783-char reserve pads the rest. A field
        /// added before reserve changes the 1024 total unless reserve shrinks by the same number of
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixFsp
        {
            /// unsigned long
            public int Numero;

            /// short
            public short Cabinet;

            /// DateTyp->long
            public int Date;

            /// short
            public short Etat;

            /// char->System.Char
            public char TP_AMO;

            /// char->System.Char
            public char TP_AMC;

            /// Mnt->int
            public int Montant;

            /// Mnt->int
            public int MontantAMO;

            /// Mnt->int
            public int MontantAMC;

            /// DateTyp->long
            public int DateNaissance;

            /// char[33]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public char[] NumeroSS;

            /// char[81]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 81)]
            public char[] Nom;

            /// char[81]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 81)]
            public char[] Prenom;

            /// char->System.Char
            public char IsForcePartAMCPaye;

            /// char->System.Char
            public char IsForceEtatEncaisse;

            /// char->System.Char
            public char IsMasquerSuiviTP;

            /// date
            public int DateForceEtatEncaisse;

            /// char->System.Char
            public char IsInscritLitige;

            /// direct value->int
            public int MontantAMOForce;

            /// direct value->int
            public int MontantAMCForce;

            /// char[783]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 783)]
            public char[] reserve;
        }

        /// <summary>
        /// An 8192-byte buffer declared byte[], so it is copied with no character conversion. By
        /// size it can hold any record in this class that is 8192 bytes or smaller, with fields
        /// then read by offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGeneric8Ko
        {
            /// char[8192]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8192)]
            public byte[] dataBuffer;
        }

        /// <summary>
        /// 109 bytes of fixed text in declaration order: 13 + 2 + 25 + 11 + 2 + 56. It opens
        /// caldelixVitalePatient, so its size is the offset of AMOFamille there.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale101
        {
            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] ValiditeCarte;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] RUF1;

            /// char[25]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public char[] RUF2;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] admin;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeRUF;

            /// char[56]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
            public char[] RUF_Famille;
        }

        /// <summary>
        /// 29 bytes: 3 + 13 + 13 chars. In caldelixVitalePatient it follows the 109-byte
        /// caldelixGrVitale101, at offset 109.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale102
        {
            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CodeService;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] DebutService;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] FinService;
        }

        /// <summary>
        /// 69 bytes made of three groups of 10 + 3 + 10 chars: one with plain names, one with the
        /// _1 suffix and one with _2. It sits at offset 138 in caldelixVitalePatient.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale103
        {
            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] DestAT;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CodeAT;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] IdentAT;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] DestAT_1;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CodeAT_1;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] IdentAT_1;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] DestAT_2;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CodeAT_2;

            /// char[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] IdentAT_2;
        }

        /// <summary>
        /// 115 bytes: 14 + 3 + 13 + 3 + 13 + 13 + 56 chars. In caldelixVitalePatient it starts at
        /// 207, right after caldelixGrVitale103.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale104
        {
            /// char[14]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public char[] NIRCertifie;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CleNIRCertifie;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] DateNIRCertifie;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CodeServiceAMO;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] DebutServiceAMO;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] FinServiceAMO;

            /// char[56]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
            public char[] RUF_AMO;
        }

        /// <summary>
        /// 33 bytes: 13 + 13 + 2 + 5 chars. caldelixVitalePatient holds two of these as
        /// PeriodeCouv, 66 bytes starting at offset 322, with the second entry at 355.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale106
        {
            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] DebutDroit;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] FinDroit;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeALD;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] CodeSituation;
        }

        /// <summary>
        /// 25 bytes: 3 + 2 + 18 + 2 chars, at offset 388 in caldelixVitalePatient.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale107
        {
            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] TrtMutuelle;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeService;

            /// char[18]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] Services;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CodeSTS;
        }

        /// <summary>
        /// 119 bytes of text, 11 + 20 + 9 + 3 + 13 + 13 + 3 + 4 + 21 + 2 + 2 + 18, starting at 413
        /// in caldelixVitalePatient. Its underscored fields, such as _TrtAMC, _CodeSTS,
        /// _TypeService and _Services, belong to this block only and share no storage with the
        /// similarly named fields of caldelixGrVitale107.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale109
        {
            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] _NumeroB2;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] NumeroEDI;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] _NumAdherent;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] _TrtAMC;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] DebutAMC;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] FinAMC;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CodeRoutage;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] IdentHote;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] DomaineAMC;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] _CodeSTS;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] _TypeService;

            /// char[18]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] _Services;
        }

        /// <summary>
        /// 116 reserved chars. This is the last block of caldelixVitalePatient, at offset 532, and
        /// it brings that struct to 648 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixGrVitale111
        {
            /// char[116]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 116)]
            public char[] RUF;
        }

        /// <summary>
        /// Payment return invoice header. It embeds caldelixRetourRsp (16 bytes) and caldelixFactureRsp (1 +
        /// 4 + 4 + 1 + 3 + 4 + 1 + 2 = 20 bytes) inline.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixHeaderFactureRsp
        {
            /// unsigned long
            public uint NumeroFichier;

            /// short
            public short Cabinet;

            /// short
            public short IndexFacture;

            /// caldelixRetourRsp
            public caldelixRetourRsp Retour;

            /// caldelixFactureRsp
            public caldelixFactureRsp Facture;

            /// char->System.Char
            public char IsFactureRapproche;

            /// date
            public int DateRapprochement;

            /// short
            public short IndexVirementDansRSP;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] LibelleVirement1;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] LibelleVirement2;

            /// int
            public int MontantVirement;

            /// char[25]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public char[] reserve;
        }

        /// <summary>
        /// 506 bytes. numero comes first, then a 6-char numPerso and a 47-byte caldelixEtatCivil at
        /// 10. Two ints follow at 57 and 61. famPat and famSecu are each declared with SizeConst 20
        /// ints (80 bytes), starting at 65 and 145. Six int flags start at 225, a 256-char
        /// szQualite at 249, and homonArchive sits at 505. caldelixPatientCarteData holds 100 of
        /// these inline, 50600 bytes, however many are in use.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixHomonymesData
        {
            /// int32
            public int numero;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] numPerso;

            /// caldelixEtatCivil
            public caldelixEtatCivil etCiv;

            /// int32
            public int numFichePayeur;

            /// int32
            public int numFicheAssure;

            /// int32[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public int[] famPat;

            /// int32[10]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public int[] famSecu;

            /// int32
            public int bnumSecuOK;

            /// int32
            public int bAMO_OK;

            /// int32
            public int bAMC_OK;

            /// int32
            public int bDateNaissOK;

            /// int32
            public int bAdresseOK;

            /// int32
            public int bImgCarteOK;

            /// char[256]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public char[] szQualite;

            /// char
            public char homonArchive;
        }

        /// <summary>
        /// 6 bytes: a 2-byte length, then a 4-byte int at offset 2. The marshaler copies the int as
        /// a plain number and never dereferences it. Whatever it refers to in native memory is
        /// therefore not brought into managed memory by PtrToStructure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixImageCarte
        {
            /// int16
            public short lngImgCarte;

            /// int32
            public int ptrDataImgCarte;
        }

        /// <summary>
        /// 50 bytes: Nature as a short, DateVal at 2, a 35-char Origine from 6 and a 9-char reserve
        /// from 41. Inside caldelixBeneficiaire it starts at 232, after reserve1, so reserve2 there
        /// sits at 282 and numSS at 283.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixJustificatif
        {
            /// unsigned short->unsigned short
            public short Nature;

            /// int
            public int DateVal;

            /// char[35]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35)]
            public char[] Origine;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] reserve;
        }

        /// <summary>
        /// One key descriptor of caldelixFileSpec, 16 bytes packed. IndexFlag is declared signed
        /// although the note says uint16, so high flag bits read negative.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixKey
        {
            /// int16
            public short Position;

            /// int16
            public short Length;

            /// uint16
            public short IndexFlag;

            /// int32
            public int Total;

            /// uint8
            public byte Type;

            /// uint8
            public byte resv1;

            /// uint8
            public byte resv2;

            /// uint8
            public byte resv3;

            /// uint8
            public byte NumKey;

            /// uint8
            public byte resv5;
        }

        /// <summary>
        /// 412 bytes: a 12-byte head (NumeroFichier, Cabinet, IndexFacture, IndexLigne,
        /// TypeLigneFacture), then 400 chars of DatasLigne from 12. NumeroFichier, Cabinet and
        /// IndexFacture have the same order and widths as the start of caldelixHeaderFactureRsp, so
        /// the first 8 bytes of a line match the first 8 bytes of its header record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixLigneFactureRsp
        {
            /// unsigned long
            public uint NumeroFichier;

            /// short
            public short Cabinet;

            /// short
            public short IndexFacture;

            /// short
            public short IndexLigne;

            /// short
            public short TypeLigneFacture;

            /// char[400]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 400)]
            public char[] DatasLigne;
        }

        /// <summary>
        /// A 302-byte header, then ZoneLOT at 302, which marshals as a single byte like the zone of
        /// caldelixDRE. The first 167 bytes, up to and including CodeRejet, have the same fields
        /// and widths as caldelixLotDRE. From there this layout has a 3-char bReserve1 and a
        /// 40-char LotRegroupe, so every later offset differs from the DRE batch.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixLot
        {
            /// unsigned long
            public uint IndexLot;

            /// short
            public short Cabinet;

            /// unsigned long
            public uint IndexFic;

            /// date
            public int Date;

            /// short
            public short NumLOT;

            /// short
            public short Etat;

            /// unsigned long
            public uint lgLOT;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] Version;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Syntaxe;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeEmetLot;

            /// char[35]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35)]
            public char[] EmetLot;

            /// char[35]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35)]
            public char[] DestLot;

            /// char[14]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public char[] RefLot;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] FicRegroupe;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] IdentDest;

            /// char->System.Char
            public char IsSesame;

            /// direct value->int
            public int Montant;

            /// short
            public short NbEmission;

            /// char->System.Char
            public char Remise;

            /// short
            public short CodeRejet;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] bReserve1;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] LotRegroupe;

            /// DateTyp->long
            public int DateRetour;

            /// short
            public short TypeRetour;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] ARLCodeTrt;

            /// char->System.Char
            public char bEmis;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeFlux;

            /// char[12]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] NomFichier;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] IdentSite;

            /// date
            public int DateARL;

            /// short
            public short TypeARL;

            /// short
            public short NbFSE;

            /// char
            public char NoEnvoi;

            /// date
            public int DateEmis;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] SujetFSE;

            /// unsigned long
            public uint OldIndexFic;

            /// char[29]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
            public char[] reserve;

            /// char[] NOT SUPPORTED
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ZoneLOT;
        }

        /// <summary>
        /// Batch record for DRE claims. Compared with caldelixLot, LotRegroupe is 128 bytes and
        /// CodeRoutage and addressing fields are added, so the two batch layouts are not
        /// interchangeable.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixLotDRE
        {
            /// unsigned long
            public uint IndexLot;

            /// short
            public short Cabinet;

            /// unsigned long
            public uint IndexFic;

            /// date
            public int Date;

            /// short
            public short NumLOT;

            /// short
            public short Etat;

            /// unsigned long
            public uint lgLOT;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] Version;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Syntaxe;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeEmetLot;

            /// char[35]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35)]
            public char[] EmetLot;

            /// char[35]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35)]
            public char[] DestLot;

            /// char[14]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public char[] RefLot;

            /// char[40]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] FicRegroupe;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] IdentDest;

            /// char->System.Char
            public char IsSesame;

            /// direct value->int
            public int Montant;

            /// short
            public short NbEmission;

            /// char->System.Char
            public char Remise;

            /// short
            public short CodeRejet;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CodeRoutage;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] LotRegroupe;

            /// date
            public int DateRetour;

            /// short
            public short TypeRetour;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] ARLCodeTrt;

            /// char->System.Char
            public char bEmis;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeFlux;

            /// char[12]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] NomFichier;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] IdentSite;

            /// date
            public int DateARL;

            /// short
            public short TypeARL;

            /// short
            public short NbFSE;

            /// char
            public char NoEnvoi;

            /// date
            public int DateEmis;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] SujetFSE;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] Addr1;

            /// char[21]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public char[] Addr2;

            /// char[Lot_DRE.NumOrganisme]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] NumOrganisme;

            /// unsigned long
            public uint OldIndexFic;

            /// char[29]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
            public char[] reserve;

            /// char[] NOT SUPPORTED
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ZoneLOT;
        }

        /// <summary>
        /// 4114 bytes. client and date are ints, followed by numQues, a ushort cabinet at 12 and
        /// the txtLng int at 14. Texte holds 4096 chars from 18. Its first four fields have the
        /// same types and order as the start of caldelixQuestMed and caldelixNewQuestMed. The text
        /// is copied and converted in full on each marshal, whatever txtLng holds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMedicamentIntoleranceQM
        {
            /// date
            public int client;

            /// date
            public int date;

            /// unsigned long
            public uint numQues;

            /// short
            public ushort cabinet;

            /// int
            public int txtLng;

            /// char[4096]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
            public char[] Texte;
        }

        /// <summary>
        /// Prescribed medication of a patient. It embeds caldelixPosologie, which contains doubles; with
        /// Pack = 1 those doubles are not 8-byte aligned in the image.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMedicamentPatient
        {
            /// unsigned long
            public uint numFiche;

            /// unsigned long
            public uint numMedic;

            /// date
            public int DateDebut;

            /// date
            public int DateFin;

            /// short
            public ushort Cabinet;

            /// unsigned long
            public uint numOrdonnance;

            /// unsigned char
            public byte bOrdonnance;

            /// date
            public int DateOrdonnance;

            /// short
            public short ordreMedi;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] VersionBdM;

            /// unsigned char
            public byte bMedicamP;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] codecip8;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] codecip13;

            /// caldelixPosologie
            public caldelixPosologie PosolVidal;

            /// char[255]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] txtPosologie;

            /// char[255]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] Motif;

            /// unsigned char
            public byte bALD;

            /// unsigned char
            public byte bAuLongCours;

            /// char->System.Char
            public char isDCI;

            /// char[50]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public char[] NomPrescripteur;

            /// unsigned char
            public byte bContreIndique;

            /// char->System.Char
            public char bNonSecurise;

            /// char[48]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
            public char[] Reserve;
        }

        /// <summary>
        /// 210 bytes. numero is a ushort at 0, followed by text: 30-char nom, adres1, adres2 and
        /// ville, a 5-char codPost, an 18-char tel and a 30-char remarq, which ends at 174. debit
        /// sits at 175, NbRel at 179, DrnRel at 181 and NumBordereau at 185. Four flag chars cover
        /// 187 to 190, then a 16-char AMC_Ident from 191 and a 3-char reserv. numero is 2 bytes,
        /// the same width as numMut in caldelixClientsData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMutuelle
        {
            /// Num_Mut->unsigned int
            public ushort numero;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] nom;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] adres1;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] adres2;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] ville;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] codPost;

            /// char[18]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] tel;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] remarq;

            /// Mnt->int
            public int debit;

            /// ushort
            public ushort NbRel;

            /// int
            public int DrnRel;

            /// short
            public short NumBordereau;

            /// char->System.Char
            public char TopMut;

            /// char->System.Char
            public char SSPaiePrat;

            /// char->System.Char
            public char EnvoiDirect;

            /// char->System.Char
            public char CopyNomZone1;

            /// char[16]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] AMC_Ident;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] reserv;
        }

        /// <summary>
        /// Supplementary insurer definition embedded in caldelixClientMutuelle; 16 + 16 + 30 + 2 + 1 + 1
        /// + 1 + 3 = 70 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMutuelleDef
        {
            /// char[JwMutDef.Mut_Ident]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] Mut_Ident;

            /// char[JwMutDef.AMC_Ident]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] AMC_Ident;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] Mut_Garantie;

            /// short
            public short Mut_Type;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Mut_OuvreDroit;

            /// char
            public char FromCarte;

            /// char
            public char RUF1;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] reserve;
        }

        /// <summary>
        /// 16384 bytes, exactly 16 KiB: a 4-byte numero, a ushort Lng and 16378 chars of Txt. The
        /// text length is what makes 4 + 2 + 16378 land on that power of two. Every marshal copies
        /// and converts all 16378 chars.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMutuelleObs
        {
            /// unsigned long
            public uint numero;

            /// short
            public ushort Lng;

            /// char[Clef_Obs.MAX]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16378)]
            public char[] Txt;
        }

        /// <summary>
        /// Extended insurer parameters. Each main field has an R_ twin, and two full caldelixDefFormule
        /// blocks follow at the end; bRefus is two bytes although the note says char.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixMutuelleParamEx
        {
            /// short
            public short Index;

            /// char->System.Char
            public short bRefus;

            /// Mnt->int
            public int Taux;

            /// Mnt->int
            public int Plafond;

            /// ModeCalcul->short
            public short ModeCalcul;

            /// char->System.Char
            public char bForfait;

            /// Mnt->int
            public int Forfait;

            /// char->System.Char
            public char SSCompris;

            /// char->System.Char
            public char bFranchise;

            /// Mnt->int
            public int Franchise;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] reserve;

            /// Mnt->int
            public int R_Taux;

            /// Mnt->int
            public int R_Plafond;

            /// ModeCalcul->short
            public short R_ModeCalcul;

            /// char->System.Char
            public char R_bForfait;

            /// Mnt->int
            public int R_Forfait;

            /// char->System.Char
            public char R_SSCompris;

            /// char->System.Char
            public char R_bFranchise;

            /// Mnt->int
            public int R_Franchise;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] R_reserve;

            /// char->System.Char
            public char IsEuro;

            /// caldelixDefFormule
            public caldelixDefFormule Formule;

            /// caldelixDefFormule
            public caldelixDefFormule R_Formule;
        }

        /// <summary>
        /// Large questionnaire record. Fields noted as char are mostly declared byte here, so they
        /// pass without conversion, while the free-text fields remain char[]. The twenty bool
        /// fields from Cardiaque to DeficitImmunitaire use default bool marshaling, a 4-byte Win32
        /// BOOL each. Together they take 80 bytes starting at offset 820, and each reads back as
        /// true for any nonzero value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixNewQuestMed
        {
            /// int
            public int client;

            /// int
            public int date;

            /// v.l_n_ques->int
            public uint numQues;

            /// v.l_n_cabinet->short
            public ushort cabinet;

            /// unsigned char
            public byte EtatEnrg;

            /// unsigned char
            public byte EtatImpr;

            /// unsigned char
            public byte EtatScan;

            /// Type_Questionnaire
            public byte Type;

            /// uint8
            public char supprime;

            /// DateTyp
            public int dateInitial;

            /// v.l_n_ques
            public uint numQuesInitial;

            /// bool
            public char FlagNewVersionQM;

            /// int16
            public short MajorVersion;

            /// int16
            public short MinorVersion;

            /// char
            public short Taille;

            /// char
            public short Poids;

            /// char
            public byte RaisonDouleur;

            /// char
            public byte RaisonControle;

            /// char
            public byte RaisonTraitement;

            /// char
            public byte RaisonGencive;

            /// DateTyp
            public int DateDernierControl;

            /// char
            public byte ExtractionDentaire;

            /// char
            public byte SaignementGencives;

            /// char
            public byte SensibiliteGencives;

            /// char
            public byte MauvaiseHaleine;

            /// char
            public byte Orthodontie;

            /// char
            public byte GeneSourire;

            /// char
            public byte MiroirDefautDents;

            /// char
            public byte BesoinDentBlanche;

            /// char
            public byte DouleurArticaulation;

            /// char
            public byte BruitOpenCloseMachoire;

            /// char
            public byte OuvertureLimiteBouche;

            /// char
            public byte DentsMobiles;

            /// char
            public byte SensibiliteChaudFroid;

            /// char
            public byte GrincementDents;

            /// char
            public byte Ronflement;

            /// char
            public byte Insomnie;

            /// char
            public byte ProblemeSante;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] ProblemeSanteTexte;

            /// bool:1
            public byte MedecinTraitant;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] NomMedecinTraitantTexte;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] PrenomMedecinTraitantTexte;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] VilleMedecinTraitantTexte;

            /// char
            public byte ChangementSanteDerniereAnnee;

            /// char
            public byte PriseMedicaments;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] PriseMedicamentsTexte;

            /// char
            public byte PriseAntibiotiques;

            /// char
            public byte PriseAntiInflammatoires;

            /// char
            public byte PriseAntiDepresseurs;

            /// char
            public byte AllergieMedicaments;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] AllergieMedicamentsTexte;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] AutreAllergiesTexte;

            /// direct value
            public bool Cardiaque;

            /// direct value
            public bool RhumatismeArticulaire;

            /// direct value
            public bool AccidentVasculaireCerebral;

            /// direct value
            public bool Asthme;

            /// direct value
            public bool TransfusionSanguine;

            /// direct value
            public bool Poumons;

            /// direct value
            public bool Sang;

            /// direct value
            public bool Epilepsie;

            /// direct value
            public bool Hypertension;

            /// direct value
            public bool Thyroide;

            /// direct value
            public bool Reins;

            /// direct value
            public bool Cancer;

            /// direct value
            public bool UlcereEstomac;

            /// direct value
            public bool Yeux;

            /// direct value
            public bool Diabete;

            /// direct value
            public bool HepatiteB;

            /// direct value
            public bool HepatiteC;

            /// direct value
            public bool Os;

            /// direct value
            public bool Osteoporose;

            /// direct value
            public bool DeficitImmunitaire;

            /// char
            public byte Fumeur;

            /// short
            public short NombreCigarettes;

            /// short
            public short NombreAnneesFumeur;

            /// char
            public byte AnesthesieLocale;

            /// char
            public byte ProblemeAnesthesie;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] ProblemeAnesthesieTexte;

            /// char
            public byte SaignementProlonge;

            /// char
            public byte Enceinte;

            /// char
            public byte Allaitement;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Question1;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Reponse1;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Question2;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Reponse2;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Question3;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Reponse3;

            /// DateTyp
            public int DateDernieresRegles;

            /// char[2226]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2226)]
            public char[] reserve;
        }

        /// <summary>
        /// Act parameter record. It embeds caldelixParamActeDepasCMU, whose size moves every field after
        /// depasCMU.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixParamActe
        {
            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] code;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Fam;

            /// short
            public ushort cabinet;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] libel;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] cdSS;

            /// unsigned long
            public uint coefA;

            /// unsigned long
            public uint coefE;

            /// char
            public char fSS;

            /// char
            public char fProt;

            /// char
            public char fStom;

            /// direct value->int
            public int mntA;

            /// direct value->int
            public int mntE;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] depA;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] depE;

            /// char
            public char impdep;

            /// char
            public char typSP;

            /// char
            public char chron;

            /// unsigned short->unsigned short
            public ushort codeGr;

            /// unsigned char->unsigned char
            public byte bcodeEff;

            /// unsigned short->unsigned short
            public ushort Flags;

            /// unsigned long->unsigned int
            public uint Color;

            /// char
            public char afCod;

            /// caldelixParamActeDepasCMU
            public caldelixParamActeDepasCMU depasCMU;

            /// v.nb_dents->int
            public byte nbdents;

            /// unsigned char
            public byte numdent;

            /// unsigned char->unsigned char
            public byte ObsFlags;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] lbldent;

            /// unsigned long
            public uint duree;

            /// unsigned char->unsigned char
            public byte TypeZ;

            /// unsigned short->unsigned int
            public ushort position;

            /// char
            public char IsEuro;

            /// char
            public char IsTrace;

            /// unsigned short->unsigned short
            public ushort numCodeTranspo;

            /// unsigned short->unsigned short
            public ushort bFlagCCAM;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] rsrv;
        }

        /// <summary>
        /// 319 bytes. A ushort cabinet and a 6-char code come first, then seventeen 4-byte amounts
        /// from 8 to 75 and manufacture text and flags from 76. Five prixAchatLabo ints start at
        /// 239. tauxChargeFabrication is at 261, isDMSM at 265 and colorSecondary at 266, followed
        /// by a 49-char reserve. The key fields run cabinet then code, the reverse of
        /// caldelixParamActe, which starts with code and puts cabinet at offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixParamActe2
        {
            /// unsigned short->unsigned short
            public ushort cabinet;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] code;

            /// Code_Mnt->int
            public int prixAchat;

            /// Mnt->int
            public int tauxCharge;

            /// Mnt->int
            public int prixVente;

            /// Mnt->int
            public int mntPrestSoins;

            /// Mnt->int
            public int mntPrestSoinsCMU;

            /// Mnt->int
            public int mntCharge;

            /// Mnt->int
            public int mntChargeCMU;

            /// Mnt->int
            public int honoraires;

            /// Mnt->int
            public int honorairesCMU;

            /// Mnt->int
            public int comptaBR;

            /// Mnt->int
            public int comptaBA;

            /// Mnt->int
            public int comptaBK;

            /// Mnt->int
            public int comptaJY;

            /// Mnt->int
            public int comptaBV;

            /// Mnt->int
            public int comptaBS;

            /// Mnt->int
            public int comptaCH;

            /// Mnt->int
            public int comptaAG;

            /// char
            public char lieuFabrication;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] paysFabrication;

            /// char
            public char sousTraitance;

            /// char
            public char lieuSousTraitance;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] paysSousTraitance;

            /// int32[caldelix_ParamActeLaboMAX]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public int[] prixAchatLabo;

            /// char
            public char prixAchatDefaut;

            /// char
            public char bFabricationDM;

            /// Mnt->int
            public int tauxChargeFabrication;

            /// char
            public char isDMSM;

            /// unsigned long
            public int colorSecondary;

            /// char[49]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 49)]
            public char[] rsrv;
        }

        /// <summary>
        /// 160 bytes packed, exactly the width of the char[160] mutuel field in
        /// caldelixParamActeMultiple. Both act layouts therefore reach 256 bytes, with nbdents at
        /// 237 in each. codeTypeElement (7) plus TypeElement2Devis (1) fill 8 bytes, and
        /// numMateriau (32) plus numMateriau2Devis (1) fill 33, the widths noted for the first
        /// field of each pair. numMateriau is byte[], so it is copied without ANSI conversion.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixParamActeDepasCMU
        {
            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] signCMUInfo;

            /// direct value->int
            public int mntACMU;

            /// direct value->int
            public int mntECMU;

            /// char
            public char natureAct;

            /// direct value->int
            public int signMNT2002;

            /// direct value->int
            public int mntA;

            /// direct value->int
            public int mntE;

            /// direct value->int
            public int mntACMU_E;

            /// direct value->int
            public int mntECMU_E;

            /// direct value->int
            public int signMNT2003;

            /// char[CMU2015.LibelSoin]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] LibelSoin;

            /// char[CMU2015.LibelSoinCMU]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] LibelSoinCMU;

            /// direct value->int
            public int signCCAM;

            /// char[CMU2015.CodeCCAM]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] CodeCCAM;

            /// char[CMU2015.CodeModif]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] CodeModif;

            /// DateTyp->int
            public int DateEffet;

            /// direct value->int
            public int MntActe;

            /// direct value->int
            public int signPROP_THERAP;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] codeTypeElement;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TypeElement2Devis;

            /// char[33]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] numMateriau;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] numMateriau2Devis;

            /// char[caldelix_DepassementMaxSoin+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] depasACMU;

            /// char[caldelix_DepassementMaxSoin+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] depasECMU;

            /// char[]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] reserve;
        }

        /// <summary>
        /// Like caldelixParamActe but with a 160-byte insurer field instead of the embedded fee block,
        /// so the two act layouts have different offsets after afCod.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixParamActeMultiple
        {
            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] code;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Fam;

            /// short
            public ushort cabinet;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] libel;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] cdSS;

            /// unsigned long
            public uint coefA;

            /// unsigned long
            public uint coefE;

            /// char
            public char fSS;

            /// char->System.Char
            public char fProt;

            /// char->System.Char
            public char fStom;

            /// direct value->int
            public int mntA;

            /// direct value->int
            public int mntE;

            /// char[DepassementMaxSoin+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] depA;

            /// char[DepassementMaxSoin+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] depE;

            /// char
            public char impdep;

            /// char
            public char typSP;

            /// char
            public char chron;

            /// unsigned short->unsigned short
            public ushort codeGr;

            /// unsigned char->unsigned char
            public byte bcodeEff;

            /// unsigned short->unsigned short
            public ushort Flags;

            /// unsigned long->unsigned int
            public uint Color;

            /// char->System.Char
            public char afCod;

            /// char[160]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 160)]
            public char[] mutuel;

            /// v.nb_dents->int
            public byte nbdents;

            /// unsigned char
            public byte numdent;

            /// unsigned char->unsigned char
            public byte ObsFlags;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] lbldent;

            /// unsigned long
            public uint duree;

            /// unsigned char->unsigned char
            public byte TypeZ;

            /// unsigned short->unsigned int
            public ushort position;

            /// char
            public char IsEuro;

            /// char
            public char IsTrace;

            /// unsigned short->unsigned short
            public ushort numCodeTranspo;

            /// unsigned short->unsigned short
            public ushort bFlagCCAM;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] rsrv;
        }

        /// <summary>
        /// Card reading work area. It holds a full caldelixClientCarteAdri and a fixed table of 100
        /// homonyms; nbHomon gives how many are filled and HomonSel which one is chosen.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixPatientCarteData
        {
            /// DateTyp
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] civil;

            /// char[UsrPatientCarte.nom]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] nom;

            /// char[UsrPatientCarte.prenom]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] prenom;

            /// DateTyp->char[]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] dateNais;

            /// char[UsrPatientCarte.numSecu]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] numSecu;

            /// ClientCarte
            public caldelixClientCarteAdri SCli;

            /// int
            public int bCartePratPresente;

            /// int
            public int bAddIt;

            /// int
            public int bUpdateIt;

            /// int
            public int bPayeur;

            /// int
            public int bUpdateAdresse;

            /// int
            public int bIsAdresse;

            /// int
            public int bIsSaveName;

            /// HOMONYMES->Homonymes[100]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public caldelixHomonymesData[] Homon;

            /// int16
            public short nbHomon;

            /// int16
            public short HomonSel;

            /// int32
            public int bSaveAMC;

            /// int32
            public int bForceSaveAMC;

            /// int32
            public int Date;

            /// uint8
            public byte homonArchiveFound;

            /// int32
            public int ViaADRAMO;

            /// int32
            public int ViaADRAMC;
        }

        /// <summary>
        /// 119 bytes. Three count shorts come first. sAMO holds three 8-byte periods from 6, sAMC
        /// three more from 30, and sCouv five 13-byte caldelixCouvPeriode entries from 54. The
        /// arrays always marshal at their full lengths of 3, 3 and 5, whatever the counts hold.
        /// Entries past a count still occupy their bytes and come back with whatever the buffer
        /// held.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixPeriodeDroit
        {
            /// short
            public short NbAmoDroits;

            /// short
            public short NbAmcDroits;

            /// short
            public short NbCodeCouverture;

            /// DatePeriode[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public caldelixDatePeriode[] sAMO;

            /// DatePeriode[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public caldelixDatePeriode[] sAMC;

            /// CouvPeriode[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public caldelixCouvPeriode[] sCouv;
        }

        /// <summary>
        /// 408 bytes. Inside caldelixMedicamentPatient it starts at offset 71. Its doubles sit at
        /// dose 15, doseFrequence 37, doseNheures 45, doseSaisie 101 and autredoseSaisie 320. The
        /// nine flag bytes from bMatin to bRepartition occupy 133 to 141. The eight doubles from
        /// doseMatin to dose18H follow as one 64-byte block from 142, in the same time order as the
        /// flags. The text ends with an 80-char complement at 328.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixPosologie
        {
            /// int->signed int
            public int indiceVerbe;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] verbe;

            /// int8
            public byte bLettre;

            /// double
            public double dose;

            /// char->System.Char
            public char unitePrise;

            /// int32
            public int posologyUnitId;

            /// int32
            public int doseUnit;

            /// uint8
            public byte bFrequence;

            /// int32
            public int posologyfrequencyType;

            /// double
            public double doseFrequence;

            /// double
            public double doseNheures;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] autreFrequence;

            /// int32
            public int duration;

            /// int32
            public int durationType;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] autreDuration;

            /// double
            public double doseSaisie;

            /// int32
            public int indiceUniteSaisie;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] autreUnite;

            /// uint8
            public byte bMatin;

            /// uint8
            public byte bMidi;

            /// uint8
            public byte bSoir;

            /// uint8
            public byte bCoucher;

            /// uint8
            public byte b10H;

            /// uint8
            public byte b14H;

            /// uint8
            public byte b16H;

            /// uint8
            public byte b18H;

            /// uint8
            public byte bRepartition;

            /// double
            public double doseMatin;

            /// double
            public double doseMidi;

            /// double
            public double doseSoir;

            /// double
            public double doseCoucher;

            /// double
            public double dose10H;

            /// double
            public double dose14H;

            /// double
            public double dose16H;

            /// double
            public double dose18H;

            /// int->signed int
            public int idVoie;

            /// int->signed int
            public int indiceVoieSaisie;

            /// int->signed int
            public int indiceRepas;

            /// char[Posologie.repas]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] repas;

            /// char[Posologie.voie]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] voie;

            /// int->signed int
            public int indiceRenouv;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] renouv;

            /// int->signed int
            public int nbTousLes;

            /// int->signed int
            public int indiceTousLes;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] autreTousLes;

            /// int->signed int
            public int nbPendant;

            /// int->signed int
            public int indicePendant;

            /// char[12]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] autreDurationRenouv;

            /// double
            public double autredoseSaisie;

            /// char[80]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] complement;
        }

        /// <summary>
        /// Questionnaire record whose first 27 bytes have the same types and order as the start of
        /// caldelixNewQuestMed. Those bytes are client, date, numQues, cabinet, four state bytes,
        /// supprime, dateInitial and numQuesInitial; after them the two layouts diverge. Most
        /// yes/no items are single bytes, copied without ANSI conversion. Free text uses fixed char
        /// arrays, mostly of 64 or 128 chars, so the record size is the plain sum of the widths.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixQuestMed
        {
            /// date
            public int client;

            /// date
            public int date;

            /// unsigned long
            public uint numQues;

            /// short
            public ushort cabinet;

            /// unsigned char
            public byte EtatEnrg;

            /// unsigned char
            public byte EtatImpr;

            /// unsigned char
            public byte EtatScan;

            /// unsigned char
            public byte Type;

            /// char
            public char supprime;

            /// date
            public int dateInitial;

            /// unsigned long
            public uint numQuesInitial;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] motifConsultation;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] motifChangementPrat;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] nomMedecinTraitant;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] villeMedecinTraitant;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] telMedecinTraitant;

            /// date
            public int dateDernPriseSang;

            /// date
            public int dateDernCtrl;

            /// date
            public int dateDernDetartrage;

            /// unsigned char
            public byte medicamentPris;

            /// date
            public int dateMedicamentPris;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] raisonMedicamentPris;

            /// unsigned char
            public byte cardiovasculaire;

            /// unsigned char
            public byte pulmonaire;

            /// unsigned char
            public byte nerveux;

            /// unsigned char
            public byte digestifs;

            /// unsigned char
            public byte circulatoires;

            /// unsigned char
            public byte dialyseRenal;

            /// unsigned char
            public byte ablationRenal;

            /// unsigned char
            public byte greffRenal;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] greffRenalTxt;

            /// unsigned char
            public byte glaucome;

            /// unsigned char
            public byte DLMA;

            /// unsigned char
            public byte diabeteT1;

            /// unsigned char
            public byte diabeteT2;

            /// unsigned char
            public byte diabeteHypo;

            /// unsigned char
            public byte hepatiteA;

            /// unsigned char
            public byte hepatiteB;

            /// unsigned char
            public byte hepatiteC;

            /// unsigned char
            public byte immunologique;

            /// unsigned char
            public byte boutonFievre;

            /// unsigned char
            public byte menopause;

            /// unsigned char
            public byte osteoporose;

            /// unsigned char
            public byte biphosphonate;

            /// unsigned char
            public byte maladiePaget;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] pbSanteAutre;

            /// unsigned char
            public byte hospitalisation;

            /// unsigned char
            public byte irradiation;

            /// int
            public int irradieQuand;

            /// unsigned char
            public byte sport;

            /// unsigned char
            public byte fumeur;

            /// char[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] fumeur_ParJour;

            /// unsigned char
            public byte enceinte;

            /// date
            public int dateAccouchement;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] moyenContraception;

            /// unsigned char
            public byte allaitement;

            /// unsigned char
            public byte allergiAntiBiotique;

            /// unsigned char
            public byte allergiAspirine;

            /// unsigned char
            public byte allergiIbuprofene;

            /// unsigned char
            public byte allergiAnesthesieDentaire;

            /// unsigned char
            public byte allergiPollen;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] allergieAutreProduits;

            /// char[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] contrInd;

            /// unsigned char
            public byte plaqueRouge;

            /// unsigned char
            public byte oedemeQUINCK;

            /// unsigned char
            public byte diarrhee;

            /// unsigned char
            public byte crampeEstomac;

            /// unsigned char
            public byte vertige;

            /// unsigned char
            public byte transfusion;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] datesTransfusion;

            /// unsigned char
            public byte saignement;

            /// unsigned char
            public byte anticoagulant;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] INR;

            /// unsigned char
            public byte ecchymoses;

            /// unsigned char
            public byte extractionDentaire;

            /// unsigned char
            public byte sensibleAuChaud;

            /// unsigned char
            public byte sensibleAuFroid;

            /// unsigned char
            public byte bruxisme;

            /// unsigned char
            public byte craquement;

            /// unsigned char
            public byte gingivorragie;

            /// unsigned char
            public byte luxation;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] txtAutreInfoMedicale;

            /// char[256]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public char[] ResultatLabo;

            /// unsigned char
            public byte signaturePatient;

            /// unsigned char
            public byte signaturePraticien;

            /// char[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public char[] DirSessionScan;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] EchelleDouleur;

            /// date
            public int DateGreffeRein;

            /// unsigned char
            public byte BiphosphonatesVoieOrale;

            /// unsigned char
            public byte BiphosphonatesVoieInjectable;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] HospitaliseAnnee;

            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] HospitaliseDuree;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] TypeSport;

            /// unsigned char
            public byte Patch_cigarette;

            /// unsigned char
            public byte E_cigarette;

            /// unsigned char
            public byte BruxismeGrinceNuit;

            /// unsigned char
            public byte BruxismeSerreFortDent;

            /// unsigned char
            public byte CraquementOreilleDroite;

            /// unsigned char
            public byte CraquementOreilleGauche;

            /// unsigned char
            public byte GingiSaignementBrossage;

            /// unsigned char
            public byte GingiSaignementCroqueFruit;

            /// unsigned char
            public byte allergiIode;

            /// char[1052]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1052)]
            public char[] reserve2;
        }

        /// <summary>
        /// 16070 bytes: Numero, Cabinet, a 60-char Description, NbLignes and NbEnregStruct (70
        /// bytes in all), then a fixed 16000-byte arData from 70. arData is byte[], so it is copied
        /// raw. Its content is not described by this struct and has to be decoded by offset by
        /// whoever reads it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixRMRec
        {
            /// unsigned long
            public int Numero;

            /// short
            public short Cabinet;

            /// char[60]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public char[] Description;

            /// short
            public short NbLignes;

            /// short
            public short NbEnregStruct;

            /// byte[NumArea] NOT SUPPORTED
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16000)]
            public byte[] arData;
        }

        /// <summary>
        /// 266 bytes: a ushort Fichier, Ident as an int at 2, and Affich and Borne as shorts at 6
        /// and 8. Two 128-byte caldelixBorneStruct follow, BorneSup at 10 and BorneInf at 138.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixRMStruct
        {
            /// short
            public ushort Fichier;

            /// unsigned long
            public int Ident;

            /// short
            public short Affich;

            /// short
            public short Borne;

            /// caldelixBorneStruct
            public caldelixBorneStruct BorneSup;

            /// caldelixBorneStruct
            public caldelixBorneStruct BorneInf;
        }

        /// <summary>
        /// Payment return type and execution place, 16 bytes, embedded in caldelixHeaderFactureRsp.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixRetourRsp
        {
            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeRSP;

            /// char[14]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public char[] NumeroLieuExec;
        }

        /// <summary>
        /// 227 bytes. Fiche is declared uint (4 bytes), so cabinet starts at 4, JourRDV at 6 and
        /// HeureRDV at 8. FauteuilRDV and EtatSMS are single bytes at 10 and 11, DureeRDV is at 12
        /// and EtatRDV at 14. Three 20-char text fields run from 15, JourPriseRDV is at 75, two
        /// 20-char names follow from 77, DelaiSansFiche is at 117, and a 108-char reserve ends the
        /// record. The day fields are 2-byte ushort values, like Jour and JourRDV in the agenda
        /// records.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSmsClient
        {
            /// u16b->uint16_t
            public uint Fiche;

            /// u16b->uint16_t
            public ushort cabinet;

            /// date->date_t
            public ushort JourRDV;

            /// u16b->uint16_t
            public ushort HeureRDV;

            /// u8b->uint8_t
            public byte FauteuilRDV;

            /// u8b->uint8_t
            public byte EtatSMS;

            /// u16b->uint16_t
            public ushort DureeRDV;

            /// eb->enum caldelix_EtatRDV_type
            public byte EtatRDV;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] DateEnvoi;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] HeureEnvoi;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] NumTel;

            /// date->date_t
            public ushort JourPriseRDV;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] NomSansFiche;

            /// char[20]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] PrenomSansFiche;

            /// u16b->uint16_t
            public ushort DelaiSansFiche;

            /// char[108]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108)]
            public char[] Reserve;
        }

        /// <summary>
        /// 4114 bytes. The head holds client (uint), dent (short at 4), date (int at 6), cabin
        /// (ushort at 10), numSoin (uint at 12) and txtsize (at 16). Texte holds 4096 chars from
        /// 18. client, date and numSoin have the same types as the fields of those names in
        /// caldelixSoinsData, but here they come in a different order with dent and cabin between
        /// them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSoinObs
        {
            /// unsigned long->unsigned int
            public uint client;

            /// int16_t->short int
            public short dent;

            /// date->long int
            public int date;

            /// unsigned short->unsigned short int
            public ushort cabin;

            /// unsigned long->unsigned int
            public uint numSoin;

            /// short->short int
            public short txtsize;

            /// char[4096]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
            public char[] Texte;
        }

        /// <summary>
        /// Second care-act record. It embeds caldelixAssurance in the middle and
        /// caldelixSituationParcoursDeSoin at the end; several text fields are one byte shorter than
        /// their notes because SizeConst is the stored width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSoins2Data
        {
            /// date
            public int Date;

            /// unsigned long
            public uint numSoin;

            /// char
            public char Cmd;

            /// direct value->int
            public int CmdProt;

            /// short
            public short Heure;

            /// short
            public short Seance;

            /// date
            public int dateDebut;

            /// unsigned long
            public uint numSoinAttach;

            /// date
            public int DateAttach;

            /// enum Soins2_FlagDentaire
            public short IsDentaire;

            /// unsigned short->unsigned short
            public short CodeLieu;

            /// caldelixAssurance
            public caldelixAssurance Assurance;

            /// date
            public int Dep_Date;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Dep_Code;

            /// unsigned short->System.UInt16
            public ushort BitsActe;

            /// char->System.Char
            public char Depass;

            /// char->System.Char
            public char CodeExo;

            /// unsigned char->System.Byte
            public byte BitForcage;

            /// char->System.Char
            public char TypeZ;

            /// unsigned long->System.UInt32
            public uint NumFSE;

            /// char->System.Char
            public char bTP_AMO;

            /// char->System.Char
            public char bTP_AMC;

            /// char->System.Char
            public char IsEXP;

            /// char->System.Char
            public char MontantManuelAMC;

            /// Mnt->int
            public int MontantAMC;

            /// char->System.Char
            public char IsForfaitCMU;

            /// char
            public char SuiteExamPrevention;

            /// unsigned long->System.UInt32
            public uint CoefPrincipal;

            /// char[13]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] LibelSoinSup;

            /// char->System.Char
            public char CCAM_RembExceptionnel;

            /// char->System.Char
            public char NumAT;

            /// char->System.Char
            public char HasSortieStock;

            /// direct value->System.Int32[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] StockSpecifTab;

            /// char[CCAM.CodeActe]->System.Char[]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] CodeCCAM;

            /// char[CodeModif]->System.Char[]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] ccamCodeModif;

            /// date_ccamt
            public ushort ccamDateEffet;

            /// uint16
            public ushort notuse1;

            /// Mnt->int
            public int ccamMntActe;

            /// char->System.Char
            public char ccamActivite;

            /// char
            public char ccamPhase;

            /// char
            public char ccamExtensionDoc;

            /// char[CodeModif]->System.Char[]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] CodeModifAMC;

            /// char[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] NumFiness;

            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] CodeRegroupe;

            /// short
            public short NumAssociation;

            /// char[caldelix_maxFlagsAsso]->System.Char[]
            public char TypeAssociation;

            /// char[caldelix_maxFlagsAsso]->System.Char[]
            public char CodeAssociation;

            /// unsigned long
            public uint dwBitsSchemaLacteal;

            /// Montant_DR->int
            public int Montant_PU;

            /// Montant_DR->int
            public int Montant_BaseRemb;

            /// Montant_DR->int
            public int Base_HorsForfait;

            /// Montant_DR->int
            public int Base_Theorique;

            /// Montant_DR->int
            public int Base_RembAMO;

            /// Montant_DR->int
            public int ForceTauxActe;

            /// uint32
            public uint NumDRE;

            /// short
            public short ContexteParcours;

            /// char->System.Char
            public char IPS;

            /// char->System.Char
            public char TopMT;

            /// unsigned short->unsigned short
            public ushort numCodeTranspo;

            /// Montant_DR->int
            public int MontantMaxCMU;

            /// DateTyp->int
            public int Presc_Date;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] Presc_specialite;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] Presc_numident;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Presc_cleident;

            /// uint8
            public char bForceNoMater;

            /// uint8
            public char ForcageAMC;

            /// char[9]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] NoIdentRemp;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] CleRemp;

            /// uint16
            public short CadreRembImp;

            /// caldelixSituationParcoursDeSoin
            public caldelixSituationParcoursDeSoin SitParcoursSoin;
        }

        /// <summary>
        /// 64 bytes. Date and numSoin come first, the same two leading fields, types and order as
        /// caldelixSoins2Data. colorSecondary follows at 8, then 32 bytes of codeGraphiqueDent from
        /// 12, panierDeSoin at 44 and a 19-char reserve. codeGraphiqueDent is declared byte[32], so
        /// it is copied byte for byte, and any multi-byte values inside must be assembled by the
        /// reader.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSoins3Data
        {
            /// date
            public int Date;

            /// unsigned long
            public uint numSoin;

            /// unsigned long->unsigned int
            public uint colorSecondary;

            /// u_long[1..caldelix_codeGraphiqueDent]->unsigned int[]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] codeGraphiqueDent;

            /// uint8
            public byte panierDeSoin;

            /// char[19]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 19)]
            public char[] reserve;
        }

        /// <summary>
        /// Main care-act record, also embedded whole in caldelixDevis.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixSoinsData
        {
            /// char[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] codeTx;

            /// unsigned long
            public uint client;

            /// date
            public int date;

            /// unsigned short
            public ushort cabin;

            /// uint8[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] dentDeb;

            /// uint8[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] dentFin;

            /// direct value->int
            public int mntS;

            /// direct value->int
            public int mntPA;

            /// direct value->int
            public int mntPC;

            /// unsigned short->unsigned short
            public ushort famil;

            /// unsigned short->unsigned short
            public ushort codeGr;

            /// unsigned char->unsigned char
            public byte bcodeEff;

            /// unsigned short->unsigned short
            public ushort FlagsFace;

            /// unsigned long->unsigned int
            public uint Color;

            /// char
            public char afCod;

            /// char[caldelix_ZoneLibel]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] libel;

            /// char[caldelix_ZoneCdSS]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] cdSS;

            /// unsigned long
            public uint coef;

            /// char
            public char fSoin;

            /// char->System.Char
            public char fProt;

            /// char->System.Char
            public char fStom;

            /// char[DepassementMaxSoin+1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] depas;

            /// char->System.Char
            public char impdep;

            /// char->System.Char
            public char typSP;

            /// unsigned long->unsigned int
            public uint duree;

            /// char->System.Char
            public char paye;

            /// unsigned short->unsigned short
            public ushort numFSS;

            /// unsigned long->unsigned int
            public uint numSoin;

            /// char->System.Char
            public char obsSoin;

            /// unsigned long->unsigned int
            public uint disjointes;

            /// char->System.Char
            public char ImpFssPrepared;

            /// caldelix_NaturActe
            public char naturAct;

            /// char->System.Char
            public char AImprime;

            /// char->System.Char
            public char IsPrint;

            /// char->System.Char
            public char IsEuro;
        }

        /// <summary>
        /// 648 bytes of text blocks laid end to end: 109 + 29 + 69 + 115 + 2 × 33 + 25 + 119 + 116.
        /// caldelixClients4Data embeds it at offset 6, after numero and jwCheck.
        /// caldelixClientCarteAdri embeds it after Droits, at 2249 by the sizes declared here. A
        /// size change in any caldelixGrVitale block therefore shifts both records.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct caldelixVitalePatient
        {
            /// caldelixGrVitale101
            public caldelixGrVitale101 Assure;

            /// caldelixGrVitale102
            public caldelixGrVitale102 AMOFamille;

            /// caldelixGrVitale103
            public caldelixGrVitale103 AT;

            /// caldelixGrVitale104
            public caldelixGrVitale104 Beneficiaire;

            /// caldelixGrVitale106[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public caldelixGrVitale106[] PeriodeCouv;

            /// caldelixGrVitale107
            public caldelixGrVitale107 Mutuelle;

            /// caldelixGrVitale109
            public caldelixGrVitale109 AMC;

            /// caldelixGrVitale111
            public caldelixGrVitale111 RUF_AMC;
        }

        /// <summary>
        /// Cabinet constants. The 8-element SitFaut array of caldelixSituationPS sits at the end, so its
        /// per-entry size times 8 sets the record length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct constW2Cabinet
        {
            /// char[5]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] Version;

            /// char
            public char IsConcentrateur;

            /// char[14]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public char[] NumDestConcentrateur;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ApplicationConcentrateur;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] TypeConcentrateur;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation1;

            /// char
            public char Zero1;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation2;

            /// char
            public char Zero2;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation3;

            /// char
            public char Zero3;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation4;

            /// char
            public char Zero4;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation5;

            /// char
            public char Zero5;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation6;

            /// char
            public char Zero6;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation7;

            /// char
            public char Zero7;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CaissePsSituation8;

            /// char
            public char Zero8;

            /// char
            public char OCT_eclateur;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] EmailConcentrateur;

            /// char
            public char cOptionCoordination;

            /// char
            public char OCT_FichierUnique;

            /// char
            public char OCT_EnrichisUnique;

            /// signature
            public ushort SignatureReserveOK;

            /// char[137]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 137)]
            public char[] reserve;

            /// date
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] DateNewInstal;

            /// date
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] DateZoneSousMedical;

            /// v.l_n_Max2->unsigned long
            public uint NumLotDRE;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] reserve2;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] reserve3;

            /// char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] reserve4;

            /// signature
            public ushort signatureRemplacantExist;

            /// short
            public short reserve1;

            /// caldelixIdentPratW2
            public caldelixIdentPratW2 IdentRempl;

            /// short
            public short curSituationRempl;

            /// short
            public short nbSituationRempl;

            /// char[128]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] Email;

            /// caldelixIdentPratW2
            public caldelixIdentPratW2 Ident;

            /// unsigned long
            public uint NumFse;

            /// unsigned long
            public uint NumLot;

            /// char
            public char IsRSS;

            /// short
            public short curSituation;

            /// short
            public short nbSituation;

            /// SituationPS[8]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public caldelixSituationPS[] SitFaut;
        }

        /// <summary>
        /// 8192 reserved chars and nothing else. Being char[] rather than byte[], every byte passes
        /// through ANSI conversion on each marshal. caldelixGeneric8Ko covers the same 8192 bytes
        /// as raw bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct constW2Entete
        {
            /// char[8192]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8192)]
            public char[] reserve;
        }

        /// <summary>
        /// 512 bytes with these field widths. nom is byte[30] while titre1 to titre4 are char[30],
        /// so the name is copied raw and the titles go through ANSI conversion. ExerClos and
        /// SelExerClos are each five shorts (10 bytes), at offsets 363 and 483. nRemplacantCab is
        /// the last field, a short at 510.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct constWCabinet
        {
            /// uint8[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public byte[] nom;

            /// uint8[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] titre1;

            /// uint8[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] titre2;

            /// uint8[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] titre3;

            /// uint8[30]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] titre4;

            /// uint8[WCommun::teleph]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] teleph;

            /// uint8[WCabinet::numcmpt]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] numcmpt;

            /// uint8[WCabinet::numcmpt]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] numcmptbnq;

            /// uint8[WCabinet::agradio]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] agradio1;

            /// uint8[WCabinet::agradio]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] agradio2;

            /// uint8[WCommun::codconf]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] codconf;

            /// uint8[codconf->codmodif]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] codmodif;

            /// v.l_n_Max2->unsigned long
            public uint cmptrecet;

            /// v.l_n_Max2->unsigned long
            public uint cmptcaiss;

            /// v.l_n_Max2->unsigned long
            public uint cmptbanque;

            /// v.l_n_Max2->unsigned long
            public uint cmptattnt;

            /// unsigned short->unsigned short
            public uint nbradio;

            /// char
            public char salarie;

            /// uint8[WCabinet::identif1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] identif1;

            /// char
            public char cmpt2rec;

            /// char
            public char impDepas;

            /// char
            public char enteteFSS;

            /// char
            public char rndProch;

            /// uint8[WCabinet::textPers1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] textPers1;

            /// uint8[WCabinet::textPers1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] textPers2;

            /// uint8[WCabinet::textPers1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] textPers3;

            /// uint8[WCabinet::textPers1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] textPers4;

            /// uint8[WCabinet::textPers1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] textPers5;

            /// short[NbMaxAnneeExerciceCloture]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public short[] ExerClos;

            /// char
            public char enteteOrdo;

            /// char
            public char cadreAGA;

            /// v.l_n_Max2->unsigned long
            public uint cmptbanque2;

            /// uint8[WCabinet::numcmptbnq2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] numcmptbnq2;

            /// v.l_n_Max2->unsigned long
            public uint cmptbanque3;

            /// uint8[WCabinet::numcmptbnq2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] numcmptbnq3;

            /// v.l_n_Max2->unsigned long
            public uint tauxCB;

            /// char
            public char rvgS;

            /// uint8[WCommun::codeMouch]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] codeRadioNumerisee;

            /// uint8[WCabinet::identif1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] identif2;

            /// char
            public char cmpt2cab;

            /// uint8[WCommun::teleph]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public char[] fax;

            /// char
            public char employeur;

            /// char
            public char FeuilleUnique;

            /// unsigned short->unsigned short int
            public ushort ChoixFeuille;

            /// uint8[WCommun::codeMouch]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] codePanoNumerisee;

            /// char[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] rsrv;

            /// unsigned char->unsigned char
            public byte SignatureDesBitsDivers;

            /// unsigned short->unsigned short
            public ushort BitsDivers;

            /// v.l_n_Max2->unsigned long
            public int MntSolde;

            /// uint8
            public char IsMntSoldeEuro;

            /// date->unsigned long
            public int DateComptaSEL;

            /// short[NbMaxAnneeExerciceCloture]->uint8
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public short[] SelExerClos;

            /// v.l_n_Max2
            public uint cmptattntCB;

            /// char
            public char bNouvelAgrement;

            /// unsigned long
            public int NumeroDevis;

            /// uint8[WCommun::codeMouch]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] codeRadioNumerisee_Z3;

            /// usOption
            public byte OptionDiverse;

            /// char[1]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] reserve;

            /// short
            public short nRemplacantCab;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct constWCommun
        {
            /// DiskDur->uint8[65]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public char[] DiskDur;

            /// Floppy->uint8[65]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public char[] Floppy;

            /// codeMaitre->uint8[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] CodeMaitre;

            /// codeEntree->uint8[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] CodeEntree;

            /// nbCabs->unsigned short
            public ushort NbCabs;

            /// Adresse1->uint8[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] Adresse1;

            /// Adresse2->uint8[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] Adresse2;

            /// Adresse3->uint8[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] Adresse3;

            /// Adresse4->uint8[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] Adresse4;

            /// CodePostal->uint8[6]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] CodePostal;

            /// Ville->uint8[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] Ville;

            /// DateQuotePart->uint8[7]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] DateQuotePart;

            /// Mnt->int
            public uint ssTauxS;

            /// Mnt->int
            public uint ssTauxA;

            /// Mnt->int
            public uint ssTauxC;

            /// FlagCmptMouch->uint8
            public char FlagCmptMouch;

            /// codeMouch->uint8[11]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] CodeMouch;

            /// CodeClient->uint8[17]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] CodeClient;

            /// FlagCentreSante->uint8
            public char FlagCentreSante;

            /// CentreSanteCategorie->uint8[4]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] CentreSanteCategorie;

            /// CentreSanteStatutJuridique->uint8[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CentreSanteStatutJuridique;

            /// CentreSanteModeFixTarif->uint8[3]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] CentreSanteModeFixTarif;

            /// FlagAutorisationTwain->uint8[31]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] FlagAutorisationTwain;

            /// reserve->uint8[123]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 122)]
            public char[] reserve;
        }
    }
}
