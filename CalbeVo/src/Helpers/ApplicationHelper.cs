/*
 * Helper methods for plugin and dependency loading, registry lookups, network identity and
 * launching processes. The static constructor stores the directory of the executing assembly and
 * hooks AssemblyResolve. An unresolved dependency is then matched first against assemblies already
 * loaded in the domain, then against every DLL under that directory. Plugin loading loads each
 * file that matches a filter and creates an instance of every concrete type assignable to T. The
 * other methods are independent: they read registry values, report the local IPv4 address and host
 * names, and start a process whose exit completes a task.
 */
using CalbeVo.Diagnostic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Principal;
using System.Threading.Tasks;

namespace CalbeVo.Helpers
{
    public static class ApplicationHelper
    {
        /// <summary>
        /// Directory of the executing assembly, set once by the static constructor; the resolve
        /// handler searches this directory and plugin inspection receives it.
        /// </summary>
        private static string CurrentResolutionPath = "";
        static ApplicationHelper()
        {
            CurrentResolutionPath = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).DirectoryName;
            CyvelixLog.Info("Dossier de chargement des assemblies : " + CurrentResolutionPath);
            // The static constructor runs only when the class is first used, so dependency lookups
            // go through this handler only after some member has been touched.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomainAssemblyResolve);
        }

