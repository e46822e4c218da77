/*
 * Turns a tooth selection into radiography acts held in a patient list, for a WPF dialog bound
 * through MVVM Light properties and commands. A selection string such as "13-22;36" is parsed into
 * tooth and zone codes and grouped into sectors of at most three adjacent teeth. The sector count
 * picks a diagnostic act from the built-in catalogue. Choosing an exam type or an act and then
 * adding it copies a catalogue entry into ListeActePatient, and repeated diagnostic adds merge
 * into one act. AddActes hands the list to a subscriber and the list is then emptied. Every
 * assignment to Dents re-parses the string, recomputes the sectors and resets TypeExamen, so the
 * order of those assignments inside the handlers matters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using AssistCcamLib.Models;

namespace AssistCcamLib.ViewModels
{
    /// <summary>
    /// Keeps three views of the selection in step: the Dents string, ListeDents parsed from it, and
    /// ListeDentsWorking, a separately parsed list that the selection dialog edits before it is
    /// validated or cancelled. Entries of _listeActeRadio are shared objects that some handlers
    /// change (IsBitewing, and Dents on HBQK061). Acts put into ListeActePatient are new objects
    /// whose values are copied at insertion time.
    /// </summary>
    public class AssistantRadioViewModel : ViewModelBase
    {
        #region Attributs
        /// <summary>
        /// Raw selection: items separated by ';', each a single code or a range "a-b", in the form
        /// ConvertListeDentsToStringDents writes, for example "13-23;36".
        /// </summary>
        private string _dents = default(string);
        /// <summary>
        /// Codes accepted from _dents. 1 and 2 each stand for a whole arch, 3 to 8 for sextants,
        /// 10, 20, 30 and 40 for quadrants, and the rest are tooth numbers; 0 never stays, because
        /// the parser replaces it with 1 and 2.
        /// </summary>
        private List<int> _listeDents = new List<int>() { };
        /// <summary>
        /// Edited in place by the dialog; cancel and add-quit refill it from _listeDents, and
        /// validation turns it into the new Dents.
        /// </summary>
        private List<int> _listeDentsWorking = new List<int>() { };
        /// <summary>
        /// When true, RazAssistant leaves Dents untouched after an act is added, so several acts
        /// can use the same teeth.
        /// </summary>
        private bool _isKeepListeDents = default(bool);
        /// <summary>
        /// Exam chosen by the user; CheckTypeExamen resets it to Aucun when the current teeth do
        /// not suit it.
        /// </summary>
        private EnumTypeExamen _typeExamen = default(EnumTypeExamen);
        /// <summary>
        /// Acts chosen for the patient; OnAddActeDirect hands it to AddActes and then empties it.
        /// </summary>
        private ObservableCollection<ActeRadio> _listeActePatient = new ObservableCollection<ActeRadio>();

        /// <summary>
        /// Filled by the constructor and exposed only through ListeActeDiag; every act lookup in
        /// this class goes to _listeActeRadio instead.
        /// </summary>
        private List<ActeRadio> _listeActeDiag = null;
        /// <summary>
        /// Number of sectors found in ListeDents; under the Diagnostic exam it selects the act with
        /// that many sectors.
        /// </summary>
        private int _nombreSecteurSelected = 0;
        private ActeRadio _acteSelected;
        private bool _isEnableButtonAdd;
        private bool _isEnableButtonAddQuit;
        /// <summary>
        /// Maps a sector index (0, 1, 2…) to the tooth numbers of that sector; null when the teeth
        /// cover both arches. Only the ListeDents setter and the constructor recompute it.
        /// </summary>
        private Dictionary<int, List<int>> _dicoDentsParSecteur;
        /// <summary>
        /// When true, RazAssistant keeps Dents after an add, like IsKeepListeDents.
        /// </summary>
        private bool _isOngletV3;

        /// <summary>
        /// Act catalogue. The lookups use SingleOrDefault, which throws InvalidOperationException
        /// on two matches, so ID must stay unique, the codes HBQK061 and HBQK002 must appear once,
        /// and each NombreSecteurs from 1 to 12 must appear once among IsDiagnostic entries.
        /// LAQK027 is listed twice, told apart only by ID and IsBitewing.
        /// </summary>
        private List<ActeRadio> _listeActeRadio = new List<ActeRadio>() {
            new ActeRadio()
            {
                ID = "HBQK389",
                CodeActeCCAM = "HBQK389",
                IsBitewing = false,
                NombreSecteurs = 1,
                Description = "1 radio (1 secteur)",
                IsDiagnostic = true
            },
            new ActeRadio()
            {
                ID = "HBQK191",
                CodeActeCCAM = "HBQK191",
                IsBitewing = true,
                NombreSecteurs = 2,
                Description = "2 rx (2 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK331",
                CodeActeCCAM="HBQK331",
                IsBitewing=false,
                NombreSecteurs=3,
                Description ="3 rx (3 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK443",
                CodeActeCCAM="HBQK443",
                IsBitewing=true,
                NombreSecteurs=4,
                Description ="4 rx (4 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK428",
                CodeActeCCAM="HBQK428",
                IsBitewing=false,
                NombreSecteurs=5,
                Description ="5 rx (5 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK480",
                CodeActeCCAM="HBQK480",
                IsBitewing=false,
                NombreSecteurs=6,
                Description ="6 rx (6 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK430",
                CodeActeCCAM="HBQK430",
                IsBitewing=false,
                NombreSecteurs=7,
                Description ="7 rx (7 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK142",
                CodeActeCCAM="HBQK142",
                IsBitewing=false,
                NombreSecteurs=8,
                Description ="8 rx (8 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK046",
                CodeActeCCAM="HBQK046",
                IsBitewing=false,
                NombreSecteurs=9,
                Description ="9 rx (9 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK065",
                CodeActeCCAM="HBQK065",
                IsBitewing=false,
                NombreSecteurs=10,
                Description ="10 rx (10 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK424",
                CodeActeCCAM="HBQK424",
                IsBitewing=false,
                NombreSecteurs=11,
                Description ="11 rx (11 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK476",
                CodeActeCCAM="HBQK476",
                IsBitewing=false,
                NombreSecteurs=12,
                Description ="12 rx (12 secteurs)",
                IsDiagnostic = true
            },

            new ActeRadio()
            {
                ID="HBQK061",
                CodeActeCCAM="HBQK061",
                IsBitewing=false,
                NombreSecteurs=1,
                Description ="Radio 1 à 3 dents contig per &/ finale sauf traitement endodontique",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="HBQK040",
                CodeActeCCAM="HBQK040",
                IsBitewing=false,
                NombreSecteurs=2,
                Description ="2 clichés, radios 1 à 3 dents contig pré / per + finale pour traitement endodontique",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="HBQK303",
                CodeActeCCAM="HBQK303",
                IsBitewing=false,
                NombreSecteurs=3,
                Description ="3 clichés, radios 1 à 3 dents contig pré per & finale pour traitement endodontique",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="HBQK002",
                CodeActeCCAM="HBQK002",
                IsBitewing=false,
                NombreSecteurs=0,
                Description ="Radiographie panoramique dentomaxillaire",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="LAQK012",
                CodeActeCCAM="LAQK012",
                IsBitewing=false,
                NombreSecteurs=0,
                Description ="Téléradiographie du crâne et du massif facial selon 1 incidence",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="LAQK027",
                CodeActeCCAM="LAQK027",
                IsBitewing=false,
                NombreSecteurs=0,
                Description ="Radiographie volumique par faisceau conique maxil, mandib +/ arcade Dent",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="LAQK027NPC",
                CodeActeCCAM="LAQK027",
                IsBitewing=true,
                NombreSecteurs=0,
                Description ="NPC Radiographie volumique par faisceau conique maxil, mandib +/ arcade Dent",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="HBQK093",
                CodeActeCCAM="HBQK093",
                IsBitewing=false,
                NombreSecteurs=0,
                Description ="Radiographies de 13 secteurs distincts de 1 à 3 dents contigues",
                IsDiagnostic = false
            },

            new ActeRadio()
            {
                ID="HBQK041",
                CodeActeCCAM="HBQK041",
                IsBitewing=false,
                NombreSecteurs=0,
                Description ="Radiographies de 14 secteurs distincts de 1 à 3 dents contigues",
                IsDiagnostic = false
            },
        };

        #endregion

        #region Constructeurs
        /// <summary>
        /// Builds the 14-entry list behind ListeActeDiag, then derives the sector state from the
        /// empty tooth list.
        /// </summary>
        public AssistantRadioViewModel()
        {
            // Entries for 1 to 14 sectors, without ID and with IsDiagnostic left at its default;
            // 13 and 14 use codes that the catalogue lists as non-diagnostic with NombreSecteurs
            // 0.
            _listeActeDiag = new List<ActeRadio>() {
                new ActeRadio()
                {
                    CodeActeCCAM = "HBQK389",
                    IsBitewing = false,
                    NombreSecteurs = 1,
                    Description ="1 radio (1 secteur)"
                },
                new ActeRadio()
                {
                    CodeActeCCAM = "HBQK191",
                    IsBitewing = true,
                    NombreSecteurs = 2,
                    Description ="2 rx (2 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK331",
                    IsBitewing=false,
                    NombreSecteurs=3,
                    Description ="3 rx (3 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK443",
                    IsBitewing=true,
                    NombreSecteurs=4,
                    Description ="4 rx (4 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK428",
                    IsBitewing=false,
                    NombreSecteurs=5,
                    Description ="5 rx (5 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK480",
                    IsBitewing=false,
                    NombreSecteurs=6,
                    Description ="6 rx (6 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK430",
                    IsBitewing=false,
                    NombreSecteurs=7,
                    Description ="7 rx (7 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK142",
                    IsBitewing=false,
                    NombreSecteurs=8,
                    Description ="8 rx (8 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK046",
                    IsBitewing=false,
                    NombreSecteurs=9,
                    Description ="9 rx (9 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK065",
                    IsBitewing=false,
                    NombreSecteurs=10,
                    Description ="10 rx (10 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK424",
                    IsBitewing=false,
                    NombreSecteurs=11,
                    Description ="11 rx (11 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK476",
                    IsBitewing=false,
                    NombreSecteurs=12,
                    Description ="12 rx (12 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK093",
                    IsBitewing=false,
                    NombreSecteurs=13,
                    Description ="13 rx (13 secteurs)"
                },

                new ActeRadio()
                {
                    CodeActeCCAM="HBQK041",
                    IsBitewing=false,
                    NombreSecteurs=14,
                    Description ="14 rx (14 secteurs)"
                }
            };

            _listeActePatient.Clear();
            // With no teeth CalculNombreSecteur still returns key 0 mapped to an empty list, so
            // the count set below is 1.
            _dicoDentsParSecteur = CalculNombreSecteur(_listeDents);
            
            // Null only when both arches are selected; that case counts as 0 sectors.
            NombreSecteurSelected = _dicoDentsParSecteur != null ? _dicoDentsParSecteur.Count : 0;
        }

        /// <summary>
        /// Runs the default constructor first; IsOngletV3 then makes RazAssistant keep Dents across
        /// adds.
        /// </summary>
        public AssistantRadioViewModel(bool bOngletV3)
            : this()
        {
            IsOngletV3 = bOngletV3;
        }
        #endregion

        #region Propriétés
        /// <summary>
        /// Setting this is the one entry point that rebuilds the whole selection state from a
        /// string.
        /// </summary>
        public string Dents
        {
            get { return _dents; }
            set
            {
                _dents = value;
                // The ListeDents setter recomputes the sectors and NombreSecteurSelected and then
                // sets TypeExamen to Aucun, so an exam type chosen before this assignment is lost.
                ListeDents = ConvertStringDentsToListeDents(_dents);
                // Parsed a second time so the working list is a different List instance from
                // ListeDents; edits made by the dialog do not reach ListeDents.
                ListeDentsWorking = ConvertStringDentsToListeDents(_dents);
                RaisePropertyChanged(() => Dents);
            }
        }
        /// <summary>
        /// Assigning a list here, directly or through Dents, recomputes the sectors and clears the
        /// exam type.
        /// </summary>
        public List<int> ListeDents
        {
            get { return _listeDents; }
            set
            {
                _listeDents = value;
                // CalculNombreSecteur also calls CheckTypeExamen, which reads ListeDents; the
                // field is already assigned at this point, so it checks the new teeth.
                _dicoDentsParSecteur = CalculNombreSecteur(_listeDents);
                // NombreSecteurSelected is set while TypeExamen still holds its old value, so if
                // it was Diagnostic its setter picks the act for the new count before the type is
                // reset on the next line.
                NombreSecteurSelected = _dicoDentsParSecteur != null ? _dicoDentsParSecteur.Count : 0;
                TypeExamen = EnumTypeExamen.Aucun;

                RaisePropertyChanged(() => ListeDents);
            }
        }
        
        /// <summary>
        /// OnValideSelectionDent changes this list in place through the getter, which raises no
        /// notification; the view only sees a new list when Dents is reassigned.
        /// </summary>
        public List<int> ListeDentsWorking
        {
            get { return _listeDentsWorking; }
            set
            {
                _listeDentsWorking = value;
                RaisePropertyChanged(() => ListeDentsWorking);
            }
        }

        public bool IsKeepListeDents
        {
            get { return _isKeepListeDents; }
            set
            {
                _isKeepListeDents = value;
                RaisePropertyChanged(() => IsKeepListeDents);
            }
        }

        /// <summary>
        /// Plain setter; the rules about which teeth suit which exam live in CheckTypeExamen.
        /// </summary>
        public EnumTypeExamen TypeExamen
        {
            get { return _typeExamen; }
            set
            {
                _typeExamen = value;
                RaisePropertyChanged(() => TypeExamen);
            }
        }

        public List<ActeRadio> ListeActeDiag
        {
            get
            {
                return _listeActeDiag;
            }

            set
            {
                _listeActeDiag = value;
                RaisePropertyChanged(() => ListeActeDiag);
            }
        }

        /// <summary>
        /// The setter also selects an act when the Diagnostic exam is active, so it changes
        /// ActeSelected and the add button state.
        /// </summary>
        public int NombreSecteurSelected
        {
            get
            {
                return _nombreSecteurSelected;
            }
            set
            {
                _nombreSecteurSelected = value;

                // Only the Diagnostic exam maps a sector count to an act; other exams leave
                // ActeSelected alone.
                if (_nombreSecteurSelected > 0 && TypeExamen == EnumTypeExamen.Diagnostic)
                {
                    // Count 2 gives HBQK191 and count 3 gives HBQK331; counts above 12 match no
                    // diagnostic entry and ActeSelected becomes null.
                    ActeSelected = _listeActeRadio.Where(x => x.NombreSecteurs == NombreSecteurSelected && x.IsDiagnostic == true).SingleOrDefault();
                    if (ActeSelected != null)
                    {
                        // Resets the shared catalogue entry, undoing an earlier bitewing tick;
                        // HBQK191 and HBQK443 are declared with IsBitewing true but read false
                        // once chosen here.
                        ActeSelected.IsBitewing = false;
                    }
                }
                else if(_nombreSecteurSelected == 0 && TypeExamen == EnumTypeExamen.Diagnostic)
                {
                    // A count of 0 under Diagnostic means no teeth or both arches, and
                    // CheckTypeExamen then drops the exam and the act.
                    CheckTypeExamen();
                }

                RaisePropertyChanged(() => NombreSecteurSelected);
            }
        }

        public ObservableCollection<ActeRadio> ListeActePatient
        {
            get
            {
                return _listeActePatient;
            }

            set
            {
                _listeActePatient = value;
                RaisePropertyChanged(() => ListeActePatient);
            }
        }

        /// <summary>
        /// Null means no act is ready to add; the setter keeps IsEnableButtonAdd in step.
        /// </summary>
        public ActeRadio ActeSelected
        {
            get { return _acteSelected; }
            set
            {
                _acteSelected = value;
                RaisePropertyChanged(() => ActeSelected);

                // Runs after the notification for ActeSelected, so the button state always follows
                // the last act set.
                IsEnableButtonAdd = _acteSelected != null;
            }
        }

        public bool IsEnableButtonAdd
        {
            get { return _isEnableButtonAdd; }
            set
            {
                _isEnableButtonAdd = value;
                RaisePropertyChanged(() => IsEnableButtonAdd);
            }
        }

        public bool IsEnableButtonAddQuit
        {
            get { return _isEnableButtonAddQuit; }
            set
            {
                _isEnableButtonAddQuit = value;
                RaisePropertyChanged(() => IsEnableButtonAddQuit);
            }
        }

        /// <summary>
        /// Read by RazAssistant together with IsKeepListeDents.
        /// </summary>
        public bool IsOngletV3
        {
            get { return _isOngletV3; }
            set
            {
                _isOngletV3 = value;
                RaisePropertyChanged(() => IsOngletV3);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on the first read of its property and the same instance is
        /// returned afterwards.
        /// </summary>
        private RelayCommand<Window> _valideSelectionCommand;
        /// <summary>
        /// Expects the selection dialog window as its parameter, which the handler closes.
        /// </summary>
        public ICommand ValideSelectionCommand
        {
            get
            {
                if(_valideSelectionCommand == null)
                {
                    _valideSelectionCommand = new RelayCommand<Window>(p => OnValideSelectionDent(p));
                }

                return _valideSelectionCommand;
            }
        }
        private RelayCommand<Window> _annuleSelectionCommand;
        /// <summary>
        /// Expects the selection dialog window; it throws on a null parameter like the validate
        /// command.
        /// </summary>
        public ICommand AnnuleSelectionCommand
        {
            get
            {
                if (_annuleSelectionCommand == null)
                {
                    _annuleSelectionCommand = new RelayCommand<Window>(p => OnAnnuleSelectionDent(p));
                }

                return _annuleSelectionCommand;
            }
        }

        private RelayCommand<string> _examenSelectedCommand;
        /// <summary>
        /// Parameter is the name of an EnumTypeExamen member, parsed by OnTypeExamenSelected.
        /// </summary>
        public ICommand ExamenSelectedCommand
        {
            get
            {
                if (_examenSelectedCommand == null)
                {
                    _examenSelectedCommand = new RelayCommand<string>(p => OnTypeExamenSelected(p));
                }

                return _examenSelectedCommand;
            }
        }

        private RelayCommand<string> _acteRadioSelectedCommand;
        /// <summary>
        /// Parameter is a catalogue ID such as "LAQK027NPC", not a bare act code.
        /// </summary>
        public ICommand ActeRadioSelectedCommand
        {
            get
            {
                if (_acteRadioSelectedCommand == null)
                {
                    _acteRadioSelectedCommand = new RelayCommand<string>(p => OnActeRadioSelected(p));
                }

                return _acteRadioSelectedCommand;
            }
        }

        private RelayCommand _ajouterActePatientCommand;
        /// <summary>
        /// Adds ActeSelected using the current Dents and TypeExamen.
        /// </summary>
        public ICommand AddActePatientCommand
        {
            get
            {
                if (_ajouterActePatientCommand == null)
                {
                    _ajouterActePatientCommand = new RelayCommand(() => OnInsererActePatient());
                }

                return _ajouterActePatientCommand;
            }
        }

        private RelayCommand<object> _supprimerActePatientCommand;
        /// <summary>
        /// Parameter is the list item; anything that is not an ActeRadio is ignored.
        /// </summary>
        public ICommand RemoveActePatientCommand
        {
            get
            {
                if(_supprimerActePatientCommand == null)
                {
                    _supprimerActePatientCommand = new RelayCommand<object>(x => OnRemoveActePatient(x));
                }

                return _supprimerActePatientCommand;
            }
        }

        private RelayCommand<Window> _addQuitActePatientCommand;
        /// <summary>
        /// Expects the dialog window; it restores the working list and closes with a true result.
        /// </summary>
        public ICommand AddQuitActePatientCommand
        {
            get
            {
                if (_addQuitActePatientCommand == null)
                {
                    _addQuitActePatientCommand = new RelayCommand<Window>(p => AddQuitActePatient(p));
                }

                return _addQuitActePatientCommand;
            }
        }


        private RelayCommand<bool> _bitewingCheckedCommand;
        /// <summary>
        /// Parameter is the checkbox state, written onto the selected catalogue entry.
        /// </summary>
        public ICommand BitewingCheckedCommand
        {
            get
            {
                if(_bitewingCheckedCommand == null)
                {
                    _bitewingCheckedCommand = new RelayCommand<bool>(p => OnBitewingChecked(p));
                }

                return _bitewingCheckedCommand;
            }
        }

        private RelayCommand _addActeDirectPatientCommand;
        /// <summary>
        /// Pushes the patient list to AddActes subscribers and then clears it.
        /// </summary>
        public ICommand AddActeDirectPatientCommand
        {
            get
            {
                if (_addActeDirectPatientCommand == null)
                {
                    _addActeDirectPatientCommand = new RelayCommand(() => OnAddActeDirect());
                }

                return _addActeDirectPatientCommand;
            }
        }

        #endregion

        #region Events delegate
        /// <summary>
        /// Inside this class the name EventHandler refers to this delegate, not to
        /// System.EventHandler.
        /// </summary>
        public delegate void EventHandler(ObservableCollection<ActeRadio> listeActePatient);
        /// <summary>
        /// Raised only by OnAddActeDirect, with the live ListeActePatient collection, not a copy.
        /// </summary>
        public event EventHandler AddActes;
        #endregion

        #region Méthodes
        /// <summary>
        /// Expands every sextant and quadrant code in the working list into its teeth, lets an arch
        /// code absorb that arch's teeth, then commits the list to Dents and closes the dialog. The
        /// expansions run before the arch steps, so the arch steps see plain tooth numbers.
        /// </summary>
        private void OnValideSelectionDent(Window wnd)
        {
            #region Renseigner les dents selon les sextants séléctionnés
            // Sextant 3 becomes teeth 14 to 18; each tooth is added only if missing, so a tooth
            // picked singly is not duplicated.
            if (ListeDentsWorking.Contains(3))     // 3 est le numéro de sextant
            {
                ListeDentsWorking.Remove(3);
                if (!ListeDentsWorking.Contains(14))
                {
                    ListeDentsWorking.Add(14);
                }

                if (!ListeDentsWorking.Contains(15))
                {
                    ListeDentsWorking.Add(15);
                }

                if (!ListeDentsWorking.Contains(16))
                {
                    ListeDentsWorking.Add(16);
                }

                if (!ListeDentsWorking.Contains(17))
                {
                    ListeDentsWorking.Add(17);
                }

                if (!ListeDentsWorking.Contains(18))
                {
                    ListeDentsWorking.Add(18);
                }
            }

            // Sextant 4 becomes teeth 11 to 13 and 21 to 23, which later serialise as the single
            // range "13-23".
            if (ListeDentsWorking.Contains(4))     // 4 est le numéro de sextant
            {
                ListeDentsWorking.Remove(4);
                if (!ListeDentsWorking.Contains(11))
                {
                    ListeDentsWorking.Add(11);
                }

                if (!ListeDentsWorking.Contains(12))
                {
                    ListeDentsWorking.Add(12);
                }

                if (!ListeDentsWorking.Contains(13))
                {
                    ListeDentsWorking.Add(13);
                }

                if (!ListeDentsWorking.Contains(23))
                {
                    ListeDentsWorking.Add(23);
                }

                if (!ListeDentsWorking.Contains(22))
                {
                    ListeDentsWorking.Add(22);
                }

                if (!ListeDentsWorking.Contains(21))
                {
                    ListeDentsWorking.Add(21);
                }
            }

            // Sextant 5 becomes teeth 24 to 28.
            if (ListeDentsWorking.Contains(5))     // 5 est le numéro de sextant
            {
                ListeDentsWorking.Remove(5);
                if (!ListeDentsWorking.Contains(24))
                {
                    ListeDentsWorking.Add(24);
                }

                if (!ListeDentsWorking.Contains(25))
                {
                    ListeDentsWorking.Add(25);
                }

                if (!ListeDentsWorking.Contains(26))
                {
                    ListeDentsWorking.Add(26);
                }

                if (!ListeDentsWorking.Contains(27))
                {
                    ListeDentsWorking.Add(27);
                }

                if (!ListeDentsWorking.Contains(28))
                {
                    ListeDentsWorking.Add(28);
                }
            }

            // Sextant 6 becomes teeth 34 to 38.
            if (ListeDentsWorking.Contains(6))     // 6 est le numéro de sextant
            {
                ListeDentsWorking.Remove(6);
                if (!ListeDentsWorking.Contains(34))
                {
                    ListeDentsWorking.Add(34);
                }

                if (!ListeDentsWorking.Contains(35))
                {
                    ListeDentsWorking.Add(35);
                }

                if (!ListeDentsWorking.Contains(36))
                {
                    ListeDentsWorking.Add(36);
                }

                if (!ListeDentsWorking.Contains(37))
                {
                    ListeDentsWorking.Add(37);
                }

                if (!ListeDentsWorking.Contains(38))
                {
                    ListeDentsWorking.Add(38);
                }
            }

            // Sextant 7 becomes teeth 31 to 33 and 41 to 43.
            if (ListeDentsWorking.Contains(7))     // 7 est le numéro de sextant
            {
                ListeDentsWorking.Remove(7);
                if (!ListeDentsWorking.Contains(41))
                {
                    ListeDentsWorking.Add(41);
                }

                if (!ListeDentsWorking.Contains(42))
                {
                    ListeDentsWorking.Add(42);
                }

                if (!ListeDentsWorking.Contains(43))
                {
                    ListeDentsWorking.Add(43);
                }

                if (!ListeDentsWorking.Contains(33))
                {
                    ListeDentsWorking.Add(33);
                }

                if (!ListeDentsWorking.Contains(32))
                {
                    ListeDentsWorking.Add(32);
                }

                if (!ListeDentsWorking.Contains(31))
                {
                    ListeDentsWorking.Add(31);
                }
            }

            // Sextant 8 becomes teeth 44 to 48.
            if (ListeDentsWorking.Contains(8))     // 8 est le numéro de sextant
            {
                ListeDentsWorking.Remove(8);
                if (!ListeDentsWorking.Contains(44))
                {
                    ListeDentsWorking.Add(44);
                }

                if (!ListeDentsWorking.Contains(45))
                {
                    ListeDentsWorking.Add(45);
                }

                if (!ListeDentsWorking.Contains(46))
                {
                    ListeDentsWorking.Add(46);
                }

                if (!ListeDentsWorking.Contains(47))
                {
                    ListeDentsWorking.Add(47);
                }

                if (!ListeDentsWorking.Contains(48))
                {
                    ListeDentsWorking.Add(48);
                }
            }

            #region Calcul des dents pour les quadrants
            // Quadrant code 10 becomes teeth 11 to 18; 20, 30 and 40 below follow the same pattern
            // for teeth 21–28, 31–38 and 41–48.
            if (ListeDentsWorking.Contains(10))
            {
                ListeDentsWorking.Remove(10);

                if (!ListeDentsWorking.Contains(11))
                {
                    ListeDentsWorking.Add(11);
                }

                if (!ListeDentsWorking.Contains(12))
                {
                    ListeDentsWorking.Add(12);
                }

                if (!ListeDentsWorking.Contains(13))
                {
                    ListeDentsWorking.Add(13);
                }

                if (!ListeDentsWorking.Contains(14))
                {
                    ListeDentsWorking.Add(14);
                }

                if (!ListeDentsWorking.Contains(15))
                {
                    ListeDentsWorking.Add(15);
                }

                if (!ListeDentsWorking.Contains(16))
                {
                    ListeDentsWorking.Add(16);
                }

                if (!ListeDentsWorking.Contains(17))
                {
                    ListeDentsWorking.Add(17);
                }

                if (!ListeDentsWorking.Contains(18))
                {
                    ListeDentsWorking.Add(18);
                }
            }

            if (ListeDentsWorking.Contains(20))
            {
                ListeDentsWorking.Remove(20);

                if (!ListeDentsWorking.Contains(21))
                {
                    ListeDentsWorking.Add(21);
                }

                if (!ListeDentsWorking.Contains(22))
                {
                    ListeDentsWorking.Add(22);
                }

                if (!ListeDentsWorking.Contains(23))
                {
                    ListeDentsWorking.Add(23);
                }

                if (!ListeDentsWorking.Contains(24))
                {
                    ListeDentsWorking.Add(24);
                }

                if (!ListeDentsWorking.Contains(25))
                {
                    ListeDentsWorking.Add(25);
                }

                if (!ListeDentsWorking.Contains(26))
                {
                    ListeDentsWorking.Add(26);
                }

                if (!ListeDentsWorking.Contains(27))
                {
                    ListeDentsWorking.Add(27);
                }

                if (!ListeDentsWorking.Contains(28))
                {
                    ListeDentsWorking.Add(28);
                }
            }

            if (ListeDentsWorking.Contains(30))
            {
                ListeDentsWorking.Remove(30);

                if (!ListeDentsWorking.Contains(31))
                {
                    ListeDentsWorking.Add(31);
                }

                if (!ListeDentsWorking.Contains(32))
                {
                    ListeDentsWorking.Add(32);
                }

                if (!ListeDentsWorking.Contains(33))
                {
                    ListeDentsWorking.Add(33);
                }

                if (!ListeDentsWorking.Contains(34))
                {
                    ListeDentsWorking.Add(34);
                }

                if (!ListeDentsWorking.Contains(35))
                {
                    ListeDentsWorking.Add(35);
                }

                if (!ListeDentsWorking.Contains(36))
                {
                    ListeDentsWorking.Add(36);
                }

                if (!ListeDentsWorking.Contains(37))
                {
                    ListeDentsWorking.Add(37);
                }

                if (!ListeDentsWorking.Contains(38))
                {
                    ListeDentsWorking.Add(38);
                }
            }

            if (ListeDentsWorking.Contains(40))
            {
                ListeDentsWorking.Remove(40);

                if (!ListeDentsWorking.Contains(41))
                {
                    ListeDentsWorking.Add(41);
                }

                if (!ListeDentsWorking.Contains(42))
                {
                    ListeDentsWorking.Add(42);
                }

                if (!ListeDentsWorking.Contains(43))
                {
                    ListeDentsWorking.Add(43);
                }

                if (!ListeDentsWorking.Contains(44))
                {
                    ListeDentsWorking.Add(44);
                }

                if (!ListeDentsWorking.Contains(45))
                {
                    ListeDentsWorking.Add(45);
                }

                if (!ListeDentsWorking.Contains(46))
                {
                    ListeDentsWorking.Add(46);
                }

                if (!ListeDentsWorking.Contains(47))
                {
                    ListeDentsWorking.Add(47);
                }

                if (!ListeDentsWorking.Contains(48))
                {
                    ListeDentsWorking.Add(48);
                }
            }
            #endregion

            // Code 1 stands for the whole upper arch, so every upper tooth (11 to 28, deciduous 51
            // to 65) and every upper zone code is removed and only 1 remains for that arch.
            if (ListeDentsWorking.Contains(1))      // les supérieures
            {
                for (int index = 11; index < 29; index++)
                {
                    if (ListeDentsWorking.Contains(index))
                    {
                        ListeDentsWorking.Remove(index);
                    }
                }

                for (int index = 51; index < 66; index++)
                {
                    if (ListeDentsWorking.Contains(index))
                    {
                        ListeDentsWorking.Remove(index);
                    }
                }

                if (ListeDentsWorking.Contains(3))
                {
                    ListeDentsWorking.Remove(3);
                }

                if (ListeDentsWorking.Contains(4))
                {
                    ListeDentsWorking.Remove(4);
                }

                if (ListeDentsWorking.Contains(5))
                {
                    ListeDentsWorking.Remove(5);
                }

                if (ListeDentsWorking.Contains(10))
                {
                    ListeDentsWorking.Remove(10);
                }

                if (ListeDentsWorking.Contains(20))
                {
                    ListeDentsWorking.Remove(20);
                }
            }

            // Code 2 does the same for the lower arch: teeth 31 to 48 and 71 to 85 and the lower
            // zone codes go.
            if (ListeDentsWorking.Contains(2))      // les inférieures
            {
                for (int index = 31; index < 49; index++)
                {
                    if (ListeDentsWorking.Contains(index))
                    {
                        ListeDentsWorking.Remove(index);
                    }
                }

                for (int index = 71; index < 86; index++)
                {
                    if (ListeDentsWorking.Contains(index))
                    {
                        ListeDentsWorking.Remove(index);
                    }
                }

                if (ListeDentsWorking.Contains(6))
                {
                    ListeDentsWorking.Remove(6);
                }

                if (ListeDentsWorking.Contains(7))
                {
                    ListeDentsWorking.Remove(7);
                }

                if (ListeDentsWorking.Contains(8))
                {
                    ListeDentsWorking.Remove(8);
                }

                if (ListeDentsWorking.Contains(30))
                {
                    ListeDentsWorking.Remove(30);
                }

                if (ListeDentsWorking.Contains(40))
                {
                    ListeDentsWorking.Remove(40);
                }
            }

            // Runs last, so 0 overrides everything before it and leaves exactly [1, 2].
            if (ListeDentsWorking.Contains(0))      // les supérieures et inférieures
            {
                ListeDentsWorking.Clear();
                ListeDentsWorking.Add(1);
                ListeDentsWorking.Add(2);
            }
            #endregion

            // The working list [4, 36] was expanded above to 11, 12, 13, 23, 22, 21, 36 and
            // serialises as "13-23;36". Assigning Dents then rebuilds ListeDents, replaces
            // ListeDentsWorking with a new list and resets TypeExamen.
            Dents = ConvertListeDentsToStringDents(ListeDentsWorking);
            
            CheckTypeExamen();

            // Setting DialogResult needs a window opened with ShowDialog; otherwise WPF throws
            // InvalidOperationException here.
            wnd.DialogResult = true;
            wnd.Close();
        }

        /// <summary>
        /// Discards the dialog's edits by refilling the same working list instance from the
        /// committed ListeDents; Dents is not touched.
        /// </summary>
        private void OnAnnuleSelectionDent(Window wnd)
        {
            _listeDentsWorking.Clear();
            _listeDentsWorking.AddRange(_listeDents);

            wnd.DialogResult = false;
            wnd.Close();
        }

        /// <summary>
        /// Sets the exam type and, for three of the types, picks and adds the act at once; the
        /// other types clear ActeSelected so the user picks one and adds it with
        /// AddActePatientCommand.
        /// </summary>
        private void OnTypeExamenSelected(string param)
        {
            EnumTypeExamen nTypeExamen = EnumTypeExamen.Aucun;
            // When parsing fails, TryParse writes the enum's default value into nTypeExamen, which
            // replaces the Aucun it was initialised with.
            Enum.TryParse<EnumTypeExamen>(param, out nTypeExamen);
            TypeExamen = nTypeExamen;

            // Adds one HBQK061 act per sector; with teeth 11 to 13 and 36 that gives two acts,
            // "11-13" and "36".
            if (TypeExamen == EnumTypeExamen.Complementaire && _dicoDentsParSecteur != null)
            {
                // foreach enumerates the dictionary it read at the start. If RazAssistant clears
                // Dents during an insert, the field is replaced by a new dictionary, but the loop
                // still visits every original sector. From the second sector on, TypeExamen is
                // already Aucun, so CheckTypeExamen no longer filters those inserts.
                foreach(var pSecteur in _dicoDentsParSecteur)
                {
                    ActeSelected = _listeActeRadio.Where(x => x.CodeActeCCAM == "HBQK061").SingleOrDefault();
                    // The sector's teeth are stored on the shared catalogue entry. The insert
                    // copies them instead of Dents. The value is cleared after the loop, so
                    // later inserts of this entry take Dents.
                    ActeSelected.Dents = ConvertListeDentsToStringDents(pSecteur.Value);
                    OnInsererActePatient();
                }
                _listeActeRadio.Where(x => x.CodeActeCCAM == "HBQK061").SingleOrDefault().Dents = null;
            }
            else if (TypeExamen == EnumTypeExamen.Panoramique)
            {
                // The panoramic act does not depend on the sector count; OnInsererActePatient
                // still checks that only arch codes are selected.
                ActeSelected = _listeActeRadio.Where(x => x.CodeActeCCAM == "HBQK002").SingleOrDefault();
                OnInsererActePatient();
            }
            else if (TypeExamen == EnumTypeExamen.Diagnostic)
            {
                // Same choice as the NombreSecteurSelected setter, followed by an immediate
                // insert; no act is added when no diagnostic entry has this count.
                ActeSelected = _listeActeRadio.Where(x => x.NombreSecteurs == NombreSecteurSelected && x.IsDiagnostic == true).SingleOrDefault();
                
                if(ActeSelected != null)
                {
                    ActeSelected.IsBitewing = false;
                    OnInsererActePatient();
                }
            }
            else
            {
                // Endodontique, ConeBeam, Status, Aucun and unparsed values all land here.
                ActeSelected = null;
            }
        }

        private void OnActeRadioSelected(string id)
        {
            // An unknown ID yields null, which also disables the add button through ActeSelected.
            ActeRadio pActe = _listeActeRadio.Where(x => x.ID == id).SingleOrDefault();
            
            ActeSelected = pActe;
        }

        /// <summary>
        /// Writes to the shared catalogue entry; the value reaches the patient list only when the
        /// act is next inserted, because insertion copies IsBitewing.
        /// </summary>
        private void OnBitewingChecked(bool bChecked)
        {
            if(ActeSelected != null)
            {
                ActeSelected.IsBitewing = bChecked;
            }
        }

        /// <summary>
        /// Adds the selected act to the patient list, then calls RazAssistant. Does nothing when no
        /// act is selected, or when the exam does not fit the teeth (CheckTypeExamen drops it).
        /// </summary>
        private void OnInsererActePatient()
        {
            // Runs before the null test because it may set ActeSelected to null when the teeth do
            // not suit the exam.
            CheckTypeExamen();
            if (ActeSelected != null)
            {
                if (TypeExamen == EnumTypeExamen.Diagnostic)
                {
                    // ConvertDemiBoucheDents turns a lone arch code into its 16 teeth. This
                    // assignment resets TypeExamen to Aucun, and beforehand, with the type still
                    // Diagnostic, it re-picks ActeSelected for the new sector count.
                    Dents = ConvertDemiBoucheDents(Dents);

                    // Because every diagnostic add merges into an existing one, the list keeps at
                    // most one diagnostic act, and SingleOrDefault relies on that.
                    ActeRadio pActeDiag = ListeActePatient.Where(x => x.IsDiagnostic == true).SingleOrDefault();
                    if (pActeDiag != null)
                    {
                        // An existing act with "11-13" plus a new "21" gives teeth 11, 12, 13 and
                        // 21. These form four adjacent teeth, hence two sectors, so the act is
                        // moved to HBQK191 with Dents "13-21".
                        List<int> lstDents = ConvertStringDentsToListeDents(pActeDiag.Dents + ";" + Dents);
                        lstDents.Sort();
                        Dictionary<int, List<int>> dicoDentsParSecteur = CalculNombreSecteur(lstDents);

                        int nbSecteurs = dicoDentsParSecteur != null ? dicoDentsParSecteur.Count : 0;

                        // When the merged teeth keep the same sector count, only the tooth string
                        // changes.
                        if (pActeDiag.NombreSecteurs == nbSecteurs)
                        {
                            pActeDiag.Dents = ConvertListeDentsToStringDents(lstDents);
                        }
                        else
                        {
                            ActeRadio pActeFind = _listeActeRadio.Where(x => x.NombreSecteurs == nbSecteurs && x.IsDiagnostic == true).SingleOrDefault();
                            // A merged count of 0 or above 12 has no diagnostic entry; the method
                            // then returns with the patient list and the assistant state
                            // unchanged.
                            if(pActeFind == null)
                            {
                                return;
                            }

                            // Updates the patient's existing act in place instead of adding a
                            // second one; its ID is left as it was.
                            pActeDiag.Dents = ConvertListeDentsToStringDents(lstDents);
                            pActeDiag.CodeActeCCAM = pActeFind.CodeActeCCAM;
                            pActeDiag.Description = pActeFind.Description;
                            pActeDiag.IsBitewing = false;
                            pActeDiag.NombreSecteurs = pActeFind.NombreSecteurs;
                            pActeDiag.IsDiagnostic = pActeFind.IsDiagnostic;
                        }
                        RazAssistant();
                        return;
                    }
                }
                else
                {
                    if(TypeExamen == EnumTypeExamen.Endodontique)
                    {
                        // This dictionary cannot be null here. CheckTypeExamen already cleared
                        // ActeSelected when ListeDents holds both arches, and both values come
                        // from the same list in the ListeDents setter.
                        foreach(var pSecteur in _dicoDentsParSecteur)
                        {
                            // One act per sector, each carrying only that sector's teeth; ID is
                            // not copied onto these entries.
                            ListeActePatient.Add(new ActeRadio()
                            {
                                CodeActeCCAM = ActeSelected.CodeActeCCAM,
                                Description = ActeSelected.Description,
                                IsBitewing = ActeSelected.IsBitewing,
                                NombreSecteurs = ActeSelected.NombreSecteurs,
                                Dents = ConvertListeDentsToStringDents(pSecteur.Value),
                                IsDiagnostic = ActeSelected.IsDiagnostic
                            });
                        }
                        RazAssistant();
                        return;
                    }
                    else if (TypeExamen == EnumTypeExamen.Panoramique  || TypeExamen == EnumTypeExamen.ConeBeam)
                    {
                        // The round trip normalises the string, for example "1" becomes "01"; the
                        // assignment also resets TypeExamen, which RazAssistant does anyway.
                        string szDents = ConvertListeDentsToStringDents(ConvertStringDentsToListeDents(Dents));

                        Dents = szDents;
                        // CheckTypeExamen only lets these exams through with no specific teeth, so
                        // an empty selection is written as both arches.
                        if (string.IsNullOrEmpty(Dents))
                        {
                            Dents = "01;02";
                        }
                    }
                    else if(TypeExamen == EnumTypeExamen.Status)
                    {
                        if (ActeSelected.CodeActeCCAM == "HBQK093")
                        {
                            // Fixed set of 13 teeth, one per sector of the 13-sector act.
                            Dents = "18;17;15;12;22;25;28;48;45;42;32;35;38";
                        }
                        else if(ActeSelected.CodeActeCCAM == "HBQK041")
                        {
                            if(string.IsNullOrEmpty(Dents))
                                Dents = "01;02";
                        }
                    }
                }

                // The catalogue entry's own Dents wins when set, which is how the Complementaire
                // loop passes each sector's teeth; otherwise the current selection is used.
                ListeActePatient.Add(new ActeRadio()
                {
                    ID = ActeSelected.ID,
                    CodeActeCCAM = ActeSelected.CodeActeCCAM,
                    Description = ActeSelected.Description,
                    IsBitewing = ActeSelected.IsBitewing,
                    NombreSecteurs = ActeSelected.NombreSecteurs,
                    Dents = string.IsNullOrEmpty(ActeSelected.Dents) ? Dents : ActeSelected.Dents,
                    IsDiagnostic = ActeSelected.IsDiagnostic
                });

                // After the 13-sector act, the selection becomes both arches; it stays so only
                // when IsKeepListeDents or IsOngletV3 keeps Dents.
                if (ActeSelected.CodeActeCCAM == "HBQK093")
                {
                    Dents = "01;02";
                }
                // Clears the exam type and the act, and the teeth unless they are kept.
                RazAssistant();
            }
        }
        
        /// <summary>
        /// Restores the working list the same way as cancel, but closes with a true result; nothing
        /// is added to the patient list here.
        /// </summary>
        private void AddQuitActePatient(Window wnd)
        {
            _listeDentsWorking.Clear();
            _listeDentsWorking.AddRange(_listeDents);

            wnd.DialogResult = true;
            wnd.Close();
        }

        private void OnRemoveActePatient(object obj)
        {
            if (obj is ActeRadio)
            {
                ListeActePatient.Remove(obj as ActeRadio);
            }
        }

        /// <summary>
        /// Subscribers get the live collection, and it is cleared right after the call, so a
        /// handler that keeps the reference without copying its items will find it empty.
        /// </summary>
        private void OnAddActeDirect()
        {
            if (AddActes != null)
                AddActes(ListeActePatient);

            ListeActePatient.Clear();
        }
        #endregion

        /// <summary>
        /// Parses a ';' separated string into codes, sorted in ascending order and without
        /// duplicates. Empty or null input gives an empty list.
        /// </summary>
        private List<int> ConvertStringDentsToListeDents(string chaineListeDents)
        {
            List<int> lstDentsRetour = new List<int>();
            if (string.IsNullOrEmpty(chaineListeDents))
            {
                return lstDentsRetour;
            }

            // Sort keys give the position of each tooth along its arch, which is what a range like
            // "13-22" walks through.
            int[] tabDentTri = GetTabTriDent();

            string[] tabSz = chaineListeDents.Split(new char[] { ';' });

            foreach (var elem in tabSz)
            {
                int posTirt = elem.IndexOf("-");
                                
                // A single item without '-' is a plain code.
                if (posTirt == -1)
                {
                    int num = -1;

                    if (int.TryParse(elem, out num))
                    {
                        // Accepted single codes are 0 to 8, quadrant codes with teeth 10 to 48,
                        // and deciduous 51–55, 61–65, 71–75 and 81–85. Other numbers, unparseable
                        // items and repeats are skipped silently.
                        if ((((num >= 0 && num <= 8) || (num >= 10 && num <= 18) ||
                            (num >= 20 && num <= 28) || (num >= 30 && num <= 38) ||
                            (num >= 40 && num <= 48)) || 
                            (num >= 51 && num <= 55) || (num >= 61 && num <= 65) ||
                            (num >= 71 && num <= 75) || (num >= 81 && num <= 85)) && !lstDentsRetour.Contains(num))
                        {
                            lstDentsRetour.Add(num);
                        }
                    }
                }
                else
                {
                    // The item is split at its first '-', so "-5" has an empty start and fails to
                    // parse.
                    string szDebut = elem.Substring(0, posTirt);
                    string szFin = elem.Substring(posTirt + 1);

                    int debut = -1;
                    int fin = -1;

                    // A range whose ends do not parse is skipped without affecting other items.
                    if (int.TryParse(szDebut, out debut) && int.TryParse(szFin, out fin))
                    {
                        //toujours debut doit être inférieur à fin
                        if (fin < debut)
                        {
                            int num = debut;
                            debut = fin;
                            fin = num;
                        }

                        // A range must stay inside one group: sextants 3–5 or 6–8, the upper teeth
                        // 10–28 or the lower teeth 30–48 (not ending on 19, 20, 39 or 40), or one
                        // deciduous arch. Any other range, such as "18-38", empties the whole
                        // result.
                        if((debut >= 3 && fin <= 5) || (debut >= 6 && fin <= 8) || 
                            (debut >= 10 && fin <= 28 && !((debut == 19 || debut == 20) || (fin == 19 || fin == 20))) ||
                            (debut >= 30 && fin <= 48 && !((debut == 39 || debut == 40) || (fin == 39 || fin == 40))) ||
                            (debut >= 51 && fin <= 65 && ((debut < 56) || (debut > 60)) && ((fin < 56) || (fin > 60))) ||
                            (debut >= 71 && fin <= 85 && ((debut < 76) || (debut > 80)) && ((fin < 76) || (fin > 80))))
                        {
                            // For "13-22" the keys are 56 and 60; walking 56 to 60 and mapping
                            // back gives teeth 13, 12, 11, 21 and 22.
                            int cleDebut = tabDentTri[debut];
                            int cleFin = tabDentTri[fin];
                            if (cleDebut > cleFin)
                            {
                                int val = cleDebut;
                                cleDebut = cleFin;
                                cleFin = val;
                            }
                            for (int num = cleDebut; num <= cleFin; num++)
                            {
                                int pos = -1;
                                // Reverse lookup: the first table position holding this key is the
                                // tooth number.
                                for (pos = 0; pos < 100; pos++)
                                {
                                    if (tabDentTri[pos] == num)
                                        break;
                                }

                                if (pos != -1 && !lstDentsRetour.Contains(pos))
                                {
                                    lstDentsRetour.Add(pos);
                                }
                            }
                        }
                        else
                        {
                            lstDentsRetour.Clear();
                            return lstDentsRetour;
                        }
                    }
                }
            }

            lstDentsRetour.Sort();
            // 0 means both arches and replaces everything else; "0;36" gives [1, 2].
            if (lstDentsRetour.Contains(0))
            {
                lstDentsRetour.Clear();
                lstDentsRetour.Add(1);
                lstDentsRetour.Add(2);
            }

            return lstDentsRetour;
        }

        /// <summary>
        /// Serialises codes in arch order and compresses each run of adjacent teeth into a range,
        /// for example [11, 12, 13, 21, 36] gives "13-21;36". The input list is rewritten in place
        /// into arch order, so the caller's list ends up reordered.
        /// </summary>
        private string ConvertListeDentsToStringDents(List<int> lstDents)
        {
            if(lstDents == null || lstDents.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder szbuf = new StringBuilder();
            string szResultat = string.Empty;
            string szTemp = string.Empty;
            int[] tabDentTri = GetTabTriDent();
            List<int> lstConvert = new List<int>();
            int index = 0;
            // Converts each code to its sort key so that sorting follows the arch, not the
            // numbers.
            for(index = 0; index < lstDents.Count; index++)
            {
                lstConvert.Add(tabDentTri[lstDents[index]]);
            }
            lstConvert.Sort();

            index = 0;
            // Writes the codes back into the caller's list in key order, for example 13, 12, 11,
            // 21, 36.
            foreach(int num in lstConvert)
            {
                int pos = -1;
                for(pos = 0; pos < 100; pos++)
                {
                    if (tabDentTri[pos] == num)
                        break;
                }

                if(pos != -1)
                    lstDents[index++] = pos;
            }
            index = 0;            
            // iLast holds the first code of the current run of consecutive keys, or -1 when no run
            // is open.
            int iLast = -1;
            do
            {                
                if(iLast == -1)
                {
                    // A run opens only when the next key follows this one; a code with no adjacent
                    // neighbour is written on its own.
                    if (index < lstDents.Count - 1 &&
                        tabDentTri[lstDents[index + 1]] == (tabDentTri[lstDents[index]] + 1))
                    {
                        iLast = lstDents[index];                        
                    }
                    else
                    {                        
                        // Codes are written with two digits, so 1 becomes "01".
                        szbuf.Append(lstDents[index].ToString("D2"));
                        szbuf.Append(";");
                    }
                }

                if (iLast != -1)
                {
                    // The run closes at a gap in the keys or at the last element, and the current
                    // element ends it.
                    if ((index < lstDents.Count - 1 &&
                        (tabDentTri[lstDents[index + 1]]) != (tabDentTri[lstDents[index]] + 1)) ||
                        index == lstDents.Count - 1)
                    {
                        // Runs inside a quadrant that read downward by number, such as 13, 12, 11,
                        // are written low to high as "11-13"; a two-tooth run such as 12, 11 is
                        // written as "11;12".
                        if(iLast > lstDents[index] && (iLast / 10 == lstDents[index] / 10))
                        {
                            if (iLast > lstDents[index] + 1)
                            {
                                szTemp = string.Format("{0:D2}-{1:D2};", lstDents[index], iLast);
                            }
                            else
                            {
                                szTemp = string.Format("{0:D2};{1:D2};", lstDents[index], iLast);
                            }
                        }
                        else if (iLast < lstDents[index] + 1 && iLast > 10)
                        {                            
                            // Upward runs, including those crossing the midline, keep their order:
                            // 13 through 23 is written as "13-23", which the parser expands back
                            // through the same keys.
                            szTemp = string.Format("{0:D2}-{1:D2};", iLast, lstDents[index]);
                        }
                        else
                        {
                            szTemp = string.Format("{0:D2};{1:D2};", iLast, lstDents[index]);
                        }

                        szbuf.Append(szTemp);

                        iLast = -1;
                    }
                }

                index++;
            } while (index < lstDents.Count && index < 32); //on force la boucle car on doit avoir 32 dents réelles pour en avoir au maximum 16 représentant la côte.            
            
            if (szbuf.Length > 0)
            {
                // Drops the trailing ';' that every written item ends with.
                szbuf.Remove(szbuf.Length - 1, 1);
            }
            szResultat = szbuf.ToString();
            if(szResultat == "-1")
            {
                szResultat = string.Empty;
            }
            return szResultat;
        }

        /// <summary>
        /// Builds the sort-key table indexed by code (0 to 99). Adjacent teeth along an arch get
        /// consecutive keys, which both the parser and the serialiser rely on. Positions that match
        /// no rule keep the array default 0, for example 9, 19 and 29.
        /// </summary>
        private int[] GetTabTriDent()
        {
            int[] iTabDentTri = new int[100];

            for(int pos = 0; pos < 100; pos++)
            {
                if(pos <= 2)
                {
                    // Codes 0, 1 and 2 get keys 0, 2 and 4, so they are never adjacent to each
                    // other.
                    iTabDentTri[pos] = pos * 2;
                }
                else if(pos >= 3 && pos <= 5)
                {
                    // Sextants 3 to 5 get keys 13 to 15, which lets the range "3-5" cover all
                    // three.
                    iTabDentTri[pos] = 10 + pos;
                }
                else if(pos >= 6 && pos <= 8)
                {
                    // Sextants 6 to 8 get keys 26 to 28.
                    iTabDentTri[pos] = 20 + pos;
                }
                else if(pos == 10 || pos == 20 || pos == 30 || pos == 40)
                {
                    // Quadrant codes 10, 20, 30 and 40 get keys 34, 36, 38 and 40.
                    iTabDentTri[pos] = ((30) + (pos / 10 + 1) * 2);
                }
                else
                {
                    // Tooth 26 gives quadrant 1 and numero 5; tooth 51 gives quadrant 4 and numero
                    // 0.
                    int quadrant = pos / 10 - 1;
                    int numero = pos % 10 - 1;

                    int val = -1;
                    #region Obtenir l'index pos selon le numéro dans le quadrant
                    // Permanent quadrants accept positions 1 to 8 and deciduous quadrants 1 to 5;
                    // anything else keeps key 0.
                    if ((quadrant >= 0 && quadrant <= 3 && numero >= 0 && numero <= 7) ||
                        (quadrant >= 4 && quadrant <= 7 && numero >= 0 && numero <= 4))
                    {
                        switch (quadrant)
                        {
                            case 0:
                                // Teeth 18 down to 11 get keys 51 to 58, so 11 sits next to 21 in
                                // the next case.
                                val = 50 + 8 - numero;
                                break;

                            case 1:
                                // Teeth 21 to 28 get keys 59 to 66.
                                val = 59 + numero;
                                break;

                            case 2:
                                // Teeth 38 down to 31 get keys 101 to 108.
                                val = 100 + 8 - numero;
                                break;

                            case 3:
                                // Teeth 41 to 48 get keys 109 to 116, continuing after 31.
                                val = 109 + numero;
                                break;

                            case 4:
                                // Deciduous teeth 55 down to 51 get 201 to 205, and 61 to 65 get
                                // 206 to 210; 71–75 and 81–85 follow the same pattern from 301.
                                val = 205 - numero;
                                break;

                            case 5:
                                val = 206 + numero;
                                break;

                            case 6:
                                val = 305 - numero;
                                break;

                            case 7:
                                val = 306 + numero;
                                break;
                        }

                        iTabDentTri[pos] = val;
                    }
                    #endregion
                }
            }

            return iTabDentTri;
        }

        /// <summary>
        /// Splits the teeth into sectors of at most three adjacent teeth and returns them keyed 0,
        /// 1, 2…. For "11-13;21-23;36" the keys are 56 to 61 and 103, which gives the sectors {13,
        /// 12, 11}, {21, 22, 23} and {36}, so the count is 3. Returns null when both arches are
        /// selected.
        /// </summary>
        private Dictionary<int, List<int>> CalculNombreSecteur(List<int> listDents)
        {
            List<int> lstDentsReelles = new List<int>();

            foreach (int num in listDents)
            {
                // A deciduous tooth counts as the permanent tooth 40 below it (55 as 15, 85 as
                // 45), unless that tooth is already in the input.
                if(num > 50)
                {
                    if (!listDents.Contains(num - 40))
                    {
                        lstDentsReelles.Add(num - 40);
                    }
                }
                else if(num > 10 && num != 20 && num != 30 && num != 40)
                {
                    // Keeps permanent teeth; codes 0, 3 to 8, 10, 20, 30 and 40 fall through every
                    // branch and are not counted.
                    lstDentsReelles.Add(num);
                }
                else if(num == 1 || num == 2)
                {
                    lstDentsReelles.Add(num);
                }
            }

            // Returns before the CheckTypeExamen call at the end; callers treat null as 0 sectors.
            if (lstDentsReelles.Contains(1) && lstDentsReelles.Contains(2))
                return null;

            // A lone arch code counts as all 16 of its teeth, giving at least 6 sectors.
            if (lstDentsReelles.Contains(1))
            {
                lstDentsReelles.Remove(1);
                if (!lstDentsReelles.Contains(11))
                {
                    lstDentsReelles.Add(11);
                }

                if (!lstDentsReelles.Contains(12))
                {
                    lstDentsReelles.Add(12);
                }

                if (!lstDentsReelles.Contains(13))
                {
                    lstDentsReelles.Add(13);
                }

                if (!lstDentsReelles.Contains(14))
                {
                    lstDentsReelles.Add(14);
                }

                if (!lstDentsReelles.Contains(15))
                {
                    lstDentsReelles.Add(15);
                }

                if (!lstDentsReelles.Contains(16))
                {
                    lstDentsReelles.Add(16);
                }

                if (!lstDentsReelles.Contains(17))
                {
                    lstDentsReelles.Add(17);
                }

                if (!lstDentsReelles.Contains(18))
                {
                    lstDentsReelles.Add(18);
                }

                if (!lstDentsReelles.Contains(21))
                {
                    lstDentsReelles.Add(21);
                }

                if (!lstDentsReelles.Contains(22))
                {
                    lstDentsReelles.Add(22);
                }

                if (!lstDentsReelles.Contains(23))
                {
                    lstDentsReelles.Add(23);
                }

                if (!lstDentsReelles.Contains(24))
                {
                    lstDentsReelles.Add(24);
                }

                if (!lstDentsReelles.Contains(25))
                {
                    lstDentsReelles.Add(25);
                }

                if (!lstDentsReelles.Contains(26))
                {
                    lstDentsReelles.Add(26);
                }

                if (!lstDentsReelles.Contains(27))
                {
                    lstDentsReelles.Add(27);
                }

                if (!lstDentsReelles.Contains(28))
                {
                    lstDentsReelles.Add(28);
                }
            }
            else if (lstDentsReelles.Contains(2))
            {
                lstDentsReelles.Remove(2);
                if (!lstDentsReelles.Contains(31))
                {
                    lstDentsReelles.Add(31);
                }

                if (!lstDentsReelles.Contains(32))
                {
                    lstDentsReelles.Add(32);
                }

                if (!lstDentsReelles.Contains(33))
                {
                    lstDentsReelles.Add(33);
                }

                if (!lstDentsReelles.Contains(34))
                {
                    lstDentsReelles.Add(34);
                }

                if (!lstDentsReelles.Contains(35))
                {
                    lstDentsReelles.Add(35);
                }

                if (!lstDentsReelles.Contains(36))
                {
                    lstDentsReelles.Add(36);
                }

                if (!lstDentsReelles.Contains(37))
                {
                    lstDentsReelles.Add(37);
                }

                if (!lstDentsReelles.Contains(38))
                {
                    lstDentsReelles.Add(38);
                }

                if (!lstDentsReelles.Contains(41))
                {
                    lstDentsReelles.Add(41);
                }

                if (!lstDentsReelles.Contains(42))
                {
                    lstDentsReelles.Add(42);
                }

                if (!lstDentsReelles.Contains(43))
                {
                    lstDentsReelles.Add(43);
                }

                if (!lstDentsReelles.Contains(44))
                {
                    lstDentsReelles.Add(44);
                }

                if (!lstDentsReelles.Contains(45))
                {
                    lstDentsReelles.Add(45);
                }

                if (!lstDentsReelles.Contains(46))
                {
                    lstDentsReelles.Add(46);
                }

                if (!lstDentsReelles.Contains(47))
                {
                    lstDentsReelles.Add(47);
                }

                if (!lstDentsReelles.Contains(48))
                {
                    lstDentsReelles.Add(48);
                }
            }

            int[] tabTriDent = GetTabTriDent();
            for(int index = 0; index < lstDentsReelles.Count; index++)
            {
                // Works on sort keys from here on, so adjacency along the arch is just key + 1.
                lstDentsReelles[index] = tabTriDent[lstDentsReelles[index]];
            }

            lstDentsReelles.Sort();

            int iDent = 0;
            int iSecteur = 0;
            Dictionary<int, List<int>> ListeDentsParSecteur = new Dictionary<int, List<int>>();
            ListeDentsParSecteur.Add(iSecteur, new List<int>());
            // Each tooth is added to the sector when the next one is examined; iDent counts how
            // many adjacent teeth the current sector holds.
            for (int pos = 1; pos < lstDentsReelles.Count; pos++)
            {
                if (lstDentsReelles[pos - 1] + 1 == lstDentsReelles[pos])
                {
                    ListeDentsParSecteur[iSecteur].Add(lstDentsReelles[pos - 1]);
                    iDent++;
                    // Caps a run at three teeth: six adjacent teeth give {18, 17, 16} and {15, 14,
                    // 13}, and seven give a third sector of one.
                    if(iDent == 3)
                    {
                        iSecteur++;
                        iDent = 0;
                        ListeDentsParSecteur.Add(iSecteur, new List<int>());
                    }
                }
                else
                {
                    // A gap always closes the current sector, even when it holds fewer than three
                    // teeth.
                    ListeDentsParSecteur[iSecteur].Add(lstDentsReelles[pos - 1]);
                    iSecteur++;
                    iDent = 0;
                    ListeDentsParSecteur.Add(iSecteur, new List<int>());
                }
            }
            if(lstDentsReelles.Count > 0)
            {
                // The last tooth is never added inside the loop, so it is added here to whichever
                // sector is open.
                ListeDentsParSecteur[iSecteur].Add(lstDentsReelles[lstDentsReelles.Count - 1]);
                iSecteur++;
            }
            for(int pos = 0; pos < iSecteur; pos++)
            {
                for(int key = 0; key < ListeDentsParSecteur[pos].Count; key++)
                {
                    // Turns each key back into its tooth code by finding the first table position
                    // holding that key.
                    ListeDentsParSecteur[pos][key] = tabTriDent.Select((s, i) => new { s, i }).Where(t => t.s == ListeDentsParSecteur[pos][key]).Select(t => t.i).FirstOrDefault();
                }
            }

            // Side effect: revalidates the exam type against ListeDents (not against the list
            // passed in) before returning.
            CheckTypeExamen();
            return ListeDentsParSecteur;
        }
        
        /// <summary>
        /// Resets the assistant after an add; Dents is cleared first, which also recomputes the
        /// sectors, then the exam type and the act are dropped.
        /// </summary>
        private void RazAssistant()
        {
            if (!IsKeepListeDents && !IsOngletV3)
            {
                Dents = string.Empty;
            }

            TypeExamen = EnumTypeExamen.Aucun;
            ActeSelected = null;
        }

        /// <summary>
        /// Drops the exam type and the act when the selected teeth do not suit the exam; the Aucun
        /// and Status types are never changed here.
        /// </summary>
        private void CheckTypeExamen()
        {
            if (TypeExamen == EnumTypeExamen.Diagnostic || TypeExamen == EnumTypeExamen.Complementaire || TypeExamen == EnumTypeExamen.Endodontique)
            {
                // Exams counted per sector need some teeth and must not cover the whole mouth; a
                // single arch still passes.
                if (ListeDents.Count == 0 || ListeDents.Contains(0) || (ListeDents.Contains(1) && ListeDents.Contains(2)))
                {
                    TypeExamen = EnumTypeExamen.Aucun;
                    ActeSelected = null;
                }
            }
            else if(TypeExamen == EnumTypeExamen.Panoramique || TypeExamen == EnumTypeExamen.ConeBeam)
            {
                bool bInit = false;
                // Panoramic and cone-beam exams accept only arch codes or nothing; any code above
                // 2, whether a tooth, sextant or quadrant, rejects them.
                ListeDents.ForEach(x => bInit |= (x > 2));
                if(bInit)
                {
                    TypeExamen = EnumTypeExamen.Aucun;
                    ActeSelected = null;
                }
            }
        }

        /// <summary>
        /// When exactly one arch code is present it is replaced by that arch's 16 teeth and the
        /// result is re-serialised; "01;36" becomes "18-28;36". Otherwise the input string is
        /// returned as it came.
        /// </summary>
        private string ConvertDemiBoucheDents(string szDents)
        {
            if (string.IsNullOrEmpty(szDents))
            {
                return szDents;
            }

            List<int> lstDents = ConvertStringDentsToListeDents(szDents);
            // With both arches or neither, nothing needs expanding, and the original string (not a
            // normalised form) is returned.
            if ((lstDents.Contains(1) && lstDents.Contains(2)) || (!lstDents.Contains(1) && !lstDents.Contains(2)))
            {
                return szDents;
            }

            if (lstDents.Contains(1) && !lstDents.Contains(2))
            {
                lstDents.Remove(1);
                if (!lstDents.Contains(11))
                {
                    lstDents.Add(11);
                }

                if (!lstDents.Contains(12))
                {
                    lstDents.Add(12);
                }

                if (!lstDents.Contains(13))
                {
                    lstDents.Add(13);
                }

                if (!lstDents.Contains(14))
                {
                    lstDents.Add(14);
                }

                if (!lstDents.Contains(15))
                {
                    lstDents.Add(15);
                }

                if (!lstDents.Contains(16))
                {
                    lstDents.Add(16);
                }

                if (!lstDents.Contains(17))
                {
                    lstDents.Add(17);
                }

                if (!lstDents.Contains(18))
                {
                    lstDents.Add(18);
                }

                if (!lstDents.Contains(21))
                {
                    lstDents.Add(21);
                }

                if (!lstDents.Contains(22))
                {
                    lstDents.Add(22);
                }

                if (!lstDents.Contains(23))
                {
                    lstDents.Add(23);
                }

                if (!lstDents.Contains(24))
                {
                    lstDents.Add(24);
                }

                if (!lstDents.Contains(25))
                {
                    lstDents.Add(25);
                }

                if (!lstDents.Contains(26))
                {
                    lstDents.Add(26);
                }

                if (!lstDents.Contains(27))
                {
                    lstDents.Add(27);
                }

                if (!lstDents.Contains(28))
                {
                    lstDents.Add(28);
                }
            }
            else if (!lstDents.Contains(1) && lstDents.Contains(2))
            {
                lstDents.Remove(2);
                if (!lstDents.Contains(31))
                {
                    lstDents.Add(31);
                }

                if (!lstDents.Contains(32))
                {
                    lstDents.Add(32);
                }

                if (!lstDents.Contains(33))
                {
                    lstDents.Add(33);
                }

                if (!lstDents.Contains(34))
                {
                    lstDents.Add(34);
                }

                if (!lstDents.Contains(35))
                {
                    lstDents.Add(35);
                }

                if (!lstDents.Contains(36))
                {
                    lstDents.Add(36);
                }

                if (!lstDents.Contains(37))
                {
                    lstDents.Add(37);
                }

                if (!lstDents.Contains(38))
                {
                    lstDents.Add(38);
                }

                if (!lstDents.Contains(41))
                {
                    lstDents.Add(41);
                }

                if (!lstDents.Contains(42))
                {
                    lstDents.Add(42);
                }

                if (!lstDents.Contains(43))
                {
                    lstDents.Add(43);
                }

                if (!lstDents.Contains(44))
                {
                    lstDents.Add(44);
                }

                if (!lstDents.Contains(45))
                {
                    lstDents.Add(45);
                }

                if (!lstDents.Contains(46))
                {
                    lstDents.Add(46);
                }

                if (!lstDents.Contains(47))
                {
                    lstDents.Add(47);
                }

                if (!lstDents.Contains(48))
                {
                    lstDents.Add(48);
                }
            }

            // The lower arch alone comes out as "38-48", because its keys run from 38 across to
            // 48.
            return ConvertListeDentsToStringDents(lstDents);
        }
    }

}
