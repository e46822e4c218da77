using PeltaTro.EntitiesV3;
using SchemaDentaireVectoriel;
using SchemaDentaireZoneSelector;
using System;
using System.Collections.Generic;
using System.Drawing;
using Color = System.Drawing.Color;
using System.Linq;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Class used to manipulate Soin easily instead of manipulating tblsoinV3 from Database
    /// </summary>
    public class SoinPatient
    {
        /// <summary>
        /// Create a new instance of SoinPatient from tblsoinV3
        /// </summary>
        /// <param name="sV3">soin in type of tblsoinV3</param>
        /// <returns>fullfilled new SoinPatient</returns>
        public static implicit operator SoinPatient(SoinV3 sV3)
        {
            // Any exception during the conversion, including a null Soin1, makes the operator
            // return null instead of throwing.
            try
            {
                SoinPatient res = new SoinPatient()
                {
                    NumeroSoin = sV3.Soin1.NumeroSoin,
                    CodeCCAM = sV3.Soin2?.CodeCCAM,
                    Libelle = sV3.Soin1?.LibelleActe,
                    Date = sV3.Soin1?.DateDuSoin,
                    CodeGraph = sV3.Soin1?.CodeGraphique,
                    FlagsFaceIndicateurs = sV3.Soin1?.FlagsFaceIndicateurs,
                    CouleurActe = DecryptColor(sV3.Soin1?.ColorActe),
                    Soin3Patient = new Soin3Patient(DecryptColor(sV3.Soin3?.CouleurSecondaire), sV3.Soin3?.CodeGraphiqueDent?.ToArray())
                };
#pragma warning disable CA1508 // This condition might be true. Analysis indicates its true/false state is already known
                // Bit 8 of bcodeEff, together with a non-empty CCAM code, selects every tooth and
                // skips the mask and DentDebut/DentFin handling.
                if (sV3.Soin1?.bcodeEff is byte bcodeEff && (bcodeEff & 8) != 0
                    && !string.IsNullOrWhiteSpace(res.CodeCCAM))
                {
                    //Add all the dents if bypassDentsDeSagesse and a CCAM code exist
                    SchemaDBase.GetDentsListFromZone(SDZoneSelector.Zone.ALLDENTS).ForEach(d => { if (!res.Dents.Contains(d)) res.Dents.Add(d); });
                }
                else
                {
                    // Each of the 32 bits of disjointes marks one tooth, low bit first, eight bits
                    // per quadrant.
                    if (sV3.Soin1?.disjointes is uint disjo) //Add dents
                    {
                        uint value = 1;
                        for (int i = 1; i <= 32; i++)
                        {
                            if ((disjo & value) != 0)
                            {
                                res.Dents.Add(SoinPatient.DecryptDent(value));
                            }

                            value <<= 1;
                        }
                    }

                    // A lone tooth from the mask is dropped, so it is not kept as a separate entry
                    // next to DentDebut.
                    if (res.Dents.Count() == 1)
                        res.Dents.Clear();//Clear Dents if only one exist

                    // DentDebut holds either a tooth number or a zone code; zero means unused.
                    if (sV3.Soin1.DentDebut[0] != 0) //construct dents using dentdebut
                    {
#pragma warning disable CS8629 // Nullable value type may be null
                        byte dent = sV3.Soin1.DentDebut[0];
#pragma warning restore CS8629 // Nullable value type may be null
                        if (SchemaDBase.IsDentNum(dent))
                        {
                            // When a tooth above 50 matches a mask tooth 40 lower, all mask teeth
                            // are moved up by 40 instead of adding the start tooth. Example: mask
                            // 14 with start 54 becomes 54.
                            if (res.Dents.Count() > 0 && dent > 50 && res.Dents.Exists(d => d == dent - 40))
                            { //if beginning dent as act, correct dent numbers
                                for (int i = 0; i < res.Dents.Count; i++)
                                    res.Dents[i] += 40;
                            }
                            else if (!res.Dents.Contains(dent))
                                res.Dents.Add(dent);
                        }
                        else if (Enum.TryParse(dent.ToString(), out SDZoneSelector.Zone s))
                        {
                            // Zone teeth are merged without duplicates; a second zone in
                            // DentDebut[1] is only read after the first one parsed as a zone.
                            SchemaDBase.GetDentsListFromZone(s).ForEach(d => { if (!res.Dents.Contains(d)) res.Dents.Add(d); });
                            if (sV3.Soin1.DentDebut[1] != 0)
                            {
                                byte sec = sV3.Soin1.DentDebut[1];
                                if (Enum.TryParse(sec.ToString(), out SDZoneSelector.Zone s2))
                                    SchemaDBase.GetDentsListFromZone(s2).ForEach(d => { if (!res.Dents.Contains(d)) res.Dents.Add(d); });
                            }
                        }
                        //if dentfin is present try to add the dents.
                        if (sV3.Soin1.DentFin[0] != 0)
                        {
                            byte dentfin = sV3.Soin1.DentFin[0];
                            // A range is only built when DentFin is a tooth number, using dent as
                            // the start, for example "11-18".
                            if (SchemaDBase.IsDentNum(dentfin)
                                && SchemaDBase.GetDentsFullList($"{dent}-{dentfin}", out List<int> dl))
                            {
                                dl.ForEach(d => { if (!res.Dents.Contains(d)) res.Dents.Add(d); });
                            }
                        }
                    }
                }

                // A null StatutPaiement leaves Schema at Indefini.
                if (sV3.Soin1?.StatutPaiement is char statut)
                {
                    switch (statut)
                    {
                        case '*':
                            res.Schema = ViewModel.SchemaType.Plan2Traitement;
                            break;
                        case 'i':
                            res.Schema = ViewModel.SchemaType.Initial;
                            break;
                        default:
                            res.Schema = ViewModel.SchemaType.Actuel;
                            break;
                    }
                }
#pragma warning restore CA1508 // This condition might be true. Analysis indicates its true/false state is already known
#pragma warning disable CA1508 // This condition might be true. Analysis indicates its true/false state is already known
                // Teeth ending in 8 are removed only when the CCAM code parses as a member of
                // codeCCAMExcluantDentsDeSagesse.
                if (res.Dents.Exists(d => d % 10 == 8) && !(string.IsNullOrWhiteSpace(res.CodeCCAM)) && Enum.TryParse(res.CodeCCAM, out codeCCAMExcluantDentsDeSagesse unwantedDent))
#pragma warning restore CA1508 // This condition might be true. Analysis indicates its true/false state is already known
                {
                    // This is the same list object as res.Dents, not a copy; ToList below takes a
                    // snapshot so Remove does not change the list being enumerated.
                    var copyAndRemoveValues = res.Dents;
                    copyAndRemoveValues.Where(d => d % 10 == 8).ToList().ForEach(d => copyAndRemoveValues.Remove(d));//remove 8th in schema rep
                    res.Dents = copyAndRemoveValues;
                }
                return res;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Convert a stored color (blue, green, red order) to its html representation
        /// </summary>
        /// <param name="color">stored color</param>
        /// <returns>color as # followed by its hexadecimal name, empty if not convertible</returns>
        public static string DecryptColor(uint? color)
        {
            // Values above int.MaxValue fail the parse and give an empty string.
            if (color.HasValue && int.TryParse(color.ToString(), out int argb))
            {
                Color stored = Color.FromArgb(argb);
                // The stored value is in blue, green, red byte order, so R and B are swapped and
                // alpha becomes 255. Example: 0x0000FF gives red ff0000.
                Color swapped = Color.FromArgb(stored.B, stored.G, stored.R);
                // Color.Name gives an 8-digit hex text for colours built from a value, so the
                // result is #AARRGGBB, such as #ffff0000.
                return "#" + swapped.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Convert a single dent bit of the stored mask to its dent number
        /// </summary>
        /// <param name="value">bit of the dent</param>
        /// <returns>dent number in schema representation</returns>
        public static int DecryptDent(uint value)
        {
            // Each quadrant takes 8 bits; positions run from 1 to 8 and quadrants from 0 to 3.
            int quadrant = 0;
            int position = 1;
            // The value must have exactly one bit set; with more bits only the highest one is
            // used.
            while (value > 128u)
            {
                quadrant++;
                value >>= 8;
            }
            while (value > 1u)
            {
                position++;
                value >>= 1;
            }
            // Example: bit 1 gives 11, bit 128 gives 18, bit 256 gives 21, and bit 2^31 gives 48.
            return position + 10 + 10 * quadrant;
        }

        /// <summary>
        /// NumeroSoin is used as unicity key to identify procedure
        /// </summary>
        public uint NumeroSoin { get; set; }
        /// <summary>
        /// Dents are used to construct schema
        /// </summary>
        public List<int> Dents { get; set; } = new List<int>();
        /// <summary>
        /// Date contain the execution date of procedure
        /// </summary>
        public DateTime? Date { get; set; }
        /// <summary>
        /// contain the decryption of the stored color to have the right color to use for schema construction
        /// </summary>
        public string CouleurActe { get; set; } = String.Empty;
        /// <summary>
        /// schema provenance used from vieuw model
        /// </summary>
        public ViewModel.SchemaType Schema { get; set; } = ViewModel.SchemaType.Indefini;
        /// <summary>
        /// CCAM code, generally seven alpha-numeric digits
        /// </summary>
        public string? CodeCCAM { get; set; }
        /// <summary>
        /// Libelle is the label of the procedure
        /// </summary>
        public string? Libelle { get; set; }
        /// <summary>
        /// Used to determine if we have to display healed or caried version of procedure
        /// </summary>
        public ushort? CodeGraph { get; set; }
        /// <summary>
        /// Flags to indicate indicators works on procedure
        /// </summary>
        public ushort? FlagsFaceIndicateurs { get; set; }
        /// <summary>
        /// separated per dent procedure of unbuildable procedures
        /// </summary>
        public Soin3Patient Soin3Patient { get; set; }
    }

}