        /// <summary>
        /// An empty string gives true, and a null string throws when enumerated. Only ASCII '0' to
        /// '9' pass, so other Unicode digits give false.
        /// </summary>
        public static bool IsDigitsOnly(string str)
        {
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This function will detect if the logged-in user is administrator.
        /// </summary>
        public static bool IsAdministrator()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);

            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Returns the first IPv4 unicast address across all interfaces, in the order the system
        /// lists them, with no filter on adapter status or kind. Callers can tell the outcomes
        /// apart: an empty string when none is found and null when enumeration throws; both cases
        /// are logged.
        /// </summary>
        public static string GetIp()
        {
            try
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (UnicastIPAddressInformation uniInfo in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if (uniInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return uniInfo.Address.ToString();
                        }
                    }
                }
                CyvelixLog.Error("Aucune adresse IP de la carte réseau local de cet ordinateur n'a été trouvée. Les notifications de cet ordinateur seront désactivées");
                return "";
            }
            catch (Exception ex)
            {
                CyvelixLog.Error("Impossible de déterminer l'adresse IP de la carte réseau local de cet ordinateur. Les notifications de cet ordinateur seront désactivées", ex);
                return null;
            }
        }

        /// <summary>
        /// Mapped drives are stored under HKCU\Network\&lt;letter&gt; with a RemotePath value, so
        /// drive is the letter alone, e.g. "Z" rather than "Z:". A missing key makes OpenSubKey
        /// return null, and the resulting exception is caught, giving null.
        /// </summary>
        public static string GetNetworkPathFromDrive(string drive)
        {
            try
            {
                var root = Registry.CurrentUser.OpenSubKey(@"NETWORK\" + drive);
                return (string)root.GetValue("RemotePath");
            }
            catch
            {
                return null;
            }
        }

        public static string CyvelixDataPath()
        {
            try
            {
                // On a 64-bit OS the key is read under Wow6432Node, the 32-bit registry view. A
                // missing key or value ends in null through the catch.
                string raccourci = Environment.Is64BitOperatingSystem ? @"Wow6432Node\" : "";
                var root = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + raccourci + "Cyvelix\\Cyvelix");
                return (string)root.GetValue("datas");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Searches only the top level of directory. Each matching file is loaded by the overload
        /// below, and its instances are appended in file order.
        /// </summary>
        public static List<T> LoadCompatibleAssemblies<T>(string directory, string fileFilter)
        {
            List<T> l = new List<T>();
            foreach (string file in Directory.GetFiles(directory, fileFilter))
            {
                List<T> loadResult = LoadCompatibleAssemblies<T>(file);
                if (loadResult == null)
                {
                    return null;
                }
                l.AddRange(loadResult);
            }
            return l;
        }

        /// <summary>
        /// Load and type errors are logged and give an empty list, so one bad file does not stop
        /// the others. The success message is logged only when the file yields at least one
        /// instance.
        /// </summary>
        static List<T> LoadCompatibleAssemblies<T>(string fileFullName)
        {
            List<T> l = new List<T>();
            try
            {
                List<T> assemblies = CheckCompatibility<T>(Assembly.LoadFile(fileFullName), CurrentResolutionPath);
                if (assemblies != null)
                {
                    CyvelixLog.Info("Assembly suivante chargée : " + fileFullName);
                    l.AddRange(assemblies);
                }
            }
            catch (System.SystemException e)
            {
                CyvelixLog.Error("Une erreur s'est produite lors du chargement du fichier " + fileFullName, e);
            }

            return l;
        }

        /// <summary>
        /// Instantiates every non-abstract type assignable to T through its parameterless
        /// constructor, and the break gives each type at most one instance. A type whose
        /// constructor throws is logged and skipped. Returns null when nothing matches or when
        /// GetTypes throws, for example on a missing dependency.
        /// </summary>
        static List<T> CheckCompatibility<T>(Assembly assembly, string directory)
        {
            try
            {
                Type[] types = assembly.GetTypes();
                List<T> internalDispositifs = new List<T>();
                foreach (Type type in types)
                {
                    if (!type.IsAbstract)
                    {
                        Type ty = type;
                        do
                        {
                            if (typeof(T).IsAssignableFrom(ty))
                            {
                                try
                                {
                                    internalDispositifs.Add((T)Activator.CreateInstance(type));
                                }
                                catch (Exception ex)
                                {
                                    CyvelixLog.Error("Un objet de type " + typeof(T).Name + " n'a pas pu être construit dans l'assembly " + assembly.FullName, ex);
                                }
                                break;
                            }
                            ty = ty.BaseType;
                        } while (ty != null);
                    }
                }
                if (internalDispositifs.Count > 0)
                {
                    return internalDispositifs;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Matches assemblies already in the domain on exact full name first, which avoids loading
        /// a second copy; files are scanned only after that.
        /// </summary>
        static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly[] assms = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assms.Length; i++)
            {
                if (assms[i].FullName == args.Name)
                {
                    return assms[i];
                }
            }
            return FindAssembliesInDirectory(args.Name, CurrentResolutionPath);
        }

        /// <summary>
        /// Searches every subdirectory of directory for .dll files and returns the first match. A
        /// null result lets the runtime report the load failure.
        /// </summary>
        private static Assembly FindAssembliesInDirectory(string assemblyName, string directory)
        {
            foreach (string file in Directory.GetFiles(directory, "*.dll", System.IO.SearchOption.AllDirectories))
            {
                Assembly assm;
                if (TryLoadAssemblyFromFile(file, assemblyName, out assm))
                {
                    return assm;
                }
            }
            return null;
        }

        private static bool TryLoadAssemblyFromFile(string file, string assemblyName, out Assembly assm)
        {
            try
            {
                file = new FileInfo(file).FullName;
                // GetAssemblyName reads the name from metadata without loading the file. Files
                // that are not assemblies throw and are skipped by the empty catch.
                AssemblyName name = AssemblyName.GetAssemblyName(file);
                if (name.FullName.Contains(assemblyName))
                {
                    assm = Assembly.LoadFile(file);
                    return true;
                }
            }
            catch
            {
            }
            assm = null;
            return false;
        }
        /// <summary>
        /// The upper-cased machine name comes first, then each address of the DNS entry for the
        /// host name. If the lookup throws, the list still holds what was added before the failure.
        /// </summary>
        public static IEnumerable<string> LocalhostNames()
        {
            List<string> l = new List<string>();
            try
            {
                l.Add(Environment.MachineName.ToUpper());
                l.AddRange(Dns.GetHostEntry(Dns.GetHostName()).AddressList.Select(ip => ip.ToString().ToUpper()).ToList());
            }
            catch
            {
            }
            return l;
        }
        /// <summary>
        /// The task completes with the exit code once the process exits. An exception from Start is
        /// thrown synchronously instead of through the task.
        /// </summary>
        public static Task<int> RunProcessAsync(string fileName, string arguments)
        {
            var tcs = new TaskCompletionSource<int>();
            var process = new System.Diagnostics.Process
            {
                StartInfo = { FileName = fileName },
                EnableRaisingEvents = true
            };

            // Subscribed before Start so that an instant exit is not missed; Exited fires only
            // because EnableRaisingEvents is set above. The process is disposed here, after its
            // exit code is read.
            process.Exited += (sender, args) =>
            {
                tcs.SetResult(process.ExitCode);
                process.Dispose();
            };
            process.StartInfo.Arguments = arguments;
            process.Start();

            return tcs.Task;
        }

        /// <summary>
        /// ImagePath holds the service's command line, and RegistryKey.GetValue expands
        /// REG_EXPAND_SZ values by default. A missing key or value ends in an ArgumentException
        /// that wraps the cause.
        /// </summary>
        public static string GetImagePathFromWindowsServiceName(string serviceName)
        {
            string key = @"SYSTEM\CurrentControlSet\Services\" + serviceName;
            try
            {
                var service = Registry.LocalMachine.OpenSubKey(key);
                return service.GetValue("ImagePath").ToString();
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Le chemin du programme associé au service " + serviceName + " n'a pas été trouvé", ex);
            }
        }
        /// <summary>
        /// Errors from reading the registry propagate unchanged; only parsing failures are wrapped
        /// here.
        /// </summary>
        public static string GetExecutablePathFromWindowsServiceName(string serviceName)
        {
            string servicePath = ApplicationHelper.GetImagePathFromWindowsServiceName(serviceName);

            try
            {
                // A quoted path yields the text between the first two quotes, e.g. "\"C:\Program
                // Files\app.exe\" -k x" gives C:\Program Files\app.exe. An unquoted path yields
                // everything before the first space, e.g. "C:\app\app.exe -run" gives
                // C:\app\app.exe.
                if (servicePath.StartsWith("\""))
                {
                    return servicePath.Split('"')[1];
                }
                else
                {
                    return servicePath.Split(' ').First();
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Le chemin du programme associé au service " + serviceName + " n'a pas pu être déterminé", ex);
            }
        }
    }
}
