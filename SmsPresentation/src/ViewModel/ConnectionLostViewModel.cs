/*
 * Tracks loss and recovery of the local-network connection reported by Mailer events, and exposes
 * a state flag, the server address and a running outage duration for binding. A loss event resets
 * the elapsed time, records the start instant and starts a one-second timer that recomputes the
 * duration. An established event stops that timer, restores the flag and shows a warning message.
 * Null arguments and events whose LocalNetwork is false are ignored.
 */
using System;
using System.Timers;
using OblaDor.Sms.XClient.Service;
using OblaDor.Sms.Presentation.View;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class ConnectionLostViewModel : Notifier
    {
        #region Constructors
        public ConnectionLostViewModel()
        {
            Mailer.OnConnectionLost += (object o, OnConnectionLostEventArgs e) =>
            {
                if (e != null && e.LocalNetwork)
                {
                    ConnectionEstablished = false;
                    ServerName = e.Url;

                    // Lancement chrono
                    ConnectionLostElapsedTime = new TimeSpan(0);
                    // DateTime.MaxValue marks an unknown fault time, so the moment this event is
                    // handled is used instead.
                    _dateWhenConnectionHasBeenLost = (e.FaultDate == DateTime.MaxValue) ? DateTime.Now : e.FaultDate;
                    // A previous loss's timer is stopped before a new one is created.
                    timer?.Stop();
                    timer = new Timer();
                    timer.Interval = 1000;
                    // Elapsed runs on a thread-pool thread, not the UI thread. Example: for a
                    // fault at 10:00:00, the tick at 10:00:05 sets 00:00:05.
                    timer.Elapsed += new ElapsedEventHandler((object obj, ElapsedEventArgs args) => { this.ConnectionLostElapsedTime = DateTime.Now.Subtract(_dateWhenConnectionHasBeenLost); });
                    timer.Start();
                }
            };

            Mailer.OnConnectionEstablished += (object o, OnConnectionEstablishedEventArgs e) =>
            {
                if (e != null && e.LocalNetwork)
                {
                    if (timer != null && timer.Enabled)
                        timer.Stop();

                    ConnectionEstablished = true;

                    Flash.Warning("La connexion vient d'être rétablie");
                }
            };
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Starts true so no outage is shown before any loss event arrives.
        /// </summary>
        private bool _connectionEstablished = true;
        public bool ConnectionEstablished
        {
            get { return _connectionEstablished; }
            set { _connectionEstablished = value; Notify("ConnectionEstablished"); }
        }
        private string _serverName;
        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; Notify("ServerName"); }
        }
        private TimeSpan _connectionLostElapsedTime;
        private DateTime _dateWhenConnectionHasBeenLost;
        public TimeSpan ConnectionLostElapsedTime
        {
            get { return _connectionLostElapsedTime; }
            set { _connectionLostElapsedTime = value; Notify("ConnectionLostElapsedTime"); }
        }
        private Timer timer;
        #endregion
    }
}
