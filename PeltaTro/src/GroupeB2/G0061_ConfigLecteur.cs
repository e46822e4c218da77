/*
 * Maps a flat run of DataInGroupSV positions onto a fixed table of ten Logiciel slots. Positions 0
 * to 4 hold the reader's own fields, ending with NombreLogiciel. Each slot n from 1 to 10 then
 * takes positions 4n+1 to 4n+4, for name, version, date and checksum. Every slot property reads
 * and writes through the Logiciels array. The name, version and checksum properties consult
 * NombreLogiciel, so the count must be set before them; otherwise the values written are replaced
 * by empty strings.
 */
using System;
using System.Globalization;

namespace PeltaTro.GroupeB2
{
    public class G0061_ConfigLecteur : GroupeBase
    {
        /// <summary>
        /// Fills all ten slots up front, so every slot property can dereference Logiciels[i]
        /// without a null check, even when NombreLogiciel is 0.
        /// </summary>
        public G0061_ConfigLecteur()
        {
            Logiciels = new Logiciel[10];
            // The bound of 10 matches the ten sets of slot properties below. The array is not
            // resized when NombreLogiciel changes.
            for (int i = 0; i < 10; i++)
                Logiciels[i] = new Logiciel();

        }

        [DataInGroupSV(0)]
        public string Marque { get; set; }

        [DataInGroupSV(1)]
        public string Type { get; set; }

        [DataInGroupSV(2)]
        public string NumeroSerie { get; set; }

        [DataInGroupSV(3)]
        public string OperatinSystem { get; set; }

        /// <summary>
        /// Number of slots in use. A name, version or checksum property for slot n returns "" while
        /// this is below n, and its setter stores "" instead of the given value. With
        /// NombreLogiciel = 3, slots 1 to 3 keep what is written and slots 4 to 10 read back empty.
        /// Values above 10 enable every slot and have no other effect here.
        /// </summary>
        [DataInGroupSV(4)]
        public int NombreLogiciel { get; set; }

        /// <summary>
        /// Carries no DataInGroupSV position itself. The numbered properties below are its
        /// positional view, with slot n at index n - 1.
        /// </summary>
        public Logiciel[] Logiciels { get; set; }

        /// <summary>
        /// Slot 1 occupies positions 5 to 8 and is enabled once NombreLogiciel is at least 1.
        /// </summary>
        [DataInGroupSV(5)]
        public string NomLogiciel01 { get { return NombreLogiciel >= 1 ? Logiciels[0].NomLogiciel : ""; } set { Logiciels[0].NomLogiciel = NombreLogiciel >= 1 ? value : ""; } }

        [DataInGroupSV(6)]
        public string VersionLogiciel01 { get { return NombreLogiciel >= 1 ? Logiciels[0].VersionLogiciel : ""; } set { Logiciels[0].VersionLogiciel = NombreLogiciel >= 1 ? value : ""; } }

        /// <summary>
        /// Unlike their neighbours, the date properties do not consult NombreLogiciel: they read
        /// and write Logiciels[n - 1].DateHeureLecteur whatever the count.
        /// </summary>
        [DataInGroupSV(7)]
        public string DateHeureLecteur01
        {
            get
            {
                DateTime? d = Logiciels[0].DateHeureLecteur;
                // Returns null, not "", when no date is stored. Otherwise it returns a
                // twelve-digit year, month, day, hour and minute string on a 24-hour clock.
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                // Only an exact match of the same twelve-digit pattern is accepted. For null,
                // empty or malformed input TryParseExact returns false, so the previous date is
                // kept rather than cleared. Seconds are not in the pattern, so a date set through
                // this property has zero seconds.
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[0].DateHeureLecteur = d;
            }
        }

        /// <summary>
        /// Checksum for slot 1 is gated on NombreLogiciel like the name and version, so it is
        /// written as "" while the count is 0.
        /// </summary>
        [DataInGroupSV(8)]
        public string ChecksumLecteur01 { get { return NombreLogiciel >= 1 ? Logiciels[0].ChecksumLecteur : ""; } set { Logiciels[0].ChecksumLecteur = NombreLogiciel >= 1 ? value : ""; } }

        /// <summary>
        /// Slot 2 takes positions 9 to 12 and needs NombreLogiciel of at least 2. Writing here
        /// while the count is 1 stores "" in Logiciels[1].
        /// </summary>
        [DataInGroupSV(9)]
        public string NomLogiciel02 { get { return NombreLogiciel >= 2 ? Logiciels[1].NomLogiciel : ""; } set { Logiciels[1].NomLogiciel = NombreLogiciel >= 2 ? value : ""; } }

        [DataInGroupSV(10)]
        public string VersionLogiciel02 { get { return NombreLogiciel >= 2 ? Logiciels[1].VersionLogiciel : ""; } set { Logiciels[1].VersionLogiciel = NombreLogiciel >= 2 ? value : ""; } }

