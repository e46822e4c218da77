/*
 * Gives static access to the main desktop application's local settings and windows. It reads and
 * writes INI files in the Windows folder and the data folders, and reads install paths from
 * HKEY_LOCAL_MACHINE through Registries. It reaches running windows by class and title with
 * SendMessage, PostMessage and WM_COPYDATA. Path lookups go through the lazily created
 * Configuration instance, which tries localdatas before datas. Opening the agenda first writes the
 * pointing appointment to the INI file and then sends the open command; OpenAgendaFillTampon waits
 * for the agenda window before sending it JSON.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.File;
using CalbeVo.Helpers;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Diagnostics;
using System.Text;
using System.Globalization;
using System.Threading;

namespace CalbeVo
{
  /// <summary>
  /// Encapsulation des fonctions CyvelixPro et Registre. Regroupe la ligne de commande, le fichier de configuration, le pointeur d'agenda, le pointeur de données de contact, la version Cyvelix.
  /// </summary>
  public static class Juliew
  {
        private const string julieprf = "julieprf.ini";
        private const string SectionAgenda = "Agenda";
        private const string SectionCabinet = "CABINET";
        private const string KeyCurrentDay = "JOUR_COURANT";
        private const string KeyCurrentPractitionerPosition = "CABINET";
        /// <summary>
        /// Tags placed in COPYDATASTRUCT.dwData by SendBidmap: SEND_8 for 4- and 8-bit indexed
        /// bitmaps, SEND_16 for every other pixel format.
        /// </summary>
        private const uint SEND_8 = 17185u;
        private const uint SEND_16 = 17186u;
        private const uint JSON = 1u;
        /// <summary>
        /// Command identifier passed as wParam with message 273 to make the main window open its
        /// agenda.
        /// </summary>
        public const int IDCMDAGENDA = 108;
        /// <summary>
        /// Class and title given to FindWindow to locate the main window; CLASSAGENDA is matched by
        /// class alone to find the agenda window.
        /// </summary>
        private static string CLASS = "CYVELIX";
        private static string TITLE = "CYVELIX:W";
        private static string CLASSAGENDA = "JWAGENDA";
        /// <summary>
        /// Caches filled on first use by the public properties below.
        /// </summary>
        private static Juliew.Registries _configuration;
        private static Juliew.Service _service;
        private static Version _version;
        private static Uris _login;
        private static Uris _webAgenda;
        private static Uris _synchro;
        private static Uris _espaceClient;
        private static Uris _dmp;

    /// <summary>
    /// Recomputed on every access from the path Configuration.GetCyvelixPath returns; null when the
    /// per-machine .cfg file does not exist.
    /// </summary>
    public static CyvelixImgPathConfig ImagerieConfig => CalbeVo.Juliew.GetCyvelixImageConfig(CalbeVo.Juliew.Configuration.GetCyvelixPath());

    public static CyvelixImgPathConfig GetCyvelixImageConfig(string configBasePath)
    {
      // The file name uses at most the first 8 characters of the machine name, so RECEPTION01
      // gives RECEPTIO.cfg.
      string machineName = Environment.MachineName;
      if (machineName.Length > 8)
        machineName = machineName.Substring(0, 8);
      string path = Path.Combine(configBasePath, machineName + ".cfg");
      // Returns null rather than throwing when the file is missing; otherwise Extract maps the INI
      // content onto CyvelixImgPathConfig.
      return !string.IsNullOrEmpty(path) && System.IO.File.Exists(path) ? new IniFile(path).Extract<CyvelixImgPathConfig>() : null;
    }

    public static bool SetPointingRdv(int nCabinet, DateTime localRdv)
    {
      try
      {
        // Written as 'yyyyMMdd cabinet hh:mm AM/PM' with the invariant culture, so 14:30 for
        // cabinet 2 ends in '2 02:30 PM'. The tt part is needed because hh is a 12-hour clock.
        string str = string.Format("{0} {1} {2}", localRdv.ToString("yyyyMMdd", CultureInfo.InvariantCulture), nCabinet, localRdv.ToString("hh:mm tt", CultureInfo.InvariantCulture));
        // The file sits in the Windows folder.
        new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), julieprf)).IniWriteValue(SectionAgenda, KeyCurrentDay, str);
        return true;
      }
      catch (Exception ex)
      {
        // Failures are logged and reported as false; OpenAgenda ignores this result and still
        // sends its command.
        CyvelixLog.Error("Juliew-ini- Unexpected exception.", ex);
        return false;
      }
    }

    public static uint GetInitialPractitionerPosition(uint? valueByDefault = null)
    {
      try
      {
        IniFile iniFile = new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), julieprf));
        string section = SectionCabinet;
        string key = KeyCurrentPractitionerPosition;
        // Without a default, '-1' is the fallback string and marks a missing value; with a
        // default, its text becomes the fallback passed to the INI read.
        string defaultValue = valueByDefault.HasValue ? valueByDefault.GetValueOrDefault().ToString() : null;
        string value = iniFile.GetStringValue(section, key, defaultValue ?? "-1");
        // A stored or fallback '-1' counts as invalid, and the throw is caught below.
        if (value == "-1")
          throw new Exception("Le champ est invalide");
        uint position;
        if (uint.TryParse(value, out position))
          return position;
        throw new InvalidCastException("Le numéro de cabinet initial a un format non pris en charge");
      }
      catch (Exception ex)
      {
        // Any failure, including '-1' and non-numeric text, returns the supplied default. Without
        // a default the exception propagates, which is what the PractitionerBootPosition getter
        // receives.
        if (valueByDefault.HasValue)
          return valueByDefault.Value;
        throw ex;
      }
    }

    public static void SetInitialPractitionerPosition(uint practitionerPosition)
    {
      // Stores the position as plain decimal text under section CABINET, key CABINET, in the
      // Windows-folder INI that GetInitialPractitionerPosition reads back.
      new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), julieprf)).IniWriteValue(SectionCabinet, KeyCurrentPractitionerPosition, string.Format("{0}", practitionerPosition));
    }

    private static uint ReadNbFauteuils(uint practitionerPosition)
    {
      try
      {
        string localDataPath;
        // localdatas is preferred over datas. Position 2 reads Cabinet2.ini in that folder, key
        // 'Nb fauteuil' of section Agenda, with '1' as the fallback.
        if (Juliew.Configuration.ReadLocalDatasPath(out localDataPath) || Juliew.Configuration.ReadDatasPath(out localDataPath))
          return uint.Parse(new IniFile(Path.Combine(localDataPath, string.Format("Cabinet{0}.ini", practitionerPosition))).GetStringValue("Agenda", "Nb fauteuil", "1"));
        return 1;
      }
      catch
      {
        // Registry, file and parse failures all yield 1. A stored value is returned as parsed,
        // without the 1–9 range that WriteNbFauteuils enforces.
        return 1;
      }
    }

    private static void WriteNbFauteuils(uint practitionerPosition, uint nbFauteuils)
    {
      // The accepted range is 1 to 9; values outside it throw before any path or file is touched.
      if (nbFauteuils == 0U)
        throw new ArgumentException("Le nombre de fauteuil doit être positif");
      if (nbFauteuils > 9U)
        throw new ArgumentException("Le nombre de fauteuils d'un praticien est limité à 9");
      string localDataPath;
      // Uses the same localdatas-then-datas lookup as ReadNbFauteuils, so both address the same
      // Cabinet{n}.ini.
      if (!Juliew.Configuration.ReadLocalDatasPath(out localDataPath) && !Juliew.Configuration.ReadDatasPath(out localDataPath))
        throw new InvalidOperationException("Le chemin des données de cyvelix est introuvable");
      new IniFile(Path.Combine(localDataPath, string.Format("Cabinet{0}.ini", practitionerPosition))).IniWriteValue("Agenda", "Nb fauteuil", string.Format("{0}", nbFauteuils));
    }

    /// <summary>
    /// Informations sur le lecteur de cartes
    /// </summary>
    public static CyvelixCarReaderInfo CardReaderInf => CalbeVo.Juliew.GetCardReaderInfo(Environment.GetEnvironmentVariable("windir"));

    /// <summary>
    /// Reads julieprf.ini from the given folder (CardReaderInf passes the windir variable) and maps
    /// it onto CyvelixCarReaderInfo; null when the file is missing.
    /// </summary>
    public static CyvelixCarReaderInfo GetCardReaderInfo(string configBasePath)
    {
      string path = Path.Combine(configBasePath, julieprf);
      return !string.IsNullOrEmpty(path) && System.IO.File.Exists(path) ? new IniFile(path).Extract<CyvelixCarReaderInfo>() : null;
    }

    /// <summary>
    /// Envoyer à la fenêtre client une image à afficher dans l'image virtuelle de la salle d'attente ou HALL D'ACCUEIL.
    /// </summary>
    /// <param name="data">Image à envoyer</param>
    /// <param name="hWndfrom">Fenêtre séparée de la journée, audit ou toute autre appli annexe</param>
    /// <param name="hWndClient">Si la fenêtre n'est pas une sous fenêtre de client en hWndClient quitte à passer 0 ou IntPtr.Zero</param>
    public static int SendBidmap(Bitmap data, IntPtr hWndfrom, IntPtr hWndClient)
    {
      int result = 0;
      // A zero client handle is replaced by the main window found by class and title. If none is
      // found, nothing is sent and 0 is returned.
      if (hWndClient == IntPtr.Zero)
        hWndClient = (IntPtr) MessageWindowsHelper.FindWindow(CalbeVo.Juliew.CLASS, CalbeVo.Juliew.TITLE);
      if (hWndClient != IntPtr.Zero)
      {
        using (MemoryStream memoryStream = new MemoryStream())
        {
          // The bitmap is serialised as BMP bytes and copied into unmanaged memory, because
          // WM_COPYDATA carries a raw pointer and a byte length.
          data.Save(memoryStream, ImageFormat.Bmp);
          int length = (int) memoryStream.Length;
          IntPtr buffer = Marshal.AllocHGlobal(length);
          Marshal.Copy(memoryStream.ToArray(), 0, buffer, length);
          MessageWindowsHelper.COPYDATASTRUCT copyData;
          copyData.dwData = data.PixelFormat != PixelFormat.Format8bppIndexed && data.PixelFormat != PixelFormat.Format4bppIndexed ? (IntPtr) SEND_16 : (IntPtr) SEND_8;
          copyData.lpData = buffer;
          copyData.cbData = length;
          // SendMessage blocks until the receiver has handled WM_COPYDATA, so the buffer can be
          // freed right after the call. The receiver's return value is passed back.
          result = MessageWindowsHelper.SendMessage((int) hWndClient, MessageWindowsHelper.WM_COPYDATA, (int) hWndfrom, ref copyData);
          Marshal.FreeHGlobal(buffer);
        }
      }
      return result;
    }

    public static int OpenAgenda(int nCabinet = 0, DateTime? localRdv = null)
    {
      // The pointing appointment is written only when both a positive cabinet and a date are
      // given, and it is written before the open command is posted.
      if (nCabinet > 0 && localRdv.HasValue)
        CalbeVo.Juliew.SetPointingRdv(nCabinet, localRdv.Value);
      int result = 0;
      IntPtr hwnd = (IntPtr) MessageWindowsHelper.FindWindow(CalbeVo.Juliew.CLASS, CalbeVo.Juliew.TITLE);
      if (hwnd != IntPtr.Zero)
        result = MessageWindowsHelper.PostMessage((int) hwnd, 273, IDCMDAGENDA, 0);
      return result;
    }

    public static int FillAgendaTampon(string strJson)
    {
      int result = 0;
      // Only the agenda window receives the JSON, found by class name alone; 0 is returned when it
      // is not open.
      IntPtr hwnd = (IntPtr) MessageWindowsHelper.FindWindow(CalbeVo.Juliew.CLASSAGENDA, null);
      if (hwnd != IntPtr.Zero)
      {
        // cbData is the UTF-16 byte count of the string plus one, so '{}' gives 4 bytes and cbData
        // 5. The BSTR is freed once SendMessage returns.
        int length = Encoding.Unicode.GetBytes(strJson).Length;
        IntPtr bstr = Marshal.StringToBSTR(strJson);
        MessageWindowsHelper.COPYDATASTRUCT copyData;
        copyData.dwData = (IntPtr) JSON;
        copyData.lpData = bstr;
        copyData.cbData = length + 1;
        result = MessageWindowsHelper.SendMessage((int) hwnd, MessageWindowsHelper.WM_COPYDATA, 0, ref copyData);
        Marshal.FreeBSTR(bstr);
      }
      return result;
    }

    public static async Task<int> OpenAgendaFillTampon(string strJson, int nCabinet = 0, DateTime? localRdv = null)
    {
      if (nCabinet > 0 && localRdv.HasValue)
        CalbeVo.Juliew.SetPointingRdv(nCabinet, localRdv.Value);
      int result = 0;
      IntPtr windowHandle = (IntPtr) MessageWindowsHelper.FindWindow(CalbeVo.Juliew.CLASS, CalbeVo.Juliew.TITLE);
      IntPtr hWndAgenda = (IntPtr) MessageWindowsHelper.FindWindow(CalbeVo.Juliew.CLASSAGENDA, null);
      // The open command is sent synchronously only when the agenda is not yet open and the main
      // window exists. A nonzero reply is returned as is and skips the filling below.
      if (hWndAgenda == IntPtr.Zero && windowHandle != IntPtr.Zero)
        result = MessageWindowsHelper.SendMessage((int) windowHandle, 273, IDCMDAGENDA, 0);
      // This polls, yielding between attempts, until an agenda window exists or the main window
      // is gone.
      if (result == 0)
        await Task.Factory.StartNew(() =>
        {
          SpinWait spinner = new SpinWait();
          do
          {
            hWndAgenda = (IntPtr) MessageWindowsHelper.FindWindow(CalbeVo.Juliew.CLASSAGENDA, null);
            if (hWndAgenda == IntPtr.Zero)
              spinner.SpinOnce();
          }
          while (hWndAgenda == IntPtr.Zero && (IntPtr) MessageWindowsHelper.FindWindow(CalbeVo.Juliew.CLASS, CalbeVo.Juliew.TITLE) != IntPtr.Zero);
          // Reached once the agenda window appears or the main window disappears. In the second
          // case FillAgendaTampon looks the agenda up again and returns 0 if it is still absent.
          result = CalbeVo.Juliew.FillAgendaTampon(strJson);
        });
      return result;
    }

        /// <summary>Configuration CYVELIX (Registre Windows).</summary>
        public static Registries Configuration
        {
            get
            {
                // Created on first access and kept in _configuration; later calls return the same
                // instance.
                Registries registries = _configuration ?? new Registries();
                _configuration = registries;
                return registries;
            }
        }

    /// <summary>
    /// Pour obtenir les noms des services de Cyvelix
    /// </summary>
    public static Juliew.Service Services => _service ?? (_service = new Juliew.Service());

        /// <summary>Version Cyvelix (C#).</summary>
        public static Version Version
        {
            get
            {
                // A null version (no prg path, or an unreadable JWVer.dll) leaves _version null,
                // so each access retries the lookup until one succeeds.
                Version jwVer = _version ?? JwVer.GetVersion(CalbeVo.Juliew.Configuration);
                _version = jwVer;
                return jwVer;
            }
        }

    /// <summary>
    /// GET/SET Position du poste courant, Praticien, Utilisateur
    /// </summary>
    public static uint PractitionerBootPosition
    {
      // The getter passes no default, so a missing, '-1' or non-numeric stored value throws
      // instead of returning a number.
      get => CalbeVo.Juliew.GetInitialPractitionerPosition();
      set => CalbeVo.Juliew.SetInitialPractitionerPosition(value);
    }

    /// <summary>Pour obtenir le nombre de fauteuils dans l'agenda du Praticien</summary>
    public static uint GetNbFauteuilsByPractitioner(uint practitionerPosition) => CalbeVo.Juliew.ReadNbFauteuils(practitionerPosition);

    /// <summary>Pour définir le nombre de fauteuils dans l'agenda du Praticien</summary>
    public static void SetNbFauteuilsByPractitioner(
      uint practitionerPosition,
      uint nbFauteuil)
    {
      CalbeVo.Juliew.WriteNbFauteuils(practitionerPosition, nbFauteuil);
    }

        /// <summary>
        /// Each address set is built on first access: the constructor reads the server register
        /// file, the given URI fills whatever the file left unset, and the instance is cached.
        /// </summary>
        public static Uris Login => _login ?? (_login = new Uris("Login", new Uri("https://login.practice-vendor.example")));

        public static Uris WebAgenda => _webAgenda ?? (_webAgenda = new Uris("WebAgenda", new Uri("https://webagenda.practice-vendor.example")));

        public static Uris Synchro => _synchro ?? (_synchro = new Uris("Synchro", new Uri("https://agendasync.practice-vendor.example")));

        public static Uris EspaceClient => _espaceClient ?? (_espaceClient = new Uris("EspaceClient", new Uri("https://espace-client.practice-vendor.example")));

        public static Uris DMP => _dmp ?? (_dmp = new Uris("DMP", new Uri("https://lps-igc-sante.dmp.gouv.fr/si-dmp-server/v1/services")));

        /// <summary>Toutes les fonctions d'installation Cyvelix.</summary>
        public class Install
        {
            public static string GetDownloadsPlace()
            {
                string dataPath;
                // Uses datas only, not localdatas. Returns datas\Downloads, or null when the
                // registry value is absent; the folder itself is neither checked nor created.
                if (Juliew.Configuration.ReadDatasPath(out dataPath))
                {
                    return Path.Combine(dataPath, "Downloads");
                }
                return null;
            }
        }

    /// <summary>
    /// Infos sur les services et applications Cyvelix
    /// </summary>
    public class Service
    {
      /// <summary>
      /// Maps each listed service to its registry name, and ServerRegisterService does the reverse.
      /// Values not listed give an empty string.
      /// </summary>
      public static string ServerRegisterName(ECyvelixServerRegister service)
      {
        switch (service)
        {
          case ECyvelixServerRegister.OnlineService:
            return "JULIEONLINESERVICE";
          case ECyvelixServerRegister.WebApi:
            return "OBLADOR";
          case ECyvelixServerRegister.OnSite:
            return "JULIEONSITE";
          case ECyvelixServerRegister.TeleSecretariat:
            return "JULIETS";
          case ECyvelixServerRegister.CyvelixRdv:
            return "JULIERDV";
          default:
            return "";
        }
      }

      public static ECyvelixServerRegister? ServerRegisterService(
        string serviceName)
      {
        // Matching ignores case through ToUpper. Unknown names give a null result, and serviceName
        // must not be null.
        switch (serviceName.ToUpper())
        {
          case "JULIEONLINESERVICE":
            return new ECyvelixServerRegister?(ECyvelixServerRegister.OnlineService);
          case "OBLADOR":
            return new ECyvelixServerRegister?(ECyvelixServerRegister.WebApi);
          case "JULIEONSITE":
            return new ECyvelixServerRegister?(ECyvelixServerRegister.OnSite);
          case "JULIETS":
            return new ECyvelixServerRegister?(ECyvelixServerRegister.TeleSecretariat);
          case "JULIERDV":
            return new ECyvelixServerRegister?(ECyvelixServerRegister.CyvelixRdv);
          default:
            return new ECyvelixServerRegister?();
        }
      }

      public static int BroadcastingPort { get; } = 30100;
    }

    public class Registries
    {
            public static String KRoot
            {
                // Relative to HKEY_LOCAL_MACHINE. On a 64-bit OS the Wow6432Node branch is used,
                // which is the registry view that 32-bit programs see.
                get { return "SOFTWARE\\" + (Environment.Is64BitOperatingSystem ? "Wow6432Node\\" : "") + "Cyvelix\\Cyvelix"; }
            }

            public static string VDatas => "datas";

            public static string VDatasLocal => "localdatas";

            public static string VPrg => "prg";

            public bool ReadDatasPath(out string dataPath)
            {
                dataPath = null;
                try
                {
                    // A missing key makes OpenSubKey return null and the chained GetValue throw,
                    // which the catch turns into false. A non-string value also gives false
                    // through the as cast. ReadLocalDatasPath and ReadPrgPath follow the same
                    // pattern.
                    dataPath = Registry.LocalMachine.OpenSubKey(KRoot).GetValue(VDatas) as String;
                    return dataPath != null;
                }
                catch
                {
                    return false;
                }
            }

            public bool ReadLocalDatasPath(out string localDataPath)
            {
                localDataPath = null;
                try
                {
                    localDataPath = Registry.LocalMachine.OpenSubKey(KRoot).GetValue(VDatasLocal) as String;
                    return localDataPath != null;
                }
                catch
                {
                    return false;
                }
            }

            public bool ReadPrgPath(out string prgPath)
            {
                prgPath = null;
                try
                {
                    prgPath = Registry.LocalMachine.OpenSubKey(KRoot).GetValue(VPrg) as String;
                    return prgPath != null;
                }
                catch
                {
                    return false;
                }
            }

        /// <summary>
        /// Lire la valeur de vPathValue dans KRoot (ex. ReadCyvelixRegistryEntry("datas") retourne la valeur du chemin vers datas.
        /// </summary>
        /// <param name="entry">valeur à lire</param>
        public string ReadCyvelixRegistryEntry(string entry)
            {
                try
                {
                    // The direct cast throws for a non-string value; that case, like a missing
                    // key, is caught and returns null.
                    return ((string)Registry.LocalMachine.OpenSubKey(KRoot).GetValue(entry))?.ToString();
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>Retourne les chemins des dossiers. local datas puis datas, puis le dossier.</summary>
            /// <param name="folder">nom du dossier</param>
            public bool ReadSpecialFolderPath(ECyvelixSpecialFolder folder, out string docPath)
            {
                // DATAS prefers localdatas over datas, and PRG reads the prg value. LOGS and
                // DATABASES are fixed paths under the common application data folder and return
                // true without checking that they exist.
                if (folder == ECyvelixSpecialFolder.DATAS)
                {
                    return ReadLocalDatasPath(out docPath) || ReadDatasPath(out docPath);
                }
                if (folder == ECyvelixSpecialFolder.PRG)
                {
                    return ReadPrgPath(out docPath);
                }
                if (folder == ECyvelixSpecialFolder.LOGS)
                {
                    docPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Cyvelix Software");
                    return true;
                }
                if (folder == ECyvelixSpecialFolder.DATABASES)
                {
                    docPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Cyvelix Software", "datas");
                    return true;
                }

                try
                {
                    string localDataPath;
                    if (Juliew.Configuration.ReadLocalDatasPath(out localDataPath) || Juliew.Configuration.ReadDatasPath(out localDataPath))
                    {
                        // Any other member is looked up as a directory beside the data folder
                        // whose name equals the member name, ignoring case. With a data path of
                        // X\Root\datas, it searches X\Root. Failures, such as a drive root with no
                        // parent, fall through to false.
                        DirectoryInfo specialFolder = new DirectoryInfo(localDataPath).Parent.GetDirectories().FirstOrDefault(x => x.Name.ToUpper() == folder.ToString().ToUpper());
                        if (specialFolder != null)
                        {
                            docPath = specialFolder.FullName;
                            return true;
                        }
                    }
                }
                catch { }

                docPath = null;
                return false;
            }
        }

    /// <summary>
    /// Retourne la version des executables et dlls C++ Prg
    /// </summary>
    public class JwVer
    {
      public static Version Get => CalbeVo.Juliew.JwVer.GetVersion(new Registries());

      public static Version GetVersion(Registries config)
      {
        try
        {
          string prgPath;
          // The version comes from the FileVersion of JWVer.dll in the prg folder. A missing path
          // or file, or a version string that will not parse, gives null.
          return !config.ReadPrgPath(out prgPath) ? null : new Version(FileVersionInfo.GetVersionInfo(Path.Combine(prgPath, "JWVer.dll")).FileVersion);
        }
        catch
        {
          return null;
        }
      }
    }
  }
}
