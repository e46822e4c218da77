/*
 * Wraps a native card-reading library behind managed methods. Each public read or write first
 * makes sure the library is initialized, then works out which reader and card resources to
 * address, calls the native function and turns its byte buffer into typed groups. Resource names
 * come from the ResourcePS and ResourceCV properties when canal is 0. For any other channel they
 * come from a channel, pad and LAD tree that InitGalss rebuilds from galss.ini into the shared
 * _galss field. The initialization flag lives on InteropSSV, so every instance shares it and
 * TermLibSSV resets it. Native error codes are logged in hex and raised as SSVException.
 */
using CalbeVo.Diagnostic;
using PeltaTro.EntitySV;
using PeltaTro.GroupeB2;
using BeldaZo.Manager.Abstract;
using BeldaZo.Manager.InteropRF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BeldaZo.Manager
{
    /// <summary>
    /// implémentation de la librairie SSV
    /// </summary>
    public sealed class SSVManager : FSVManagerBase, ISSVManager
    {
        #region déclaration

        /// <summary>
        /// Logger supplied by the constructor; every catch block writes to it before returning a
        /// failure value or rethrowing.
        /// </summary>
        private readonly ILogManager _logger;

        #endregion

        #region propriétés

        /// <summary>
        /// Channel tree read from galss.ini by InitGalss. It is replaced on each successful read
        /// and set to null when a check fails after the channel count has been accepted. It is left
        /// as it was when the channel count itself is rejected.
        /// </summary>
        private GalssObject _galss;

        #endregion

        #region propriétés publiques

        /// <summary>
        /// Resource contenant les information sur le PS
        /// </summary>
        public string ResourcePS { get; set; }

        /// <summary>
        /// Resource contenant les information sur le teminal de lecture
        /// </summary>
        public string ResourceCV { get; set; }

        #endregion
        #region constructeur
        /// <summary>
        /// No native call happens here; the library is loaded lazily by the first public method
        /// that calls InitLibSSV.
        /// </summary>
        public SSVManager(ILogManager logger)
        {
            _logger = logger;
        }

        #endregion

        #region methode publique
        /// <summary>
        /// Initialiser la librairie
        /// </summary>
        /// <returns></returns>
        public bool InitLibSSV()
        {
            try
            {
                // The flag is static on InteropSSV, so once any instance has initialized the
                // library, later calls from any instance return true without reloading it.
                if (InteropSSV.SSV_IsLibInit)
                    return true;

                #region Load Dll Path

                // The DLL search directory is set before the first native call so that the library
                // and the DLLs it depends on can be found under the FSV path.
                InteropKernel.SetDllDirectory(this.GetFSVPath());

                #endregion

                // A return code of 0 means success; any other code leaves the flag false, so the
                // next call tries again.
                InteropSSV.SSV_IsLibInit = (InteropSSV.SSV_InitLIB2(this.GetSesamIniPath()) == 0);
                return InteropSSV.SSV_IsLibInit;
            }
            catch (Exception ex)
            {
                // Exceptions such as a DLL that cannot be loaded are logged and reported as false,
                // so callers only see a failed initialization.
                _logger.Error("Erreur sur InitLibSSV", ex);
                return false;
            }
            
        }

        /// <summary>
        /// Libérer la libibrairie
        /// </summary>
        /// <returns></returns>
        public bool TermLibSSV()
        {
            try
            {
                // Terminating a library that was never initialized, or was already terminated,
                // counts as success.
                if (!InteropSSV.SSV_IsLibInit)
                    return true;

                var resultCode = InteropSSV.SSV_TermLIB();

                // The flag is cleared only on success, so after a failed termination the library
                // is still treated as loaded and another TermLibSSV call will retry.
                if (resultCode == 0)
                    InteropSSV.SSV_IsLibInit = false;

                return (resultCode == 0);
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur sur TermLibSSV", ex);
                return false;
            }
        }

        /// <summary>
        /// Retourne le contenu du galss.ini
        /// </summary>
        /// <returns></returns>
        public GalssObject GetConfigGalss()
        {
            // The ini file is read again on each call, so edits to galss.ini are picked up; null
            // means a required value was empty or invalid, or reading it threw.
            if (InitGalss())
                return _galss;

            return null;
        }

        /// <summary>
        /// récupérer les information liée à la configuration de la CV et du PS
        /// </summary>
        /// <returns></returns>
        public IGroupeCollection LectureConfiguration()
        {

            try
            {
                // Returns null instead of throwing when the library cannot be initialized, so
                // callers must handle both null and SSVException.
                if (!InitLibSSV())
                    return null;

                IntPtr ptr = IntPtr.Zero;
                UInt16 resultCode;
                int numBytes = 0;
                // The native call writes the address of its output buffer into this four-byte
                // block, while numBytes receives the buffer length.
                ptr = Marshal.AllocHGlobal(4);

                // The copy below runs only when resultCode is 0, so the pointer and length are
                // read only when the library reports success.
                resultCode = InteropSSV.SSV_LireConfig(ptr, ref numBytes);
                byte[] buffer = null;
                if (resultCode == 0)
                {
                    buffer = new byte[numBytes];
                    // ReadIntPtr reads the native buffer address out of the block, and Copy moves
                    // numBytes bytes from there into managed memory.
                    Marshal.Copy(Marshal.ReadIntPtr(ptr), buffer, 0, numBytes);
                }
                // Freed on both paths, since the block is only needed to receive the address.
                Marshal.FreeHGlobal(ptr);


                if (resultCode == 0)
                {
                    var datas = new GroupeCollection();
                    // InitFromBuffer splits the raw bytes into typed groups that callers can then
                    // query by type.
                    datas.InitFromBuffer(buffer);
                    return datas;
                }
                else
                {
                    var errorMsg = ErrorManager.GetErrorMessage(resultCode);
                    // {0:X} writes the code in hexadecimal, so a code of 255 is logged as FF.
                    _logger.Error(string.Format("Erreur LectureCartePS erreur: {0:X}, {1}", resultCode, errorMsg));
                    // This SSVException is caught just below, logged a second time and rethrown.
                    throw new SSVException(resultCode, errorMsg);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception sur LectureConfiguration", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Lire la date du lecteur
        /// </summary>
        /// <param name="canal"></param>
        /// <param name="pad"></param>
        /// <returns></returns>
        public DateTime? LireDateLecteur(int canal, int pad)
        {
            // MinValue marks that no date was parsed; the end of the method maps it to null.
            var result = DateTime.MinValue;
            IntPtr ptr = IntPtr.Zero;
            try
            {
                if (!InitLibSSV())
                    return null;

                // InitGalss runs first even when canal is 0, so galss.ini is read on every call.
                // When that read fails and canal is not 0, nothing is sent to the reader and the
                // method returns null.
                if ((InitGalss() || canal == 0))
                {
                    // Capacity 255 is the buffer that the native call fills with the date text.
                    var sb = new StringBuilder(255);
                    // Channel 0 selects the ResourceCV property; any other channel looks up the
                    // reader resource name for that channel and pad in the galss tree.
                    var resultCode = InteropSSV.SSV_LireDateLecteur((canal == 0 ? this.ResourceCV : _galss.GetNomRessourceLecteur(canal, pad)), sb);
                    if (resultCode == 0)
                    {
                        var dateFormat = "yyyyMMddHHmm";
                        // The text must be twelve digits giving year, month, day, hour and minute.
                        // Any other text makes TryParseExact fail and leaves result at MinValue,
                        // so the method returns null rather than throwing.
                        DateTime.TryParseExact(sb.ToString(), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                    }
                    else
                    {
                        var errorMsg = ErrorManager.GetErrorMessage(resultCode);
                        _logger.Error(string.Format("Erreur LireDateLecteur erreur: {0:X}, {1}", resultCode, errorMsg));
                        throw new SSVException(resultCode, errorMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception sur LireDateLecteur", ex);
                // Wrapped in a plain Exception that carries only the message, so callers of this
                // method cannot catch SSVException or read its code.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptr);
            }

            if (result != DateTime.MinValue)
                return result;

            return null;
        }

        /// <summary>
        /// écrire la date du lecteur
        /// </summary>
        /// <param name="canal"></param>
        /// <param name="pad"></param>
        /// <param name="dateLecteur"></param>
        /// <returns></returns>
        public bool EcrireDateLecteur(int canal, int pad, DateTime dateLecteur)
        {
            try
            {
                // Seconds are dropped by the format, so a time of 14:30:59 is sent ending in 1430.
                var dateCartePs = dateLecteur.ToString("yyyyMMddHHmm");

                if (!InitLibSSV())
                    return false;

                // As in LireDateLecteur, a failed galss read with a nonzero channel skips the
                // write, and the method returns false without throwing.
                if ((InitGalss() || canal == 0))
                {
                    // Channel 0 writes to ResourceCV; other channels resolve the reader name from
                    // the galss tree.
                    var resultCode = InteropSSV.SSV_MajDateLecteur((canal == 0 ? this.ResourceCV : _galss.GetNomRessourceLecteur(canal, pad)), dateCartePs);
                    if (resultCode == 0)
                        return true;

                    var errorMsg = ErrorManager.GetErrorMessage(resultCode);
                    _logger.Error(string.Format("Erreur EcrireDateLecteur erreur: {0:X}, {1}", resultCode, errorMsg));
                    throw new SSVException(resultCode, errorMsg);
                }

            }
            catch (Exception ex)
            {
                _logger.Error("Exception sur EcrireDateLecteur", ex);
                throw ex;
            }
            // Reached only when the galss read failed for a nonzero channel.
            return false;
        }

        /// <summary>
        /// lire les informations d'un seul PS
        /// </summary>
        /// <param name="canal"></param>
        /// <param name="pad"></param>
        /// <param name="codePorteur"></param>
        /// <returns></returns>
        public PraticienSSV LectureCartePS(int canal, int pad, string codePorteur)
        {
            try
            {
                if (!InitLibSSV())
                    return null;

                // InitGalss is evaluated before the channel test, so galss.ini is read even for
                // channel 0.
                if ((InitGalss() || canal == 0))
                {
                    IntPtr ptr = IntPtr.Zero;
                    int numBytes = 0;
                    ptr = Marshal.AllocHGlobal(4);

                    // The card-holder resource and the reader resource are both resolved for the
                    // same channel and pad; channel 0 uses the two properties instead.
                    var nomRessourcePS = (canal == 0 ? this.ResourcePS : _galss.GetNomRessourcePS(canal, pad));
                    var nomRessourceLecteur = (canal == 0 ? this.ResourceCV : _galss.GetNomRessourceLecteur(canal, pad));
                    // codePorteur is passed unchanged to the native call, along with the block
                    // that receives the buffer address and the byte count.
                    var resultCode = InteropSSV.SSV_LireCartePS(nomRessourcePS, nomRessourceLecteur, codePorteur, ptr, ref numBytes);
                    if (resultCode == 0)
                    {
                        var buffer = new byte[numBytes];
                        Marshal.Copy(Marshal.ReadIntPtr(ptr), buffer, 0, numBytes);
                        Marshal.FreeHGlobal(ptr);

                        var datas = new GroupeCollection();
                        datas.InitFromBuffer(buffer);

                        var result = new PraticienSSV();
                        // A single G0001 group is taken as the holder, while every G0002 group is
                        // kept as a situation in buffer order.
                        result.Titulaire = datas.GetGroupe<G0001_TitulairePS>();

                        result.Situations = new List<G0002_SituationPS>();
                        datas.GetGroupes<G0002_SituationPS>().ToList().ForEach(x => result.Situations.Add(x));

                        return result;
                    }
                    else
                    {
                        var errorMsg = ErrorManager.GetErrorMessage(resultCode);
                        _logger.Error(string.Format("Erreur LectureCartePS erreur: {0:X}, {1}", resultCode, errorMsg));
                        throw new SSVException(resultCode, errorMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception sur LectureCartePS", ex);
                throw ex;
            }

            // Reached only when the galss read failed for a nonzero channel; a native error throws
            // instead.
            return null;
        }

        /// <summary>
        /// récupérer les beneficiaires d'une CV
        /// </summary>
        /// <param name="canal">The canal.</param>
        /// <param name="pad">The pad.</param>
        /// <param name="codePorteur">The code porteur.</param>
        /// <param name="dateReference">The date reference.</param>
        /// <returns></returns>
        public List<PatientSSV> LectureCarteVitale(int canal, int pad, string codePorteur, DateTime dateReference )
        {
            try
            {
                if (!InitLibSSV())
                    return null;

                if ((InitGalss() || canal == 0))
                {
                    IntPtr ptr = IntPtr.Zero;
                    int numBytes = 0;
                    ptr = Marshal.AllocHGlobal(4);

                    var nomRessourcePS = (canal == 0 ? this.ResourcePS : _galss.GetNomRessourcePS(canal, pad));
                    var nomRessourceLecteur = (canal == 0 ? this.ResourceCV : _galss.GetNomRessourceLecteur(canal, pad));
                    // The reference date is sent as eight digits of year, month and day, with the
                    // time of day dropped.
                    var resultCode = InteropSSV.SSV_LireDroitsVitale(nomRessourcePS, nomRessourceLecteur, codePorteur, dateReference.ToString("yyyyMMdd"), ptr, ref numBytes);

                    // 0 pour OK, 0xF001 carte non trouvée mais mise en attente OK
                    if (resultCode == 0 || resultCode == 0xF001)
                    {
                        var buffer = new byte[numBytes];
                        Marshal.Copy(Marshal.ReadIntPtr(ptr), buffer, 0, numBytes);
                        Marshal.FreeHGlobal(ptr);

                        var datas = new GroupeCollection();
                        datas.InitFromBuffer(buffer);

                        if (datas != null)
                        {
                            var patients = new List<PatientSSV>();
                            // SingleOrDefault gives null when a group is absent and throws
                            // InvalidOperationException when the buffer holds more than one, which
                            // the outer catch logs and rethrows.
                            var assure = (G0101_Assure)datas.Where(g => g.IsGroupeType<G0101_Assure>()).SingleOrDefault();
                            var serviceAMO = (G0102_ServiceAMO)datas.Where(g => g.IsGroupeType<G0102_ServiceAMO>()).SingleOrDefault();
                            var accidentDuTravail = (G0103_AT)datas.Where(g => g.IsGroupeType<G0103_AT>()).SingleOrDefault();

                            PatientSSV patient = null;
                            // Groups are attached by position. Each G0104 opens a new patient that
                            // shares the three groups read above, and the groups that follow
                            // belong to that patient until the next G0104. For example, 0101,
                            // 0102, 0104, 0105, 0105, 0104, 0107 gives two patients: the first has
                            // two G0105 periods and the second has a G0107.
                            foreach (var itemSV in datas)
                            {
                                var itemBase = itemSV as GroupeBase;
                                // Groups numbered below 104 were already read above as data shared
                                // by all patients, so they are skipped here.
                                if (itemBase.GetNumberGroupe() < 104)
                                    continue;

                                if (itemBase.IsGroupeType<G0104_Beneficiaire>())
                                {
                                    patient = new PatientSSV
                                    {
                                        Assure = assure,
                                        ServiceAMO = serviceAMO,
                                        AccidentTravail = accidentDuTravail,
                                        Beneficiaire = (G0104_Beneficiaire)itemBase
                                    };

                                    patients.Add(patient);
                                    continue;
                                }

                                // Groups that come before the first G0104 have no patient to
                                // attach to and are dropped.
                                if (patient != null)
                                {
                                    if (itemBase.IsGroupeType<G0105_PeriodesAMO>())
                                    {
                                        // Lists are created on first use, so a patient without
                                        // such groups keeps a null list rather than an empty one.
                                        if (patient.PeriodesAMO == null)
                                            patient.PeriodesAMO = new List<G0105_PeriodesAMO>();

                                        patient.PeriodesAMO.Add((G0105_PeriodesAMO)itemBase);
                                    }

                                    if (itemBase.IsGroupeType<G0106_PeriodesCouverture>())
                                    {
                                        if (patient.PeriodesCouverture == null)
                                            patient.PeriodesCouverture = new List<G0106_PeriodesCouverture>();

                                        patient.PeriodesCouverture.Add((G0106_PeriodesCouverture)itemBase);
                                    }

                                    // Single-valued groups overwrite each other: if one
                                    // beneficiary is followed by two G0107 groups, the later one
                                    // is kept.
                                    if (itemBase.IsGroupeType<G0107_Mutuelle>())
                                        patient.Mutuelle = (G0107_Mutuelle)itemBase;

                                    if (itemBase.IsGroupeType<G0108_PeriodesMutuelle>())
                                    {
                                        if (patient.PeriodesMutuelle == null)
                                            patient.PeriodesMutuelle = new List<G0108_PeriodesMutuelle>();

                                        patient.PeriodesMutuelle.Add((G0108_PeriodesMutuelle)itemBase);
                                    }

                                    if (itemBase.IsGroupeType<G0109_Complementaire>())
                                        patient.AMC = (G0109_Complementaire)itemBase;

                                }
                            }

                            // An empty list is returned when the buffer holds no G0104 group.
                            return patients;
                        }
                    }
                    else
                    {
                        // Any code other than 0 and 0xF001 is treated as an error.
                        var errorMsg = ErrorManager.GetErrorMessage(resultCode);
                        _logger.Error(string.Format("Erreur LectureCarteVitale erreur: {0:X}, {1}", resultCode, errorMsg));
                        throw new SSVException(resultCode, errorMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception sur LectureCarteVitale", ex);
                throw ex;
            }
            // Reached only when the galss read failed for a nonzero channel.
            return null;
        }

        #endregion

        #region methodes privées

        /// <summary>
        /// initialiser l'objet Galss à partir du fichier windows/galss.ini
        /// </summary>
        /// <returns></returns>
        private bool InitGalss()
        {
            try
            {
                // The file is looked up in the folder named by the windir environment variable.
                var windowsPath = Environment.GetEnvironmentVariable("windir");
                var filename = Path.Combine(windowsPath, "gaLss.ini");
                var fileIni = new CalbeVo.File.IniFile(filename);

                // NbCanaux must parse as an integer of at least 1; otherwise false is returned
                // before _galss is touched.
                var value = fileIni.IniReadValue("CONFIG", "NbCanaux");

                var nbCanal = 0;
                if (string.IsNullOrEmpty(value.Trim())
                    || !int.TryParse(value, out nbCanal)
                    || nbCanal < 1)
                    return false;

                _galss = new GalssObject { Canaux = new List<Canal>() };
                var idCanal = 0;
                // For NbCanaux=2, sections named from CANAL_NAME plus 1 and plus 2 are read. Under
                // each of them, NbPad sections named channel.pad are read, and under each pad,
                // NbLAD sections named channel.pad.lad.
                for (int iCanal = 1; iCanal <= nbCanal; iCanal++)
                {
                    var canal = new Canal { Name = GalssObject.CANAL_NAME + iCanal.ToString(), Pads = new List<Pad>() };

                    // TCanal, Index, NbPad, PAD and NbLAD must each be integers of at least 1. An
                    // empty or invalid value discards the whole tree, so a partial configuration
                    // is not returned.
                    value = fileIni.IniReadValue(canal.Name, "TCanal");
                    if (string.IsNullOrEmpty(value.Trim())
                        || !int.TryParse(value, out idCanal)
                        || idCanal < 1)
                    {
                        _galss = null;
                        return false;
                    }
                    else
                        canal.Id = idCanal++;

                    value = fileIni.IniReadValue(canal.Name, "Index");
                    var portCom = 0;
                    if (string.IsNullOrEmpty(value.Trim())
                        || !int.TryParse(value, out portCom)
                        || portCom < 1)
                    {
                        _galss = null;
                        return false;
                    }
                    else
                        canal.PortCOM = portCom;

                    // A value with exactly five comma-separated parts is parsed into Vitesse,
                    // Depart, Donnees, Parite and Arret. Anything else, such as an empty value or
                    // a name without commas, is kept unchanged in PCSC.
                    value = fileIni.IniReadValue(canal.Name, "Caracteristiques");
                    var carca = value.Split(',');
                    if (string.IsNullOrEmpty(value.Trim())
                        || carca.Count() != 5)
                    {
                        canal.PCSC = value;
                    }
                    else
                    {
                        try
                        {
                            canal.Vitesse = int.Parse(carca[0]);
                            canal.Depart = int.Parse(carca[1]);
                            canal.Donnees = int.Parse(carca[2]);
                            canal.Parite = int.Parse(carca[3]);
                            canal.Arret = int.Parse(carca[4]);
                        }
                        catch (Exception)
                        {
                            // A five-part value with a non-numeric part fails the whole read
                            // rather than falling back to PCSC.
                            _galss = null;
                            return false;
                        }
                    }

                    value = fileIni.IniReadValue(canal.Name, "NbPad");
                    var nbPad = 0;
                    if (string.IsNullOrEmpty(value.Trim())
                        || !int.TryParse(value, out nbPad)
                        || nbPad < 1)
                    {
                        _galss = null;
                        return false;
                    }

                    for (int iPad = 1; iPad <= nbPad; iPad++)
                    {
                        var pad = new Pad { Name = GalssObject.PAD_NAME + iPad.ToString(), Lads = new List<Lad>() };
                        var section = canal.Name + "." + pad.Name;

                        value = fileIni.IniReadValue(section, "PAD");
                        var padIndex = 0;
                        if (string.IsNullOrEmpty(value.Trim())
                            || !int.TryParse(value, out padIndex)
                            || padIndex < 1)
                        {
                            _galss = null;
                            return false;
                        }
                        else
                            pad.Id = padIndex;

                        value = fileIni.IniReadValue(section, "NbLAD");
                        var nbLad = 0;
                        if (string.IsNullOrEmpty(value.Trim())
                            || !int.TryParse(value, out nbLad)
                            || nbLad < 1)
                        {
                            _galss = null;
                            return false;
                        }

                        for (int iLad = 1; iLad <= nbLad; iLad++)
                        {
                            var lad = new Lad { Name = GalssObject.LAD_NAME + iLad.ToString() };
                            var section2 = canal.Name + "." + pad.Name + "." + lad.Name;

                            // Unlike the other indexes, LAD only has to parse as an integer, so 0
                            // and negative values are accepted.
                            value = fileIni.IniReadValue(section2, "LAD");
                            var ladIndex = 0;
                            if (string.IsNullOrEmpty(value.Trim())
                                || !int.TryParse(value, out ladIndex))
                            {
                                _galss = null;
                                return false;
                            }
                            else
                                lad.Id = ladIndex;

                            // NomLAD is stored as NomSesam; only emptiness is checked.
                            value = fileIni.IniReadValue(section2, "NomLAD");
                            if (string.IsNullOrEmpty(value.Trim()))
                            {
                                _galss = null;
                                return false;
                            }
                            else
                                lad.NomSesam = value;

                            pad.Lads.Add(lad);
                        }
                        canal.Pads.Add(pad);
                    }

                    // A channel is added only after all its pads and LADs have passed the checks.
                    _galss.Canaux.Add(canal);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions raised while reading, such as a missing windir variable, are logged
                // and reported as false; _galss keeps whatever it held when the exception
                // occurred, which may be a partly built tree.
                _logger.Error("Erreur sur InitGalss" , ex);
                return false;
            }
        }



        #endregion
    }
}
