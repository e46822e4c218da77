/*
 * Builds semicolon-separated tooth-number strings for a quote care item from the Soin parts of
 * Devis1V3 and Devis2V3. Both methods first check flag bits for a fixed result, then decode the
 * 32-bit disjointes mask, one bit per tooth, into two-digit numbers. SoinToDentsV2 uses
 * DecryptDent for that decoding and also folds in start and end teeth or zones, range expansion
 * and zero-padding.
 */
using PeltaTro.EntitiesV3;
using SchemaDentaireVectoriel;
using SchemaDentaireZoneSelector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LordaLin.Helpers
{
    public static class DecryptDentsHelper
    {
        public static string SoinToDents(Devis1V3 devis1, Devis2V3 devis2)
        {
            // A positive first start tooth wins outright, before any flag or mask is looked at.
            if (devis1.Soin.DentDebut != null && devis1.Soin.DentDebut.Count > 0 && devis1.Soin.DentDebut[0] > 0)
                return devis1.Soin.DentDebut[0].ToString();

            if ((devis1.Soin.bcodeEff & 8) != 0 && (devis2.Soin.ActeFlags & 32768) != 0)
            {
                if (devis2.Soin.CodeCCAM == "HBJD001" && devis1.Soin.DentDebut[0] > 0)
                {
                    return devis1.Soin.DentDebut[0].ToString();
                }
                return "01;02";
            }
            else if ((devis1.Soin.bcodeEff & 16) != 0)
            {
                string result = "";
                // Bit i maps to i+11, i+13, i+15 or i+17 for each block of eight: i=0 gives 11,
                // i=9 gives 22, i=16 gives 31 and i=31 gives 48. Each number is followed by ';',
                // so the string keeps a trailing separator.
                for (int i = 0; i < 32; i++)
                {
                    if ((devis1.Soin.disjointes & (1UL << i)) != 0)
                    {
                        if (i < 8)
                            result += string.Format("{0};", i + 11);
                        else if (i < 16)
                            result += string.Format("{0};", i + 13);
                        else if (i < 24)
                            result += string.Format("{0};", i + 15);
                        else
                            result += string.Format("{0};", i + 17);
                    }
                }
                return result;
            }

            return "";
        }

        public static string SoinToDentsV2(Devis1V3 devis1, Devis2V3 devis2)
        {
            if ((devis1.Soin.bcodeEff & 8) != 0 && (devis2.Soin.ActeFlags & 16384) != 0)
            {
                if (devis2.Soin.CodeCCAM == "HBJD001" && devis1.Soin.DentDebut[0] > 0)
                {
                    return devis1.Soin.DentDebut[0].ToString();
                }
                return "01;02";
            }
            
            List<int> Dents = new List<int>();
            uint? disjointes = devis1.Soin?.disjointes;
            uint bit = 1;
            // Walks all 32 bits from the lowest and decodes each set bit on its own through
            // DecryptDent, so a mask with bits 1 and 2 set gives 11, 12.
            if (disjointes.GetValueOrDefault() > 0u && disjointes.HasValue)
                for (int position = 1; position <= 32; position++)
                {
                    uint? maskedBit = disjointes & bit;
                    if (!(maskedBit.GetValueOrDefault() == 0u && maskedBit.HasValue))
                        Dents.Add(DecryptDent(bit));
                    bit <<= 1;
                }
            // A lone decoded tooth is dropped, so only masks with two or more teeth survive. The
            // start tooth from DentDebut is then added below.
            if (Dents.Count() == 1)
                Dents.Clear();
            if (devis1.Soin.DentDebut[0] != 0)
            {
                var dStart = devis1.Soin.DentDebut[0];
                if (SchemaDBase.IsDentNum(dStart))
                {
                    // When the start tooth is above 50 and its value minus 40 is among the decoded
                    // teeth, every decoded tooth is shifted by 40. For example, start 52 with
                    // decoded 11, 12 gives 51, 52, which already holds the start. Otherwise the
                    // start is added if absent.
                    if (Dents.Count() > 0 && dStart > 50 && Dents.Exists(d => d == dStart - 40))
                    {
                        for (int j = 0; j < Dents.Count; j++)
                            Dents[j] += 40;
                    }
                    else if (!Dents.Contains(dStart))
                        Dents.Add(dStart);
                }
                else
                {
                    // A start value that IsDentNum rejects is parsed as an SDZoneSelector.Zone and
                    // added as its integer value. A second zone from DentDebut[1] follows when
                    // that value is non-zero.
                    SDZoneSelector.Zone zone;
                    if (Enum.TryParse(dStart.ToString(), out zone))
                    {
                        Dents.Add((int)zone);
                        if (devis1.Soin.DentDebut[1] != 0)
                        {
                            var dStart2 = devis1.Soin.DentDebut[1];
                            if (Enum.TryParse(dStart2.ToString(), out SDZoneSelector.Zone zone2))
                            {
                                Dents.Add((int)zone2);
                            }
                        }
                    }
                }

                // The end is read only when a start exists. A tooth end is expanded with
                // GetDentsFullList over the "start-end" range, adding only teeth not yet listed,
                // while a zone end adds one or two zones the same way as the start.
                if (devis1.Soin.DentFin[0] != 0)
                {
                    var dEnd = devis1.Soin.DentFin[0];
                    if (SchemaDBase.IsDentNum(dEnd))
                    {
                        if (SchemaDBase.GetDentsFullList($"{dStart}-{dEnd}", out List<int> d2res))
                        {
                            d2res.ForEach(d =>  {
                                if(!Dents.Contains(d))
                                   Dents.Add(d);
                            });
                        }
                    }
                    else
                    {
                        if (Enum.TryParse(dEnd.ToString(), out SDZoneSelector.Zone zone))
                        {
                            Dents.Add((int)zone);
                            if (devis1.Soin.DentFin[1] != 0)
                            {
                                var dEnd2 = devis1.Soin.DentFin[1];
                                if (Enum.TryParse(dEnd2.ToString(), out SDZoneSelector.Zone zone2))
                                {
                                    Dents.Add((int)zone2);
                                }
                            }                            
                        }
                    }    
                }                
            }

            var DentsStr = new List<string>();
            // Numbers below 10 get a leading zero, so 5 becomes "05". Unlike SoinToDents,
            // string.Join leaves no trailing separator.
            Dents.ForEach(d =>  { DentsStr.Add(d < 10 ? $"0{d}" : d.ToString()); });

            return string.Join(";", DentsStr);
        }

        /// <summary>
        /// Counts whole-byte shifts in byteShifts and bit position in dentNumber, giving 11 + bit +
        /// 10 per byte: 1 gives 11, 4 gives 13, 256 gives 21.
        /// </summary>
        public static int DecryptDent(uint value)
        {
            int byteShifts = 0;
            int dentNumber = 1;
            // The byte loop stops at 128, not 256, so 128 stays for the bit loop and gives 18. The
            // top bit 1<<31 shifts three times to 128 and gives 18 + 30 = 48. Zero skips both
            // loops and gives 11.
            while (value > 128)
            {
                byteShifts++;
                value = value >> 8;
            }
            while (value > 1)
            {
                dentNumber++;
                value = value >> 1;
            }
            dentNumber += 10 + (10 * byteShifts);
            return dentNumber;
        }
    }
}