        /// <summary>
        /// Same parse and format rules as DateHeureLecteur01, applied to Logiciels[1].
        /// </summary>
        [DataInGroupSV(11)]
        public string DateHeureLecteur02
        {
            get
            {
                DateTime? d = Logiciels[1].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[1].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(12)]
        public string ChecksumLecteur02 { get { return NombreLogiciel >= 2 ? Logiciels[1].ChecksumLecteur : ""; } set { Logiciels[1].ChecksumLecteur = NombreLogiciel >= 2 ? value : ""; } }

        /// <summary>
        /// Slot 3 takes positions 13 to 16, maps to Logiciels[2] and is enabled from a count of 3.
        /// </summary>
        [DataInGroupSV(13)]
        public string NomLogiciel03 { get { return NombreLogiciel >= 3 ? Logiciels[2].NomLogiciel : ""; } set { Logiciels[2].NomLogiciel = NombreLogiciel >= 3 ? value : ""; } }

        [DataInGroupSV(14)]
        public string VersionLogiciel03 { get { return NombreLogiciel >= 3 ? Logiciels[2].VersionLogiciel : ""; } set { Logiciels[2].VersionLogiciel = NombreLogiciel >= 3 ? value : ""; } }

        [DataInGroupSV(15)]
        public string DateHeureLecteur03
        {
            get
            {
                DateTime? d = Logiciels[2].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[2].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(16)]
        public string ChecksumLecteur03 { get { return NombreLogiciel >= 3 ? Logiciels[2].ChecksumLecteur : ""; } set { Logiciels[2].ChecksumLecteur = NombreLogiciel >= 3 ? value : ""; } }

        /// <summary>
        /// Slot 4: positions 17 to 20, Logiciels[3], enabled from a count of 4.
        /// </summary>
        [DataInGroupSV(17)]
        public string NomLogiciel04 { get { return NombreLogiciel >= 4 ? Logiciels[3].NomLogiciel : ""; } set { Logiciels[3].NomLogiciel = NombreLogiciel >= 4 ? value : ""; } }

        [DataInGroupSV(18)]
        public string VersionLogiciel04 { get { return NombreLogiciel >= 4 ? Logiciels[3].VersionLogiciel : ""; } set { Logiciels[3].VersionLogiciel = NombreLogiciel >= 4 ? value : ""; } }

        [DataInGroupSV(19)]
        public string DateHeureLecteur04
        {
            get
            {
                DateTime? d = Logiciels[3].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[3].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(20)]
        public string ChecksumLecteur04 { get { return NombreLogiciel >= 4 ? Logiciels[3].ChecksumLecteur : ""; } set { Logiciels[3].ChecksumLecteur = NombreLogiciel >= 4 ? value : ""; } }

        /// <summary>
        /// Slot 5: positions 21 to 24, Logiciels[4], enabled from a count of 5.
        /// </summary>
        [DataInGroupSV(21)]
        public string NomLogiciel05 { get { return NombreLogiciel >= 5 ? Logiciels[4].NomLogiciel : ""; } set { Logiciels[4].NomLogiciel = NombreLogiciel >= 5 ? value : ""; } }

        [DataInGroupSV(22)]
        public string VersionLogiciel05 { get { return NombreLogiciel >= 5 ? Logiciels[4].VersionLogiciel : ""; } set { Logiciels[4].VersionLogiciel = NombreLogiciel >= 5 ? value : ""; } }

        [DataInGroupSV(23)]
        public string DateHeureLecteur05
        {
            get
            {
                DateTime? d = Logiciels[4].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[4].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(24)]
        public string ChecksumLecteur05 { get { return NombreLogiciel >= 5 ? Logiciels[4].ChecksumLecteur : ""; } set { Logiciels[4].ChecksumLecteur = NombreLogiciel >= 5 ? value : ""; } }

        /// <summary>
        /// Slot 6: positions 25 to 28, Logiciels[5], enabled from a count of 6.
        /// </summary>
        [DataInGroupSV(25)]
        public string NomLogiciel06 { get { return NombreLogiciel >= 6 ? Logiciels[5].NomLogiciel : ""; } set { Logiciels[5].NomLogiciel = NombreLogiciel >= 6 ? value : ""; } }

        [DataInGroupSV(26)]
        public string VersionLogiciel06 { get { return NombreLogiciel >= 6 ? Logiciels[5].VersionLogiciel : ""; } set { Logiciels[5].VersionLogiciel = NombreLogiciel >= 6 ? value : ""; } }

        [DataInGroupSV(27)]
        public string DateHeureLecteur06
        {
            get
            {
                DateTime? d = Logiciels[5].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[5].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(28)]
        public string ChecksumLecteur06 { get { return NombreLogiciel >= 6 ? Logiciels[5].ChecksumLecteur : ""; } set { Logiciels[5].ChecksumLecteur = NombreLogiciel >= 6 ? value : ""; } }

        /// <summary>
        /// Slot 7: positions 29 to 32, Logiciels[6], enabled from a count of 7.
        /// </summary>
        [DataInGroupSV(29)]
        public string NomLogiciel07 { get { return NombreLogiciel >= 7 ? Logiciels[6].NomLogiciel : ""; } set { Logiciels[6].NomLogiciel = NombreLogiciel >= 7 ? value : ""; } }

        [DataInGroupSV(30)]
        public string VersionLogiciel07 { get { return NombreLogiciel >= 7 ? Logiciels[6].VersionLogiciel : ""; } set { Logiciels[6].VersionLogiciel = NombreLogiciel >= 7 ? value : ""; } }

        [DataInGroupSV(31)]
        public string DateHeureLecteur07
        {
            get
            {
                DateTime? d = Logiciels[6].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[6].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(32)]
        public string ChecksumLecteur07 { get { return NombreLogiciel >= 7 ? Logiciels[6].ChecksumLecteur : ""; } set { Logiciels[6].ChecksumLecteur = NombreLogiciel >= 7 ? value : ""; } }

        /// <summary>
        /// Slot 8: positions 33 to 36, Logiciels[7], enabled from a count of 8.
        /// </summary>
        [DataInGroupSV(33)]
        public string NomLogiciel08 { get { return NombreLogiciel >= 8 ? Logiciels[7].NomLogiciel : ""; } set { Logiciels[7].NomLogiciel = NombreLogiciel >= 8 ? value : ""; } }

        [DataInGroupSV(34)]
        public string VersionLogiciel08 { get { return NombreLogiciel >= 8 ? Logiciels[7].VersionLogiciel : ""; } set { Logiciels[7].VersionLogiciel = NombreLogiciel >= 8 ? value : ""; } }

        [DataInGroupSV(35)]
        public string DateHeureLecteur08
        {
            get
            {
                DateTime? d = Logiciels[7].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[7].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(36)]
        public string ChecksumLecteur08 { get { return NombreLogiciel >= 8 ? Logiciels[7].ChecksumLecteur : ""; } set { Logiciels[7].ChecksumLecteur = NombreLogiciel >= 8 ? value : ""; } }

        /// <summary>
        /// Slot 9: positions 37 to 40, Logiciels[8], enabled from a count of 9.
        /// </summary>
        [DataInGroupSV(37)]
        public string NomLogiciel09 { get { return NombreLogiciel >= 9 ? Logiciels[8].NomLogiciel : ""; } set { Logiciels[8].NomLogiciel = NombreLogiciel >= 9 ? value : ""; } }

        [DataInGroupSV(38)]
        public string VersionLogiciel09 { get { return NombreLogiciel >= 9 ? Logiciels[8].VersionLogiciel : ""; } set { Logiciels[8].VersionLogiciel = NombreLogiciel >= 9 ? value : ""; } }

        [DataInGroupSV(39)]
        public string DateHeureLecteur09
        {
            get
            {
                DateTime? d = Logiciels[8].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[8].DateHeureLecteur = d;
            }
        }

        [DataInGroupSV(40)]
        public string ChecksumLecteur09 { get { return NombreLogiciel >= 9 ? Logiciels[8].ChecksumLecteur : ""; } set { Logiciels[8].ChecksumLecteur = NombreLogiciel >= 9 ? value : ""; } }

        /// <summary>
        /// Slot 10 takes positions 41 to 44 and is the last. Logiciels[9] is the final array entry,
        /// so another slot would need both a larger array in the constructor and a new set of four
        /// properties.
        /// </summary>
        [DataInGroupSV(41)]
        public string NomLogiciel10 { get { return NombreLogiciel >= 10 ? Logiciels[9].NomLogiciel : ""; } set { Logiciels[9].NomLogiciel = NombreLogiciel >= 10 ? value : ""; } }

        [DataInGroupSV(42)]
        public string VersionLogiciel10 { get { return NombreLogiciel >= 10 ? Logiciels[9].VersionLogiciel : ""; } set { Logiciels[9].VersionLogiciel = NombreLogiciel >= 10 ? value : ""; } }

        [DataInGroupSV(43)]
        public string DateHeureLecteur10
        {
            get
            {
                DateTime? d = Logiciels[9].DateHeureLecteur;
                return d.HasValue ? d.Value.ToString("yyyyMMddHHmm") : null;
            }
            set
            {
                DateTime d;
                if (DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    Logiciels[9].DateHeureLecteur = d;
            }
        }

        /// <summary>
        /// The count gate applies here too: with NombreLogiciel at 9 this reads "" even if
        /// Logiciels[9] holds a checksum.
        /// </summary>
        [DataInGroupSV(44)]
        public string ChecksumLecteur10 { get { return NombreLogiciel >= 10 ? Logiciels[9].ChecksumLecteur : ""; } set { Logiciels[9].ChecksumLecteur = NombreLogiciel >= 10 ? value : ""; } }
    }

    /// <summary>
    /// Plain holder for one slot. DateHeureLecteur is nullable so an unset date can be told apart
    /// from a stored one, and the date properties turn an unset date into null.
    /// </summary>
    public class Logiciel
    {
        public string NomLogiciel { get; set; }
        public string VersionLogiciel { get; set; }
        public DateTime? DateHeureLecteur { get; set; }
        public string ChecksumLecteur { get; set; }
    }
}
