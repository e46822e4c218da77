using LorlaRex.FormData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LorlaRex
{
	/// <summary>
	/// Jeu de données patients pour l'alimentation de J-exchange
	/// </summary>
	/// <remarks>C#</remarks>
	[Guid("AC7BBBC3-4B9B-4FDB-85D8-272AB246FE4C")]
	[ProgId("LorlaRex.CyvelixPadManager")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class PatientData : ICyvelixPadPatientData
	{
		/// <summary>
		/// Identifiant patient
		/// </summary>
		public Int32	Id { get; set; }
		/// <summary>
		/// Nom de famille patient
		/// </summary>
		public String	Nom { get; set; }
		/// <summary>
		/// Prénom patient
		/// </summary>
		public String	Prenom { get; set; }
		/// <summary>
		/// Date de naissance patient (jj/mm/aaaa)
		/// </summary>
		public String	DateNaissance { get; set; }
		/// <summary>
		/// Vocable patient (M, Mme, Mlle, ......)
		/// </summary>
		public String	Civilite { get; set; }
		/// <summary>
		/// Sexe patient (01: M, 2: F)
		/// </summary>
		public Int32	Sexe { get; set; }
		/// <summary>
		/// Numéro de sécurité sociale patient
		/// </summary>
		public String	NumeroSecu { get; set; }
		/// <summary>
		/// Adresse 1 patient
		/// </summary>
		public String	Adresse1 { get; set; }
		/// <summary>
		/// Adresse 2 patient
		/// </summary>
		public String	Adresse2 { get; set; }
		/// <summary>
		/// Code postal
		/// </summary>
		public String	CodePostal { get; set; }
		/// <summary>
		/// Ville
		/// </summary>
		public String	Ville { get; set; }
		/// <summary>
		/// Téléphone 1
		/// </summary>
		public String	Tel1 { get; set; }
		/// <summary>
		/// Téléphone 2
		/// </summary>
		public String	Tel2 { get; set; }
		/// <summary>
		/// Téléphone 3
		/// </summary>
		public String	Tel3 { get; set; }
		/// <summary>
		/// Adresse de messagerie electronique
		/// </summary>
		public String	Email { get; set; }
		/// <summary>
		/// Nom complet (SS | DDMMYYYY) du document Consentement (au format PDF)
		/// </summary>
		public String	ConsentementPDF { get; set; }
		/// <summary>
		/// Nom complet (SS | DDMMYYYY) du document Questionnaire Médical (au format PDF)
		/// </summary>
		public String	QMedicalPDF { get; set; }
		/// <summary>
		/// Indicateur d'alimentation des données patient
		/// </summary>
		public bool IsPatientData { get; set; }
		/// <summary>
		/// Indicateur d'alimentation du document Consentement
		/// </summary>
		public bool IsCEclaireData { get; set; }
		/// <summary>
		/// Indicateur d'alimentation du document Questionnaire Médical (almentation J-Pad généré par CyvelixPad)
		/// </summary>
		public bool IsQMedicalData { get; set; }
		/// <summary>
		/// Motif de consultation
		/// </summary>
		public String	QM_MotifConsultation { get; set; }
		/// <summary>
		/// Motif de changement de prat
		/// </summary>
		public String	QM_MotifChangePrat { get; set; }
		/// <summary>
		/// Nom médecin traitant
		/// </summary>
		public String	QM_MedTraitant { get; set; }
		/// <summary>
		/// Ville médecin traitant
		/// </summary>
		public String	QM_MedVille { get; set; }
		/// <summary>
		/// Téléphone portable médecin traitant
		/// </summary>
		public String	QM_TelMed { get; set; }
		/// <summary>
		/// Date Dernière prise de sang
		/// </summary>
		public String	QM_DateSang { get; set; }
		/// <summary>
		/// Date Dernier Contrôle dentaire
		/// </summary>
		public String	QM_DateCtrlDent { get; set; }
		/// <summary>
		/// Date Dernier détartrage
		/// </summary>
		public String	QM_DateDetartrage { get; set; }
		/// <summary>
		/// Prise médicament avec ou sans ordonnance
		/// </summary>
		public Int32	QM_PriseMedicament { get; set; }
		/// <summary>
		/// Liste des médicaments
		/// </summary>
		public String	QM_Medicaments { get; set; }
		/// <summary>
		/// Mois début des médicaments
		/// </summary>
		public String	QM_DebutMedicament { get; set; }
		/// <summary>
		/// Cause de la prise de médicament
		/// </summary>
		public String	QM_CauseMedicament { get; set; }
		/// <summary>
		/// Cardio-vasculaire
		/// </summary>
		public Int32	QM_Cardio { get; set; }
		/// <summary>
		/// Poumon
		/// </summary>
		public Int32	QM_Poumon { get; set; }
		/// <summary>
		/// Nerveux
		/// </summary>
		public Int32	QM_Nerveux { get; set; }
		/// <summary>
		/// Gastro-intestinal
		/// </summary>
		public Int32	QM_Digestif { get; set; }
		/// <summary>
		/// Circulatoire
		/// </summary>
		public Int32	QM_Circulatoire { get; set; }
		/// <summary>
		/// Dialyse
		/// </summary>
		public Int32	QM_Dialyse { get; set; }
		/// <summary>
		/// Ablation des surrénales
		/// </summary>
		public Int32	QM_Ablation { get; set; }
		/// <summary>
		/// Greffe
		/// </summary>
		public Int32	QM_Greffe { get; set; }
		/// <summary>
		/// Glaucome
		/// </summary>
		public Int32	QM_Glaucome { get; set; }
		/// <summary>
		/// DLMA
		/// </summary>
		public Int32	QM_DLMA { get; set; }
		/// <summary>
		/// Diabète Type 1
		/// </summary>
		public Int32	QM_Type1 { get; set; }
		/// <summary>
		/// Diabète Type 2
		/// </summary>
		public Int32	QM_Type2 { get; set; }
		/// <summary>
		/// Problème thyroidien hypo ou hyperthyroidie
		/// </summary>
		public Int32	QM_Thyroide { get; set; }
		/// <summary>
		/// Hépatite A
		/// </summary>
		public Int32	QM_HepatA { get; set; }
		/// <summary>
		/// Hépatite B
		/// </summary>
		public Int32	QM_HepatB { get; set; }
		/// <summary>
		/// Hépatite C
		/// </summary>
		public Int32	QM_HepatC { get; set; }
		/// <summary>
		/// Maladie immunitaire ou déficit immunitaire
		/// </summary>
		public Int32	QM_Immuno { get; set; }
		/// <summary>
		/// Herpès
		/// </summary>
		public Int32	QM_Herpes { get; set; }
		/// <summary>
		/// Ménopause
		/// </summary>
		public Int32	QM_Menopause { get; set; }
		/// <summary>
		/// Ostéoporose
		/// </summary>
		public Int32	QM_Osteoporose { get; set; }
		/// <summary>
		/// Prise de biphosphonates
		/// </summary>
		public Int32	QM_Biphos { get; set; }
		/// <summary>
		/// Maladie de paget
		/// </summary>
		public Int32	QM_Paget { get; set; }
		/// <summary>
		/// Autres problèmes de santé
		/// </summary>
		public String	QM_AutreProb { get; set; }
		/// <summary>
		/// Hospitalisation depuis 3 ans
		/// </summary>
		public Int32	QM_Hospital { get; set; }
		/// <summary>
		/// Irradié
		/// </summary>
		public Int32 QM_Irradie { get; set; }
		/// <summary>
		/// Date Irradiation
		/// </summary>
		public String QM_DateIrradie { get; set; }
		/// <summary>
		/// Sport pratiqué
		/// </summary>
		public Int32 QM_Sport { get; set; }
		/// <summary>
		/// Fumeur 
		/// </summary>
		public Int32 QM_Cigarette { get; set; }
		/// <summary>
		/// Nombre cigarette par jour
		/// </summary>
		public String QM_NbCigarette { get; set; }
		/// <summary>
		/// Enceinte
		/// </summary>
		public Int32 QM_Enceinte { get; set; }
		/// <summary>
		/// Date accouchement
		/// </summary>
		public String QM_DateAccouch { get; set; }
		/// <summary>
		/// Contraception
		/// </summary>
		public String QM_Contraception { get; set; }
		/// <summary>
		/// Allaitement
		/// </summary>
		public Int32 QM_Allaitement { get; set; }
		/// <summary>
		/// Antibiotiques
		/// </summary>
		public Int32 QM_Antibio { get; set; }
		/// <summary>
		/// Aspirine
		/// </summary>
		public Int32 QM_Aspirine { get; set; }
		/// <summary>
		/// Ibuprophènes
		/// </summary>
		public Int32 QM_Ibupro { get; set; }
		/// <summary>
		/// Anesthésie Dentaire
		/// </summary>
		public Int32 QM_AnesDent { get; set; }
		/// <summary>
		/// Divers produits
		/// </summary>
		public Int32 QM_Divers { get; set; }
		/// <summary>
		/// Produits
		/// </summary>
		public String QM_ProduitAllergie { get; set; }
		/// <summary>
		/// Allergie Type
		/// </summary>
		public String QM_TypeAllergie { get; set; }
		/// <summary>
		/// Plaques rouges
		/// </summary>
		public Int32 QM_PlaqueRouge { get; set; }
		/// <summary>
		/// Oedème de quinck
		/// </summary>
		public Int32 QM_OedemeQuinck { get; set; }
		/// <summary>
		/// Diarrhé
		/// </summary>
		public Int32 QM_Diarrhee { get; set; }
		/// <summary>
		/// Crampe estomac
		/// </summary>
		public Int32 QM_CrampeEstomac { get; set; }
		/// <summary>
		/// Vertige
		/// </summary>
		public Int32 QM_Vertige { get; set; }
		/// <summary>
		/// Date Transfusion
		/// </summary>
		public String QM_DateTransfusion { get; set; }
		/// <summary>
		/// Transfusion
		/// </summary>
		public Int32 QM_Transfusion { get; set; }
		/// <summary>
		/// Saignement
		/// </summary>
		public Int32 QM_Saignement { get; set; }
		/// <summary>
		/// Anti coagulant
		/// </summary>
		public Int32 QM_Anticoag { get; set; }
		/// <summary>
		/// INR
		/// </summary>
		public String QM_INR { get; set; }
		/// <summary>
		/// Ecchymose
		/// </summary>
		public Int32 QM_Ecchymose { get; set; }
		/// <summary>
		/// Extraction dentaire
		/// </summary>
		public Int32 QM_Extraction { get; set; }
		/// <summary>
		/// Sensibilité chaud
		/// </summary>
		public Int32 QM_SensiChaud { get; set; }
		/// <summary>
		/// Sensibilité froid
		/// </summary>
		public Int32 QM_SensiFroid { get; set; }
		/// <summary>
		/// Bruxisme
		/// </summary>
		public Int32 QM_Bruxisme { get; set; }
		/// <summary>
		/// Craquements articulation
		/// </summary>
		public Int32 QM_Craquement { get; set; }
		/// <summary>
		/// Gingivorragies
		/// </summary>
		public Int32 QM_Gingivorragie { get; set; }
		/// <summary>
		/// Luxation articulation
		/// </summary>
		public Int32 QM_Luxation { get; set; }
		/// <summary>
		/// Informations médicales supplémentaires
		/// </summary>
		public String QM_InfoMedSupp { get; set; }
		/// <summary>
		/// Laboratoire
		/// </summary>
		public String QM_Laboratoire { get; set; }
		/// <summary>
		/// Envoi SMS
		/// </summary>
		public String EnvoiSMS { get; set; }
		/// <summary>
		/// Greffe
		/// </summary>
		public String QM_GreffeTexte { get; set; }  
		/// <summary>
		/// Profession
		/// </summary>
		public String Profession { get; set; }  
		/// <summary>
		/// Echelle de la douleur
		/// </summary>
		public String QM_EchelleDouleur { get; set; } 
		/// <summary>
		/// Date Transplantation Rein
		/// </summary>
		public String QM_DateGreffeRein { get; set; }
		/// <summary>
		/// Biphosphonates Voie Orale
		/// </summary>
		public Int32 QM_BiphosphonatesVoieOrale { get; set; }
		/// <summary>
		/// Biphosphonates Voie Injectable
		/// </summary>
		public Int32 QM_BiphosphonatesVoieInjectable { get; set; }
		/// <summary>
		/// Annee Hospitalisation ou Operation
		/// </summary>
		public String QM_AnneHospitalisation { get; set; } 
		/// <summary>
		/// Duree Hospitalisation ou Operation
		/// </summary>
		public String QM_DureeHospitalisation { get; set; }
		/// <summary>
		/// Sport Pratique
		/// </summary>
		public String QM_SportPratique { get; set; }
		/// <summary>
		/// Patch Cigarette
		/// </summary>
		public Int32 QM_PacthCigarette { get; set; }
		/// <summary>
		/// E-Cigarette
		/// </summary>
		public Int32 QM_ECigarette { get; set; }
		/// <summary>
		/// Bruxisme Grincement la nuit
		/// </summary>
		public Int32 QM_BruxismeGrinceNuit { get; set; }
		/// <summary>
		/// Bruxisme Serrement forts des dents
		/// </summary>
		public Int32 QM_BruxismeSerreFortDent { get; set; }
		/// <summary>
		/// Craquement OG Oreille Droite
		/// </summary>
		public Int32 QM_CraquementOreilleDroite { get; set; }
		/// <summary>
		/// Craquement OG Oreille Gauche
		/// </summary>
		public Int32 QM_CraquementOreilleGauche { get; set; }
		/// <summary>
		/// Gingivorragies lors du brossage
		/// </summary>
		public Int32 QM_GingiSaignementBrossage { get; set; }
		/// <summary>
		/// Gingivorragies lors pour croquer dans des fruits
		/// </summary>
		public Int32 QM_GingiSaignementCroqueFruit { get; set; }
		/// <summary>
		/// Allergie iode
		/// </summary>
		public Int32 QM_AllergieIode { get; set; }


		/// <summary>
		/// Taille patient en centimètre
		/// </summary>
		public System.Int16 QM2_Taille { get; set; }
		/// <summary>
		/// Poids Patient en kilogramme
		/// </summary>
		public System.Int16 QM2_Poids { get; set; }
		/// <summary>
		/// Raison Douleur
		/// </summary>
		public System.Byte QM2_RaisonDouleur { get; set; }
		/// <summary>
		/// Raison contrôle
		/// </summary>
		public System.Byte QM2_RaisonControle { get; set; }
		/// <summary>
		/// Raison traitement
		/// </summary>
		public System.Byte QM2_RaisonTraitement { get; set; }
		/// <summary>
		/// Raison Gencive
		/// </summary>
		public System.Byte QM2_RaisonGencive { get; set; }
		/// <summary>
		/// Date Dernier Control Dentaire
		/// </summary>
		public String QM2_DateDernierControl { get; set; }
		/// <summary>
		/// Extraction Dentaire
		/// </summary>
		public System.Byte QM2_ExtractionDentaire { get; set; }
		/// <summary>
		/// Gencive Saignements
		/// </summary>
		public System.Byte QM2_SaignementGencives { get; set; }
		/// <summary>
		/// Gencive Sensiblité Gencive
		/// </summary>
		public System.Byte QM2_SensibiliteGencives { get; set; }
		/// <summary>
		/// Mauvaise Haleine
		/// </summary>
		public System.Byte QM2_MauvaiseHaleine { get; set; }
		/// <summary>
		/// Orthodontie
		/// </summary>
		public System.Byte QM2_Orthodontie { get; set; }
		/// <summary>
		/// Générale Sourire
		/// </summary>
		public System.Byte QM2_GeneSourire { get; set; }
		/// <summary>
		/// Vision Miroir Défaut Dents
		/// </summary>
		public System.Byte QM2_MiroirDefautDents { get; set; }
		/// <summary>
		/// Besoin Dent Blanc
		/// </summary>
		public System.Byte QM2_BesoinDentBlanche { get; set; }
		/// <summary>
		/// Douleur Articulation
		/// </summary>
		public System.Byte QM2_DouleurArticaulation { get; set; }
		/// <summary>
		/// Bruit Ouverture / Fermeture Mâchoire
		/// </summary>
		public System.Byte QM2_BruitOpenCloseMachoire { get; set; }
		/// <summary>
		/// Ouverture De La Bouche Limité
		/// </summary>
		public System.Byte QM2_OuvertureLimiteBouche { get; set; }
		/// <summary>
		/// Dents Mobiles
		/// </summary>
		public System.Byte QM2_DentsMobiles { get; set; }
		/// <summary>
		/// Sensibilité Chaud Froid
		/// </summary>
		public System.Byte QM2_SensibiliteChaudFroid { get; set; }
		/// <summary>
		/// Grincement Des Dents
		/// </summary>
		public System.Byte QM2_GrincementDents { get; set; }
		/// <summary>
		/// Ronflement
		/// </summary>
		public System.Byte QM2_Ronflement { get; set; }
		/// <summary>
		/// Insomnie
		/// </summary>
		public System.Byte QM2_Insomnie { get; set; }
		/// <summary>
		/// Probleme De Santé (Ne)
		/// </summary>
		public System.Byte QM2_ProblemeSante { get; set; }
		/// <summary>
		/// Probleme De Santé
		/// </summary>
		public String QM2_ProblemeSanteTexte { get; set; }
		/// <summary>
		/// Medecin Traitant (Ne)
		/// </summary>
		public System.Byte QM2_MedecinTraitant { get; set; }
		/// <summary>
		/// Nom MT - Medecin Traitant Texte
		/// </summary>
		public String QM2_NomMedecinTraitantTexte { get; set; }
		/// <summary>
		/// Prenom MT - Medecin Traitant Texte
		/// </summary>
		public String QM2_PrenomMedecinTraitantTexte { get; set; }
		/// <summary>
		/// Ville MT - Medecin Traitant Texte
		/// </summary>
		public String QM2_VilleMedecinTraitantTexte { get; set; }
		/// <summary>
		/// Changement Santé ?
		/// </summary>
		public System.Byte QM2_ChangementSanteDerniereAnnee { get; set; }
		/// <summary>
		/// Prise Médicaments (Ne)
		/// </summary>
		public System.Byte QM2_PriseMedicaments { get; set; }
		/// <summary>
		/// Nom Médicament Texte
		/// </summary>
		public String QM2_PriseMedicamentsTexte { get; set; }
		/// <summary>
		/// Prise Antibiotiques
		/// </summary>
		public System.Byte QM2_PriseAntibiotiques { get; set; }
		/// <summary>
		/// Prise Anti-Inflammatoires
		/// </summary>
		public System.Byte QM2_PriseAntiInflammatoires { get; set; }
		/// <summary>
		/// Prise Anti-Dépresseurs
		/// </summary>
		public System.Byte QM2_PriseAntiDepresseurs { get; set; }
		/// <summary>
		/// Allergie Médicaments (Ne)
		/// </summary>
		public System.Byte QM2_AllergieMedicaments { get; set; }
		/// <summary>
		/// Nom Allergie Médicament Texte
		/// </summary>
		public String QM2_AllergieMedicamentsTexte { get; set; }
		/// <summary>
		/// Nom Autre Allergies Texte
		/// </summary>
		public String QM2_AutreAllergiesTexte { get; set; }
		/// <summary>
		/// Cardiaque
		/// </summary>
		public System.Boolean QM2_Cardiaque { get; set; }
		/// <summary>
		/// Rhumatisme Articulaire
		/// </summary>
		public System.Boolean QM2_RhumatismeArticulaire { get; set; }
		/// <summary>
		/// Accident Vasculaire Cérébral
		/// </summary>
		public System.Boolean QM2_AccidentVasculaireCerebral { get; set; }
		/// <summary>
		/// Asthme
		/// </summary>
		public System.Boolean QM2_Asthme { get; set; }
		/// <summary>
		/// Transfusion Sanguine
		/// </summary>
		public System.Boolean QM2_TransfusionSanguine { get; set; }
		/// <summary>
		/// Poumons
		/// </summary>
		public System.Boolean QM2_Poumons { get; set; }
		/// <summary>
		/// Sang
		/// </summary>
		public System.Boolean QM2_Sang { get; set; }
		/// <summary>
		/// Epilepsie
		/// </summary>
		public System.Boolean QM2_Epilepsie { get; set; }
		/// <summary>
		/// Hypertension
		/// </summary>
		public System.Boolean QM2_Hypertension { get; set; }
		/// <summary>
		/// Thyroide
		/// </summary>
		public System.Boolean QM2_Thyroide { get; set; }
		/// <summary>
		/// Reins
		/// </summary>
		public System.Boolean QM2_Reins { get; set; }
		/// <summary>
		/// Cancer
		/// </summary>
		public System.Boolean QM2_Cancer { get; set; }
		/// <summary>
		/// Ulcère d’estomac
		/// </summary>
		public System.Boolean QM2_UlcereEstomac { get; set; }
		/// <summary>
		/// Thyroide Yeux Yeux
		/// </summary>
		public System.Boolean QM2_Yeux { get; set; }
		/// <summary>
		/// Diabete
		/// </summary>
		public System.Boolean QM2_Diabete { get; set; }
		/// <summary>
		/// Hépatite B
		/// </summary>
		public System.Boolean QM2_HepatiteB { get; set; }
		/// <summary>
		/// Hépatite C
		/// </summary>
		public System.Boolean QM2_HepatiteC { get; set; }
		/// <summary>
		/// Os
		/// </summary>
		public System.Boolean QM2_Os { get; set; }
		/// <summary>
		/// Ostéoporose
		/// </summary>
		public System.Boolean QM2_Osteoporose { get; set; }
		/// <summary>
		/// Déficit Immunitaire
		/// </summary>
		public System.Boolean QM2_DeficitImmunitaire { get; set; }
		/// <summary>
		/// Fumeur
		/// </summary>
		public System.Byte QM2_Fumeur { get; set; }
		/// <summary>
		/// Nombre de Cigarettes par jour
		/// </summary>
		public System.Int16 QM2_NombreCigarettes { get; set; }
		/// <summary>
		/// Nombre d'années en tant que fumeur
		/// </summary>
		public System.Int16 QM2_NombreAnneesFumeur { get; set; }
		/// <summary>
		/// Objection à une anesthésie locale
		/// </summary>
		public System.Byte QM2_AnesthesieLocale { get; set; }
		/// <summary>
		/// Problème rencontré lors d'une anesthésie
		/// </summary>
		public System.Byte QM2_ProblemeAnesthesie { get; set; }
		/// <summary>
		/// Problème rencontré lors d'une anesthésie Texte
		/// </summary>
		public String QM2_ProblemeAnesthesieTexte { get; set; }
		/// <summary>
		/// Saignement prolongé
		/// </summary>
		public System.Byte QM2_SaignementProlonge { get; set; }
		/// <summary>
		/// Enceinte ?
		/// </summary>
		public System.Byte QM2_Enceinte { get; set; }
		/// <summary>
		/// Allaitement ?
		/// </summary>
		public System.Byte QM2_Allaitement { get; set; }
		/// <summary>
		/// Date Dernieres Regles
		/// </summary>
		public String QM2_DateDernieresRegles { get; set; }

		/// <summary>
		/// Question 1 : Défini par le professionel de santé
		/// </summary>
		public String QM2_Question1 { get; set; }
		/// <summary>
		/// Reponse Q1 : Défini par le patient une fois qu'il a répondu à la question
		/// </summary>
		public String QM2_Reponse1 { get; set; }
		/// <summary>
		/// Question 2 : Défini par le professionel de santé
		/// </summary>
		public String QM2_Question2 { get; set; }
		/// <summary>
		/// Reponse Q2 : Défini par le patient une fois qu'il a répondu à la question
		/// </summary>
		public String QM2_Reponse2 { get; set; }
		/// <summary>
		/// Question 3 : Défini par le professionel de santé
		/// </summary>
		public String QM2_Question3 { get; set; }
		/// <summary>
		/// Reponse Q3 : Défini par le patient une fois qu'il a répondu à la question
		/// </summary>
		public String QM2_Reponse3 { get; set; }

		/// <summary>
		/// Indicateur d'alimentation du document Questionnaire Médical (almentation J-Pad généré par J-Santé)
		/// </summary>
		public bool IsQMedicalData2 { get; set; }
	}
}

namespace LorlaRex.FormData
{
	/// <summary>
	/// Formats de messages d'échange pour J-Exchange
	/// </summary>
	/// <remarks>C#</remarks>
	public class RootObject
	{
		/// <summary>
		/// Format de retour d'un appel J-Exchange (enregistrement d'un patient)
		/// </summary>
		public List<List<PatientDataExchange>> result { get; set; }
		/// <summary>
		/// Newtonsoft.Json matches this against the JSON key "id". It only matches
		/// case-insensitively when reading, so renaming the property changes the key that is
		/// written.
		/// </summary>
		public int id { get; set; }
	}
	/// <summary>
	/// Données d'identification et documents d'informations et de consentements
	/// </summary>
	/// <remarks>C#</remarks>
	public class PatientDataExchange
	{
		/// <summary>
		/// Carried as a plain string. Nothing here restricts which values it takes.
		/// </summary>
		public string className { get; set; }
		/// <summary>
		/// The property name is also the JSON key. It shares its name with the COM class
		/// LorlaRex.PatientData but holds the FormData.Patient type, so both must stay fully
		/// qualified where the two namespaces meet.
		/// </summary>
		public LorlaRex.FormData.Patient PatientData { get; set; }  
		/// <summary>
		/// One patient entry can carry several forms. Null when the key is absent from the incoming
		/// JSON.
		/// </summary>
		public List<LorlaRex.FormData.Form> Forms { get; set; }
	}
	/// <summary>
	/// Données minimales d'identification d'un patient (au format PDF)
	/// </summary>
	/// <remarks>C#</remarks>
	public class Patient
	{
		/// <summary>
		/// Kept as a string, while LorlaRex.PatientData.Id is an Int32. Any move between the two
		/// needs a conversion, and a non-numeric value cannot go back into the Int32.
		/// </summary>
		public string Id { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		/// <summary>
		/// Lower-case name, so the JSON key is "dob". Its format is not checked here. The COM-side
		/// DateNaissance documents jj/mm/aaaa.
		/// </summary>
		public string dob { get; set; }
	}
	/// <summary>
	/// Jeu de données de consentement (envoi J-Dok vers J-Pad / J-Exchange)
	/// </summary>
	/// <remarks>C#</remarks>
	public class Form
	{
		/// <summary>
		/// A plain string, like PatientDataExchange.className. Nothing here ties the two together.
		/// </summary>
		public string className { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Holds the patient and questionnaire values for this form. The property and its type are
		/// both named Data, so inside Form the bare name Data means the property.
		/// </summary>
		public Data Data { get; set; }
		/// <summary>
		/// Null when the incoming JSON has no such key. Read it with a null check.
		/// </summary>
		public TriggerAlerts TriggerAlerts { get; set; }
		/// <summary>
		/// Carried as a string. This class does not decode or validate it.
		/// </summary>
		public string SignedPDF { get; set; }
	}
	/// <summary>
	/// Informations patient en vue d'une pré-alimentation de document d'informations et consentements
	/// </summary>
	/// <remarks>C#</remarks>
	public class Data
	{
		/// <summary>
		/// Every member of Data is a string, whereas many PatientData counterparts are Int32,
		/// Int16, Byte or Boolean. Each value therefore needs an explicit conversion in each
		/// direction. A string that fails to parse, or that exceeds Byte (0 to 255) or Int16 (up to
		/// 32767), cannot go back into the typed field.
		/// </summary>
		public string Civilite { get; set; }
		/// <summary>
		/// PatientData.Sexe is an Int32 that its comment documents as 1 for M and 2 for F. Here it
		/// is free text, so nothing forces those values.
		/// </summary>
		public string Sexe { get; set; }
		/// <summary>
		/// Named NumeroSS here but NumeroSecu on PatientData, so a name-based mapping will not pair
		/// them.
		/// </summary>
		public string NumeroSS { get; set; }
		public string Adresse1 { get; set; }
		public string Adresse2 { get; set; }
		public string CodePostal { get; set; }
		public string Ville { get; set; }
		public string Tel1 { get; set; }
		public string Tel2 { get; set; }
		public string Tel3 { get; set; }
		public string Email { get; set; }
		/// <summary>
		/// Profession and EnvoiSMS keep the same names as on PatientData, without any QM_ prefix.
		/// </summary>
		public string Profession { get; set; }
		public string EnvoiSMS { get; set; }
		/// <summary>
		/// From here to AllergieIode each member matches a PatientData property of the same name
		/// with the QM_ prefix removed. For example, MotifConsultation matches
		/// QM_MotifConsultation. Adding a questionnaire field therefore means adding it in both
		/// classes.
		/// </summary>
		public string MotifConsultation { get; set; }
		public string MotifChangePrat { get; set; }
		public string MedTraitant { get; set; }
		public string MedVille { get; set; }
		public string TelMed { get; set; }
		public string DateSang { get; set; }
		public string DateCtrlDent { get; set; }
		public string DateDetartrage { get; set; }
		/// <summary>
		/// PriseMedicament is an Int32 on PatientData. Here it is the text form of that number.
		/// </summary>
		public string PriseMedicament { get; set; }
		public string Medicaments { get; set; }
		public string DebutMedicament { get; set; }
		public string CauseMedicament { get; set; }
		public string Cardio { get; set; }
		public string Poumon { get; set; }
		public string Nerveux { get; set; }
		public string Digestif { get; set; }
		public string Circulatoire { get; set; }
		public string Dialyse { get; set; }
		public string Ablation { get; set; }
		public string Greffe { get; set; }
		/// <summary>
		/// Matches QM_GreffeTexte, the free-text complement of the Greffe flag.
		/// </summary>
		public string GreffeTexte { get; set; }
		public string Glaucome { get; set; }
		public string DLMA { get; set; }
		public string Type1 { get; set; }
		public string Type2 { get; set; }
		public string Thyroide { get; set; }
		public string HepatA { get; set; }
		public string HepatB { get; set; }
		public string HepatC { get; set; }
		public string Immuno { get; set; }
		public string Herpes { get; set; }
		public string Menopause { get; set; }
		public string Osteoporose { get; set; }
		public string Biphos { get; set; }
		public string Paget { get; set; }
		public string AutreProb { get; set; }
		public string Hospital { get; set; }
		public string Irradie { get; set; }
		public string DateIrradie { get; set; }
		public string Sport { get; set; }
		public string Cigarette { get; set; }
		public string NbCigarette { get; set; }
		public string Enceinte { get; set; }
		public string DateAccouch { get; set; }
		public string Contraception { get; set; }
		public string Allaitement { get; set; }
		public string Antibio { get; set; }
		public string Aspirine { get; set; }
		public string Ibupro { get; set; }
		public string AnesDent { get; set; }
		public string Divers { get; set; }
		public string ProduitAllergie { get; set; }
		public string TypeAllergie { get; set; }
		public string PlaqueRouge { get; set; }
		public string OedemeQuinck { get; set; }
		public string Diarrhee { get; set; }
		public string CrampeEstomac { get; set; }
		public string Vertige { get; set; }
		public string Transfusion { get; set; }
		public string DateTransfusion { get; set; }
		public string Saignement { get; set; }
		public string Anticoag { get; set; }
		/// <summary>
		/// INR is already a string on PatientData, so it passes through without numeric conversion.
		/// </summary>
		public string INR { get; set; }
		public string Ecchymose { get; set; }
		public string Extraction { get; set; }
		public string SensiChaud { get; set; }
		public string SensiFroid { get; set; }
		public string Bruxisme { get; set; }
		public string Craquement { get; set; }
		public string Gingivorragie { get; set; }
		public string Luxation { get; set; }
		public string InfoMedSupp { get; set; }
		public string Laboratoire { get; set; }
		/// <summary>
		/// EchelleDouleur is a string on both sides. No range is enforced here.
		/// </summary>
		public string EchelleDouleur { get; set; }
		public string DateGreffeRein { get; set; }
		public string BiphosphonatesVoieOrale { get; set; }
		public string BiphosphonatesVoieInjectable { get; set; }
		/// <summary>
		/// The spelling AnneHospitalisation is the same as on PatientData. Since the property name
		/// is the JSON key, changing it on one side only breaks the pairing and the key.
		/// </summary>
		public string AnneHospitalisation { get; set; }
		public string DureeHospitalisation { get; set; }
		public string SportPratique { get; set; }
		/// <summary>
		/// The spelling PacthCigarette matches QM_PacthCigarette and is part of the JSON key.
		/// </summary>
		public string PacthCigarette { get; set; }
		public string ECigarette { get; set; }
		public string BruxismeGrinceNuit { get; set; }
		public string BruxismeSerreFortDent { get; set; }
		public string CraquementOreilleDroite { get; set; }
		public string CraquementOreilleGauche { get; set; }
		public string GingiSaignementBrossage { get; set; }
		public string GingiSaignementCroqueFruit { get; set; }
		/// <summary>
		/// Last of the first questionnaire set. The second set follows and keeps its QM2_ prefix.
		/// </summary>
		public string AllergieIode { get; set; }

		/// <summary>
		/// From here the names keep the QM2_ prefix, unlike the first set. A mapper that strips QM_
		/// must not strip QM2_. Taille is an Int16 in centimetres on PatientData, so the text
		/// should hold a whole number no larger than 32767.
		/// </summary>
		public string QM2_Taille { get; set; }
		/// <summary>
		/// Poids is an Int16 in kilograms on PatientData, so the same whole-number limit applies.
		/// </summary>
		public string QM2_Poids { get; set; }
		/// <summary>
		/// The four Raison values are Bytes on PatientData and fit only 0 to 255.
		/// </summary>
		public string QM2_RaisonDouleur { get; set; }
		public string QM2_RaisonControle { get; set; }
		public string QM2_RaisonTraitement { get; set; }
		public string QM2_RaisonGencive { get; set; }
		/// <summary>
		/// A date kept as text on both sides. Its format is not fixed here.
		/// </summary>
		public string QM2_DateDernierControl { get; set; }
		public string QM2_ExtractionDentaire { get; set; }
		public string QM2_SaignementGencives { get; set; }
		public string QM2_SensibiliteGencives { get; set; }
		public string QM2_MauvaiseHaleine { get; set; }
		public string QM2_Orthodontie { get; set; }
		public string QM2_GeneSourire { get; set; }
		public string QM2_MiroirDefautDents { get; set; }
		public string QM2_BesoinDentBlanche { get; set; }
		/// <summary>
		/// The spelling DouleurArticaulation is the same as on PatientData and forms part of the
		/// JSON key.
		/// </summary>
		public string QM2_DouleurArticaulation { get; set; }
		public string QM2_BruitOpenCloseMachoire { get; set; }
		public string QM2_OuvertureLimiteBouche { get; set; }
		public string QM2_DentsMobiles { get; set; }
		public string QM2_SensibiliteChaudFroid { get; set; }
		public string QM2_GrincementDents { get; set; }
		public string QM2_Ronflement { get; set; }
		public string QM2_Insomnie { get; set; }
		/// <summary>
		/// The COM side keeps a Byte flag here, while QM2_ProblemeSanteTexte holds the free text.
		/// Both travel as separate keys.
		/// </summary>
		public string QM2_ProblemeSante { get; set; }
		public string QM2_ProblemeSanteTexte { get; set; }
		/// <summary>
		/// A Byte flag on PatientData, with the doctor's name, first name and city in the three
		/// Texte fields below.
		/// </summary>
		public string QM2_MedecinTraitant { get; set; }
		public string QM2_NomMedecinTraitantTexte { get; set; }
		public string QM2_PrenomMedecinTraitantTexte { get; set; }
		public string QM2_VilleMedecinTraitantTexte { get; set; }
		public string QM2_ChangementSanteDerniereAnnee { get; set; }
		/// <summary>
		/// A Byte flag on PatientData. The medicine names go in QM2_PriseMedicamentsTexte.
		/// </summary>
		public string QM2_PriseMedicaments { get; set; }
		public string QM2_PriseMedicamentsTexte { get; set; }
		public string QM2_PriseAntibiotiques { get; set; }
		public string QM2_PriseAntiInflammatoires { get; set; }
		public string QM2_PriseAntiDepresseurs { get; set; }
		/// <summary>
		/// A Byte flag. Its free text and that of other allergies travel in the two Texte fields
		/// below.
		/// </summary>
		public string QM2_AllergieMedicaments { get; set; }
		public string QM2_AllergieMedicamentsTexte { get; set; }
		public string QM2_AutreAllergiesTexte { get; set; }
		/// <summary>
		/// Cardiaque through DeficitImmunitaire are Booleans on PatientData. Here they are text, so
		/// their textual form must be agreed with whatever reads these messages.
		/// </summary>
		public string QM2_Cardiaque { get; set; }
		public string QM2_RhumatismeArticulaire { get; set; }
		public string QM2_AccidentVasculaireCerebral { get; set; }
		public string QM2_Asthme { get; set; }
		public string QM2_TransfusionSanguine { get; set; }
		public string QM2_Poumons { get; set; }
		public string QM2_Sang { get; set; }
		public string QM2_Epilepsie { get; set; }
		public string QM2_Hypertension { get; set; }
		public string QM2_Thyroide { get; set; }
		public string QM2_Reins { get; set; }
		public string QM2_Cancer { get; set; }
		public string QM2_UlcereEstomac { get; set; }
		/// <summary>
		/// Named Yeux, though the PatientData comment reads "Thyroide Yeux Yeux". Only the name
		/// QM2_Yeux is shared.
		/// </summary>
		public string QM2_Yeux { get; set; }
		public string QM2_Diabete { get; set; }
		public string QM2_HepatiteB { get; set; }
		public string QM2_HepatiteC { get; set; }
		public string QM2_Os { get; set; }
		public string QM2_Osteoporose { get; set; }
		public string QM2_DeficitImmunitaire { get; set; }
		/// <summary>
		/// Fumeur is a Byte flag. The two counts below are Int16 on PatientData.
		/// </summary>
		public string QM2_Fumeur { get; set; }
		/// <summary>
		/// The cigarettes-per-day count is an Int16 on the COM side. Text that is not a whole
		/// number up to 32767 cannot be stored back.
		/// </summary>
		public string QM2_NombreCigarettes { get; set; }
		public string QM2_NombreAnneesFumeur { get; set; }
		public string QM2_AnesthesieLocale { get; set; }
		/// <summary>
		/// A Byte flag, paired with QM2_ProblemeAnesthesieTexte for the description.
		/// </summary>
		public string QM2_ProblemeAnesthesie { get; set; }
		public string QM2_ProblemeAnesthesieTexte { get; set; }
		public string QM2_SaignementProlonge { get; set; }
		public string QM2_Enceinte { get; set; }
		public string QM2_Allaitement { get; set; }
		/// <summary>
		/// A date kept as text on both sides.
		/// </summary>
		public string QM2_DateDernieresRegles { get; set; }

		/// <summary>
		/// Question 1 : Défini par le professionel de santé
		/// </summary>
		public string QM2_Question1 { get; set; }
		 /// <summary>
		/// Reponse Q1 : Défini par le patient une fois qu'il a répondu à la question
		/// </summary>
		public string QM2_Reponse1 { get; set; }
		/// <summary>
		/// Question 2 : Défini par le professionel de santé
		/// </summary>
		public string QM2_Question2 { get; set; }
		/// <summary>
		/// Reponse Q2 : Défini par le patient une fois qu'il a répondu à la question
		/// </summary>
		public string QM2_Reponse2 { get; set; }
		/// <summary>
		/// Question 3 : Défini par le professionel de santé
		/// </summary>
		public string QM2_Question3 { get; set; }
		/// <summary>
		/// Reponse Q3 : Défini par le patient une fois qu'il a répondu à la question
		/// </summary>
		public string QM2_Reponse3 { get; set; }
	}
	/// <summary>
	/// Informations d'alertes remontées au Professionel de Santé
	/// </summary>
	/// <remarks>C#</remarks>
	public class TriggerAlerts
	{
		/// <summary>
		/// Lower-case name, so the JSON key is "info". It is the only alert field this type
		/// carries.
		/// </summary>
		public string info { get; set; }
	}
}
