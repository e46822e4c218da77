/*
 * Stops and restarts the CYVELIX desktop application, a fixed set of Windows services and the
 * W32MKDE processes, and reports progress through OnRestartServiceProgressionChanged.
 * StopAllAndWaitAsync runs three steps in order. First it waits for the application to exit and
 * kills whatever remains. Then it stops the listed running services in parallel, with two forced
 * fallbacks. Last, it kills the W32MKDE processes. StartAllAndWaitAsync starts every listed
 * service found Stopped, then may relaunch the application after a delay. Each progress event
 * carries a percentage and an ECleanCyvelixAndServicesState naming the current phase.
 */
using CalbeVo.Helpers;
using static CalbeVo.Juliew;
using CalbeVo.Diagnostic;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using CalbeVo.Extensions;

namespace Cyvelix.WebApi.Client.Services
{
    public delegate void DelegateOnRestartServiceProgressionChangedEventHandler(object sender, RestartServiceProgressionEventArgs args);
    /// <summary>
    /// Payload of the progress event: the percentage reached within the current phase and which
    /// phase it is; the percentage drops back when State moves on to the next phase.
    /// </summary>
    public class RestartServiceProgressionEventArgs
    {
        public int Progression_percent { get; set; }
        public ECleanCyvelixAndServicesState State { get; set; }
    }
    /// <summary>
    /// Stop timeouts in seconds read by CyvelixAndServicesController: how long to wait for the
    /// application to exit on its own (20) and for each service to reach Stopped (30); the private
    /// setters leave these defaults as the values used.
    /// </summary>
    public class CyvelixAndServicesControllerSettingsService : ICyvelixAndServicesControllerSettingsService
    {
        public int CyvelixStopTimeout_sec { get; private set; } = 20;
        public int ServicesStopTimeout_sec { get; private set; } = 30;
    }

    public class CyvelixAndServicesController : ICyvelixAndServicesController
    {
        private readonly ICyvelixAndServicesControllerSettingsService _settingsService;
        private readonly ILogManager _logger;

        /// <summary>
        /// Matched against ServiceController.ServiceName after ToUpper, so matching ignores case as
        /// long as these entries stay upper-case; both the stop and the start phase act only on
        /// services named here.
        /// </summary>
        private static readonly string[] CyvelixServiceConsumingBtrieveNames =
            new string[] { "JULIEWEBSERVICES", "JULIERDVSERVICE", "JULIETSSERVICE", "JTL", "TOKENMANAGER", "SYNCRDVSERVICE",
                           "SYNCPATIENTSERVICE", "SYNCCABINETCONFIGSERVICE", "SYNCSMSSERVICE", "JULIEAGENDASYNCSERVICE"};

        /// <summary>
        /// Passed to Process.GetProcessesByName, which takes the process name without the .exe
        /// extension.
        /// </summary>
        private const string BtrieveProcessName = "W32MKDE";
        private const string CyvelixProcessName = "CYVELIX";
        /// <summary>
        /// Raised on the calling thread and also from thread-pool tasks during the service phases,
        /// so handlers can run off the UI thread and several at once.
        /// </summary>
        public event DelegateOnRestartServiceProgressionChangedEventHandler OnRestartServiceProgressionChanged;

        public CyvelixAndServicesController(ILogManager logger, ICyvelixAndServicesControllerSettingsService settingsService)
        {
            this._settingsService = settingsService;
            this._logger = logger;
        }

        /// <summary>
        /// Returns true only when a CYVELIX process exists and the first one found has a main
        /// window; hwnd is 0 when none exists or that process has no window, and -1 when
        /// enumeration throws, and both give false.
        /// </summary>
        public bool IsCyvelixRunning(out int hwnd)
        {
            try
            {
                var jProcess = Process.GetProcessesByName(CyvelixProcessName);
                if (jProcess.Length > 0)
                    hwnd = (int)jProcess[0].MainWindowHandle;
                else
                    hwnd = 0; // ce process n'existe pas
            }
            catch
            {
                hwnd = -1; // une erreur est survenue
            }

            return hwnd > 0;
        }

