using System;
using System.Collections.Generic;
using System.Linq;

namespace LordaLin.ViewModel
{
    public class AlternativeCCAMViewModel : GalaSoft.MvvmLight.ViewModelBase, ISelectionnable
    {
        private BaseCCAM _Base;
        private bool _IsSelected;
        private bool _NonPratiquee;
        private int _ActesCyvelixIndexSelection;
        private List<ElementParamActeCyvelix> _ActesCyvelix;


        public BaseCCAM BaseCCAM 
        {
            get { return _Base; }
            set { Set(nameof(BaseCCAM), ref _Base, value); }
        }

        public bool IsSelected 
        {
            get { return _IsSelected; }
            set { Set(nameof(IsSelected), ref _IsSelected, value); }
        }

        public bool NonPratiquee
        {
            get { return _NonPratiquee; }
            set { Set(nameof(NonPratiquee), ref _NonPratiquee, value); }
        }

        public int ActesCyvelixIndexSelection
        {
            get { return _ActesCyvelixIndexSelection; }
            set { Set(nameof(ActesCyvelixIndexSelection), ref _ActesCyvelixIndexSelection, value); }
        }

        public List<ElementParamActeCyvelix> ActesCyvelix
        {
            get { return _ActesCyvelix; }
            set { Set(nameof(ActesCyvelix), ref _ActesCyvelix, value); }
        }

        /// <summary>
        /// Read-only and raises no change notification of its own, so a binding to it is not told
        /// when the index or the list changes.
        /// </summary>
        public ElementParamActeCyvelix ActeCyvelixSelection
        {
            get
            {
                // Any index outside the list, including a negative one, yields null rather than
                // throwing; ActesCyvelix itself must not be null here.
                if (ActesCyvelixIndexSelection >= 0 && ActesCyvelixIndexSelection < ActesCyvelix.Count)
                    return ActesCyvelix[ActesCyvelixIndexSelection];

                return null;
            }
        }

        /// <summary>
        /// Builds a fresh BaseCCAM from the code and cost category only; IsSelected, NonPratiquee,
        /// the index and ActesCyvelix keep their defaults, so ActesCyvelix is null until set.
        /// </summary>
        public static explicit operator AlternativeCCAMViewModel(BaseCCAM baseCCAM)
        {
            AlternativeCCAMViewModel vm = new AlternativeCCAMViewModel()
            {
                BaseCCAM = new BaseCCAM(baseCCAM.CodeCCAM, baseCCAM.Panier),
            };

            return vm;
        }
    }
}
