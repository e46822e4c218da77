/*
 * Converts the variable zone of a client record between its byte form and the typed properties of
 * Client2V3. The zone starts with a table of 4-byte slots, one per field, each holding a 2-byte
 * little-endian address and a 2-byte little-endian size. Stored addresses are 716 above the array
 * index, so with the default 13 slots the field data begins at address 768, which is index 52.
 * GetDataZoneVariable(Client2V3) reads each field from ArrayData into its property.
 * SetDataZoneVariable rebuilds ArrayData from the properties, placing each field right after the
 * previous one. Strings are ISO-8859-1 with a trailing zero byte, and the rights period and care
 * pathway fields hold marshalled native structures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using PeltaTro.EntitiesV3;

using CaldelixNetLib.Interop;


namespace CaldelixNetLib.Converter
{
    public static class ClientZoneVariable
    {
        /// <summary>
        /// Permet de reporter les données de la zone variable dans les propriétées correspondantes
        /// </summary>
        /// <param name="cli"></param>
        public static void GetDataZoneVariable(Client2V3 cli)
        {
            if(cli == null)
            {
                return;
            }

            // Each property is overwritten, with null too when its field is past NombreChampsSupp
            // or is stored with size 0, so earlier property values are not kept.
            cli.AT1 = GetDataString(cli, ChampVariable.AT1);
            cli.AT2 = GetDataString(cli, ChampVariable.AT2);
            cli.ALD1 = GetDataString(cli, ChampVariable.ALD1);
            cli.ALD2 = GetDataString(cli, ChampVariable.ALD2);
            cli.GENERAL1 = GetDataString(cli, ChampVariable.GENERAL1);
            cli.GENERAL2 = GetDataString(cli, ChampVariable.GENERAL2);
            cli.Caisse = GetDataString(cli, ChampVariable.Caisse);
            // The rights period and care pathway fields hold native structures rather than text,
            // so they have their own readers.
            cli.PeriodeDroits = GetDataPeriodeDroits(cli, ChampVariable.PeriodeDroits);
            cli.NomdeJeuneFille = GetDataString(cli, ChampVariable.NomdeJeuneFille);
            cli.TauxSesamSansVital = GetDataString(cli, ChampVariable.TauxSesamSansVital);
            cli.Tel3 = GetDataString(cli, ChampVariable.Tel3);
            cli.Email = GetDataString(cli, ChampVariable.Email);
            cli.ParcoursDeSoin = GetDataPds(cli, ChampVariable.Parcours);
        }

        /// <summary>
        /// Reads the third phone number straight from a raw record without building a Client2V3. It
        /// returns null when the record has too few fields or the field is empty.
        /// </summary>
        public static string GetTel3(InteropBtrieve.caldelixClients2Data record)
        {
            var tel = GetDataZoneVariable(record, ChampVariable.Tel3) as string;

            if (tel is string) return tel;

            return null;
        }

        /// <summary>
        /// Same as GetTel3, reading the email field.
        /// </summary>
        public static string GetMail(InteropBtrieve.caldelixClients2Data record)
        {
            var mail = GetDataZoneVariable(record, ChampVariable.Email) as string;

            if (mail is string) return mail;

            return null;
        }

        /// <summary>
        /// Permet de récupérer le buffer pour la zone variable
        /// </summary>
        /// <param name="record"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        internal static object GetDataZoneVariable(InteropBtrieve.caldelixClients2Data record, ChampVariable ch)
        {
            // Only text fields can be read from a raw record. The two structure-valued fields are
            // refused with ArgumentException.
            if (ch == ChampVariable.PeriodeDroits) throw new ArgumentException("La récupération native ChampVariable.PeriodeDroits n'est pas encore prise en charge");

            if (ch == ChampVariable.Parcours) throw new ArgumentException("La récupération native ChampVariable.Parcours n'est pas encore prise en charge");

            // The field's enum value is its slot index in the table at the start of arData.
            var champ = (short)ch;

            // nbChamps is the number of slots present, so a field index at or past it has no slot
            // and null is returned.
            if (record.nbChamps < champ + 1) return null;

            // Slots are little-endian. For example, slot bytes 00 03 04 00 give address 0 + 3×256
            // = 768 and size 4.
            var adresse = record.arData[champ * 4] + record.arData[champ * 4 + 1] * 256;
            var taille = record.arData[champ * 4 + 2] + record.arData[champ * 4 + 3] * 256;

            if (taille > 0)
            {
                // Subtracting 716 turns the stored address into an array index, and size minus 1
                // drops the zero terminator written by SetDataString. For example, address 768
                // with size 4 reads the three bytes at indices 52 to 54.
                return Encoding.GetEncoding("iso-8859-1").GetString(record.arData, adresse - 716, taille - 1);
            }

            return null;
        }

        /// <summary>
        /// Permet de reporter les données des propriétées
        /// </summary>
        /// <param name="cli"></param>
        public static void SetDataZoneVariable(Client2V3 cli)
        {
            // A count of 0 is replaced by the default 13 slots, so the first field's data starts
            // right after 13 × 4 = 52 bytes.
            if (cli.NombreChampsSupp == 0)
            {
                cli.NombreChampsSupp = 13;
            }

            // A new 1024-byte buffer is created only when none exists. An existing buffer is
            // reused, and only the bytes of each written slot and field are overwritten.
            if(cli.ArrayData == null)
            {
                cli.ArrayData = new byte[1024];
            }

            // Empty objects replace null structure fields so that a structure is always converted
            // and written. Those fields therefore get their full native size rather than size 0.
            if (cli.PeriodeDroits == null)
            {
                cli.PeriodeDroits = new PeriodeDroitsV3
                {
                    ListePeriodeDroitsAMC = new System.Collections.Generic.List<DatePeriodeV3>(),
                    ListePeriodeDroitsAMO = new System.Collections.Generic.List<DatePeriodeV3>(),
                    ListePeriodeDroitsCouv = new System.Collections.Generic.List<CouverturePeriodeV3>()
                };
            }

            if(cli.ParcoursDeSoin == null)
            {
                cli.ParcoursDeSoin = new SituationPdsV3
                {
                    MedecinTraitant = new IdentPraticienV3()
                };
            }

            // Order matters here. Each Set call reads the slot of the field just before it to find
            // where its own data starts, so slots must be filled in ascending index for each field
            // to pack right after the previous one.
            SetDataString(cli, ChampVariable.AT1, cli.AT1);
            SetDataString(cli, ChampVariable.AT2, cli.AT2);
            SetDataString(cli, ChampVariable.ALD1, cli.ALD1);
            SetDataString(cli, ChampVariable.ALD2, cli.ALD2);
            SetDataString(cli, ChampVariable.GENERAL1, cli.GENERAL1);
            SetDataString(cli, ChampVariable.GENERAL2, cli.GENERAL2);
            SetDataString(cli, ChampVariable.Caisse, cli.Caisse);
            SetDataPeriodeDroits(cli, ChampVariable.PeriodeDroits, cli.PeriodeDroits);
            SetDataString(cli, ChampVariable.NomdeJeuneFille, cli.NomdeJeuneFille);
            SetDataString(cli, ChampVariable.TauxSesamSansVital, cli.TauxSesamSansVital);
            SetDataString(cli, ChampVariable.Tel3, cli.Tel3);
            SetDataString(cli, ChampVariable.Email, cli.Email);
            SetDataPds(cli, ChampVariable.Parcours, cli.ParcoursDeSoin);
            // Bytes 48 to 51 are the slot for index 12, the last of the default 13. Address plus
            // size is the address just past that field's data, and it is stored as the zone
            // length; for example, address 900 with size 40 gives 940.
            var Len1 = cli.ArrayData[48] + cli.ArrayData[49] * 256;
            var Len2 = cli.ArrayData[50] + cli.ArrayData[51] * 256;
            
            cli.LongueurZoneVariable = (short)(Len1 + Len2);
        }


        /// <summary>
        /// Reads one text field from ArrayData the same way as the raw-record reader, but checks
        /// the index against NombreChampsSupp. Fields past that count read as null.
        /// </summary>
        private static string GetDataString(Client2V3 cli, ChampVariable ch)
        {
            var champ = (short)ch;

            if (cli.NombreChampsSupp < champ + 1) return null;

            var adresse = cli.ArrayData[champ * 4] + cli.ArrayData[champ * 4 + 1] * 256;
            var taille = cli.ArrayData[champ * 4 + 2] + cli.ArrayData[champ * 4 + 3] * 256;

            if (taille > 0)
            {
                return Encoding.GetEncoding("iso-8859-1").GetString(cli.ArrayData.ToArray(), adresse - 716, taille - 1);
            }

            return null;
        }

        /// <summary>
        /// Decodes the rights period field. The stored bytes are copied into an unmanaged buffer
        /// sized for caldelixPeriodeDroit, marshalled into that structure, and then converted to
        /// PeriodeDroitsV3 by CaldelixHelper.
        /// </summary>
        private static PeriodeDroitsV3 GetDataPeriodeDroits(Client2V3 cli, ChampVariable ch)
        {
            var champ = (short)ch;

            if (cli.NombreChampsSupp < champ + 1) return null;

            var adresse = cli.ArrayData[champ * 4] + cli.ArrayData[champ * 4 + 1] * 256;
            var taille = cli.ArrayData[champ * 4 + 2] + cli.ArrayData[champ * 4 + 3] * 256;

            if (taille > 0)
            {
                var tailleStruct = Marshal.SizeOf(new InteropBtrieve.caldelixPeriodeDroit());
                var bufferPtr = Marshal.AllocHGlobal(tailleStruct);
                // Copying at most the structure size keeps a larger stored size from running past
                // the unmanaged buffer.
                Marshal.Copy(cli.ArrayData.ToArray(), adresse - 716, bufferPtr, Math.Min(taille, tailleStruct));
                var pd = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixPeriodeDroit, PeriodeDroitsV3>((InteropBtrieve.caldelixPeriodeDroit)Marshal.PtrToStructure(bufferPtr, typeof(InteropBtrieve.caldelixPeriodeDroit)));

                // The buffer is released once the structure has been marshalled out and converted.
                Marshal.FreeHGlobal(bufferPtr);

                return pd;
            }

            return null;
        }

        /// <summary>
        /// Uses the same decoding as GetDataPeriodeDroits, with the caldelixSitParcours structure,
        /// and produces a SituationPdsV3.
        /// </summary>
        private static SituationPdsV3 GetDataPds(Client2V3 cli, ChampVariable ch)
        {
            var champ = (short)ch;

            if (cli.NombreChampsSupp < champ + 1) return null;

            var adresse = cli.ArrayData[champ * 4] + cli.ArrayData[champ * 4 + 1] * 256;
            var taille = cli.ArrayData[champ * 4 + 2] + cli.ArrayData[champ * 4 + 3] * 256;

            if (taille > 0)
            {
                var tailleStruct = Marshal.SizeOf(new InteropBtrieve.caldelixSitParcours());
                var bufferPtr = Marshal.AllocHGlobal(tailleStruct);
                Marshal.Copy(cli.ArrayData.ToArray(), adresse - 716, bufferPtr, Math.Min(taille, tailleStruct));
                var pd = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSitParcours, SituationPdsV3>((InteropBtrieve.caldelixSitParcours)Marshal.PtrToStructure(bufferPtr, typeof(InteropBtrieve.caldelixSitParcours)));

                Marshal.FreeHGlobal(bufferPtr);

                return pd;
            }

            return null;
        }


        /// <summary>
        /// Writes one text field and its slot. Its address is the previous field's address plus
        /// that field's size, or 768 for index 0. A null string gets size 0 and takes no bytes, so
        /// the next field starts at the same address.
        /// </summary>
        private static void SetDataString(Client2V3 cli, ChampVariable ch, string data)
        {
            var champ = (int)ch;

            // Fields at or past NombreChampsSupp are not written, so their slot and data are left
            // as they were.
            if (cli.NombreChampsSupp < champ + 1) return;

            var adresse = 768;
            var taille = 0;

            if (champ > 0)
            {
                adresse = cli.ArrayData[(champ - 1) * 4] + cli.ArrayData[(champ - 1) * 4 + 1] * 256;
                taille = cli.ArrayData[(champ - 1) * 4 + 2] + cli.ArrayData[(champ - 1) * 4 + 3] * 256;
                adresse += taille;
            }

            cli.ArrayData[champ * 4] = (byte)(adresse % 256);
            cli.ArrayData[champ * 4 + 1] = (byte)(adresse / 256);

            // The size counts the zero terminator. For field 0, "ABC" gives size 4 and is written
            // as A, B, C, 0 at indices 52 to 55, so the next field starts at address 772.
            taille = (data == null ? 0 : data.Length + 1);

            cli.ArrayData[champ * 4 + 2] = (byte)(taille % 256);
            cli.ArrayData[champ * 4 + 3] = (byte)(taille / 256);

            if(taille > 0)
            {
                var bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(data);
                for (int i = 0; i < taille - 1; i++)
                {
                    cli.ArrayData[adresse - 716 + i] = bytes[i];
                }

                cli.ArrayData[adresse - 716 + taille - 1] = 0;
            }
        }

        /// <summary>
        /// Writes the rights period field as the marshalled bytes of caldelixPeriodeDroit, placed
        /// after the previous field in the same way as the text fields. Its size is the native
        /// structure size, not a data length.
        /// </summary>
        private static void SetDataPeriodeDroits(Client2V3 cli, ChampVariable ch, PeriodeDroitsV3 data)
        {
            int champ = (int)ch;

            if (cli.NombreChampsSupp < champ + 1) return;

            var adresse = 768;
            var taille = 0;

            if (champ > 0)
            {
                adresse = cli.ArrayData[(champ - 1) * 4] + cli.ArrayData[(champ - 1) * 4 + 1] * 256;
                taille = cli.ArrayData[(champ - 1) * 4 + 2] + cli.ArrayData[(champ - 1) * 4 + 3] * 256;
                adresse += taille;
            }

            var ppd = CaldelixHelper.ConversionNetToCaldelix<PeriodeDroitsV3, InteropBtrieve.caldelixPeriodeDroit>(data);

            cli.ArrayData[champ * 4] = (byte)(adresse % 256);
            cli.ArrayData[champ * 4 + 1] = (byte)(adresse / 256);

            taille = Marshal.SizeOf(ppd);

            cli.ArrayData[champ * 4 + 2] = (byte)(taille % 256);
            cli.ArrayData[champ * 4 + 3] = (byte)(taille / 256);

            // StructureToPtr fills an unmanaged buffer, which is copied into a managed array and
            // then into ArrayData at the address minus 716.
            var rawdatas = new byte[taille];
            var outbuff = Marshal.AllocHGlobal(taille);
            Marshal.StructureToPtr(ppd, outbuff, false);
            Marshal.Copy(outbuff, rawdatas, 0, taille);
            Marshal.FreeHGlobal(outbuff);

            Array.Copy(rawdatas, 0, cli.ArrayData, adresse - 716, taille);
        }

        /// <summary>
        /// Uses the same layout as SetDataPeriodeDroits, with the pathway situation converted to
        /// caldelixSitParcours.
        /// </summary>
        private static void SetDataPds(Client2V3 cli, ChampVariable ch, SituationPdsV3 data)
        {
            int champ = (int)ch;

            if (cli.NombreChampsSupp < champ + 1) return;

            var adresse = 768;
            var taille = 0;

            if (champ > 0)
            {
                adresse = cli.ArrayData[(champ - 1) * 4] + cli.ArrayData[(champ - 1) * 4 + 1] * 256;
                taille = cli.ArrayData[(champ - 1) * 4 + 2] + cli.ArrayData[(champ - 1) * 4 + 3] * 256;
                adresse += taille;
            }

            var ppd = CaldelixHelper.ConversionNetToCaldelix<SituationPdsV3, InteropBtrieve.caldelixSitParcours>(data);

            cli.ArrayData[champ * 4] = (byte)(adresse % 256);
            cli.ArrayData[champ * 4 + 1] = (byte)(adresse / 256);

            taille = Marshal.SizeOf(ppd);

            cli.ArrayData[champ * 4 + 2] = (byte)(taille % 256);
            cli.ArrayData[champ * 4 + 3] = (byte)(taille / 256);

            var rawdatas = new byte[taille];
            var outbuff = Marshal.AllocHGlobal(taille);
            Marshal.StructureToPtr(ppd, outbuff, false);
            Marshal.Copy(outbuff, rawdatas, 0, taille);
            Marshal.FreeHGlobal(outbuff);
            Array.Copy(rawdatas, 0, cli.ArrayData, adresse - 716, taille);
        }
    }
}
