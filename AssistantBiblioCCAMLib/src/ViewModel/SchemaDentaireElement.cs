/*
 * Base class for dental schema entries. It holds an optional schema type that supplies a French
 * display name, plus active and selectable flags that raise change notifications.
 */
using System;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class SchemaDentaireElement : GalaSoft.MvvmLight.ViewModelBase
    {
        private bool _Actif;

        public SchemaType? Type { get; set; }

        public virtual string Nom
        {
            get
            {
                return GetSchemaNom();
            }
        }

        public virtual bool Actif
        {
            get
            {
                return _Actif;
            }
            set
            {
                // When Set reports no change, PropertyChanged is raised anyway, so every
                // assignment to Actif notifies its bindings.
                if (!Set<bool>(ref _Actif, value))
                {
                    RaisePropertyChanged(() => Actif);
                }
            }
        }

        private bool _Selectionnable = true;
        public virtual bool Selectionnable
        {
            get
            {
                return _Selectionnable;
            }
            set
            {
                Set<bool>(ref _Selectionnable, value);
            }
        }



        /// <summary>
        /// Maps the schema type to its French label; a null type or an unlisted value returns an
        /// empty string.
        /// </summary>
        protected string GetSchemaNom()
        {
            if (Type != null && Type.HasValue)
            {
                switch (Type.Value)
                {
                    case SchemaType.Initial:
                        return "Schéma initial";
                    case SchemaType.Actuel:
                        return "Schéma actuel";
                    case SchemaType.Devis:
                        return "Devis";
                    case SchemaType.Plan2Traitement:
                        return "Plan de traitement";
                    default:
                        break;
                }
            }
            return string.Empty;
        }

    }
}
