/*
 * Holds one questionnaire record prepared for printing. Numeric and date fields of the base record
 * are hidden by string versions that print underscores when the value is unset, leaving a line to
 * fill in by hand. One constructor builds an empty form with placeholder lines and up to three
 * free questions. The other wraps an existing record.
 */
using PeltaTro.EntitiesV3;
using System;
using System.ComponentModel.DataAnnotations;

namespace QMedicalLib.Models
{
    public class QMedicalPrintVM : NewQMedicalV3
    {

        public bool IsEmptyPrint { get; set; }
        public string NomPatient { get; set; }
        public string PrenomPatient { get; set; }
        public string DateNaissance { get; set; }
        public string Taille { get; set; }
        public string Poids { get; set; }

        /// <summary>
        /// Zero counts as unset, so 0 prints "___" and 12 prints "12".
        /// </summary>
        public new string NombreCigarettes 
        { 
            get
            {
                return (base.NombreCigarettes != 0) ? base.NombreCigarettes.ToString() :  "___";
            }
        }
        public new string NombreAnneesFumeur
        {
            get
            {
                return (base.NombreAnneesFumeur != 0) ? base.NombreAnneesFumeur.ToString() : "___";
            }
        }
        /// <summary>
        /// DateTime.MinValue counts as unset; any other date uses the current culture's short date
        /// format.
        /// </summary>
        public new string DateDernierControl 
        {
            get
            {
                return (base.DateDernierControl != DateTime.MinValue) ? base.DateDernierControl.ToShortDateString() : "__________";
            }
        }

        public new string DateEnregistrement
        {
            get
            {
                return (base.DateEnregistrement != DateTime.MinValue) ? base.DateEnregistrement.ToShortDateString() : "__________";
            }
        }
        public new string DateDernieresRegles
        {
            get
            {
                return (base.DateDernieresRegles != DateTime.MinValue) ? base.DateDernieresRegles.ToShortDateString() : "__________";
            }
        }
        public QMedicalPrintVM(string q1, string q2, string q3)
            : base()
        {
            // Identifiers and states get fixed values, since this constructor is given no stored
            // record to take them from.
            NumeroPatient = 1;
            NumeroQM = 1;
            NumeroCabinet = 1;
            IsEnregistre = 0;
            EtatImpr = 0;
            EtatScan = 0;
            Type = 0;

            NomPatient = "________________________";
            PrenomPatient = "";
            DateNaissance = "__________";
            Taille = "_______";
            Poids = "_______";

            ProblemeSanteTexte = "_________________________________________________";
            NomMedecinTraitantTexte = "______________";
            PrenomMedecinTraitantTexte = "______________";
            VilleMedecinTraitantTexte = "____________________";
            PriseMedicamentsTexte = "________________________________________________________";
            AllergieMedicamentsTexte = "________________________________________________________";
            AutreAllergiesTexte = "________________________________________________________";
            ProblemeAnesthesieTexte = "_____________________________________________________";

            // Questions are filled in order, and a later one is used only if every earlier one is
            // non-blank. With q1 blank and q2 "X", neither prints. Each question used gets its own
            // answer line.
            if (!string.IsNullOrWhiteSpace(q1))
            {
                Question1 = q1;
                Reponse1 = "______________________________________________________________________";
                if (!string.IsNullOrWhiteSpace(q2))
                {
                    Question2 = q2;
                    Reponse2 = "______________________________________________________________________";
                    if (!string.IsNullOrWhiteSpace(q3))
                    {
                        Question3 = q3;
                        Reponse3 = "______________________________________________________________________";
                    }
                }
            }
        }

        /// <summary>
        /// Copies the fields of an existing record through the base constructor, so the string
        /// properties above format its stored values.
        /// </summary>
        public QMedicalPrintVM(NewQMedicalV3 clone) : base(clone)
        {
        }

    }
}
