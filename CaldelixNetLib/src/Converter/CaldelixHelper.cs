using CalbeVo.Diagnostic;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;
using PeltaTro;
using System.Runtime.InteropServices;

namespace CaldelixNetLib.Converter
{
    public static class CaldelixHelper
    {
        /// <summary>
        /// Process-wide switch. When set, GetString never trims, whatever withTrim says.
        /// </summary>
        public static bool bBypassStrTrim;
        #region Traitement char[]
        /// <summary>
        /// handle strings
        /// </summary>
        public static string? GetString(char[] charArray, bool withTrim = true)
        {
            try
            {
                // Text stops at the first '\0' because fixed fields are zero-padded. For example
                // "AB\0\0" gives "AB". Any exception, such as a null array, returns null.
                string? result = new string(charArray);
                int nulIndex = result.IndexOf('\0');
                if (nulIndex < 0)
                {
                    nulIndex = result.Length;
                }

                result = result.Substring(0, nulIndex);
                if (withTrim && !bBypassStrTrim)
                {
                    result = result.Trim();
                }
                return result;
            }
            catch { return null; }
        }
        #endregion
        #region Conversion struct btrieve > net en synchrone & asynchrone
        /// <summary>
        /// Convertit une struct btrieve vers une struct net
        /// </summary>
        /// <typeparam name="T">struct btrieve</typeparam>
        /// <typeparam name="W">Classe net</typeparam>
        /// <param name="caldelixData">Struct btrieve</param>
        /// <returns>Classe net</returns>
        public static W? ConversionCaldelixToNet<T, W>(this T caldelixData) where T : struct where W : class, new()
        {
            CaldelixConversion<T, W> cvt = new CaldelixConversion<T, W>();
            return cvt.ConversionCaldelixToNet(caldelixData);
        }
        /// <summary>
        /// Convertit une liste de struct btrieve vers une liste struct net synchrone
        /// </summary>
        /// <typeparam name="T">Struct btrieve</typeparam>
        /// <typeparam name="W">Classe net</typeparam>
        /// <param name="caldelixData">Liste de struct btrieve</param>
        /// <param name="cancellationToken">Token d'annulation</param>
        /// <param name="progress">Progression en cours</param>
        /// <returns>liste de classe net</returns>
        public static List<W> ListeConversionCaldelixToNet<T, W>(this List<T> caldelixData, CancellationToken cancellationToken = default, IProgress<int>? progress = null) where T : struct where W : class, new()
        {
            // Blocks on the async conversion. Running it on the thread pool keeps the awaits
            // inside from needing the caller's synchronization context, which avoids that
            // deadlock. Failures arrive wrapped in an AggregateException.
            var batchTask = Task.Run(async () => { return await ListeConversionCaldelixToNetAsync<T, W>(caldelixData, cancellationToken, progress); });
            batchTask.Wait();
            return batchTask.Result;
        }
        /// <summary>
        /// Convertit une liste de struct btrieve vers une liste de classe net en mode asynchrone
        /// </summary>
        /// <typeparam name="T">Struct btrieve</typeparam>
        /// <typeparam name="W">Classe net</typeparam>
        /// <param name="caldelixData">Liste de struct btrieve</param>
        /// <param name="cancellationToken">Token d'annulation</param>
        /// <param name="progress">Progression en cours</param>
        /// <returns>Liste de classe net</returns>
        public static async Task<List<W>> ListeConversionCaldelixToNetAsync<T, W>(List<T> caldelixData, CancellationToken cancellationToken = default, IProgress<int>? progress = null) where T : struct where W : class, new()
        {
            CaldelixConversion<T, W> cvt = new CaldelixConversion<T, W>();
            return await cvt.ConverterList(caldelixData, cancellationToken, progress);
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <typeparam name="T">caldelix struct</typeparam>
        /// <typeparam name="W">netclass</typeparam>
        public static async Task<List<W>> ListeConversionCaldelixToNetAsyncObject<T, W>(List<Object> caldelixData, CancellationToken cancellationToken = default, IProgress<int>? progress = null) where T : struct where W : class, new()
        {
            // Each element must be a boxed T or the cast throws InvalidCastException.
            return await CaldelixHelper.ListeConversionCaldelixToNetAsync<T, W>(caldelixData.ConvertAll(x => (T)x), cancellationToken, progress);
        }
        #endregion
        #region Conversion Net > Caldelix reverse
        /// <summary>
        /// Convertit une classe net en fichier btrieve
        /// </summary>
        /// <typeparam name="T">Classe Net</typeparam>
        /// <typeparam name="W">Struct Btrieve</typeparam>
        /// <param name="netData">Classe net</param>
        /// <returns>Struct btrieve</returns>
        public static W ConversionNetToCaldelix<T, W>(this T netData) where T : class, new() where W : struct
        {
            var cvt = new CaldelixConversionReverse<T, W>();
            return cvt.ConversionNetToCaldelix(netData);
        }
        #endregion
        #region Convert date d'un format à un autre
        /// <summary>
        /// Convertit une DateTime en type Caldelix Long
        /// </summary>
        /// <param name="dt">DateTime</param>
        /// <returns>int</returns>
        public static int GetDateLongueV3(this DateTime dt)
        {
            // Long date is the number (year-1900)*10000 + month*100 + day. For example 2023-07-14
            // gives 1230714. Years before 1900 give 0.
            if (dt.Year < 1900) return 0;
            return (dt.Year - 1900) * 10000 + dt.Month * 100 + dt.Day;
        }
        /// <summary>
        /// Convertit une date écrite jj/mm/aaaa en type Caldelix Long
        /// </summary>
        /// <param name="date">date jj/mm/aaaa</param>
        /// <returns>int</returns>
        public static int GetDateLongueFromString(string date)
        {
            return GetDateLongueV3(DateTime.ParseExact(date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Convertit une DateTime en type btrieve Short
        /// </summary>
        /// <param name="dt">DateTime</param>
        /// <returns>ushort</returns>
        public static ushort GetDateCourteV3(this DateTime dt)
        {
            // Short date is the count of days since 1980-01-01. For example 1980-01-31 gives 30.
            // Earlier dates give 0, and more than 65535 days wraps in the ushort cast.
            DateTime dEpo = new DateTime(1980, 1, 1);
            if (dt < dEpo) return 0;
            return (ushort)(dt - dEpo).Days;
        }
        /// <summary>
        /// Convertit une DateTime en type btrieve HHMM
        /// </summary>
        /// <param name="dt">DateTime</param>
        /// <returns>ushort</returns>
        public static ushort GetHeureCourteV3(this DateTime dt)
        {
            // Time is packed as four BCD nibbles H H M M. For example 14:35 gives 0x1435 and 09:05
            // gives 0x0905. Seconds are dropped.
            int packedTime = 0;
            if (dt.Hour >= 10)
            {
                packedTime = dt.Hour / 10;
                packedTime <<= 4;
                packedTime += dt.Hour - ((dt.Hour / 10) * 10);
            }
            else
            {
                packedTime = dt.Hour;
            }

            packedTime <<= 4;

            if (dt.Minute >= 10)
            {
                packedTime += dt.Minute / 10;
                packedTime <<= 4;
                packedTime += dt.Minute - ((dt.Minute / 10) * 10);
            }
            else
            {
                packedTime <<= 4;
                packedTime += dt.Minute;
            }

            return (ushort)packedTime;
        }
        /// <summary>
        /// Ajoute une heure HHMM au DateTime
        /// </summary>
        /// <param name="date">Date à affecter</param>
        /// <param name="val">Heure HHMM en Ushort</param>
        /// <returns>DateTime</returns>
        public static DateTime AddHeureCourte(this DateTime date, ushort val)
        {
            // Reverses the BCD HHMM packing. 0 is read as no time, so midnight adds nothing, which
            // gives the same result.
            if (val > 0)
            {
                int hours = (val >> 12) * 10 + ((val >> 8) & 0xF);
                int minutes = ((val >> 4) & 0xF) * 10 + (val & 0xF);
                date = date.AddHours(hours).AddMinutes(minutes);
            }

            return date;
        }

        /// <summary>
        /// Convert une value Caldelix Int long en DateTime
        /// </summary>
        /// <param name="val">int</param>
        /// <returns>DateTime</returns>
        public static DateTime GetDateFromDateLongue(int val)
        {
            DateTime dt = new DateTime();
            if (val > 0)
            {
                // Splits YYYMMDD. For example 1230714 gives 2023, 7 and 14. A month above 12 falls
                // back to the first of January of that year.
                var annee = 1900 + val / 10000;
                int mois = (val - val / 10000 * 10000) / 100;
                int jour = val - (annee - 1900) * 10000 - mois * 100;
                if (mois > 12)
                {
                    mois = jour = 1;
                }

                try
                {

                    dt = new DateTime(annee, mois, jour).Date;
                }
                catch (Exception ex)
                {
                    // An impossible day, such as February 30, gives DateTime.MinValue, while a
                    // value of 0 or less gives default(DateTime). Both are the same instant.
                    dt = DateTime.MinValue;
                }
            }

            return dt;
        }
        /// <summary>
        /// Convertit une value Caldelix en Short Date en DateTime
        /// </summary>
        /// <param name="valD">Value short</param>
        /// <param name="valH">Heure optionnelle</param>
        /// <returns>DateTime</returns>
        public static DateTime GetDateFromDateCourte(ushort valD, ushort valH = 0)
        {
            // Day count from 1980-01-01, followed by an optional BCD time as in AddHeureCourte.
            DateTime dt = new DateTime(1980, 1, 1).AddDays(valD);
            DateTime tt = dt.Date;
            if (valH > 0)
            {
                int hh = (valH >> 12) * 10 + ((valH >> 8) & 0xF);
                int mn = ((valH >> 4) & 0xF) * 10 + (valH & 0xF);
                dt = tt.AddHours(hh);
                tt = dt.AddMinutes(mn);
            }

            return tt;
        }
        #endregion

        /// <summary>
        /// Copies the struct's marshalled layout into a new byte array. The size comes from
        /// Marshal.SizeOf, not from the managed layout. If an exception occurs between allocation
        /// and FreeHGlobal, the unmanaged buffer leaks.
        /// </summary>
        public static byte[] ConvertStructToByteArray<T>(T item) where T: struct
        {
            int rawsize = Marshal.SizeOf(item);
            byte[] rawdatas = new byte[rawsize];
            IntPtr handle = Marshal.AllocHGlobal(rawsize);
            Marshal.StructureToPtr(item, handle, false);
            Marshal.Copy(handle, rawdatas, 0, rawsize);
            Marshal.FreeHGlobal(handle);
            return rawdatas;
        }
        public static T ConvertByteArrayToStruct<T>(byte[] array) where T:struct
        {
            T temp = new T();
            int rawSize = Marshal.SizeOf(temp);

            IntPtr buffer = Marshal.AllocHGlobal(rawSize);
            // The array must hold at least SizeOf(T) bytes or Marshal.Copy throws. Extra bytes are
            // ignored.
            Marshal.Copy(array, 0, buffer, rawSize);
            temp = Marshal.PtrToStructure<T>(buffer);
            Marshal.FreeHGlobal(buffer);
            return temp;
        }


    }
}
