/*
 * Holds one alternative configuration as a bindable view model, where every setter goes through
 * Set, which raises a change notification only when the value actually changes. The explicit
 * conversion from ConfigAlternative copies the scalar fields and rebuilds Base and Alternative as
 * new BaseCCAM objects that carry only CodeCCAM and Panier. Equals and GetHashCode look only at
 * Type, Localisation and the base code. So two instances that differ in alternative, selection or
 * references still count as the same configuration.
 */
using System;

namespace LordaLin.ViewModel
{
    public class ConfigurationViewModel : GalaSoft.MvvmLight.ViewModelBase, ISelectionnable
    {
        private ConfigType _Type;
        private int _Localisation;
        private BaseCCAM _Base;
        private BaseCCAM _Alternative;
        private bool _IsSelected;
        private bool _AlternativeNonPratiquee;
        private string _RefActeAlternative;
        private string _RefActeLibelle;

        public ConfigType Type 
        {
            get { return _Type; }
            set { Set(nameof(Type), ref _Type, value); }
        }

        public int Localisation
        {
            get { return _Localisation; }
            set { Set(nameof(Localisation), ref _Localisation, value); }
        }

        public BaseCCAM Base 
        { 
            get { return _Base; }
            set { Set(nameof(Base), ref _Base, value); }
        }

        public BaseCCAM Alternative 
        {
            get { return _Alternative; }
            set { Set(nameof(Alternative), ref _Alternative, value); }
        }

        public bool IsSelected 
        {
            get { return _IsSelected; }
            set { Set(nameof(IsSelected), ref _IsSelected, value); }
        }
        public bool AlternativeNonPratiquee
        {
            get { return _AlternativeNonPratiquee; }
            set { Set(nameof(AlternativeNonPratiquee), ref _AlternativeNonPratiquee, value); }
        }
        public string RefActeAlternative
        {
            get { return _RefActeAlternative; }
            set { Set(nameof(RefActeAlternative), ref _RefActeAlternative, value); }
        }
        public string RefActeLibelle
        {
            get { return _RefActeLibelle; }
            set { Set(nameof(RefActeLibelle), ref _RefActeLibelle, value); }
        }

        /// <summary>
        /// configuration.Base is dereferenced unconditionally, so it must not be null, while a null
        /// Alternative simply stays null; any other BaseCCAM data such as Materiau is not carried
        /// over.
        /// </summary>
        public static explicit operator ConfigurationViewModel(ConfigAlternative configuration)
        {
            return new ConfigurationViewModel()
            {
                Type = configuration.Type,
                Localisation = configuration.Localisation,
                Base = new BaseCCAM(configuration.Base.CodeCCAM, configuration.Base.Panier),
                Alternative = (configuration.Alternative != null ? new BaseCCAM(configuration.Alternative.CodeCCAM, configuration.Alternative.Panier) : null),
                AlternativeNonPratiquee = configuration.AlternativeNonPratiquee,
                RefActeAlternative = configuration.RefActeAlternative,
                RefActeLibelle = configuration.RefActeLibelle,
            };
        }

        public override bool Equals(object obj)
        {
            ConfigurationViewModel configuration = obj as ConfigurationViewModel;

            if (configuration == null)
                return false;

            // Base must be non-null on both objects, otherwise reading CodeCCAM throws.
            return (this.Type == configuration.Type
                    && this.Localisation == configuration.Localisation
                    && this.Base.CodeCCAM == configuration.Base.CodeCCAM);
        }

        public override int GetHashCode()
        {
            // Combines exactly the three values Equals compares, so equal instances always get
            // equal hashes; because XOR is symmetric, swapped equal values can collide.
            return Type.GetHashCode() ^ Localisation.GetHashCode() ^ Base.CodeCCAM.GetHashCode();
        }
    }
}
