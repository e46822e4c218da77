/*
 * Wraps a configuration type, a location number and a BaseCCAM as selectable items for choice
 * lists. Each property setter goes through the MVVM Light Set helper, which raises PropertyChanged
 * only when the value actually changes, so re-selecting an already selected item notifies nothing.
 * Each explicit conversion builds an item from a raw value, with IsSelected left false.
 */
using GalaSoft.MvvmLight;
using System;

namespace LordaLin.ViewModel
{
    public class ConfigTypeViewModel : ViewModelBase, ISelectionnable
    {
        private ConfigType _Type;
        private bool _IsSelected;

        public ConfigType Type
        {
            get { return _Type; }
            set { Set(ref _Type, value); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { Set(ref _IsSelected, value); }
        }

        public static explicit operator ConfigTypeViewModel(ConfigType type)
        {
            return new ConfigTypeViewModel() { Type = type };
        }
    }

    public class LocalisationViewModel : ViewModelBase, ISelectionnable
    {
        private int _Localisation;
        private bool _IsSelected;

        public int Localisation
        {
            get { return _Localisation; }
            set { Set(ref _Localisation, value); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { Set(ref _IsSelected, value); }
        }

        public static explicit operator LocalisationViewModel(int localisation)
        {
            return new LocalisationViewModel() { Localisation = localisation };
        }
    }

    public class BaseCCAMViewModel : ViewModelBase, ISelectionnable
    {
        private BaseCCAM _Base;
        private bool _IsSelected;

        public BaseCCAM BaseCCAM
        {
            get { return _Base; }
            set { Set(ref _Base, value); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { Set(ref _IsSelected, value); }
        }

        public static explicit operator BaseCCAMViewModel(BaseCCAM baseCCAM)
        {
            // Builds a new BaseCCAM from the source's code and basket instead of keeping the given
            // instance, so the wrapper never shares it and its material is looked up again.
            return new BaseCCAMViewModel() { BaseCCAM = new BaseCCAM(baseCCAM.CodeCCAM, baseCCAM.Panier) };
        }
    }
}
