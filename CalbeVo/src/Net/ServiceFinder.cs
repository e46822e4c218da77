using CalbeVo.Diagnostic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Discovery;
using System.Text;
using System.Threading;

namespace CalbeVo.Net
{
    /// <summary>
    /// Outil de recherche de services sur le réseau
    /// </summary>
    public class ServiceFinder
    {
        /// <summary>
        /// Nom du fichier de registre des services hébergés <para/>
        /// [ IMPORTANT ] le fichier doit aussi contenir l'adresse ainsi que le nom complet de l'interface pour chaque service
        /// </summary>
        public static string ServerRegisterFileName { get { return "servers.register"; } }

        /// <summary>
        /// Chemin d'accès au fichier de registre du serveur local
        /// </summary>
        /// <remarks>"[%usrLocalDatas]\<see cref="ServerRegisterFileName"/>"</remarks>
        public string CyvelixLocalData
        {
            get
            {
                string dataPath;
                if (Juliew.Configuration.ReadLocalDatasPath(out dataPath))
                    return Path.Combine(dataPath, ServerRegisterFileName);

                return null;
            }
        }

        /// <summary>
        /// Chemin d'accès au fichier de registre du serveur principal
        /// </summary>
        /// <remarks>"[%usrDatas]\<see cref="ServerRegisterFileName"/>"</remarks>
        public string CyvelixDatas
        {
            get
            {
                string dataPath;
                if (Juliew.Configuration.ReadDatasPath(out dataPath))
                    return Path.Combine(dataPath, ServerRegisterFileName);

                return null;
            }
        }

        internal class FindFromBroadCastArgs
        {
            /// <summary>
            /// Callback pour la fin d'une écoute (encore en attente)
            /// </summary>
            internal SearchFromBroadcastCompleted OnCompleted { get; set; }

            /// <summary>
            /// Interface de log système
            /// </summary>
            internal ILogManager Logger { get; set; }

            /// <summary>
            /// Service à écouter
            /// </summary>
            internal ECyvelixServerRegister Service { get; set; }

            /// <summary>
            /// Token générer par l'interface annulable afin de stopper l'écoute
            /// </summary>
            internal CancellationToken ListeningToken { get; set; }
        }

        /// <summary>
        /// Nouveau service trouvé
        /// </summary>
        public event NewServiceFound OnNewServiceFound;

        /// <summary>
        /// Fin de recherche
        /// </summary>
        public event SearchCompleted OnSearchCompleted;


        private UdpClient udpClient;

        public ServiceFinder()
        {
            // ecoute sur toutes les adresses, sur le port du broadcast
            var endpoint = new IPEndPoint(IPAddress.Any, Juliew.Service.BroadcastingPort);
            // on prépare l'écouteur udp
            this.udpClient = new UdpClient();
            // on configure le sockets Windows pour permettre de se réutiliser l'adresse après la fin de notre programme.
            this.udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // lie le socket à toutes les interfaces locales
            this.udpClient.Client.Bind(endpoint);
        }

        /// <summary>
        /// Tenter de trouver un service disponible sur le registre utilisateur ou systeme
        /// </summary>
        /// <param name="service">Service à contacter</param>        
        public ServiceDescription FindFromCyvelixData(ECyvelixServerRegister service)
        {
            return FindFromCyvelixData(Juliew.Service.ServerRegisterName(service));
        }