        /// <summary>
        /// Returns false only when waiting for or killing the application throws; failures to stop
        /// services or the W32MKDE processes are logged and the method still returns true.
        /// </summary>
        public async Task<bool> StopAllAndWaitAsync()
        {
            var progression_percent = 0;
            OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
            {
                Progression_percent = progression_percent,
                State = ECleanCyvelixAndServicesState.STOP_CYVELIX
            });

            try
            {
                var startDate = DateTime.Now;

                var nbOfTrials = 0;
                
                // Waits for the application to exit by itself, checking once a second up to
                // CyvelixStopTimeout_sec; each check adds one more point than the last, so after
                // 20 checks progress reaches 1+2+...+20 = 210, capped at 100.
                while (Process.GetProcessesByName(CyvelixProcessName).Length > 0
                    && (DateTime.Now - startDate).TotalSeconds < _settingsService.CyvelixStopTimeout_sec)
                {
                    await Task.Delay(1000);
                    progression_percent = Math.Min(100, progression_percent + (++nbOfTrials));
                    OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
                    {
                        Progression_percent = progression_percent,
                        State = ECleanCyvelixAndServicesState.STOP_CYVELIX
                    });
                }

                // Whatever is still running after the wait, because the timeout ran out, is killed
                // here; if the application exited in time this array is empty and nothing is
                // killed.
                var cyvelixProcesses = Process.GetProcessesByName(CyvelixProcessName);

                if (cyvelixProcesses.Length > 0)
                {
                    foreach (var cyvelixProcess in cyvelixProcesses)
                    {
                        _logger?.Info($"Arrêt en cours de {cyvelixProcess.ProcessName}. Pid {cyvelixProcess.Id}.");
                        cyvelixProcess.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Error($"Echec lors de l'arrêt de Cyvelix", ex);
               return false;
            }

            // Marks the application phase done at 100 even when the loop ended lower, e.g. after 5
            // checks it stood at 1+2+3+4+5 = 15.
            OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
            {
                Progression_percent = 100,
                State = ECleanCyvelixAndServicesState.STOP_CYVELIX
            });

            progression_percent = 0;
            OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
            {
                Progression_percent = progression_percent,
                State = ECleanCyvelixAndServicesState.STOP_SERVICES
            });
            _logger?.Info("Arrêt de tous les services utilisant btrieve");

            var stopServicesTasks = new System.Collections.Generic.List<Task>();
            // Only services currently Running are chosen, so services already stopped are left
            // alone and do not count in services.Count.
            var services = ServiceController.GetServices().Where(x =>
                CyvelixServiceConsumingBtrieveNames.Contains(x.ServiceName.ToUpper()) && x.Status == ServiceControllerStatus.Running).ToList();

