/*
 * Tooth view models for bridge editing, along with comparers that order them, lookups that map a
 * bridge material to a label or letter code, and a locator that fills the SimpleIoc container and
 * exposes the main view model. A DentBridgeVM is usually built from a DentVM: it copies the tooth
 * state and then picks the pillar or intermediate role from whether the tooth is missing. The
 * locator installs the container as the service locator first, then registers loggers, the web API
 * proxy, the context, the data access and the view models. Each service it resolves along the way
 * is captured by the factories registered after it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CalbeVo;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using CommonServiceLocator;
using BridgeToolLib.Data;
using SchemaDentaireVectoriel.ViewModel;
using System;
using System.Collections.Generic;
using AssistantContext;

namespace BridgeToolLib.ViewModel
{
    /// <summary>
    /// Tooth state exposed for binding; each setter goes through Set, which raises PropertyChanged
    /// only when the stored value actually changes.
    /// </summary>
    public class DentVM : ViewModelBase
    {
        private int _position;
        private int _numero;
        private bool _absente;
        private bool _selectionnee;
        private bool _estArcadeSup;

        public int Position
        {
            get { return _position; }
            set { Set(ref _position, value); }
        }

        public int Numero
        {
            get { return _numero; }
            set { Set(ref _numero, value); }
        }

        public string NumeroS
        {
            get { return _numero.ToString(); }
        }

        public bool Absente
        {
            get { return _absente; }
            set { Set(ref _absente, value); }
        }

        /// <summary>
        /// Unlike the other flags, NRD starts true, so a new tooth has it set until something
        /// clears it.
        /// </summary>
        private bool _nrd = true;

        public bool NRD
        {
            get { return _nrd; }
            set { Set(ref _nrd, value); }
        }

        public bool Selectionnee
        {
            get { return _selectionnee; }
            set { Set(ref _selectionnee, value); }
        }

        public bool EstArcadeSup
        {
            get { return _estArcadeSup; }
            set { Set(ref _estArcadeSup, value); }
        }

        /// <summary>
        /// MemberwiseClone copies every field, including the PropertyChanged event field inherited
        /// from the base, so handlers subscribed to the original are also called by the copy.
        /// </summary>
        public DentVM ShallowCopy()
        {
            return (DentVM)this.MemberwiseClone();
        }

        public DentVM DeepCopy()
        {
            return this.ShallowCopy();
        }
    }

    public class DentBridgeVM : DentVM
    {
        private Model.BridgeElementType _ElementType;
        private bool _SurInlayCore;
        /// <summary>
        /// The material starts Indefini, so MateriauCode reads "I" until a material is chosen.
        /// </summary>
        private Model.BridgeMateriau _materiau = Model.BridgeMateriau.Indefini;
        private bool _estBase;

        public DentBridgeVM()
        {
            // pour la resource XAML designer
        }

        /// <summary>
        /// Copies the tooth state. A present tooth is a pillar and a missing one an intermediate.
        /// ElementType is assigned last on purpose: its setter clears NRD and SurInlayCore for
        /// non-normal types.
        /// </summary>
        public DentBridgeVM(DentVM d)
        {
            Numero = d.Numero;
            Position = d.Position;
            NRD = d.NRD;
            EstArcadeSup = d.EstArcadeSup;
            Absente = d.Absente;
            Selectionnee = d.Selectionnee;
            // When Absente is true the tooth becomes Inter, otherwise Pilier.
            ElementType = d.Absente ? Model.BridgeElementType.Inter : Model.BridgeElementType.Pilier;
        }

        public Model.BridgeElementType ElementType
        {
            get { return _ElementType; }
            // Set returns false when the new type equals the stored one, so reassigning the
            // current type leaves NRD and SurInlayCore untouched. Switching to any type other than
            // Normal clears both flags.
            set
            {
                // dans le cas ou le type d'element n'est pas normal, 
                // on force l'inlayCore a false + on force le NRD a false
                if (Set(ref _ElementType, value))
                    if (ElementType != Model.BridgeElementType.Normal)
                    {
                        SurInlayCore = false;
                        NRD = false;
                    }
            }
        }

        /// <summary>
        /// Computed on each read from ElementType; it has no backing field of its own.
        /// </summary>
        public bool EstPilier
        {
            get { return ElementType == Model.BridgeElementType.Pilier; }
        }

        public bool SurInlayCore
        {
            get { return _SurInlayCore; }
            set { Set(ref _SurInlayCore, value); }
        }

        public Model.BridgeMateriau Materiau
        {
            get { return _materiau; }
            set { Set(ref _materiau, value); }
        }

        /// <summary>
        /// Uses the storage form of the code (display is false), so Ceramoceramique and
        /// Ceramometallique both read "C" here.
        /// </summary>
        public string MateriauCode
        {
            get { return DentBridgeHelper.GetCodeMateriau(Materiau); }
        }

        public bool EstBase
        {
            get { return _estBase; }
            set { Set(ref _estBase, value); }
        }

        public DentBridgeVM ShallowCopy()
        {
            return (DentBridgeVM)this.MemberwiseClone();
        }

        public DentBridgeVM DeepCopy()
        {
            return this.ShallowCopy();
        }
    }

    public class DentBridgeComparer : IComparer<DentBridgeVM>
    {
        /// <summary>
        /// Null sorts before any tooth and two nulls compare equal. Two non-null teeth are ordered
        /// by Position alone.
        /// </summary>
        public int Compare(DentBridgeVM x, DentBridgeVM y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    // On efface la notion de droite et de gauche le cas échéant
                    return x.Position.CompareTo(y.Position);
                }
            }
        }
    }

    public class DentBridgeCenterComparer : IComparer<DentBridgeVM>
    {
        public int Compare(DentBridgeVM x, DentBridgeVM y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    // Orders by the units digit first and the tens digit second. For example, 11
                    // and 21 share the units digit 1, so their tens digits 1 and 2 decide and 11
                    // comes first; for 13 against 21, the units digits 3 and 1 decide and 21 comes
                    // first.
                    if (x.Numero % 10 == y.Numero % 10)
                    {
                        return (x.Numero / 10).CompareTo(y.Numero / 10);
                    }
                    else
                    {
                        return (x.Numero % 10).CompareTo(y.Numero % 10);
                    }
                }
            }
        }
    }

    public static class DentBridgeHelper
    {
        /// <summary>
        /// Only three materials have a label here; Precieu, Ceramoceramique, Indefini and any other
        /// value give an empty string. Ceramometallique is labelled "Céramique".
        /// </summary>
        public static string GetDentBridgeMateriauName(BridgeToolLib.Model.BridgeMateriau materiau)
        {
            switch (materiau)
            {
                case Model.BridgeMateriau.Resine:
                    return "Résine";

                case Model.BridgeMateriau.Metal:
                    return "Métal";

                case Model.BridgeMateriau.Ceramometallique:
                    return "Céramique";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Retourne le code d'un matériau
        /// </summary>
        /// <param name="materiau">Le matériau sélectionné</param>
        /// <param name="display">Si display vaut True, le code est destiné à être affiché et pas stocké</param>
        public static string GetCodeMateriau(BridgeToolLib.Model.BridgeMateriau materiau, bool display = false)
        {
            // The display form differs from the stored form only for ceramics and Indefini. For
            // example, Ceramometallique is stored as "C" and displayed as "Cm" when
            // EnableConvention2018 is true, otherwise as "C". Indefini is stored as "I" and
            // displayed as "-".
            switch (materiau)
            {
                case Model.BridgeMateriau.Precieu:
                    return "P";

                case Model.BridgeMateriau.Ceramoceramique:
                    return display ? "Cc" : "C";

                case Model.BridgeMateriau.Ceramometallique:
                    return display ? (Data.ActesTableBaseCCAM.EnableConvention2018 ? "Cm" : "C") : "C";

                case Model.BridgeMateriau.Metal:
                    return "M";

                case Model.BridgeMateriau.Resine:
                    return "R";

                case Model.BridgeMateriau.Indefini:
                    return display ? "-" : "I";

                default:
                    return string.Empty;
            }
        }

    }

    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // Must run before any ServiceLocator.Current call below, so that every lookup resolves
            // from the same SimpleIoc.Default container.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // One key names both the keyed logger and the IContext registration, so the two
            // lookups below depend on the same string.
            string logKey = ContextNames.Services.ToString();

            // In design mode only an unkeyed console logger is added.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                    SimpleIoc.Default.Register<ILogManager>(() => new ConsoleLogManager());
            }
            else
            {
                // Each guard lets the constructor run again without registering a type twice. The
                // unkeyed logger writes under ServicesLog and the keyed one under Log. The file
                // name is stamped with the local time, to the second, when the factory creates the
                // logger.
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                    SimpleIoc.Default.Register<ILogManager>(() => new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cyvelix Software\\BridgeTool\\ServicesLog\\" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true));

                if (!SimpleIoc.Default.IsRegistered<ILogManager>(logKey))
                    SimpleIoc.Default.Register<ILogManager>(() => new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cyvelix Software\\BridgeTool\\Log\\" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true), logKey);
            }

            // Resolving here creates the keyed logger, and this same instance is captured by the
            // DataAccess and BridgeToolViewModel factories below.
            ILogManager logger = ServiceLocator.Current.GetInstance<ILogManager>(logKey);

            if (!SimpleIoc.Default.IsRegistered<IProxyConfiguration>())
            {
                // The factory runs on first resolution. It looks up the WebApi server entry and,
                // when none is found, falls back to a fixed local address.
                SimpleIoc.Default.Register<IProxyConfiguration>(() =>
                {
                    ServiceFinder finder = new ServiceFinder();

                    ServiceDescription service = finder.FindFromCyvelixData(ECyvelixServerRegister.WebApi);

                    return new OblaDorProxyConfiguration() { Uri = service != null ? service.Uri : new Uri("http://localhost:8097") };
                });
            }

            if (!SimpleIoc.Default.IsRegistered<IRestClient>())
                SimpleIoc.Default.Register<IRestClient, RestClient>();

            // The context is registered under logKey and resolved at once, because the
            // registrations below need the instance rather than a factory.
            if (!SimpleIoc.Default.IsRegistered<IContext>(logKey))
                SimpleIoc.Default.Register<IContext>(() => new BridgeToolContext(), logKey);

            IContext context = ServiceLocator.Current.GetInstance<IContext>(logKey);

            if (!SimpleIoc.Default.IsRegistered<IActeParamService>())
                SimpleIoc.Default.Register<IActeParamService, ActeParamService>();

            // The keyed data access and view models are only registered when a context was
            // obtained, and BridgeMain depends on the "BridgeToolMain" registration made here.
            if (context != null)
            {
                IActeParamService acteParamService = ServiceLocator.Current.GetInstance<IActeParamService>();

                // The closure captures the context, logger and acteParamService resolved above, so
                // the data access shares those instances.
                if (!SimpleIoc.Default.IsRegistered<IDataAccess>("BridgeToolDataAccess"))
                    SimpleIoc.Default.Register<IDataAccess>(() => new DataAccess(context, logger, acteParamService), "BridgeToolDataAccess");
                IDataAccess dataAccess = ServiceLocator.Current.GetInstance<IDataAccess>("BridgeToolDataAccess");

                if (!SimpleIoc.Default.IsRegistered<BridgeToolViewModel>("BridgeToolMain"))
                    SimpleIoc.Default.Register<BridgeToolViewModel>(() => new BridgeToolViewModel(context, dataAccess, logger), "BridgeToolMain");

                if (!SimpleIoc.Default.IsRegistered<SchemaDentaireViewModel>("BridgeToolSchemaD"))
                    SimpleIoc.Default.Register<SchemaDentaireViewModel>(() => new SchemaDentaireViewModel(context), "BridgeToolSchemaD");
            }

            // This is a separate unkeyed registration that SimpleIoc builds through constructor
            // injection; it is not the instance returned by BridgeMain.
            if (!SimpleIoc.Default.IsRegistered<BridgeToolViewModel>())
                SimpleIoc.Default.Register<BridgeToolViewModel>();
        }

        public BridgeToolViewModel BridgeMain
        {
            get
            {
                // SimpleIoc caches the instance created on the first call, so repeated reads
                // return the same view model.
                return ServiceLocator.Current.GetInstance<BridgeToolViewModel>("BridgeToolMain");
            }
        }

        public static void Cleanup()
        {
        }
    }
}
