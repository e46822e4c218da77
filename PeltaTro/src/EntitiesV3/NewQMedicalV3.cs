using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Medical questionnaire record built on QMHeaderV3, whose header fields it copies by hand in
    /// the copy constructor. Answer fields are single bytes or booleans, each mapped to the storage
    /// column named in its attribute, and the free-text answers carry MaxLength limits of 80 or 128
    /// characters.
    /// </summary>
    public class NewQMedicalV3 : QMHeaderV3
    {
        #region Param Dentiste

        /// <summary>
        /// Obtient ou définit la version MajorVersion du questionnaire médical
        /// </summary>
        [CaldelixConversion("MajorVersion")]
        public short MajorVersion { get; set; }

        /// <summary>
        /// Obtient ou définit la version MinorVersion du questionnaire médical
        /// </summary>
        [CaldelixConversion("MinorVersion")]
        public short MinorVersion { get; set; }

        /// <summary>
        /// Obtient ou définit la taille
        /// </summary>
        [CaldelixConversion("Taille")]
        public short Taille { get; set; }

        /// <summary>
        /// Obtient ou définit le poids
        /// </summary>
        [CaldelixConversion("Poids")]
        public short Poids { get; set; }

        /// <summary>
        /// Obtient ou définit la raison du douleur
        /// </summary>
        [CaldelixConversion("RaisonDouleur")]
        public byte RaisonDouleur { get; set; }

        /// <summary>
        /// Obtient ou définit la raison pour contrôle
        /// </summary>
        [CaldelixConversion("RaisonControle")]
        public byte RaisonControle { get; set; }

        /// <summary>
        /// Obtient ou définit la raison du traitement
        /// </summary>
        [CaldelixConversion("RaisonTraitement")]
        public byte RaisonTraitement { get; set; }

        /// <summary>
        /// Obtient ou définit la raison du gencive
        /// </summary>
        [CaldelixConversion("RaisonGencive")]
        public byte RaisonGencive { get; set; }

        /// <summary>
        /// Obtient ou définit la date du dernier contrôle
        /// </summary>
        [CaldelixConversion("DateDernierControl", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDernierControl { get; set; }

        /// <summary>
        /// Obtient ou définit l'extraction dentaire
        /// </summary>
        [CaldelixConversion("ExtractionDentaire")]
        public byte ExtractionDentaire { get; set; }

        /// <summary>
        /// Obtient ou définit le saignement du gencive
        /// </summary>
        [CaldelixConversion("SaignementGencives")]
        public byte SaignementGencives { get; set; }

        /// <summary>
        /// Obtient ou définit la sensibilité du gencive
        /// </summary>
        [CaldelixConversion("SensibiliteGencives")]
        public byte SensibiliteGencives { get; set; }

        /// <summary>
        /// Obtient ou définit la mauvaise haleine
        /// </summary>
        [CaldelixConversion("MauvaiseHaleine")]
        public byte MauvaiseHaleine { get; set; }

        /// <summary>
        /// Obtient ou définit l'orthodonte
        /// </summary>
        [CaldelixConversion("Orthodontie")]
        public byte Orthodontie { get; set; }

        /// <summary>
        /// Obtient ou définit la gêne du sourire
        /// </summary>
        [CaldelixConversion("GeneSourire")]
        public byte GeneSourire { get; set; }

        /// <summary>
        /// Obtient ou définit la miroire du défaut des dénts
        /// </summary>
        [CaldelixConversion("MiroirDefautDents")]
        public byte MiroirDefautDents { get; set; }

        /// <summary>
        /// Obtient ou définit le besoin des dénts blanches
        /// </summary>
        [CaldelixConversion("BesoinDentBlanche")]
        public byte BesoinDentBlanche { get; set; }

        /// <summary>
        /// Obtient ou définit la douleur d'articulation
        /// </summary>
        [CaldelixConversion("DouleurArticaulation")]
        public byte DouleurArticaulation { get; set; }

        /// <summary>
        /// Obtient ou définit le bruit d'ouvre et ferme la mâchoire
        /// </summary>
        [CaldelixConversion("BruitOpenCloseMachoire")]
        public byte BruitOpenCloseMachoire { get; set; }

        /// <summary>
        /// Obtient ou définit l'ouverture limité de la bouche
        /// </summary>
        [CaldelixConversion("OuvertureLimiteBouche")]
        public byte OuvertureLimiteBouche { get; set; }

        /// <summary>
        /// Obtient ou définit la mobilité des dénts
        /// </summary>
        [CaldelixConversion("DentsMobiles")]
        public byte DentsMobiles { get; set; }

        /// <summary>
        /// Obtient ou définit la sensibilité chaud froid
        /// </summary>
        [CaldelixConversion("SensibiliteChaudFroid")]
        public byte SensibiliteChaudFroid { get; set; }

        /// <summary>
        /// Obtient ou définit le grincement des dénts
        /// </summary>
        [CaldelixConversion("GrincementDents")]
        public byte GrincementDents { get; set; }

        /// <summary>
        /// Obtient ou définit le ronflement
        /// </summary>
        [CaldelixConversion("Ronflement")]
        public byte Ronflement { get; set; }

        /// <summary>
        /// Obtient ou définit l'insomnie
        /// </summary>
        [CaldelixConversion("Insomnie")]
        public byte Insomnie { get; set; }

        /// <summary>
        /// Obtient ou définit le problème santé
        /// </summary>
        [CaldelixConversion("ProblemeSante")]
        public byte ProblemeSante { get; set; }

        /// <summary>
        /// Obtient ou définit le problème santé texte
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("ProblemeSanteTexte")]
        public string ProblemeSanteTexte { get; set; }

        /// <summary>
        /// Obtient ou définit le maédecin traitant
        /// </summary>
        [CaldelixConversion("MedecinTraitant")]
        public byte MedecinTraitant { get; set; }

        /// <summary>
        /// Obtient ou définit le nom du medecin traitant
        /// </summary>
        [MaxLength(80)]
        [CaldelixConversion("NomMedecinTraitantTexte")]
        public string NomMedecinTraitantTexte { get; set; }

        /// <summary>
        /// Obtient ou définit le prénom du medecin traitant
        /// </summary>
        [MaxLength(80)]
        [CaldelixConversion("PrenomMedecinTraitantTexte")]
        public string PrenomMedecinTraitantTexte { get; set; }

        /// <summary>
        /// Obtient ou définit le nom de la ville du medecin traitant
        /// </summary>
        [MaxLength(80)]
        [CaldelixConversion("VilleMedecinTraitantTexte")]
        public string VilleMedecinTraitantTexte { get; set; }

        /// <summary>
        /// Obtient ou définit le changement santé derbière année
        /// </summary>
        [CaldelixConversion("ChangementSanteDerniereAnnee")]
        public byte ChangementSanteDerniereAnnee { get; set; }

        /// <summary>
        /// Obtient ou définit la prise médicales
        /// </summary>
        [CaldelixConversion("PriseMedicaments")]
        public byte PriseMedicaments { get; set; }

        /// <summary>
        /// Obtient ou définit le texte de la prise médicales
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("PriseMedicamentsTexte")]
        public string PriseMedicamentsTexte { get; set; }

        /// <summary>
        /// Obtient ou définit la prise natiobiotiques
        /// </summary>
        [CaldelixConversion("PriseAntibiotiques")]
        public byte PriseAntibiotiques { get; set; }

        /// <summary>
        /// Obtient ou définit la prise anti inflammatoires
        /// </summary>
        [CaldelixConversion("PriseAntiInflammatoires")]
        public byte PriseAntiInflammatoires { get; set; }

        /// <summary>
        /// Obtient ou définit la prise anti dépresseurs
        /// </summary>
        [CaldelixConversion("PriseAntiDepresseurs")]
        public byte PriseAntiDepresseurs { get; set; }

        /// <summary>
        /// Obtient ou définit l'allergie médicaments
        /// </summary>
        [CaldelixConversion("AllergieMedicaments")]
        public byte AllergieMedicaments { get; set; }

        /// <summary>
        /// Obtient ou définit le texte d'allergie médicaments
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("AllergieMedicamentsTexte")]
        public string AllergieMedicamentsTexte { get; set; }

        /// <summary>
        /// Obtient ou définit le texte d'autre allergies
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("AutreAllergiesTexte")]
        public string AutreAllergiesTexte { get; set; }

        /// <summary>
        /// Obtient ou définit le cardiaque
        /// </summary>
        [CaldelixConversion("Cardiaque")]
        public bool Cardiaque { get; set; }

        /// <summary>
        /// Obtient ou définit le rhumatisme articulaire
        /// </summary>
        [CaldelixConversion("RhumatismeArticulaire")]
        public bool RhumatismeArticulaire { get; set; }

        /// <summary>
        /// Obtient ou définit l'accident vasculaire crérébral
        /// </summary>
        [CaldelixConversion("AccidentVasculaireCerebral")]
        public bool AccidentVasculaireCerebral { get; set; }

        /// <summary>
        /// Obtient ou définit l'asthme
        /// </summary>
        [CaldelixConversion("Asthme")]
        public bool Asthme { get; set; }

        /// <summary>
        /// Obtient ou définit la transfusion sanguine
        /// </summary>
        [CaldelixConversion("TransfusionSanguine")]
        public bool TransfusionSanguine { get; set; }

        /// <summary>
        /// Obtient ou définit les poumons
        /// </summary>
        [CaldelixConversion("Poumons")]
        public bool Poumons { get; set; }

        /// <summary>
        /// Obtient ou définit le sang
        /// </summary>
        [CaldelixConversion("Sang")]
        public bool Sang { get; set; }

        /// <summary>
        /// Obtient ou définit l'episepsie
        /// </summary>
        [CaldelixConversion("Epilepsie")]
        public bool Epilepsie { get; set; }

        /// <summary>
        /// Obtient ou définit l'hypertension
        /// </summary>
        [CaldelixConversion("Hypertension")]
        public bool Hypertension { get; set; }

        /// <summary>
        /// Obtient ou définit le thyroide
        /// </summary>
        [CaldelixConversion("Thyroide")]
        public bool Thyroide { get; set; }

        /// <summary>
        /// Obtient ou définit les reins
        /// </summary>
        [CaldelixConversion("Reins")]
        public bool Reins { get; set; }

        /// <summary>
        /// Obtient ou définit le cancer
        /// </summary>
        [CaldelixConversion("Cancer")]
        public bool Cancer { get; set; }

        /// <summary>
        /// Obtient ou définit l'ulcère d'estomac
        /// </summary>
        [CaldelixConversion("UlcereEstomac")]
        public bool UlcereEstomac { get; set; }

        /// <summary>
        /// Obtient ou définit l'yeux
        /// </summary>
        [CaldelixConversion("Yeux")]
        public bool Yeux { get; set; }

        /// <summary>
        /// Obtient ou définit le diabéte
        /// </summary>
        [CaldelixConversion("Diabete")]
        public bool Diabete { get; set; }

        /// <summary>
        /// Obtient ou définit l'hepatite B
        /// </summary>
        [CaldelixConversion("HepatiteB")]
        public bool HepatiteB { get; set; }

        /// <summary>
        /// Obtient ou définit l'hopatite C
        /// </summary>
        [CaldelixConversion("HepatiteC")]
        public bool HepatiteC { get; set; }

        /// <summary>
        /// Obtient ou définit l'os
        /// </summary>
        [CaldelixConversion("Os")]
        public bool Os { get; set; }

        /// <summary>
        /// Obtient ou définit l'ostéoporose
        /// </summary>
        [CaldelixConversion("Osteoporose")]
        public bool Osteoporose { get; set; }

        /// <summary>
        /// Obtient ou définit le déficit immunitaire
        /// </summary>
        [CaldelixConversion("DeficitImmunitaire")]
        public bool DeficitImmunitaire { get; set; }

        /// <summary>
        /// Obtient ou définit le fumeur
        /// </summary>
        [CaldelixConversion("Fumeur")]
        [CaldelixConversionReverseBoolean(TrueValue = 1, FalseValue = 0)]
        public bool Fumeur { get; set; }

        /// <summary>
        /// Obtient ou définit le nombre des cigarettes fumées
        /// </summary>
        [CaldelixConversion("NombreCigarettes")]
        public short NombreCigarettes { get; set; }

        /// <summary>
        /// Obtient ou définit le nombre années fumeur
        /// </summary>
        [CaldelixConversion("NombreAnneesFumeur")]
        public short NombreAnneesFumeur { get; set; }

        /// <summary>
        /// Obtient ou définit l'anesthésie locale
        /// </summary>
        [CaldelixConversion("AnesthesieLocale")]
        public byte AnesthesieLocale { get; set; }

        /// <summary>
        /// Obtient ou définit le problème anesthésie
        /// </summary>
        [CaldelixConversion("ProblemeAnesthesie")]
        public byte ProblemeAnesthesie { get; set; }

        /// <summary>
        /// Obtient ou définit le texte de problème anesthésie
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("ProblemeAnesthesieTexte")]
        public string ProblemeAnesthesieTexte { get; set; }

        /// <summary>
        /// Obtient ou définit le saignement prolongé
        /// </summary>
        [CaldelixConversion("SaignementProlonge")]
        public byte SaignementProlonge { get; set; }

        /// <summary>
        /// Obtient ou définit la grossesse
        /// </summary>
        [CaldelixConversion("Enceinte")]
        public byte Enceinte { get; set; }

        /// <summary>
        /// Obtient ou définit la lactation
        /// </summary>
        [CaldelixConversion("Allaitement")]
        public byte Allaitement { get; set; }

        /// <summary>
        /// Obtient ou définit une question de plus
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("Question1")]
        public string Question1 { get; set; }

        /// <summary>
        /// Obtient ou définit la réponse de la question 1
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("Reponse1")]
        public string Reponse1 { get; set; }

        /// <summary>
        /// Obtient ou définit une question de plus
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("Question2")]
        public string Question2 { get; set; }

        /// <summary>
        /// Obtient ou définit la réponse de la question 2
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("Reponse2")]
        public string Reponse2 { get; set; }

        /// <summary>
        /// Obtient ou définit une question de plus
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("Question3")]
        public string Question3 { get; set; }

        /// <summary>
        /// Obtient ou définit la réponse de la question 3
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("Reponse3")]
        public string Reponse3 { get; set; }

        /// <summary>
        /// Obtient ou définit la date derbiers régles
        /// </summary>
        [CaldelixConversion("DateDernieresRegles", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDernieresRegles { get; set; }

        #endregion Param Dentiste

        /// <summary>
        /// Default constructor; it only runs the base constructor and leaves every answer at its
        /// type default, so dates are DateTime.MinValue and strings are null until set.
        /// </summary>
        public NewQMedicalV3() : base() { }

        /// <summary>
        /// Copy constructor that assigns each property one by one from the source. A property added
        /// to this class or to QMHeaderV3 is not copied unless a line is added here, and a null
        /// source throws NullReferenceException on the first read.
        /// </summary>
        public NewQMedicalV3(NewQMedicalV3 clone)
        {
            // Header fields inherited from QMHeaderV3 come first. This list must follow the
            // header's properties, since nothing here reflects over them.
            this.NumeroPatient = clone.NumeroPatient;
            this.DateEnregistrement = clone.DateEnregistrement;
            this.NumeroQM = clone.NumeroQM;
            this.NumeroCabinet = clone.NumeroCabinet;
            this.IsEnregistre = clone.IsEnregistre;
            this.EtatImpr = clone.EtatImpr;
            this.EtatScan = clone.EtatScan;
            this.Type = clone.Type;
            this.IsSupprime = clone.IsSupprime;
            this.DateInitial = clone.DateInitial;
            this.NumeroQMInitial = clone.NumeroQMInitial;

            #region Param Dentiste
            // Questionnaire answers in declaration order. Strings are plain reference assignments,
            // and since strings are immutable the copy can change its own text without touching
            // the source.
            this.MajorVersion = clone.MajorVersion;
            this.MinorVersion = clone.MinorVersion;
            this.Taille = clone.Taille;
            this.Poids = clone.Poids;
            this.RaisonDouleur = clone.RaisonDouleur;
            this.RaisonControle = clone.RaisonControle;
            this.RaisonTraitement = clone.RaisonTraitement;
            this.RaisonGencive = clone.RaisonGencive;
            this.DateDernierControl = clone.DateDernierControl;
            this.ExtractionDentaire = clone.ExtractionDentaire;
            this.SaignementGencives = clone.SaignementGencives;
            this.SensibiliteGencives = clone.SensibiliteGencives;
            this.MauvaiseHaleine = clone.MauvaiseHaleine;
            this.Orthodontie = clone.Orthodontie;
            this.GeneSourire = clone.GeneSourire;
            this.MiroirDefautDents = clone.MiroirDefautDents;
            this.BesoinDentBlanche = clone.BesoinDentBlanche;
            this.DouleurArticaulation = clone.DouleurArticaulation;
            this.BruitOpenCloseMachoire = clone.BruitOpenCloseMachoire;
            this.OuvertureLimiteBouche = clone.OuvertureLimiteBouche;
            this.DentsMobiles = clone.DentsMobiles;
            this.SensibiliteChaudFroid = clone.SensibiliteChaudFroid;
            this.GrincementDents = clone.GrincementDents;
            this.Ronflement = clone.Ronflement;
            this.Insomnie = clone.Insomnie;
            this.ProblemeSante = clone.ProblemeSante;
            this.ProblemeSanteTexte = clone.ProblemeSanteTexte;
            this.MedecinTraitant = clone.MedecinTraitant;
            this.NomMedecinTraitantTexte = clone.NomMedecinTraitantTexte;
            this.PrenomMedecinTraitantTexte = clone.PrenomMedecinTraitantTexte;
            this.VilleMedecinTraitantTexte = clone.VilleMedecinTraitantTexte;
            this.ChangementSanteDerniereAnnee = clone.ChangementSanteDerniereAnnee;
            this.PriseMedicaments = clone.PriseMedicaments;
            this.PriseMedicamentsTexte = clone.PriseMedicamentsTexte;
            this.PriseAntibiotiques = clone.PriseAntibiotiques;
            this.PriseAntiInflammatoires = clone.PriseAntiInflammatoires;
            this.PriseAntiDepresseurs = clone.PriseAntiDepresseurs;
            this.AllergieMedicaments = clone.AllergieMedicaments;
            this.AllergieMedicamentsTexte = clone.AllergieMedicamentsTexte;
            this.AutreAllergiesTexte = clone.AutreAllergiesTexte;
            this.Cardiaque = clone.Cardiaque;
            this.RhumatismeArticulaire = clone.RhumatismeArticulaire;
            this.AccidentVasculaireCerebral = clone.AccidentVasculaireCerebral;
            this.Asthme = clone.Asthme;
            this.TransfusionSanguine = clone.TransfusionSanguine;
            this.Poumons = clone.Poumons;
            this.Sang = clone.Sang;
            this.Epilepsie = clone.Epilepsie;
            this.Hypertension = clone.Hypertension;
            this.Thyroide = clone.Thyroide;
            this.Reins = clone.Reins;
            this.Cancer = clone.Cancer;
            this.UlcereEstomac = clone.UlcereEstomac;
            this.Yeux = clone.Yeux;
            this.Diabete = clone.Diabete;
            this.HepatiteB = clone.HepatiteB;
            this.HepatiteC = clone.HepatiteC;
            this.Os = clone.Os;
            this.Osteoporose = clone.Osteoporose;
            this.DeficitImmunitaire = clone.DeficitImmunitaire;
            // Fumeur carries a reverse-boolean attribute with TrueValue 1 and FalseValue 0, so its
            // stored form comes from that mapping; here only the bool value is copied.
            this.Fumeur = clone.Fumeur;
            this.NombreCigarettes = clone.NombreCigarettes;
            this.NombreAnneesFumeur = clone.NombreAnneesFumeur;
            this.AnesthesieLocale = clone.AnesthesieLocale;
            this.ProblemeAnesthesie = clone.ProblemeAnesthesie;
            this.ProblemeAnesthesieTexte = clone.ProblemeAnesthesieTexte;
            this.SaignementProlonge = clone.SaignementProlonge;
            this.Enceinte = clone.Enceinte;
            this.Allaitement = clone.Allaitement;
            this.Question1 = clone.Question1;
            this.Reponse1 = clone.Reponse1;
            this.Question2 = clone.Question2;
            this.Reponse2 = clone.Reponse2;
            this.Question3 = clone.Question3;
            this.Reponse3 = clone.Reponse3;
            this.DateDernieresRegles = clone.DateDernieresRegles;
            #endregion Param Dentiste
        }
    }
}
