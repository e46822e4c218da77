/*
 * Holds the four dental chart entries (initial, current, treatment plan and quote), tracks which
 * one is active and which ones may be chosen. A selection arrives in one of two ways: a messenger
 * notification of type DISPLAY_SCHEMADESTSELECTION, or SchemaSelectionCommand, which switches the
 * active entry and then broadcasts a CHANGE_SCHEMADESTSELECTION notification. SetSchemaActif reads
 * the calling module from the main view model in the service locator, so that in the quote module
 * the quote entry and the other entries cannot be chosen together. GetCurrentProposition reads the
 * proposition held by the quote entry.
 */
using AssistantBiblioCCAMLib.Datas;
using PeltaTro.EntitiesV3;
using CommonServiceLocator;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// Encapsulation des éléments de schéma dentaire
    /// </summary>
    public class SchemaDentaireElements :
        GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Used only to build the quote entry when the list is first created.
        /// </summary>
        private IDataAccess _dataAccess;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="dataAccess">Accés aux données</param>
        public SchemaDentaireElements(IDataAccess dataAccess)
        {
            _dataAccess = dataAccess;

            // Only DISPLAY_SCHEMADESTSELECTION notifications act here, and this handler sends
            // nothing back, so it cannot answer the CHANGE notification that the command
            // broadcasts.
            MessengerInstance.Register<SchemaSelectionMessage>(this, (x) =>
            {
                if (x.Notification == MvvmMessengerHelper.DISPLAY_SCHEMADESTSELECTION)
                {
                    SetSchemaActif(x.Selection);
                }
            });
        }

        private ObservableCollection<SchemaDentaireElement> _SchemaDentaires;
        /// <summary>
        /// Liste des schémas disponibles
        /// </summary>
        public ObservableCollection<SchemaDentaireElement> SchemaDentaires
        {
            get
            {
                // The list is built on first read. Actuel starts as the active entry and Devis
                // starts as not selectable, until SetSchemaActif resets these flags.
                if (_SchemaDentaires == null)
                {
                    _SchemaDentaires = new ObservableCollection<SchemaDentaireElement>()
                    {
                        new SchemaDentaireElement() { Type = SchemaType.Initial},
                        new SchemaDentaireElement() { Type = SchemaType.Actuel, Actif = true},
                        new SchemaDentaireElement() { Type = SchemaType.Plan2Traitement},
                        new SchemaDentaireDevisElement(_dataAccess) { Type = SchemaType.Devis, Selectionnable = false},
                    };
                }
                return _SchemaDentaires;
            }
        }
        /// <summary>
        /// Type du schéma actif
        /// </summary>
        public SchemaType SchemaActif
        {
            get
            {
                // Reads the backing field rather than the property, so the list must already have
                // been built through SchemaDentaires. It falls back to Indefini when the active
                // entry's Type is null.
                return (_SchemaDentaires.ToList().Find((s) => s.Actif).Type ?? SchemaType.Indefini);
            }
        }
                
        /// <summary>
        /// Positionne le schéma actif par son type
        /// </summary>
        public void SetSchemaActif(SchemaType TypeSchemaASelectionner)
        {
            // Resolved by key on every call, so ABCLibMainVM must be registered under
            // "ABCLibMainVM" before the first selection.
            ABCLibMainVM mainvm = ServiceLocator.Current.GetInstance<ABCLibMainVM>("ABCLibMainVM");
            foreach (var Schema in SchemaDentaires)
            {
                Schema.Actif = (Schema.Type == TypeSchemaASelectionner);
                // Every entry is first made selectable again, so locks left by an earlier
                // selection do not carry over.
                Schema.Selectionnable = true;

                // Example in the quote module: selecting Devis leaves only Devis selectable.
                // Selecting Actuel locks Devis, while Initial, Actuel and Plan2Traitement stay
                // selectable. Outside the quote module, all four entries stay selectable.
                if (mainvm.ModuleAppelant == ModuleAppelantNotificationMessage.ModuleAppelantType.Devis)
                {
                    if (TypeSchemaASelectionner == SchemaType.Devis   && Schema.Type != SchemaType.Devis)
                    {
                        Schema.Selectionnable=false;
                    }
                    if (TypeSchemaASelectionner != SchemaType.Devis && Schema.Type == SchemaType.Devis)
                    {
                        Schema.Selectionnable=false;
                    }
                }
            }
        }

        private GalaSoft.MvvmLight.Command.RelayCommand<SchemaType> _SchemaSelectionCommand;
        /// <summary>
        /// Commande de sélection de schéma
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<SchemaType> SchemaSelectionCommand
        {
            get
            {
                return _SchemaSelectionCommand ??
                    (_SchemaSelectionCommand = new GalaSoft.MvvmLight.Command.RelayCommand<SchemaType>((T) =>
                    {
                        // Choosing the type that is already active does nothing and sends no
                        // message.
                        if (T != SchemaActif)
                        {
                            var schemaAction = SchemaDentaires.ToList().Find((s) => s.Type == T);
                            // An unknown type, or an entry locked by SetSchemaActif, is ignored
                            // without any feedback.
                            if (schemaAction == null || schemaAction.Selectionnable == false)
                                return;

                            SetSchemaActif(T);
                            // Local state is updated before the broadcast, so listeners that read
                            // SchemaActif already see the new type.
                            MessengerInstance.Send(new SchemaSelectionMessage(MvvmMessengerHelper.CHANGE_SCHEMADESTSELECTION, T));
                        }
                    }));
            }
        }

        /// <summary>
        /// Accéder à la proposition associée au schéma
        /// </summary>
        public DevisPropositionV3 GetCurrentProposition()
        {
            // First throws when the list has no SchemaDentaireDevisElement. The list built in
            // SchemaDentaires contains one.
            return (SchemaDentaires.First((x) => x is SchemaDentaireDevisElement) as SchemaDentaireDevisElement).SelectedProposition;
        }
    }
}