            foreach (var service in services)
            {
                // Each service gets its own thread-pool task so the blocking Stop and
                // WaitForStatus calls run in parallel; the total wait is about that of the slowest
                // service, not the sum.
                stopServicesTasks.Add(Task.Run(() =>
                {
                    try
                    {
                        _logger?.Info("Arrêt de " + service.ServiceName);
                        service.Stop();
                        // WaitForStatus throws System.ServiceProcess.TimeoutException when the
                        // service is not Stopped within ServicesStopTimeout_sec, which sends this
                        // service to the forced-stop fallback below.
                        service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(_settingsService.ServicesStopTimeout_sec));
                        _logger?.Info("Arrêt de " + service.ServiceName + " réussi");
                        // Holds this task 2 more seconds after a clean stop, so Task.WhenAll below
                        // also waits at least that long.
                        System.Threading.Thread.Sleep(2000);
                    }
                    catch (Exception ex1)
                    {
                        // Pas réussi à arrêté par les méthode habituelles
                        // On tente de trouver le processus associé au service
                        try
                        {
                            _logger?.Error("Echec de l'arrêt de " + service.ServiceName + " dans les temps", ex1);
                            // Method 1 asks WMI for the service's Win32_Service entry to find the
                            // process that hosts it.
                            ManagementObject svcMo = new ManagementObject($"Win32_service.Name='{service.ServiceName}'");
                            // The WMI ProcessId property is unsigned, hence the unbox to uint
                            // before converting to int; it is 0 when no process hosts the service,
                            // which throws InvalidOperationException below and moves on to method
                            // 2.
                            var processId = (int)((uint)svcMo.GetPropertyValue("ProcessId"));

                            if (processId > 0)
                            {
                                // The using has no braces, so it covers only the following if;
                                // taskkill is given 10 seconds to exit, and past that a
                                // TimeoutException moves on to method 2.
                                using (var process = Process.Start("taskkill", $"/F /pid {processId}"))
                                if (!process.WaitForExit(10000))
                                    throw new System.TimeoutException($"Impossible d'arrêter le processus associé au service {service.ServiceName}");

                                System.Threading.Thread.Sleep(2000);
                                _logger?.Info(service.ServiceName + " => arrêté par Méthode Taskkill");
                            }
                            else
                                throw new InvalidOperationException($"Impossible de forcer l'arrêt du service {service.ServiceName} via M1. Aucun processId trouvé");
                            // Si nous sommes là c'est que cela a fonctioné... on fait rien
                        }
                        catch (Exception ex2)
                        {
                            _logger?.Error("Echec de l'arrêt forcé de " + service.ServiceName + " par la méthode 1. On tente la méthode 2", ex2);
                            // Pas réussi à arrêté par les méthode habituelles
                            // On va à la source
                            string executablePath = null;
                            try
                            {
                                // Method 2 resolves the service's executable and kills every
                                // process named like its file without extension, e.g. a path
                                // ending in Svc.exe kills all processes named Svc.
                                executablePath = ApplicationHelper.GetExecutablePathFromWindowsServiceName(service.ServiceName);
                                _logger?.Warning($"Arrêt forcé du service {service.ServiceName} à l'emplacement {executablePath}");
                                foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(executablePath)))
                                {
                                    process.Kill();
                                }
                                _logger?.Info(service.ServiceName + " => arrêté par Méthode Kill");
                            }
                            catch (Exception ex3)
                            {
                                // A failure here is only logged; the task still completes
                                // normally, and the finally block still counts the service toward
                                // progress.
                                _logger?.Error("Echec de l'arrêt forcé de " + service.ServiceName + " à l'emplacement " + executablePath, ex3);
                            }
                        }
                    }
                    finally
                    {
                        // Each finished service, whatever its outcome, adds floor(100 / count);
                        // with 3 services each adds 33 and the phase reaches 99, and the event
                        // after the W32MKDE kill reports 100. count is at least 1 here because
                        // this runs only inside the loop over services.
                        progression_percent += (int)Math.Floor((1d * 100) / services.Count());
                        OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
                        {
                            Progression_percent = progression_percent,
                            State = ECleanCyvelixAndServicesState.STOP_SERVICES
                        });
                    }
                }));
            }

            // Waits for every service task; stop failures are caught inside each task, so they do
            // not surface here.
            await Task.WhenAll(stopServicesTasks);
            // On arrete la base
            await Task.Delay(2000);
            try
            {
                // Runs only after all service tasks have finished and a further 2-second delay, so
                // the W32MKDE processes are killed once the listed services are down or forced
                // off.
                var btrieves = Process.GetProcessesByName(BtrieveProcessName);
                _logger?.Warning("Arrêt des btrieves");
                foreach (var btrieve in btrieves)
                {
                    _logger?.Info($"Arrêt en cours de {btrieve.ProcessName}. Pid {btrieve.Id}.");
                    btrieve.Kill();
                }
            }
            catch(Exception ex)
            {
                _logger?.Error("Echec de l'arrêt des btrieves", ex);
            }

            // A further 3 seconds pass before the phase reports 100 and the method returns true.
            await Task.Delay(3000);
            progression_percent = 100;
            OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
            {
                Progression_percent = progression_percent,
                State = ECleanCyvelixAndServicesState.STOP_SERVICES
            });
            return true;
        }

        /// <summary>
        /// Always returns true; failed service starts and a failed application launch are only
        /// logged.
        /// </summary>
        public async Task<bool> StartAllAndWaitAsync(bool startCyvelix = true)
        {
            _logger?.Info($"Redémarrage des programmes et services");
            if (startCyvelix)
                _logger?.Info("Cyvelix sera redémarré");

            var progression_percent = 0;
            OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
            {
                Progression_percent = progression_percent,
                State = ECleanCyvelixAndServicesState.START_SERVICES
            });

            var startServicesTasks = new System.Collections.Generic.List<Task>();

            // Picks every listed service found Stopped, not only those StopAllAndWaitAsync
            // stopped, so a listed service that was already stopped before is started too.
            var services = ServiceController.GetServices().Where(x =>
                CyvelixServiceConsumingBtrieveNames.Contains(x.ServiceName.ToUpper()) && x.Status == ServiceControllerStatus.Stopped).ToList();

            foreach (var service in services)
            {
                startServicesTasks.Add(Task.Run(() =>
                {
                    try
                    {
                        _logger?.Info("Redémarrage de " + service.ServiceName);
                        service.Start();
                        // Uses a fixed 60-second wait rather than the settings service; a timeout
                        // throws and is logged, and the service is left in whatever state it
                        // reached.
                        service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                        _logger?.Info("Redémarrage de " + service.ServiceName + " réussi");
                    }
                    catch (Exception ex1)
                    {
                        _logger?.Error("Echec du redémarrage de " + service.ServiceName, ex1);
                    }
                    finally
                    {
                        // Same floor(100 / count) step as the stop phase, e.g. 4 services add 25
                        // each and reach exactly 100; the event after Task.WhenAll reports 100 in
                        // any case.
                        progression_percent += (int)Math.Floor((1d * 100) / services.Count());
                        OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
                        {
                            Progression_percent = progression_percent,
                            State = ECleanCyvelixAndServicesState.START_SERVICES
                        });
                    }
                }));
            }

            await Task.WhenAll(startServicesTasks);

            OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
            {
                Progression_percent = 100,
                State = ECleanCyvelixAndServicesState.START_SERVICES
            });
            _logger?.Info("Fin du redémarrage des services");
            // Fin redémarrage des services

            // Démarrage Cyvelix
            if (startCyvelix && Configuration.ReadPrgPath(out string cyvelixPrg))
            {
                // Reached only when startCyvelix is true and ReadPrgPath returns a folder;
                // otherwise no START_CYVELIX event is raised at all.
                _logger?.Info("Tentative de démarrage de Cyvelix à l'emplacement " + cyvelixPrg + " (défini dans les registres)");
                _logger?.Info("Retardement du démarrrage");
                await Task.Delay(1000);
                OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
                {
                    Progression_percent = 25,
                    State = ECleanCyvelixAndServicesState.START_CYVELIX
                });
                // About 11 seconds pass between the end of the service phase and the launch;
                // progress reads 25 after the first second and 50 after the next ten.
                await Task.Delay(10000);
                OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
                {
                    Progression_percent = 50,
                    State = ECleanCyvelixAndServicesState.START_CYVELIX
                });
                try
                {
                    _logger?.Info("Démarrrage de Cyvelix");
                    // Starts CYVELIX.exe from the folder ReadPrgPath returned; Process.Start does
                    // not wait for the application to be ready, and 100 is reported next whether
                    // or not the start threw.
                    Process.Start(Path.Combine(cyvelixPrg, "CYVELIX.exe"));
                }
                catch (Exception ex1)
                {
                    _logger?.Error("Echec de redémarrage de Cyvelix", ex1);
                }
                OnRestartServiceProgressionChanged?.Invoke(this, new RestartServiceProgressionEventArgs()
                {
                    Progression_percent = 100,
                    State = ECleanCyvelixAndServicesState.START_CYVELIX
                });
            }
            _logger?.Info("Fin du processus de redémarrage de Cyvelix");
            // Fin démarrage Cyvelix

            return true;
        }

        /// <summary>
        /// Reads the ImagePath value under the service's key in HKLM; a missing key or value makes
        /// the chained call throw on null, which is caught, logged and turned into an empty string.
        /// </summary>
        private string GetImagePath(string serviceName)
        {
            string key = "SYSTEM\\CurrentControlSet\\Services\\" + serviceName;
            try
            {
                return Microsoft.Win32.Registry.LocalMachine
                    .OpenSubKey(key)
                    .GetValue("ImagePath")
                    .ToString();
            }
            catch (Exception ex)
            {
                _logger?.Error($"Impossible de déterminer l'exécutable associé au service {serviceName}", ex);
                return "";
            }
        }
    }
}
