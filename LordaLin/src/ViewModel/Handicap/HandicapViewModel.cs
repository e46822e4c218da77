/*
 * Holds the seven domain groups of the handicap assessment form and prints that form for one
 * patient. Field initializers build the groups with their headings and four levels each, the
 * constructor adds them to Groupes, and ResetData resets them together. PrintCommand loads the
 * patient named by PatientId and copies each group's selected level into the FormulaireHandicap
 * field matching the group's Type. It then passes the form and PatientId to the print service.
 * PatientId must be set before the command runs, because it drives both the lookup and the
 * printing call.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using CalbeVo.Diagnostic;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using LordaLin.Services;
using System.Linq;
using Cyvelix.WebApi.Client.Services;
using System;

namespace LordaLin.ViewModel.Handicap
{
    public class HandicapViewModel : ViewModelBase
    {
        private readonly ILogManager _logger;
        private readonly IPrintFormulaireHandicapService _printFormulaireHandicapService;
        private readonly IPatientService _patientService;
        /// <summary>
        /// Plain property with no change notification; ResetData leaves it untouched, so it keeps
        /// its value across resets.
        /// </summary>
        public int PatientId { get; set; }

        /// <summary>
        /// Each domain group lists its rows in rising order Aucune, Mineure, Moderee, Majeure and
        /// starts with Aucune selected; this one sets no SubHeader and no Annexe.
        /// </summary>
        private GroupHandicapViewModel GroupeCommunication = new GroupHandicapViewModel(GroupeType.Communication)
        {
            Header = @"DOMAINE DE LA COMMUNICATION",
            SelectedValue = AdaptationPEC.Aucune,
            Datas = new ObservableCollection<LineData>()
            {
                new LineData() { TypeAdaptation = AdaptationPEC.Aucune, Libelle = @"Pas de problème de communication"  },
                new LineData() { TypeAdaptation = AdaptationPEC.Mineure, Libelle = @"Ex. Communication interpersonnelle lente; Troubles cognitifs mineurs; Malentendant; Malvoyant; Troubles de l'élocution ou de la communication verbale" },
                new LineData() { TypeAdaptation = AdaptationPEC.Moderee, Libelle = @"Ex. Communication par l'intermédiaire d'une tierce personne; Troubles cognitifs modérés; Déficience sensorielle complète" },
                new LineData() { TypeAdaptation = AdaptationPEC.Majeure, Libelle = @"Ex. Pas de communication; Troubles cognitifs sévères, Démence sévère" },
            }
        };

        /// <summary>
        /// Like the communication group, this one sets only Header, SelectedValue and Datas, so its
        /// SubHeader and Annexe stay at their defaults.
        /// </summary>
        private GroupHandicapViewModel GroupeProcFacilitatrice = new GroupHandicapViewModel(GroupeType.ProceduresFacilitatrices)
        {
            Header = "DOMAINE DES PROCEDURES FACILITATRICES (sédation consciente / hypnose / AG)",
            SelectedValue = AdaptationPEC.Aucune,
            Datas = new ObservableCollection<LineData>()
            {
                new LineData() { TypeAdaptation = AdaptationPEC.Aucune, Libelle = "Aucune procédure facilitatrice n'a été nécessaire pour réaliser l'examen ou les soins"   },
                new LineData() { TypeAdaptation = AdaptationPEC.Mineure, Libelle = "Prémédication orale pour réaliser l'examen ou les soins"  },
                new LineData() { TypeAdaptation = AdaptationPEC.Moderee, Libelle = "Sédation consciente ou hypnose pour réaliser l'examen ou les soins"  },
                new LineData() { TypeAdaptation = AdaptationPEC.Majeure, Libelle = "Anesthésie générale ou sédation profonde en présence d'un médecin anésthésiste, quelle que soit l'indication."  },
            }
        };

        /// <summary>
        /// One of two groups carrying an Annexe value, the other being the general-health group,
        /// and one of two with a SubHeader, the other being the medico-administrative group.
        /// </summary>
        private GroupHandicapViewModel GroupeCooperation = new GroupHandicapViewModel(GroupeType.Cooperation)
        {
            Header = "DOMAINE DE LA COOPERATON",
            SubHeader = @"pendant l'examen ou le soin (avec ou sans technique facilitatrice)",
            Annexe = DomaineAnnexe.Cooperation,
            SelectedValue = AdaptationPEC.Aucune,
            Datas = new ObservableCollection<LineData>()
            {
                new LineData() { TypeAdaptation = AdaptationPEC.Aucune, Libelle = @"Détendu; Coopérant" },
                new LineData() { TypeAdaptation = AdaptationPEC.Mineure, Libelle =@"Mal à l'aise; Tendu; La continuité thérapeutique est préservée mais avec beaucoup d'anxiété"},
                new LineData() { TypeAdaptation = AdaptationPEC.Moderee, Libelle = @"Réticent; Manifestation de l'opposition verbalement ou avec les mains; La séance se déroule avec difficultés" },
                new LineData() { TypeAdaptation = AdaptationPEC.Majeure, Libelle = @"Très perturbé ou totalement deconnecté; La séance est régulièrement interrompue; Réactions de fuite; Séance avec contention ou prématurément stoppée" },
            }
        };

        /// <summary>
        /// Carries DomaineAnnexe.SanteGenerale but no SubHeader, the reverse of the
        /// medico-administrative group.
        /// </summary>
        private GroupHandicapViewModel GroupeEtatGeneral = new GroupHandicapViewModel(GroupeType.SanteGenerale)
        {
            Header = "DOMAINE DE L'ETAT DE SANTE GENERALE",
            Annexe = DomaineAnnexe.SanteGenerale,
            SelectedValue = AdaptationPEC.Aucune,
            Datas = new ObservableCollection<LineData>()
            {
                new LineData() { TypeAdaptation = AdaptationPEC.Aucune, Libelle = @"Patient en bonne santé générale" },
                new LineData() { TypeAdaptation = AdaptationPEC.Mineure, Libelle = @"Patient présentant une maladie systémique légère ou bien équilibrée"  },
                new LineData() { TypeAdaptation = AdaptationPEC.Moderee, Libelle = @"Patient présentant une maladie systémique modérée ou sévère"  },
                new LineData() { TypeAdaptation = AdaptationPEC.Majeure, Libelle = @"Patient présentant une maladie systémique sévère mettant en jeu le pronostic vital" },
            }
        };

        /// <summary>
        /// No SubHeader or Annexe; its rows are the same four levels as every other group, so the
        /// form receives one of those four values for this domain.
        /// </summary>
        private GroupHandicapViewModel GroupeSanteBuccoDentaire = new GroupHandicapViewModel(GroupeType.SanteBuccoDentaire)
        {
            Header = @"DOMAINE DE L'ETAT DE SANTE BUCCO-DENTAIRE",
            SelectedValue = AdaptationPEC.Aucune,
            Datas = new ObservableCollection<LineData>()
            {
                new LineData() { TypeAdaptation = AdaptationPEC.Aucune, Libelle = @"Pas de facteur de risque particulier induisant un mauvais état bucco-dentaire" },
                new LineData() { TypeAdaptation = AdaptationPEC.Mineure, Libelle = @"Présence d'un facteur de risque uniquement en lien avec une hygiène défaillante ou une alimentation sucrée"  },
                new LineData() { TypeAdaptation = AdaptationPEC.Moderee, Libelle = @"Présence d'un facteur de risque modéré en lien avec un syndrome, une dysmorphologie, ou une maladie, ex: Troubles de la déglutition; Fente labiopalatine; Gastrostomie, Trachéotomie; Limitation de l'ouverture buccale; Spasticité"  },
                new LineData() { TypeAdaptation = AdaptationPEC.Majeure, Libelle = @"Association de plusieurs facteurs de risque en lien avec un syndrome, une dysmorphologie, ou une maladie ET en lien avec une hygiène défaillante ou une alimentation sucrée" },
            }
        };

        /// <summary>
        /// No SubHeader or Annexe; PrintCommand copies its selection into PEC_Autonomie by matching
        /// GroupeType.Autonomie.
        /// </summary>
        private GroupHandicapViewModel GroupeAutonomie = new GroupHandicapViewModel(GroupeType.Autonomie)
        {
            Header = "DOMAINE DE L'AUTONOMIE",
            SelectedValue = AdaptationPEC.Aucune,
            Datas = new ObservableCollection<LineData>()
            {
                new LineData() { TypeAdaptation = AdaptationPEC.Aucune, Libelle = @"Pas de perte d'autonomie pour accéder aux soins dentaires" },
                new LineData() { TypeAdaptation = AdaptationPEC.Mineure, Libelle = @"Besoin d'une assistance hors du cabinet dentaire ex: prises de rdv, transport par un tiers (parent, VSL, taxi); Fauteuil roulant" },
                new LineData() { TypeAdaptation = AdaptationPEC.Moderee, Libelle = @"Besoin d'un accompagnateur lors des soins ex: aide aux transferts; à la prise en charge comportementale; à la communication" },
                new LineData() { TypeAdaptation = AdaptationPEC.Majeure, Libelle = @"Ex: Besoin d'être porté lors des transferts; Interruption de la continuité des soins cause hospitalisations/épisodes aigües fréquents; Besoin de plusieurs accompagnateurs lors des soins" },
            }
        };

        /// <summary>
        /// The second group with a SubHeader; its Annexe stays unset.
        /// </summary>
        private GroupHandicapViewModel GroupeMedicoAdministrative = new GroupHandicapViewModel(GroupeType.GestionMedicoAdministrative)
        {
            Header = "DOMAINE DE LA GESTION MEDICO-ADMINISTRATIVE",
            SubHeader = "(ex: constitution du dossier médical; lien avec l'établissement, la famille, l'assistant social; contact avec la tutelle)",
            SelectedValue = AdaptationPEC.Aucune,
            Datas = new ObservableCollection<LineData>()
            {
                new LineData() { TypeAdaptation = AdaptationPEC.Aucune, Libelle = @"Pas de gestion médico-administrative particulière" },
                new LineData() { TypeAdaptation = AdaptationPEC.Mineure, Libelle = @"La gestion médico-administrative est faite par une tièrce personne (famille, assistant social, établissement, médecin traitant, ...) ou dans le cadre d'une procédure de télémédecine bucco-dentaire"},
                new LineData() { TypeAdaptation = AdaptationPEC.Moderee, Libelle = @"La gestion médico-administrative est faite par le chirurgien-dentiste avec un seul secteur (médicale, médico-social, médico-légal)" },
                new LineData() { TypeAdaptation = AdaptationPEC.Majeure, Libelle = @"La gestion médico-administrative est faite par le chirurgien-dentiste avec et entre plusieurs secteurs (médicale, médico-social, médico-légal)" },
            }
        };

        /// <summary>
        /// Filled in the constructor body; the group fields already exist at that point, because
        /// field initializers run before the constructor body.
        /// </summary>
        private ObservableCollection<GroupHandicapViewModel> groupes = new ObservableCollection<GroupHandicapViewModel>();
        private RelayCommand _printCommand;

        public HandicapViewModel(ILogManager logger, IPrintFormulaireHandicapService printFormulaireHandicapService, IPatientService patientService)
        {
            _logger = logger;
            _printFormulaireHandicapService = printFormulaireHandicapService;
            _patientService = patientService;
            // The order of these Add calls sets the order of Groupes for the view; the printed
            // form does not depend on it, since PrintCommand maps groups by Type.
            groupes.Add(GroupeCommunication);
            groupes.Add(GroupeProcFacilitatrice);
            groupes.Add(GroupeCooperation);
            groupes.Add(GroupeEtatGeneral);
            groupes.Add(GroupeSanteBuccoDentaire);
            groupes.Add(GroupeAutonomie);
            groupes.Add(GroupeMedicoAdministrative);
        }

        public void ResetData()
        {
            // Returns every group to Aucune; because the SelectedValue setter re-notifies rows
            // only on change, groups already at Aucune raise nothing.
            foreach (var item in groupes) item.SelectedValue = AdaptationPEC.Aucune;
        }

        public ObservableCollection<GroupHandicapViewModel> Groupes
        {
            get
            {
                return groupes;
            }
            set
            {
                // Replacing the collection changes what PrintCommand iterates. A type missing from
                // the new collection leaves its form field at the FormulaireHandicap default, and
                // a type listed twice ends with the later group's value.
                Set(() => Groupes, ref groupes, value);
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                // The command is created once and cached; its async lambda returns to the caller
                // at the first await, so the form is built and handed over only after the patient
                // lookup completes.
                return _printCommand ?? (_printCommand = new RelayCommand(async () =>
                {
                    var formulaire = new Model.FormulaireHandicap();
                    var patient = await _patientService.GetAsync(PatientId);
                    // With no patient found, the name and birth date stay unset and the form is
                    // still generated with the selected levels.
                    if (patient != null)
                    {
                        // Civility, last name and first name joined with single spaces.
                        formulaire.NomPrenomPatient = patient.Civ + " " + patient.Nom + " " + patient.Prenom;
                        // DateTime.MinValue counts as an unknown birth date and is stored as null.
                        formulaire.DateTNaissancePatient = patient.Client.DateNaissance > DateTime.MinValue ? patient.Client.DateNaissance : (DateTime?)null;
                    }

                    // ToList iterates a snapshot of Groupes; each group writes only the form field
                    // for its own Type, and a Type with no case writes nothing.
                    Groupes.ToList().ForEach(groupe =>
                    {
                        switch (groupe.Type)
                        {
                            case GroupeType.Autonomie:
                                formulaire.PEC_Autonomie = groupe.SelectedValue;
                                break;
                            case GroupeType.Communication:
                                formulaire.PEC_Communication = groupe.SelectedValue;
                                break;
                            case GroupeType.Cooperation:
                                formulaire.PEC_Cooperation = groupe.SelectedValue;
                                break;
                            case GroupeType.GestionMedicoAdministrative:
                                formulaire.PEC_GestionMedicoAdministrative = groupe.SelectedValue;
                                break;
                            case GroupeType.ProceduresFacilitatrices:
                                formulaire.PEC_ProceduresFacilitatrices = groupe.SelectedValue;
                                break;
                            case GroupeType.SanteBuccoDentaire:
                                formulaire.PEC_SanteBuccoDentaire = groupe.SelectedValue;
                                break;
                            case GroupeType.SanteGenerale:
                                formulaire.PEC_SanteGenerale = groupe.SelectedValue;
                                break;
                        }
                    });

                    // Reached after every group in the snapshot has been copied, so the form holds
                    // the level of each group when handed over.
                    _printFormulaireHandicapService.GenerateFormulaireHandicap(formulaire, PatientId);
                }));
            }
        }
    }
}
