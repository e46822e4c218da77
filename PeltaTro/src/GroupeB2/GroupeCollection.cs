using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Classe Custom de List<IGroupeSV>
    /// </summary>
    public class GroupeCollection : IGroupeCollection
    {
        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public GroupeCollection()
        {
            groupes = new List<IGroupeSV>();
        }

        /// <summary>
        /// Liste de groupes
        /// </summary>
        private List<IGroupeSV> groupes;

        /// <summary>
        /// Retourne le nombre de groupes
        /// </summary>
        public int Count
        {
            get
            {
                // -1 only after a failed InitFromBuffer, which leaves the list null.
                if (groupes == null)
                    return -1;

                return groupes.Count;
            }
        }

        /// <summary>
        /// Retourne si oui ou non la collection est en lecture seule
        /// </summary>
        public bool IsReadOnly => throw new NotImplementedException();

        /// <summary>
        /// Ajout d'un groupe dans la collection
        /// </summary>
        /// <param name="item"></param>
        public void Add(IGroupeSV item)
        {
            groupes.Add(item);
        }

        /// <summary>
        /// Vide la collection
        /// </summary>
        public void Clear()
        {
            groupes.Clear();
        }

        /// <summary>
        /// Indique si un option est contenu dans la collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(IGroupeSV item)
        {
            return groupes.Contains(item);
        }

        /// <summary>
        /// Copy le contenu de la collection dans une autre
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(IGroupeSV[] array, int arrayIndex)
        {
            groupes.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Retourne l'enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IGroupeSV> GetEnumerator()
        {
            return groupes.GetEnumerator();
        }

        /// <summary>
        /// Suprime un item de la collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(IGroupeSV item)
        {
            return groupes.Remove(item);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Indexeur sur la collection
        /// </summary>
        public IGroupeSV this[int index] { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <summary>
        /// Initialisation du groupeCollection via la trame de SV
        /// </summary>
        /// <param name="dataBuffer"></param>
        public bool InitFromBuffer(string dataBuffer)
        {
            // Each character becomes one Latin-1 byte, matching how the decoder maps bytes to
            // characters.
            return InitFromBuffer(Encoding.GetEncoding(28591).GetBytes(dataBuffer));
        }

        /// <summary>
        /// Initialisation du groupe collection via la trame de SV
        /// </summary>
        /// <param name="arData"></param>
        public bool InitFromBuffer(byte[] arData)
        {
            try
            {
                // Empty input returns false while keeping the previous groups.
                if (arData == null || arData.Count() == 0)
                    return false;

                // Replaces any existing content instead of appending to it.
                groupes = new List<IGroupeSV>();

                int BufferLength = arData.Count();
                int offset = 0;

                // Each group is a two-byte big-endian number, then a length prefix, then lenGroupe
                // bytes of fields; a trailing single byte is ignored.
                while (offset + 2 <= BufferLength)
                {
                    //Lecture du numéro de groupe
                    UInt16 numGroupe = ReadUShort(arData, ref offset);
                    //gestion de la longeur du bloc
                    int lenGroupe = GetLongueurBloc(arData, ref offset);

                    // Unknown group numbers give null and are skipped, but their bytes are still
                    // stepped over using lenGroupe.
                    IGroupeSV grp = ConversionGroup(numGroupe, arData, offset, lenGroupe);

                    if (grp != null)
                        groupes.Add(grp);

                    // The next group is found from lenGroupe, not from how much the field decoding
                    // read, so a short or padded group stays aligned.
                    offset += lenGroupe;

                }
                return true;
            }
            catch
            {
                // On any failure the collection is left null, so Count gives -1 and most other
                // members will then throw.
                groupes = null;
                return false;
            }
        }

        /// <summary>
        /// Transforme le groupeCollection en byte[]
        /// </summary>
        /// <returns></returns>
        public byte[] ToByteArray()
        {
            List<byte> lstBytes = new List<byte>();
            // The cast requires every item to be a GroupeBase; groups are written in list order.
            groupes.ForEach(x => lstBytes.AddRange(WriteGroupe((GroupeBase)x)));

            return lstBytes.ToArray();
        }
        /// <summary>
        /// Récupère un Groupe dans la collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetGroupe<T>() where T : GroupeBase
        {
            if (groupes == null || groupes.Count == 0)
            {
                return default(T);
            }

            // Returns the first matching group or null; exact type matching means subclasses are
            // not found.
            return (T)groupes.Where(g => g.GetType() == typeof(T)).FirstOrDefault();
        }

        /// <summary>
        /// Récupère une liste de groupe dans la collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetGroupes<T>() where T : GroupeBase
        {
            if (groupes == null || groupes.Count == 0)
            {
                // Returns null rather than an empty list when nothing matches, so callers must
                // check for null.
                return null;
            }

            List<IGroupeSV> lstGrp = groupes.Where(g => g.GetType() == typeof(T)).ToList();

            if (lstGrp == null || lstGrp.Count == 0)
            {
                return null;
            }

            List<T> retLst = new List<T>();
            foreach (IGroupeSV grp in lstGrp)
            {
                retLst.Add((T)grp);
            }

            return retLst;
        }

        /// <summary>
        /// Merge un groupeCollection dans le groupe collecton courant
        /// </summary>
        /// <param name="grp"></param>
        /// <returns></returns>
        public IGroupeCollection Merge(IGroupeCollection grp)
        {
            // Items are added by reference without copying; foreach over grp needs its generic
            // enumerator, which this class supplies.
            foreach (IGroupeSV gdSV in grp)
            {
                groupes.Add(gdSV);
            }

            return this;
        }

        /// <summary>
        /// Convertie le byte[] en type spécifique
        /// </summary>
        /// <param name="numGroupe"></param>
        /// <param name="bufferData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private IGroupeSV ConversionGroup(UInt16 numGroupe, byte[] bufferData, int offset, int lenGroupe)
        {
            // Type lookup runs against the assembly that calls CreateGroupeInstance, which is this
            // assembly because the method is private.
            GroupeBase retVal = CreateGroupeInstance(numGroupe);

            if (retVal == null)
                return null;

            //On récupère les propriétés de la classe correspondant à un groupe
            PropertyInfo[] ar_p = retVal.GetType().GetProperties();

            if (ar_p == null || ar_p.Count() == 0)
                return null;

            //Je récupère les propriétés et créer un dictionnaire
            Dictionary<int, PropertyInfo> prLst = new Dictionary<int, PropertyInfo>();
            foreach (PropertyInfo pi in ar_p)
            {
                // Two properties with the same index make Add throw, and the whole buffer is then
                // rejected.
                DataInGroupSVAttribute att = pi.GetCustomAttributes(typeof(DataInGroupSVAttribute), false).Cast<DataInGroupSVAttribute>().SingleOrDefault();

                if (att != null)
                    prLst.Add(att.Index, pi);
            }

            if (prLst.Count == 0)
                return null;

            var lorderedByIndex = prLst.OrderBy(key => key.Key).Select(d => d.Value);

            // Group 3000 holds a count followed by a repeated list and does not follow the
            // one-field-per-property layout, so it is decoded separately.
            if (numGroupe == 3000)
            {
                DecodeG3000ListeActeCCAM((G3000_Liste_Code_CCAM)retVal, bufferData, offset, lenGroupe);
                return retVal;
            }

            int finGroupe = offset + lenGroupe;
            foreach (PropertyInfo pi in lorderedByIndex)
            {
                // Decoding stops at the end of the buffer or at the end of the group.
                if (offset >= bufferData.Length || offset >= finGroupe)
                    break;

                int lenData = GetLongueurBloc(bufferData, ref offset);

                // A zero length leaves the property at its default value, e.g. 0 for int and null
                // for string or DateTime?.
                if (lenData == 0)
                {
                    //pas de données, donc on ne set rien 0 est la valeur par défaut
                    continue;
                }

                if (lenData > bufferData.Length - offset)
                    throw new ArgumentOutOfRangeException(nameof(bufferData));

                if (pi.PropertyType == typeof(string))
                {
                    //On converti en string
                    char[] buffer = new char[lenData];
                    // Each byte is widened to a char, which gives a Latin-1 style mapping of one
                    // byte to one character.
                    Array.Copy(bufferData, offset, buffer, 0, lenData);
                    pi.SetValue(retVal, GetString(buffer));
                }
                else if (pi.PropertyType == typeof(bool))
                {
                    // Any length other than 1 leaves the bool at false; true is read from '1',
                    // 'O' or the byte value 1 that writing produces.
                    if (lenData == 1)
                    {
                        char[] buffer = new char[lenData];
                        Array.Copy(bufferData, offset, buffer, 0, lenData);
                        pi.SetValue(retVal, buffer[0] == '1' || buffer[0] == 'O' || buffer[0] == (char)1);
                    }
                }
                else if (pi.PropertyType == typeof(DateTime?))
                {
                    DateTime? retDate = null;
                    DateTime tmpDate = new DateTime();

                    char[] buffer = new char[lenData];
                    Array.Copy(bufferData, offset, buffer, 0, lenData);

                    string strDate = new string(buffer).Trim();

                    if (!string.IsNullOrEmpty(strDate))
                    {
                        // Only the full twelve-character form is accepted; the all-zero value
                        // written for null fails to parse and reads back as null.
                        if (DateTime.TryParseExact(strDate, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tmpDate))
                        {
                            retDate = tmpDate;
                        }
                    }

                    pi.SetValue(retVal, retDate);
                }
                else if (pi.PropertyType == typeof(decimal))
                {
                    decimal tampon = 0;
                    //On converti en décimal
                    char[] buffer = new char[lenData];
                    Array.Copy(bufferData, offset, buffer, 0, lenData);
                    // Wire values are in hundredths, e.g. "1550" gives 15.50; unparsable text
                    // gives 0.
                    Decimal.TryParse(new string(buffer), out tampon);
                    //Gestion des décimals
                    tampon /= 100;
                    pi.SetValue(retVal, tampon);
                }
                else if (pi.PropertyType == typeof(int))
                {
                    int retInt = 0;
                    //On converti en entier
                    char[] buffer = new char[lenData];
                    Array.Copy(bufferData, offset, buffer, 0, lenData);
                    int.TryParse(new string(buffer), out retInt);
                    pi.SetValue(retVal, retInt);
                }
                else if (pi.PropertyType == typeof(byte))
                {
                    byte retByte = 0;
                    //Un seul byte
                    if (lenData == 1)
                    {
                        retByte = bufferData[offset];
                    }
                    pi.SetValue(retVal, retByte);
                }

                // Type handlers only read the bytes; the field offset moves forward here,
                // including for unhandled types.
                offset += lenData;
            }

            return retVal;
        }

        /// <summary>
        /// Retourne la longueur du prochain bloc
        /// </summary>
        /// <param name="bufferData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private int GetLongueurBloc(byte[] bufferData, ref int offset)
        {
            int longueurBloc = 0;

            //Byte de début, longueur du bloc suivant
            if ((bufferData[offset] & 0x80) == 0)
            {
                //Longueur du bloc suivant sur un octet.
                longueurBloc = bufferData[offset++];
            }
            else
            {
                //Longueur du bloc suivant sur plusieurs octets.
                byte nbByte = (byte)(0x7F & bufferData[offset]);
                // The length bytes must lie inside the buffer, otherwise an exception is thrown.
                if (nbByte > bufferData.Length - offset - 1)
                    throw new ArgumentOutOfRangeException(nameof(bufferData));

                for (int i = 1; i <= nbByte; i++)
                {
                    byte damn = bufferData[offset + i];

                    // Checked before shifting so the result never passes int.MaxValue.
                    if (longueurBloc > (int.MaxValue >> 8))
                        throw new OverflowException();

                    longueurBloc = (longueurBloc << 8) + damn;
                }

                // Skips the marker byte and the nbByte length bytes, e.g. 0x82 0x01 0x2C gives 300
                // and moves offset forward by 3.
                offset = offset + (nbByte + 1);
            }
            return longueurBloc;
        }

        /// <summary>
        /// Lit un ushort à partir de l'offset et incrément l'offset
        /// </summary>
        /// <param name="bufferData"></param>
        /// <param name="offset"></param>
        private ushort ReadUShort(byte[] bufferData, ref int offset)
        {
            if (offset + 2 <= bufferData.Length)
            {
                // Big-endian, e.g. 0x0C 0xE5 gives 3301.
                UInt16 val = (UInt16)((bufferData[offset++] * 256) + bufferData[offset++]);
                return val;
            }
            // 65535 marks too few bytes; the offset is not moved.
            return 65535;
        }

        /// <summary>
        /// Lit un byte à partir de l'offset et incrément l'offset
        /// </summary>
        /// <param name="bufferData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private byte ReadByte(byte[] bufferData, ref int offset)
        {
            if (offset + 1 <= bufferData.Length)
                return bufferData[offset++];

            // 255 marks the end of the buffer; the offset is not moved.
            return 255;
        }

        /// <summary>
        /// Convertit char[] en string
        /// </summary>
        /// <param name="charArray"></param>
        /// <param name="withTrim"></param>
        /// <returns></returns>
        private string GetString(char[] charArray, bool withTrim = true)
        {
            try
            {
                string str = new string(charArray);
                // Text stops at the first NUL, so zero padding is dropped.
                int tronc_pos = str.IndexOf('\0');
                if (tronc_pos < 0)
                    tronc_pos = str.Length;

                str = str.Substring(0, tronc_pos);

                if (withTrim)
                    str = str.Trim();

                return str;
            }
            catch
            {
                // Returning null here means the property is set to null.
                return null;
            }
        }

        private List<byte> EncodeLongueur(int longueur)
        {
            List<byte> ret = new List<byte>();
            if (longueur < 0x80)
            {
                ret.Add((byte)longueur);
                return ret;
            }
            do
            {
                ret.Insert(0, (byte)(longueur & 0xFF));
                longueur >>= 8;
            } while (longueur > 0);
            ret.Insert(0, (byte)(0x80 | ret.Count));
            return ret;
        }

        private List<byte> WriteGroupe(GroupeBase groupe)
        {
            List<byte> lstBytes = new List<byte>();

            if (groupe == null)
                return lstBytes;

            //On récupère les propriétés de la classe correspondant à un groupe
            PropertyInfo[] ar_p = groupe.GetType().GetProperties();

            // Returns null rather than an empty list, which would make AddRange in ToByteArray
            // throw.
            if (ar_p == null || ar_p.Count() == 0)
                return null;

            //Je récupère les propriétés et créer un dictionnaire
            Dictionary<int, PropertyInfo> prLst = new Dictionary<int, PropertyInfo>();
            foreach (PropertyInfo pi in ar_p)
            {
                DataInGroupSVAttribute att = pi.GetCustomAttributes(typeof(DataInGroupSVAttribute), false).Cast<DataInGroupSVAttribute>().SingleOrDefault();

                if (att != null)
                    prLst.Add(att.Index, pi);
            }

            if (prLst.Count == 0)
                return lstBytes;

            var lorderedByIndex = prLst.OrderBy(key => key.Key).Select(d => d.Value);

            foreach (PropertyInfo pi in lorderedByIndex)
            {
                if (pi.PropertyType == typeof(string))
                {
                    string strVal = (string)pi.GetValue(groupe);

                    if (string.IsNullOrEmpty(strVal))
                    {
                        //longueur 0 dans le bouzin
                        lstBytes.Add(0);
                    }
                    else
                    {
                        // Characters above 255 lose their high bits.
                        lstBytes.AddRange(EncodeLongueur(strVal.Length));
                        strVal.ToCharArray().ToList().ForEach(x => lstBytes.Add((byte)x));
                    }
                }
                else if (pi.PropertyType == typeof(bool))
                {
                    bool bVal = (bool)pi.GetValue(groupe);
                    //Le type bool est de longueur 1
                    lstBytes.Add(1);
                    lstBytes.Add((byte)((bVal) ? 1 : 0));
                }
                else if (pi.PropertyType == typeof(DateTime?))
                {
                    DateTime? dtVal = (DateTime?)pi.GetValue(groupe);

                    //Un datetime en SV est traité en 12 caractère, donc longueur 12
                    lstBytes.Add(12);
                    string toWrite = "000000000000";

                    //Si la date est null, des 0 dans la journée

                    if (dtVal != null)
                    {
                        toWrite = dtVal.Value.ToString("yyyyMMddHHmm");
                    }

                    toWrite.ToCharArray().ToList().ForEach(x => lstBytes.Add((byte)x));
                }
                else if (pi.PropertyType == typeof(decimal))
                {
                    //Découpage des decimals
                    int foutu = (int)((decimal)pi.GetValue(groupe) * 100);

                    string strVal = foutu.ToString();
                    lstBytes.Add((byte)strVal.Length);
                    strVal.ToCharArray().ToList().ForEach(x => lstBytes.Add((byte)x));
                }
                else if (pi.PropertyType == typeof(int))
                {
                    int foutu = (int)pi.GetValue(groupe);

                    string strVal = foutu.ToString();
                    lstBytes.Add((byte)strVal.Length);
                    strVal.ToCharArray().ToList().ForEach(x => lstBytes.Add((byte)x));
                }
                else if (pi.PropertyType == typeof(byte))
                {
                    lstBytes.Add(1);
                    lstBytes.Add((byte)pi.GetValue(groupe));
                }
                else if (pi.PropertyType == typeof(List<string>))
                {
                    //La liste du groupe 3000 : chaque code avec sa longueur, comme DecodeG3000ListeActeCCAM la relit
                    List<string> lstVal = (List<string>)pi.GetValue(groupe);
                    lstVal?.ForEach(code =>
                    {
                        lstBytes.Add((byte)code.Length);
                        code.ToCharArray().ToList().ForEach(x => lstBytes.Add((byte)x));
                    });
                }

            }

            //transformation de la taille

            int longeur = lstBytes.Count();
            //On regarde si un octet est suffisant pour la longueur
            if (longeur < 0x80)
            {
                lstBytes.Insert(0, (byte)longeur);
            }
            else
            {
                //Plusieurs byte sont nécessaire pour transcrire la longueur
                byte i = 0;
                do
                {
                    // Inserting at the front places the high byte first, as GetLongueurBloc reads it.
                    lstBytes.Insert(0, (byte)(longeur & 0xFF));
                    i++;
                    longeur >>= 8;
                } while (longeur > 0);
                lstBytes.Insert(0, (byte)(0x80 | i));
            }

            //Numéro de groupe
            UInt16 numGroup = groupe.GetNumberGroupe();
            // The group number is stored high byte first so that ReadUShort reads it back the same
            // way.
            byte bGrop1 = (byte)(numGroup & 0xFF);
            byte bGrop2 = (byte)((numGroup & 0xFF00) >> 8);

            lstBytes.Insert(0, bGrop1);
            lstBytes.Insert(0, bGrop2);

            return lstBytes;
        }

        /// <summary>
        /// Créé une instance de class dérivant de GroupeBase en fonction du code groupe
        /// </summary>
        /// <param name="numGroupe">Numéro de groupe</param>
        /// <returns>Instance dérivant de GroupeBase</returns>
        private GroupeBase CreateGroupeInstance(UInt16 numGroupe)
        {
            // Matches on the "G" prefix plus four digits, e.g. 3310 gives "G3310"; the first
            // matching type in the assembly wins.
            Type callingType = Assembly.GetCallingAssembly().GetTypes().ToList().Where(x => x.Name.StartsWith(string.Format("G{0:0000}", numGroupe))).FirstOrDefault();

            if (callingType == null)
                return null;

            return (GroupeBase)Assembly.GetCallingAssembly().CreateInstance(callingType.FullName);
        }

        private void DecodeG3000ListeActeCCAM(G3000_Liste_Code_CCAM obj, byte[] bufferData, int offset, int lenGroupe)
        {
            if (offset >= bufferData.Length)
                return;

            // Stops the list at the end of the group or the end of the buffer, whichever comes
            // first.
            int finGroupe = Math.Min(offset + lenGroupe, bufferData.Length);

            //Lecture du nombre d'actes
            int lenData = ReadByte(bufferData, ref offset);
            int nombreActe = 0;
            char[] buffer = new char[lenData];
            Array.Copy(bufferData, offset, buffer, 0, lenData);
            // The count is stored for information only; the loop reads entries until finGroupe,
            // whatever NombreActe says.
            int.TryParse(new string(buffer), out nombreActe);
            obj.NombreActe = nombreActe;
            offset += lenData;

            //Puisque c'est une liste je met en cur l'instanciation de la liste, car elle peut être vide
            obj.ListeActeCCAM = new List<string>();

            buffer = new char[7];

            while (offset < finGroupe)
            {
                lenData = ReadByte(bufferData, ref offset);

                // An empty entry takes up only its length byte.
                if (lenData == 0)
                {
                    continue;
                }

                // Only seven-character entries are kept; entries of other lengths are skipped over
                // by their length.
                if (lenData == 7)
                {
                    Array.Copy(bufferData, offset, buffer, 0, lenData);
                    obj.ListeActeCCAM.Add(GetString(buffer));
                }

                offset += lenData;
            }
        }
    }
}
