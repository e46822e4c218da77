/*
 * Reads and writes a binary buffer of numbered groups and holds the decoded groups as an IGroupeSV
 * list. Each group is a two-byte big-endian number, a length header and a body of length-prefixed
 * fields. InitFromBuffer walks the buffer, and ConversionGroup creates the class whose name starts
 * with G plus the zero-padded number, then fills its DataInGroupSV-tagged properties in index
 * order. ToByteArray runs the reverse path through WriteGroupe, using the same property order and
 * the length encoding that GetLongueurBloc reads. Group 3000 has its own list decoder, and a
 * failed parse leaves the list null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace PeltaTro.GroupeB2
{
    public class GroupeCollection : IGroupeCollection, ICollection<IGroupeSV>
    {
        /// <summary>
        /// Every member works on this list. InitFromBuffer replaces it, and sets it to null when
        /// parsing throws; Count, GetGroupe and GetGroupes check for null, while the ICollection
        /// members use it without a check.
        /// </summary>
        List<IGroupeSV> groupes;

        public GroupeCollection()
        {
            groupes = new List<IGroupeSV>();
        }

        /// <summary>
        /// A count of -1 marks the null list left by a failed InitFromBuffer, which is distinct
        /// from 0 for an empty collection.
        /// </summary>
        public int Count
        {
            get
            {
                if (groupes == null)
                    return -1;

                return groupes.Count;
            }
        }

        public bool IsReadOnly => false;

        public void Add(IGroupeSV item)
        {
            groupes.Add(item);
        }

        public void Clear()
        {
            groupes.Clear();
        }

        public bool Contains(IGroupeSV item)
        {
            return groupes.Contains(item);
        }

        public void CopyTo(IGroupeSV[] array, int arrayIndex)
        {
            groupes.CopyTo(array, arrayIndex);
        }

        public IEnumerator<IGroupeSV> GetEnumerator()
        {
            return groupes.GetEnumerator();
        }

        public bool Remove(IGroupeSV item)
        {
            return groupes.Remove(item);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IGroupeSV this[int index]
        {
            get => groupes[index];
            set => groupes[index] = value;
        }

        public bool InitFromBuffer(string dataBuffer)
        {
            // Code page 28591 (ISO-8859-1) turns each character from U+0000 to U+00FF into one
            // byte of the same value, so byte offsets match character positions.
            return InitFromBuffer(Encoding.GetEncoding(28591).GetBytes(dataBuffer)); 
        }

        public bool InitFromBuffer(byte[] arData)
        {
            try
            {
                // A null or empty buffer returns false and keeps the current groups.
                if (arData == null || arData.Count() == 0)
                    return false;

                // A fresh list means a second call replaces the earlier groups instead of
                // appending to them.
                groupes = new List<IGroupeSV>();

                int lenEv = arData.Count();
                int offset = 0;

                // The loop stops once fewer than two bytes remain for a group number, so a single
                // trailing byte is ignored.
                while (offset + 2 <= lenEv)
                {
                    // lecture de l'id du groupe
                    ushort numGroupe = ReadUShort(arData, ref offset);

                    // lenggeur du bloc
                    int lenGroupe = GetLongueurBloc(arData, ref offset);

                    // converstion du bloc en groupe
                    IGroupeSV grp = ConversionGroup(numGroupe, arData, offset, lenGroupe);
                    // ConversionGroup returns null for groups with no matching class or no tagged
                    // properties, and these are dropped. The offset still skips their body, so the
                    // next group is read from the right place.
                    if (grp != null)
                        groupes.Add(grp);

                    offset += lenGroupe;
                }

                return true;
            }
            catch
            {
                // Any exception, such as an index past the end of a truncated buffer or a
                // duplicate DataInGroupSV index, discards the partial list.
                groupes = null;
                return false;
            }
        }

        public byte[] ToByteArray()
        {
            // This joins each group's encoding in list order. Every item must be a GroupeBase,
            // otherwise the cast throws InvalidCastException.
            List<byte> lstBytes = new List<byte>();

            groupes.ForEach(x =>
             {
                 lstBytes.AddRange(WriteGroupe((GroupeBase)x));
             });

            return lstBytes.ToArray();
        }

        public T GetGroupe<T>() where T: GroupeBase
        {
            // The type must match exactly, so subclasses of T are not returned. It gives the first
            // such group, or null when none is present.
            if (groupes == null || groupes.Count == 0)
                return default(T);

            return (T) groupes.Where(g => g.GetType() == typeof(T)).FirstOrDefault();
        }

        public List<T> GetGroupes<T>() where T : GroupeBase
        {
            // Unlike GetGroupe, this returns every group of exact type T in list order. It returns
            // null, not an empty list, when nothing matches or the list is empty or null.
            if (groupes == null || groupes.Count == 0)
                return null;

            List<IGroupeSV> lstGroupes = groupes.Where(g => g.GetType() == typeof(T)).ToList();
            if (lstGroupes == null || lstGroupes.Count == 0)
                return null;

            List<T> lstRet = new List<T>();
            foreach ( IGroupeSV grp in lstGroupes)
            {
                lstRet.Add((T) grp);
            }
            return lstRet;
        }

        /// <summary>
        /// Merge un groupeCollection dans le groupe collecton courant
        /// </summary>
        public IGroupeCollection Merge(IGroupeCollection grp)
        {
            // The other collection's groups are appended after the current ones in enumeration
            // order, duplicates are kept, and this is returned so calls can be chained.
            foreach (IGroupeSV gdSV in grp)
            {
                groupes.Add(gdSV);
            }

            return this;
        }

        private IGroupeSV ConversionGroup( ushort numGroupe, byte[] bufferData, int offset, int lenGroupe)
        {
            // This builds one group from bytes offset to offset + lenGroupe. It returns null when
            // no class matches or the class has no tagged properties; otherwise it returns the
            // instance, even if fields are missing.
            GroupeBase grp = CreateGroupeInstance(numGroupe);
            if (grp == null)
                return null;

            PropertyInfo[] allProperties = grp.GetType().GetProperties();
            if (allProperties == null || allProperties.Count() == 0)
                return null;


            Dictionary<int, PropertyInfo> dicProperties = new Dictionary<int, PropertyInfo>();
            foreach( PropertyInfo pi in allProperties)
            {
                DataInGroupSVAttribute att = pi.GetCustomAttributes(typeof(DataInGroupSVAttribute), false).Cast<DataInGroupSVAttribute>().SingleOrDefault();
                if ( att != null)
                {
                    // Dictionary.Add throws if two properties share an index, and that makes the
                    // whole InitFromBuffer call fail.
                    dicProperties.Add(att.Index, pi);
                }
            }

            if (dicProperties.Count == 0)
                return null;

            // Fields are ordered by ascending attribute Index, not by declaration order, and
            // WriteGroupe sorts the same way so reading and writing stay symmetric.
            IEnumerable<PropertyInfo> lstProp = dicProperties
                .OrderBy(key => key.Key)
                .Select(d => d.Value);


            // Group 3000 skips the generic field loop, but it still needs at least one tagged
            // property to reach this point.
            if(numGroupe == 3000)
            {
                DecodeG3000ListeActeCCAM((G3000_Liste_Code_CCAM)grp, bufferData, offset, lenGroupe);
                return grp;
            }
            else
            {
                // finGroupe limits reading to this group, so a short group does not consume the
                // next group's header as fields.
                int finGroupe = offset + lenGroupe;
                foreach (PropertyInfo pi in lstProp)
                {
                    // Fields past the end of the buffer or of this group keep their default values.
                    if (offset >= bufferData.Length || offset >= finGroupe)
                        break;

                    // Each field has its own length header in the group-length format, so fields
                    // of 128 bytes or more use the 0x82 form that WriteGroupe writes.
                    int itmLen = GetLongueurBloc(bufferData, ref offset);
                    // A zero length leaves the property at its default and uses only the length
                    // byte. WriteGroupe encodes null or empty strings this way, so they read back
                    // as null.
                    if (itmLen != 0)
                    {
                        if (pi.PropertyType == typeof(string))
                        {
                            // The bytes are copied into chars, then GetString cuts at the first
                            // NUL and trims whitespace.
                            char[] value = new char[itmLen];
                            System.Array.Copy(bufferData, offset, value, 0, itmLen);
                            pi.SetValue(grp, GetString(value));
                        }
                        else if (pi.PropertyType == typeof(bool))
                        {
                            // A boolean field of any other length is skipped and stays false.
                            if (itmLen == 1)
                            {
                                char[] value = new char[itmLen];
                                System.Array.Copy(bufferData, offset, value, 0, itmLen);
                                // Read accepts '1' or 'O' as true, and the byte 1 that WriteGroupe
                                // writes.
                                pi.SetValue(grp, (value[0] == '1' || value[0] == 'O' || value[0] == (char)1));
                            }
                        }
                        else if (pi.PropertyType == typeof(DateTime?))
                        {
                            DateTime? value = null;

                            DateTime dtTemp = new DateTime();

                            char[] temp = new char[itmLen];
                            System.Array.Copy(bufferData, offset, temp, 0, itmLen);
                            string str = new string(temp).Trim();
                            // Blank text, or text not in the twelve-digit yyyyMMddHHmm form,
                            // yields null. This includes the twelve zeros that WriteGroupe writes
                            // for a null date.
                            if(!string.IsNullOrEmpty(str))
                            {
                                if (DateTime.TryParseExact(str, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtTemp))
                                    value = dtTemp;
                            }

                            pi.SetValue(grp, value);
                        }
                        else if (pi.PropertyType == typeof(decimal))
                        {
                            decimal value = 0;
                            char[] temp = new char[itmLen];
                            System.Array.Copy(bufferData, offset, temp, 0, itmLen);
                            // Amounts are digits in hundredths, so the text 1250 becomes 12.50.
                            // Text that fails to parse gives 0, and decimal.TryParse uses the
                            // current culture.
                            decimal.TryParse(new string(temp), out value);
                            value = value / 100;
                            pi.SetValue(grp, value);
                        }
                        else if (pi.PropertyType == typeof(int))
                        {
                            int value = 0;
                            char[] temp = new char[itmLen];
                            System.Array.Copy(bufferData, offset, temp, 0, itmLen);
                            // Text that does not parse leaves 0.
                            int.TryParse(new string(temp), out value);
                            pi.SetValue(grp, value);
                        }
                        else if (pi.PropertyType == typeof(byte))
                        {
                            byte value = 0;

                            // A byte field holds the raw byte, not a digit; any other length
                            // stores 0.
                            if (itmLen == 1)
                            {
                                value = bufferData[offset];
                            }
                            pi.SetValue(grp, value);
                        }

                        // The offset moves by the declared length even for property types this
                        // loop does not handle, so later fields stay aligned.
                        offset += itmLen;
                    }
                }

                return grp;
            }
        }


        /// <summary>
        /// Reads a length at offset and moves offset past it. A first byte below 128 is the length
        /// itself, so 0x2A gives 42. Otherwise its low seven bits count the big-endian length bytes
        /// that follow: 0x82 0x01 0x2C gives 0x2C + 0x01*256 = 300, and offset moves by 3.
        /// </summary>
        private int GetLongueurBloc(byte[] bufferData, ref int offset)
        {
            int lenGroupe = 0;
            int multiBit = 1;

            // Si c'est pas un nombre variable
            if ((bufferData[offset] & 128) == 0)
            {
                lenGroupe = bufferData[offset++];
            }
            else
            {
                // récupération du nombre d'octets utilisés, sur les 7bits restants
                byte lenOctetsNbVar = (byte)(bufferData[offset] & 127); // byte de type 1XXXXXXX

                // The loop walks from the last length byte to the first, and the eight doublings
                // multiply the weight by 256 each step, which makes the number big-endian.
                for (int i = lenOctetsNbVar; i > 0; i--)
                {
                    byte octet = bufferData[offset + i];
                    lenGroupe += octet * multiBit;
                    for (int j = 0; j < 8; j++)
                    {
                        multiBit *= 2;
                    }
                }

                offset += lenOctetsNbVar + 1;
            }

            return lenGroupe;
        }


        private ushort ReadUShort(byte[] bufferData, ref int offset)
        {
            if (offset + 2 <= bufferData.Length)
            {
                // The two post-increments run left to right, so the first byte is the high one:
                // 0x0B 0xB8 gives 11*256 + 184 = 3000.
                return (ushort)(bufferData[offset++] * 256 + bufferData[offset++]);
            }
            else
                return 0xFFFF;
        }

        private byte ReadByte(byte[] bufferData, ref int offset)
        {
            if (offset + 1 <= bufferData.Length)
            {
                // Past the end this returns 0xFF. DecodeG3000ListeActeCCAM guards its first read
                // with an offset check and its loop with the clamped end.
                return bufferData[offset++];
            }
            else
                return 0xFF;
        }

        /// <summary>
        /// Keeps the text before the first NUL, so zero padding is dropped, then trims whitespace
        /// unless withTrim is false. It returns null if anything throws.
        /// </summary>
        private string GetString(char[] charArray, bool withTrim = true)
        {
            try
            {
                string buffer = new string(charArray);
                int index = buffer.IndexOf('\0');
                if (index < 0)
                    index = buffer.Length;

                buffer = buffer.Substring(0, index);
                if (withTrim)
                    buffer = buffer.Trim();

                return buffer;
            }
            catch
            {
                return null;
            }
        }

        

        /// <summary>
        /// Encodes one group as number, length header and fields. The body is built first and the
        /// header is then inserted at the front, because the length is known only afterwards. A
        /// null group gives an empty list.
        /// </summary>
        private List<byte> WriteGroupe(GroupeBase groupe)
        {
            List<byte> lstBytes = new List<byte>();

            if (groupe != null)
            {
                PropertyInfo[] allProperties = groupe.GetType().GetProperties();
                if (allProperties == null || allProperties.Count() == 0)
                    return null;


                Dictionary<int, PropertyInfo> dicProperties = new Dictionary<int, PropertyInfo>();
                foreach (PropertyInfo pi in allProperties)
                {
                    DataInGroupSVAttribute att = pi.GetCustomAttributes(typeof(DataInGroupSVAttribute), false).Cast<DataInGroupSVAttribute>().SingleOrDefault();
                    if (att != null)
                    {
                        dicProperties.Add(att.Index, pi);
                    }
                }

                if (dicProperties.Count == 0)
                    return lstBytes;

                IEnumerable<PropertyInfo> lstProp = dicProperties
                    .OrderBy(key => key.Key)
                    .Select(d => d.Value);

                foreach (PropertyInfo pi in lstProp)
                {
                    if (pi.PropertyType == typeof(string))
                    {
                        string val = (string)pi.GetValue(groupe);
                        if (string.IsNullOrEmpty(val))
                        {
                            // On met le 0
                            lstBytes.Add((byte)0);
                        }
                        else
                        {
                            // longueur, sur deux octets après 0x82 à partir de 128
                            if (val.Length >= 0x80)
                                lstBytes.AddRange(new byte[] { 0x82, (byte)(val.Length >> 8) });
                            lstBytes.Add((byte)val.Length);

                            // Valeurs
                            val.ToCharArray().ToList().ForEach(x =>
                            {
                                lstBytes.Add((byte)x);
                            });
                        }
                    }
                    else if (pi.PropertyType == typeof(bool))
                    {
                        bool val = (bool)pi.GetValue(groupe);

                        // longueur : toujours 1 sur un booléen
                        lstBytes.Add((byte)1);

                        // Valeurs
                        lstBytes.Add((byte)(val ? 1 : 0));
                    }
                    else if (pi.PropertyType == typeof(DateTime?))
                    {
                        DateTime? val = (DateTime?)pi.GetValue(groupe);

                        // longueur : toujours 12 sur un datetime
                        lstBytes.Add((byte)12);


                        // Valeurs
                        string strDt = "000000000000";
                        // For a null date the twelve zeros fail the reader's date parse and come
                        // back as null.
                        if (val.HasValue)
                            strDt = val.Value.ToString("yyyyMMddHHmm");

                        strDt.ToCharArray().ToList().ForEach(x =>
                        {
                            lstBytes.Add((byte)x);
                        });
                    }
                    else if (pi.PropertyType == typeof(decimal))
                    {
                        // The value is multiplied by 100 and truncated toward zero by the int
                        // cast, so 12.345 becomes 1234 and reads back as 12.34. Values outside the
                        // int range make the cast throw OverflowException.
                        int val = (int) ((decimal)pi.GetValue(groupe) * 100);
                        string strVal = val.ToString();

                        // longueur
                        lstBytes.Add((byte)strVal.Length);

                        // Valeurs
                        strVal.ToCharArray().ToList().ForEach(x =>
                        {
                            lstBytes.Add((byte)x);
                        });
                    }
                    else if (pi.PropertyType == typeof(int))
                    {
                        int val = (int)pi.GetValue(groupe);
                        // The value is written as decimal text after its length, so 42 gives 0x02
                        // '4' '2'.
                        string strVal = val.ToString();

                        // longueur
                        lstBytes.Add((byte)strVal.Length);

                        // Valeurs
                        strVal.ToCharArray().ToList().ForEach(x =>
                        {
                            lstBytes.Add((byte)x);
                        });
                    }
                    else if (pi.PropertyType == typeof(byte))
                    {
                        // longueur : toujours 1 sur le type donné
                        lstBytes.Add((byte)1);

                        // Valeurs
                        lstBytes.Add((byte)pi.GetValue(groupe));
                    }
                    else if (pi.PropertyType == typeof(List<string>))
                    {
                        // The list of group 3000: each code as one length byte and its text, as
                        // DecodeG3000ListeActeCCAM reads it back.
                        List<string> val = (List<string>)pi.GetValue(groupe);
                        val?.ForEach(code =>
                        {
                            lstBytes.Add((byte)code.Length);
                            code.ToCharArray().ToList().ForEach(x =>
                            {
                                lstBytes.Add((byte)x);
                            });
                        });
                    }
                }

                // ==> On child le bloc dans la liste, avec le numéro du groupe
                int longueur = lstBytes.Count();
                // A body under 128 bytes gets a single length byte.
                if (longueur < 0x80)
                {
                    lstBytes.Insert(0, (byte)longueur);
                }
                else
                {
                    // nombre d'octets de la longueur sur 7 bits, précédé du bit 1XXXXXXX
                    int iBoucleOctet = 0;

                    // Each Insert(0) puts its byte in front, so a 300-byte body ends up with the
                    // header 0x82 0x01 0x2C, big-endian as GetLongueurBloc expects.
                    do
                    {
                        lstBytes.Insert(0, (byte)(longueur & 0xFF));
                        iBoucleOctet++;
                        longueur >>= 8;

                    } while (longueur > 0);

                    lstBytes.Insert(0, (byte)(0x80 | iBoucleOctet));
                }

                // The number goes in front last, low byte first and then high, so 3000 ends up as
                // 0x0B 0xB8.
                ushort numGroupe = groupe.GetNumberGroupe();
                byte low = (byte)(numGroupe & 0xFF);
                byte high = (byte)((numGroupe & 0xFF00) >> 8);
                lstBytes.Insert(0, low);
                lstBytes.Insert(0, high);
            }

            return lstBytes;
        }


        private GroupeBase CreateGroupeInstance(ushort numGroupe)
        {
            // Recherce dans l'assembly actuel de la présence du type correspondant
            Type t = Assembly.GetCallingAssembly().GetTypes().ToList()
                .Where(x => x.Name.StartsWith($"G{numGroupe:0000}")).FirstOrDefault();

            if (t == null)
                return null;

            return Assembly.GetCallingAssembly().CreateInstance(t.FullName) as GroupeBase;
        }

        private void DecodeG3000ListeActeCCAM(G3000_Liste_Code_CCAM obj, byte[] bufferData, int offset, int lenGroupe)
        {
            // This fills group 3000: first a length-prefixed count in decimal text for NombreActe,
            // then length-prefixed codes up to the group end, which is clamped to the buffer.
            if (offset >= bufferData.Length)
                return;

            int fin = Math.Min(offset + lenGroupe, bufferData.Length);

            int len = ReadByte(bufferData, ref offset);
            int nbre = 0;
            char[] temp = new char[len];
            System.Array.Copy(bufferData, offset, temp, 0, len);
            int.TryParse(new string(temp), out nbre);

            // NombreActe comes from the parsed text, not from the list, so the two can differ.
            obj.NombreActe = nbre;
            offset += len;

            obj.ListeActeCCAM = new List<string>();

            // This seven-char buffer is reused, which is fine because GetString builds a new
            // string each time.
            temp = new char[7];
            while (offset < fin)
            {
                len = ReadByte(bufferData, ref offset);
                // A zero-length entry uses only its length byte. Entries of any length other than
                // seven are skipped and not added.
                if (len > 0)
                {
                    if (len == 7)
                    {
                        System.Array.Copy(bufferData, offset, temp, 0, len);
                        obj.ListeActeCCAM.Add(GetString(temp));
                    }

                    offset += len;
                }
            }
        }
    }
}