        /// <summary>
        /// Tenter de trouver un service disponible sur le registre utilisateur ou systeme
        /// </summary>
        /// <param name="contract">Service à contacter</param>        
        public ServiceDescription FindFromCyvelixData(string contract)
        {
            try
            {
                using (var readfile = new StreamReader(CyvelixLocalData ?? CyvelixDatas))
                {
                    string line;
                    while ((line = readfile.ReadLine()) != null)
                    {
                        if (line.StartsWith(contract))
                        {
                            return new ServiceDescription(line.Substring(contract.Length).Trim());
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Rechercher un service disponible sur le réseau via les <see cref="Configuration"/>
        /// </summary>
        /// <param name="service">Service à contacter</param>
        /// <param name="onCompleted">Si un message est reçu, complete sera appelé</param> 
        /// <param name="listenToken">Interruption de l'écoute</param>
        /// <param name="logger">Journal optionnel</param>
        public void FindFromBroadcast(ECyvelixServerRegister service, SearchFromBroadcastCompleted onCompleted, CancellationToken listenToken, ILogManager logger = null)
        {
            // BeginReceive est un appel asynchrone, il appellera OnReceive une fois qu'il aura recu un message
            this.udpClient.BeginReceive(new AsyncCallback(OnReceive), new FindFromBroadCastArgs()
            {
                Service = service,
                OnCompleted = onCompleted,
                ListeningToken = listenToken,
                Logger = logger
            });
        }

        /// <summary>
        /// Call back de lecture du données envoyés par <see cref="FindFromBroadcast(ECyvelixServerRegister, SearchFromBroadcastCompleted, CancellationToken, ILogManager)"/>
        /// </summary>
        /// <param name="ar">Résultat de la réception asynchrone</param>
        private void OnReceive(IAsyncResult ar)
        {
            //on écoute le port du broadcast
            var ep = new IPEndPoint(IPAddress.Any, Juliew.Service.BroadcastingPort);

            //arguments
            var args = (FindFromBroadCastArgs)ar.AsyncState;

            try
            {
                //recupere les données envoyées dans EndPoint ep
                var bytes = this.udpClient.EndReceive(ar, ref ep);

                //transforme les données en string
                var uri = Encoding.ASCII.GetString(bytes);
                try
                {
                    var eKey = Juliew.Service.ServerRegisterName(args.Service);
                    if (!uri.StartsWith(eKey)) return;

                    //un nouveau service a ete trouve sur le réseau
                    args.OnCompleted(new ServiceDescription(uri.Substring(eKey.Length).Trim()));
                }
                catch (Exception e)
                {
                    if (args.Logger != null)
                        args.Logger.Warning("Il ne s'agit pas d'une uri valide. On retourne à l'écoute", e, false);
                }
            }
            catch (Exception e)
            {
                if (args.Logger != null)
                    args.Logger.Error($"Echec à la réception d'un message sur le port UDP {Juliew.Service.BroadcastingPort}", e, false);
            }
            finally
            {
                //on relance l'écoute tant qu'elle n'est pas annulée
                if(!args.ListeningToken.IsCancellationRequested)
                {
                    try
                    {
                        this.FindFromBroadcast(
                            args.Service,
                            args.OnCompleted,
                            args.ListeningToken,
                            args.Logger);
                    }
                    catch (Exception ex)
                    {
                        if (args.Logger != null)
                            args.Logger.Error($"Echec à la réception d'un message sur le port UDP {Juliew.Service.BroadcastingPort}", ex, false);
                    }
                }
            }
        }



        /// <summary>
        /// Rechercher sur le réseau un service supportant l'interface <paramref name="iContract"/>
        /// </summary>
        /// <param name="iContract">Type de l'interface de contrat utilisé par le service</param>
        /// <param name="maxResult">Maximum services renvoyés</param>
        /// <returns>Liste de services trouvés</returns>
        public IEnumerable<ServiceDescription> Search(Type iContract, int maxResult = default(int))
        {
            var criteria = new FindCriteria(iContract);
            if (maxResult > 0)
                criteria.MaxResults = maxResult;

            // On crée un DiscoveryClient, le but premier est d'envoyer une requête vers les services canal UDP
            var dClient = new DiscoveryClient(new UdpDiscoveryEndpoint());
            // On lance la recherche les services UDP sont automatiquement contactés
            // et enverront leur adresse seulement s'il supporte le type iContract
            // On reçoit dans cet objet la copie des descriptions des services trouvés
            var result = dClient.Find(criteria);

            // On peut maintenant traiter le résultat
            // Pour trouver le service on va regarder
            // son uri pour connaitre le port et son contrat
            foreach (var item in result.Endpoints)
            {
                var uri = GetUriFromEndpoint(item.Address);
                if (uri != null)
                    yield return new ServiceDescription(uri);
            }
        }

        /// <summary>
        /// Lancer la recherche asynchrone sur le réseau d'un service supportant l'interface <paramref name="iContract"/>
        /// </summary>
        /// <param name="iContract">Type de l'interface de contrat utilisé par le service</param>
        /// <param name="maxResult">Maximum services renvoyés</param>
        public void StartSearch(Type iContract, int maxResult = default(int))
        {
            var criteria = new FindCriteria(iContract);
            if (maxResult > 0)
                criteria.MaxResults = maxResult;

            // On crée un DiscoveryClient, le but premier est d'envoyer une requête vers les services canal UDP
            var dClient = new DiscoveryClient(new UdpDiscoveryEndpoint());

            // Je m'abonne à mes événements
            dClient.FindProgressChanged += DiscoveryClient_FindProgressChanged;
            dClient.FindCompleted += DiscoveryClient_FindCompleted;

            // On lance la recherche les services UDP sont automatiquement contactés
            // et enverront leur adresse seulement s'il supporte le type iContract
            // On reçoit dans cet objet la copie des descriptions des services trouvés
            dClient.FindAsync(criteria);
        }

        #region "async"
        private void DiscoveryClient_FindCompleted(object sender, FindCompletedEventArgs e)
        {
            if (OnSearchCompleted != null)
            {
                //conversion du message Discovery c# vers un message plus simple
                List<ServiceDescription> descriptions = new List<ServiceDescription>();
                if (e != null && e.Result != null && e.Result.Endpoints != null)
                    e.Result.Endpoints.ToList().ForEach(x =>
                    {
                        var uri = GetUriFromEndpoint(x.Address);
                        if (uri != null)
                            descriptions.Add(new ServiceDescription(uri));
                    });


                OnSearchCompleted(descriptions);
            }
        }

        private void DiscoveryClient_FindProgressChanged(object sender, FindProgressChangedEventArgs e)
        {
            //les informations du service
            if (e != null && e.EndpointDiscoveryMetadata != null
                && e.EndpointDiscoveryMetadata.Address != null
                && OnNewServiceFound != null)
            {
                var uri = GetUriFromEndpoint(e.EndpointDiscoveryMetadata.Address);
                if (uri != null)
                    OnNewServiceFound(new ServiceDescription(uri));
            }
        }
        #endregion

        #region "inner method"
        private string GetUriFromEndpoint(EndpointAddress address)
        {
            return address?.Uri?.AbsoluteUri;
        }

        #endregion
    }
}
