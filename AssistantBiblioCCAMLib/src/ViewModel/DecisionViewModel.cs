/*
 * Holds the outcome of a decision as bindable properties: label, code, bitewing radio flag and
 * care basket, each raising change notifications through Set. An explicit conversion builds one by
 * copying these four values from a Decision model.
 */
using AssistantBiblioCCAMLib.Models;
using Cyvelix;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace AssistantBiblioCCAMLib.ViewModel
{
    #region DecisionViewModel

    public class DecisionViewModel : ViewModelBase
    {
        #region Properties
        private string _LibelleCCAM = string.Empty;
        public string Libelle
        {
            get { return _LibelleCCAM; }
            set { Set(ref _LibelleCCAM, value); }
        }

        /// <summary>
        /// The empty default marks "no decision yet", which is what ChoixPratActeComplementaire
        /// tests to set DecisionPrise.
        /// </summary>
        private string _Code = string.Empty;
        public string Code
        {
            get { return _Code; }
            set { Set(ref _Code, value); }
        }

        private bool _IsActeRadioBitewing;

        public bool IsActeRadioBitewing
        {
            get { return _IsActeRadioBitewing; }
            set { Set(ref _IsActeRadioBitewing, value); }
        }

        private PanierDeSoin _PanierDeSoin = PanierDeSoin.Aucun;

        public PanierDeSoin PanierDeSoin
        {
            get { return _PanierDeSoin; }
            set { Set(ref _PanierDeSoin, value); }
        }
        #endregion

        #region Constructeurs et méthodes
        public DecisionViewModel()
        {

        }

        /// <summary>
        /// Any exception while reading dec, including a null dec, makes the conversion return null
        /// instead of throwing. Callers receive that null without warning.
        /// </summary>
        public static explicit operator DecisionViewModel(Decision dec)
        {
            try
            {
                return new DecisionViewModel
                {
                    Libelle = dec.Libelle,
                    Code = dec.Code,
                    IsActeRadioBitewing = dec.IsActeRadioBitewing,
                    PanierDeSoin = dec.PanierDeSoin
                };
            } catch
            {
                return null;
            }
        }
        #endregion
    }
    #endregion
}
