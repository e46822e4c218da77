/*
 * Holds the state of one tooth in the chart as a bindable view model. This covers its number, the
 * arch, quadrant and sextant derived from that number, its drawing position, its status flags and
 * two lists of acts: a committed list (Actes) and a buffer (ActesTampon). Replacing either list
 * rebuilds a filtered, sorted display copy through FilterAndSortActesDents, and the buffered
 * display copy then refreshes CibleActe. Setting Numero clears the cached location values and
 * reloads the position from SchemaDBase. CheckDentLactAbs is not run by any setter here, so status
 * flags derived from milk-tooth and absence acts change only when it is called.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static SchemaDentaireVectoriel.UserControls.CodeGraphiqueHelper;

namespace SchemaDentaireVectoriel.Model
{
    public class Dent : ViewModelBase
    {
        #region binding

        #region int Numero

        /// <summary>
        /// Raw tooth number as set; Quadrant, Sextant, position lookup and AbsNum all read this
        /// value, never the shifted one Numero's getter may return.
        /// </summary>
        private int _Numero;

        /// <summary>
        /// Property binding
        /// </summary>
        public int Numero
        {
            // When the tooth is flagged as a milk tooth, numbers below 50 are shifted by 40 for
            // display, e.g. stored 11 is reported as 51, while stored 55 stays 55.
            get { return _Lacteale && _Numero < 50 ? _Numero + 40 : _Numero; }
            set
            {
                // Set returns false when the new value equals the stored raw number, so
                // reassigning the same number leaves the caches and position untouched.
                if (Set(ref _Numero, value))
                {
                    // Try to recalculate inferred acquired properties
                    _Sextant = _Quadrant = _Arcade = null;
                    // The caches are cleared first so that the Arcade read inside UpdatePosition
                    // is derived from the new number rather than the previous one.
                    UpdatePosition();
                }
            }
        }
        #endregion

        #region int AbsNum

        /// <summary>
        /// Property binding
        /// </summary>
        public int AbsNum => _Numero;

        #endregion

        #region bool Lacteale

        /// <summary>
        /// Effective milk-tooth flag, copied by CheckDentLactAbs from either DentDeLaitTampon or
        /// DentDeLait; Numero's getter reads it, so toggling it changes the number Numero reports.
        /// </summary>
        private bool _Lacteale;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Lacteale
        {
            get { return _Lacteale; }
            set
            {
                Set(ref _Lacteale, value);
            }
        }
        #endregion

        #region bool DentDeLait

        /// <summary>
        /// Milk-tooth state derived by CheckDentLactAbs from the committed acts only.
        /// </summary>
        private bool _DentDeLait;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool DentDeLait
        {
            get { return _DentDeLait; }
            set
            {
                Set(ref _DentDeLait, value);
            }
        }
        #endregion

        #region bool DentDeLaitTampon

        /// <summary>
        /// Milk-tooth state derived by CheckDentLactAbs from the buffered acts, starting from the
        /// committed state.
        /// </summary>
        private bool _DentDeLaitTampon;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool DentDeLaitTampon
        {
            get { return _DentDeLaitTampon; }
            set
            {
                Set(ref _DentDeLaitTampon, value);
            }
        }
        #endregion

        #region bool Absente

        /// <summary>
        /// Effective absence flag, copied by CheckDentLactAbs from ExtraiteTampon when buffered
        /// absence or milk-tooth acts exist, otherwise from Extraite.
        /// </summary>
        private bool _Absente;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Absente
        {
            get { return _Absente; }
            set
            {
                Set(ref _Absente, value);
            }
        }
        #endregion

        #region bool Extraite

        /// <summary>
        /// Absence state derived by CheckDentLactAbs from the committed acts.
        /// </summary>
        private bool _Extraite;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Extraite
        {
            get { return _Extraite; }
            set
            {
                Set(ref _Extraite, value);
            }
        }
        #endregion

        #region bool ExtraiteTampon

        private bool _ExtraiteTampon;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool ExtraiteTampon
        {
            get { return _ExtraiteTampon; }
            set
            {
                Set(ref _ExtraiteTampon, value);
            }
        }
        #endregion

        #region bool HideHistoActesDent

        /// <summary>
        /// Set by CheckDentLactAbs in buffer mode when the buffered acts mark the tooth as absent
        /// or change its milk-tooth state relative to the committed one.
        /// </summary>
        private bool _HideHistoActesDent;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool HideHistoActesDent
        {
            get { return _HideHistoActesDent; }
            set
            {
                Set(ref _HideHistoActesDent, value);
            }
        }
        #endregion

        #region bool CouronneAbsente

        /// <summary>
        /// Set by CheckDentElementVisibility when any committed or buffered act carries the
        /// DENTMEULEE code.
        /// </summary>
        private bool _CouronneAbsente;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool CouronneAbsente
        {
            get { return _CouronneAbsente; }
            set
            {
                Set(ref _CouronneAbsente, value);
            }
        }
        #endregion

        #region bool RacineAbsente

        /// <summary>
        /// Set by CheckDentElementVisibility from acts whose CodeGraph equals 16.
        /// </summary>
        private bool _RacineAbsente;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool RacineAbsente
        {
            get { return _RacineAbsente; }
            set
            {
                Set(ref _RacineAbsente, value);
            }
        }
        #endregion

        #region bool Selectionnee

        private bool _Selectionnee;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Selectionnee
        {
            get { return _Selectionnee; }
            set
            {
                Set(ref _Selectionnee, value);
            }
        }
        #endregion

        #region bool Selectionnee2

        private bool _Selectionnee2;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Selectionnee2
        {
            get { return _Selectionnee2; }
            set
            {
                Set(ref _Selectionnee2, value);
            }
        }
        #endregion

        #region bool Selectionnable

        private bool _Selectionnable = true;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Selectionnable
        {
            get { return _Selectionnable; }
            set
            {
                Set(ref _Selectionnable, value);
            }
        }
        #endregion

        #region bool Highlighted

        private bool _Highlighted;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Highlighted
        {
            get { return _Highlighted; }
            set
            {
                Set(ref _Highlighted, value);
            }
        }
        #endregion

        #region int Arcade

        /// <summary>
        /// Null means not yet derived; the getter computes it from Quadrant on first read and keeps
        /// it until Numero changes or a value is assigned.
        /// </summary>
        private int? _Arcade;

        /// <summary>
        /// Property binding
        /// </summary>
        public int Arcade
        {
            get
            {
                if (!_Arcade.HasValue)
                    _Arcade = Quadrant / 10 <= 2 ? 1 : 2;
                return _Arcade ?? -1;
            }
            set
            {
                Set(ref _Arcade, value);
            }
        }
        #endregion

        #region int Quadrant

        private int? _Quadrant;

        /// <summary>
        /// Property binding
        /// </summary>
        public int Quadrant
        {
            get
            {
                if (!_Quadrant.HasValue)
                    _Quadrant = _Numero / 10 * 10;
                return _Quadrant ?? -1;
            }
            set
            {
                Set(ref _Quadrant, value);
            }
        }
        #endregion

        #region int Sextant

        private int? _Sextant;

        /// <summary>
        /// Property binding
        /// </summary>
        public int Sextant
        {
            get
            {
                // The unit digit picks the sextant within a quadrant, e.g. tooth 16 gives quadrant
                // 10 and digit 6 ≥ 4, so sextant 3, while tooth 12 gives 4; tooth 25 gives 5 and
                // tooth 23 gives 4.
                if (!_Sextant.HasValue)
                    switch (Quadrant)
                    {
                        case 10:
                            _Sextant = _Numero % 10 >= 4 ? 3 : 4;
                            break;
                        case 20:
                            _Sextant = _Numero % 10 >= 4 ? 5 : 4;
                            break;
                        case 30:
                            _Sextant = _Numero % 10 >= 4 ? 6 : 7;
                            break;
                        case 40:
                            _Sextant = _Numero % 10 >= 4 ? 8 : 7;
                            break;
                    }
                // Quadrants other than 10 to 40 leave the cache null, so -1 is returned and the
                // switch is reevaluated on every read.
                return _Sextant ?? -1;
            }
            set
            {
                Set(ref _Sextant, value);
            }

        }
        #endregion

        #region bool AfficheOcclusale

        private bool _AfficheOcclusale;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool AfficheOcclusale
        {
            get { return _AfficheOcclusale; }
            set
            {
                // Only a real change reloads the position, using the occlusal variant of the
                // default layout when the flag is true.
                if (Set(ref _AfficheOcclusale, value))
                    UpdatePosition(_AfficheOcclusale);
            }
        }
        #endregion

        #region Liste<DentActe> Actes

        private ObservableCollection<DentActe> _Actes = new ObservableCollection<DentActe>();

        /// <summary>
        /// Property binding
        /// </summary>
        public ObservableCollection<DentActe> Actes
        {
            get { return _Actes; }
            set
            {
                // Only replacing the collection rebuilds ActesAffiches and the crown and root
                // flags; adding or removing items in the existing collection runs neither.
                if (Set(ref _Actes, value))
                {
                    UpdateAffichageActes();
                    CheckDentElementVisibility();
                }
            }
        }
        #endregion

        #region Liste<DentActe> ActesAffiches

        private ObservableCollection<DentActe> _ActesAffiches = new ObservableCollection<DentActe>();

        /// <summary>
        /// Property binding
        /// </summary>
        public ObservableCollection<DentActe> ActesAffiches
        {
            get { return _ActesAffiches; }
            set
            {
                Set(ref _ActesAffiches, value);
            }
        }
        #endregion

        #region Liste<DentActe> ActesTampon

        private ObservableCollection<DentActe> _ActesTampon = new ObservableCollection<DentActe>();

        /// <summary>
        /// Property binding
        /// </summary>
        public ObservableCollection<DentActe> ActesTampon
        {
            get { return _ActesTampon; }
            set
            {
                // Replacing the buffer rebuilds ActesTamponAffiches, whose setter then recomputes
                // CibleActe, so one assignment updates both.
                if (Set(ref _ActesTampon, value))
                    UpdateAffichageActesTampon();
            }
        }
        #endregion

        #region Liste<DentActe> ActesTamponAffiches

        private ObservableCollection<DentActe> _ActesTamponAffiches = new ObservableCollection<DentActe>();

        /// <summary>
        /// Property binding
        /// </summary>
        public ObservableCollection<DentActe> ActesTamponAffiches
        {
            get { return _ActesTamponAffiches; }
            set
            {
                // CibleActe reads ActesTampon, not this display copy, so it reflects every
                // buffered act, including those filtered out here.
                if (Set(ref _ActesTamponAffiches, value))
                    CheckCibleActe();
            }
        }
        #endregion

        #region bool CibleActe

        private bool _CibleActe;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool CibleActe
        {
            get { return _CibleActe; }
            set
            {
                Set(ref _CibleActe, value);
            }
        }
        #endregion

        #region bool StandAlone

        private bool _StandAlone;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool StandAlone
        {
            get { return _StandAlone; }
            set
            {
                Set(ref _StandAlone, value);
            }
        }
        #endregion

        #region bool Editable

        private bool _Editable;

        /// <summary>
        /// Property binding
        /// </summary>
        public bool Editable
        {
            get { return _Editable; }
            set
            {
                Set(ref _Editable, value);
            }
        }
        #endregion

        #region double XPosOffset

        private double _XPosOffset;

        /// <summary>
        /// Property binding
        /// </summary>
        public double XPosOffset
        {
            get { return _XPosOffset; }
            set
            {
                // Offsets outside the open range (-20, 20) are ignored silently; XPos is raised
                // because its getter adds this offset.
                if (value > -20 && value < 20 && Set(ref _XPosOffset, value))
                    RaisePropertyChanged(() => XPos);
            }
        }
        #endregion

        #region double YPosOffset

        private double _YPosOffset;

        /// <summary>
        /// Property binding
        /// </summary>
        public double YPosOffset
        {
            get { return _YPosOffset; }
            set
            {
                // YPosTop and YPosBottom are raised because their getters add this offset.
                if (value > -20 && value < 20 && Set(ref _YPosOffset, value))
                {
                    RaisePropertyChanged(() => YPosTop);
                    RaisePropertyChanged(() => YPosBottom);
                }
            }
        }
        #endregion

        #region double XPos

        /// <summary>
        /// NaN until UpdatePosition runs; since NaN plus any offset stays NaN, XPos reports NaN
        /// until a position is loaded.
        /// </summary>
        private double _XPos = double.NaN;

        /// <summary>
        /// Property binding
        /// </summary>
        public double XPos
        {
            get { return _XPos + XPosOffset; }
            set
            {
                Set(ref _XPos, value);
            }
        }
        #endregion

        #region double YPosTop

        /// <summary>
        /// Only set for arch 1 teeth by UpdatePosition, so for lower teeth it keeps its previous
        /// value, NaN by default.
        /// </summary>
        private double _YPosTop = double.NaN;

        /// <summary>
        /// Property binding
        /// </summary>
        public double YPosTop
        {
            get { return _YPosTop + YPosOffset; }
            set
            {
                Set(ref _YPosTop, value);
            }
        }
        #endregion

        #region double YPosBottom

        /// <summary>
        /// Only set for arch 2 teeth by UpdatePosition, so upper teeth keep NaN here unless
        /// assigned elsewhere.
        /// </summary>
        private double _YPosBottom = double.NaN;

        /// <summary>
        /// Property binding
        /// </summary>
        public double YPosBottom
        {
            get { return _YPosBottom + YPosOffset; }
            set
            {
                Set(ref _YPosBottom, value);
            }
        }
        #endregion

        #region double Width

        private double _Width = double.NaN;

        /// <summary>
        /// Property binding
        /// </summary>
        public double Width
        {
            get { return _Width; }
            set { Set(ref _Width, value); }
        }
        #endregion

        #region double Height

        private double _Height = double.NaN;

        /// <summary>
        /// Property binding
        /// </summary>
        public double Height
        {
            get { return _Height; }
            set { Set(ref _Height, value); }
        }
        #endregion

        #endregion

        #region default constructor

        public Dent()
        {
        }
        /// <summary>
        /// Assigning through Numero triggers the position lookup; Dent(0) matches the default field
        /// value, so Set reports no change and the position stays NaN.
        /// </summary>
        public Dent(int numero)
        {
            Numero = numero;
        }

        #endregion

        #region clone methods

        public Dent ShallowCopy()
        {
            // MemberwiseClone copies field references, so the copy shares every collection and
            // cached command with the source.
            return (Dent)MemberwiseClone();
        }
        public Dent DeepCopy()
        {
            var other = ShallowCopy();
            // The cached commands capture the source instance in their lambdas; clearing them
            // makes the copy build its own commands on first access.
            other._MouseOverCommand = null;
            other._ActivateSelectionPartCommand = null;
            // Assigning through the setter also rebuilds the copy's display list and crown and
            // root flags from the new empty list, before it is filled below.
            other.Actes = new ObservableCollection<DentActe>();
            Actes.ToList().ForEach(a => other.Actes.Add(a.DeepCopy()));
            // ActesAffiches is replaced with deep copies of the source's display list rather than
            // recomputed; ActesTampon and ActesTamponAffiches are not replaced, so they stay
            // shared with the source.
            other.ActesAffiches = new ObservableCollection<DentActe>();
            ActesAffiches.ToList().ForEach(a => other.ActesAffiches.Add(a.DeepCopy()));
            return other;
        }

        #endregion

        #region private methods

        public void UpdatePosition(bool occlusales = false)
        {
            // The lookup uses the raw stored number, so the milk-tooth shift applied by Numero's
            // getter does not affect placement.
            SchemaDBase.GetDentDefautGraphicPosition(_Numero, out double x, out double tY, out double bY, occlusales);
            XPos = x;
            // Only one vertical coordinate is written: YPosTop for arch 1, YPosBottom otherwise,
            // leaving the other as it was.
            if (Arcade == 1)
                YPosTop = tY;
            else
                YPosBottom = bY;
        }

        public void CheckCibleActe()
        {
            // True only when at least one buffered act has a graphic code outside
            // DentActe.CodesInvisibles; an empty buffer gives false.
            CibleActe = ActesTampon.Count() > 0 && ActesTampon.ToList()
                .Exists(a => !DentActe.CodesInvisibles.Contains(a.CodeGraphique));
        }

        #region commands

        private RelayCommand<bool> _MouseOverCommand;
        public RelayCommand<bool> MouseOverCommand
        {
            get
            {
                // Created once on first access and cached; hovering highlights the tooth only when
                // it is not in edit mode, and leaving always clears the highlight.
                return _MouseOverCommand ?? (_MouseOverCommand =
                    new RelayCommand<bool>(isOver => Highlighted = isOver && !Editable));
            }
        }
        private RelayCommand<UserControls.CodeZoneDentGraphique> _ActivateSelectionPartCommand;
        public RelayCommand<UserControls.CodeZoneDentGraphique> ActivateSelectionPartCommand
        {
            get
            {
                return _ActivateSelectionPartCommand ?? (_ActivateSelectionPartCommand =
                   new RelayCommand<UserControls.CodeZoneDentGraphique>((codeZone) =>
                   {
                       // With exactly one displayed act, the clicked zone's bit is toggled in its
                       // face flags, e.g. flags 0b0101 with zone 0b0100 become 0b0001, and with
                       // zone 0b0010 become 0b0111; with zero or several acts the click does
                       // nothing.
                       if (ActesAffiches.Count == 1)
                           ActesAffiches[0].FlagsFaceIndicateurs =
                           ((ushort)codeZone & ActesAffiches[0].FlagsFaceIndicateurs) != 0
                           ? (ushort?)(ActesAffiches[0].FlagsFaceIndicateurs & ~(ushort)codeZone)
                           : (ushort?)(ActesAffiches[0].FlagsFaceIndicateurs | (ushort)codeZone);
                   }));
            }
        }
        #endregion
        /// <summary>
        /// Vérifie la visibilité des éléments d'un dent selon un schema précis
        /// </summary>
        /// <param name="schema"></param>
        public void CheckDentElementVisibility(NomSchema schema = NomSchema.Indefini)
        {
            // Indefini disables the filter; otherwise only acts whose schema enum value is at or
            // below the given one count, across both committed and buffered acts.
            var actesDent = Actes.Concat(ActesTampon).Where(a => schema == NomSchema.Indefini || a.Schema <= schema);
            CouronneAbsente = actesDent.ToList().Exists(a => a.CodeGraphique == UserControls.CodeGraphique.DENTMEULEE);
            RacineAbsente = actesDent.ToList().Exists(a => a.CodeGraph == 16);
        }

        private List<DentActe> FilterAndSortActesDents(List<DentActe> source)
        {
            // on selectionne les actes pour les affichés selon 1 une liste de précendance 
            // puis 2 si un acte de même priorité existe on le compare.
            var listeFiltree = new List<DentActe>();

            // A null source yields an empty list instead of failing.
            if (source == null)
                return listeFiltree;

            // Sorts the caller's list in place; callers pass ToList copies so the bound
            // collections keep their order.
            source.Sort(DentActe.CompareDentActeDesc);
            foreach (var acte in source)
            {
                // Acts ordered after the first absent-tooth act are dropped, and that act itself
                // is not kept.
                if (acte.CodeGraphique == UserControls.CodeGraphique.DENTABSENTE)
                    break;

                // An act is skipped when a kept act has the same graphic code and its face flags
                // already cover the new ones, e.g. kept 0b0011 with new 0b0001 gives 0b0011 and is
                // skipped, while new 0b0100 gives 0b0111 and is kept.
                if (!listeFiltree.Exists(af => af.CodeGraphique == acte.CodeGraphique && (af.FlagsFaceIndicateurs | acte.FlagsFaceIndicateurs) == af.FlagsFaceIndicateurs))
                    listeFiltree.Add(acte);

            }
            // After filtering, the result is reordered with the ascending comparer for display.
            listeFiltree.Sort(DentActe.CompareDentActeAsc);
            return listeFiltree;
        }

        public void UpdateAffichageActes()
        {
            // A new collection is assigned so the setter raises a change notification for
            // bindings.
            ActesAffiches = new ObservableCollection<DentActe>(FilterAndSortActesDents(Actes.ToList()));
        }

        public void UpdateAffichageActesTampon()
        {
            ActesTamponAffiches = new ObservableCollection<DentActe>(FilterAndSortActesDents(ActesTampon.ToList()));
        }

        public void CheckDentLactAbs(bool Tampon = false, NomSchema schema = NomSchema.Indefini)
        {
            List<DentActe> ListeActeCible;

            //Reset
            if (Tampon)
            {
                // Buffer mode resets only the buffered flags and HideHistoActesDent, leaving the
                // committed DentDeLait and Extraite intact so they can seed the walk below.
                ExtraiteTampon = HideHistoActesDent = DentDeLaitTampon = false;
                ListeActeCible = ActesTampon.ToList();
            }
            else
            {
                Extraite = DentDeLait = false;
                ListeActeCible = Actes.ToList();
            }
            // On récupére les actes dents toute catégorie.
            var ActeAbsLact = ListeActeCible
                .Where(a => (schema == NomSchema.Indefini || a.Schema <= schema) && (a.CodeGraphique == UserControls.CodeGraphique.DENTABSENTE || a.CodeGraphique == UserControls.CodeGraphique.DENTDELAIT))
                .ToList();
            // on vérifie si des actes ont été trouvés.
            if (ActeAbsLact.Count > 0)
            {
                // The acts are replayed in ascending comparer order so that later acts override
                // earlier ones.
                ActeAbsLact.Sort(DentActe.CompareDentActeAsc);
                // The walk starts from the committed state: in committed mode these were just
                // reset to false, while in buffer mode the buffered acts continue from what the
                // committed acts established.
                bool isDentLait = DentDeLait;
                bool isAbsente = Extraite;

                foreach (var acte in ActeAbsLact)

                {
                    // A milk-tooth act marks the tooth as milk and present, e.g. the sequence
                    // absent, then milk, ends as milk and present.
                    if (acte.CodeGraphique == UserControls.CodeGraphique.DENTDELAIT)
                    {
                        isDentLait = true;
                        isAbsente = false;
                    }
                    else if (isDentLait)
                    {
                        // An absence act after a milk-tooth state clears both flags, e.g. milk,
                        // then absent, ends as neither; an absence act with no milk state marks
                        // the tooth absent.
                        isDentLait = isAbsente = false;
                    }
                    else
                    {
                        // il s'agit d'un acte AbsDent...
                        isAbsente = true;
                    }
                }
                if (Tampon)
                    ExtraiteTampon = isAbsente;
                else
                    Extraite = isAbsente;
                // The milk-tooth result is stored only for unit digits up to 5; for higher digits
                // the flag keeps the false value it was reset to.
                if (AbsNum %10 <= 5)
                {
                    if (Tampon)
                    {
                        DentDeLaitTampon = isDentLait;
                    }
                    else
                    {
                        DentDeLait = isDentLait;
                    }
                }
            }

            if (Tampon && ActeAbsLact.Count > 0)
            {
                // Hides the history when the buffer makes the tooth absent or makes its milk-tooth
                // state differ from the committed one.
                HideHistoActesDent = (ExtraiteTampon || DentDeLaitTampon != DentDeLait);
            }

            // Buffered results are used only in buffer mode when buffered absence or milk-tooth
            // acts exist; otherwise the committed values drive both effective flags.
            Absente = Tampon && ActeAbsLact.Count() > 0 ? ExtraiteTampon : Extraite;
            Lacteale = Tampon && ActeAbsLact.Count() > 0 ? DentDeLaitTampon : DentDeLait;
        }

        #endregion
    }
}
