using CalbeVo.Diagnostic;
using System;
using System.Diagnostics;
using System.IO;

namespace CalbeVo.Application
{
    public class SchedulerTaskManager
    {
        public string ProgramFullPath { get; private set; }
        public string ProgramArguments { get; private set; }
        public string TaskName { get; private set; }
        /// <summary>
        /// Passed to schtasks as the /mo modifier of a periodic task.
        /// </summary>
        public int Every { get; internal set; }
        public bool IsDaily { get; internal set; }
        public TimeSpan? StartAtSpecificTime { get; internal set; }
        public bool AtSessionStartup { get; internal set; }
        public SchedulerPeriod Period { get; internal set; }
        public readonly ILogManager _logger;

        public SchedulerTaskManager(
            string programFullPath,
            TimeSpan? startAtSpecificTime,
            SchedulerPeriod period,
            int every,
            string taskName,
            string arguments = null,
            ILogManager logger = null)
        {
            ProgramFullPath = programFullPath;
            ProgramArguments = arguments;
            Every = every;
            TaskName = taskName;
            StartAtSpecificTime = startAtSpecificTime;
            Period = period;
            _logger = logger;
            // The presence of schtasks.exe is checked only here, at construction.
            string shedTaskPath = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\schtasks.exe";
            if (!System.IO.File.Exists(shedTaskPath))
                throw new InvalidOperationException("schtasks n'est pas présent sur cette distribution");
        }
        public SchedulerTaskManager(
            string programFullPath,
            string taskName,
            string arguments = null,
            ILogManager logger = null)
        {
            ProgramFullPath = programFullPath;
            ProgramArguments = arguments;
            TaskName = taskName;
            // Makes CreateTask use the ONLOGON schedule and ignore Period, Every and
            // StartAtSpecificTime.
            AtSessionStartup = true;
            _logger = logger;
            string shedTaskPath = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\schtasks.exe";
            if (!System.IO.File.Exists(shedTaskPath))
                throw new InvalidOperationException("schtasks n'est pas présent sur cette distribution");
        }

        /// <summary>
        /// When erase is true, any existing task with this name is deleted first. The delete result
        /// is ignored, so a missing task does not block creation.
        /// </summary>
        public bool CreateTask(bool erase)
        {
            if (erase)
                DeleteTask();
            return CreateTask();
        }

        /// <summary>
        /// Example: with Period DAILY, Every 1 and a start time of 8h30, the arguments become
        /// "/create /tn Name /sc DAILY /st 08:30:00 /mo 1 /tr ..." followed by the run-as user.
        /// </summary>
        private bool CreateTask()
        {
            try
            {
                string exe = ProgramFullPath;
                Process p = new Process();
                string period = "/sc ";
                // Any Period value other than DAILY becomes MINUTE.
                if (Period == SchedulerPeriod.DAILY)
                    period += "DAILY";
                else
                    period += "MINUTE";
                string startTime = "";
                // TimeSpan formatting produces hh:mm:ss, for example 08:30:00.
                if (StartAtSpecificTime.HasValue)
                    startTime = "/st " + StartAtSpecificTime.ToString();

                string script = "";
                // The escaped quotes wrap the executable path inside the /tr value so paths with
                // spaces survive; the arguments follow the closing quote after a space.
                if (AtSessionStartup)
                    script = string.Format("/create /tn {0} /sc ONLOGON /tr \\\"\"{1}\\\" {2}\" /RU \"{3}\" /RL HIGHEST", TaskName, exe, (ProgramArguments ?? ""), (Environment.UserDomainName + "\\" + Environment.UserName));
                else
                    script = string.Format("/create /tn {0} " + period + " " + startTime + " /mo {1} /tr \\\"\"{2}\\\" {3}\" /RU \"{4}\" /RL HIGHEST",
                    TaskName, Every, exe, (ProgramArguments ?? ""), Environment.UserDomainName + "\\" + Environment.UserName);
                p.StartInfo = new ProcessStartInfo("schtasks", script);
                _logger?.Info("Script de création : " + script);
                bool ret = false;
                if (p.Start())
                {
                    // Waits up to 15 seconds. If schtasks is still running, reading ExitCode
                    // throws, and the catch below turns that into false.
                    p.WaitForExit(15000);
                    _logger?.Info("schtasks /create a terminé avec le code : " + p.ExitCode.ToString());
                    ret = p.ExitCode == 0;
                }
                return ret;
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur non gérée lors de la création de la tâche planifiée.", e, false);
                return false;
            }
        }

        public bool DeleteTask()
        {
            try
            {
                Process p = new Process();
                // /f deletes the task without a confirmation prompt.
                p.StartInfo = new ProcessStartInfo("schtasks", string.Format("/delete /tn {0} /f", TaskName));
                bool ret = false;
                if (p.Start())
                {
                    p.WaitForExit(15000);
                    _logger?.Info("schtasks /delete a terminé avec le code : " + p.ExitCode.ToString());
                    ret = p.ExitCode == 0;
                }
                return ret;
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur non gérée lors de la suppression de la tâche planifiée.", e, false);
                return false;
            }
        }
    }
}
