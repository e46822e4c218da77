/*
 * Parses a fixed-width line that looks like L210_ActeProfessionnel but does not match it. It has
 * no prescription date, so every field from the unit price onward sits six characters earlier. A
 * five-character coefficient and a six-character code sit between the expense qualifier and the
 * Alsace-Moselle rate. The class derives straight from LineRSPBase with private fields and shares
 * no parsing code with L210. Its getters parse lazily on first access, and Datas must be set
 * beforehand.
 */
using System;

namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(118)]
    public class L220_FraisHospitalier : LineRSPBase
    {
        private string _numeroLigne;
        private string _codeGestion;
        private string _justifExoneration;
        private string _modeTraitement;
        private string _disciplineMedicoTarifaire;
        /// <summary>
        /// Nullable only in type: GetDate returns DateTime.MinValue for blank, "000000",
        /// wrong-length or unparsable text, and it reads a month of 19 as January.
        /// </summary>
        private Nullable<DateTime> _dateDebutSoin;
        private Nullable<DateTime> _dateFinSoin;
        private decimal _prixUnitaire;
        private decimal _baseRemboursement;
        private decimal _tauxRemboursement;
        private decimal _montantRembourse;
        private string _signeActe;
        private string _naturePrestation;
        private string _codeActe;
        private int _qttActes;
        private decimal _coeffActe;
        private int _nbrActes;
        private decimal _montantDepense;
        private string _qualificatifDepense;
        private decimal _coeffMcoEtablissement;
        private string _codeForfaitAGenerer;
        private decimal _tauxAlsaceMoselle;
        private decimal _montantAlsaceMoselle;
        private decimal _tauxAMC;
        private decimal _montantAMC;
        private decimal _baseRembAMC;
        public string NumeroLigne { get { if (!_isFill) FillStructure(); return _numeroLigne; } }
        public string CodeGestion { get { if (!_isFill) FillStructure(); return _codeGestion; } }
        public string JustifExoneration { get { if (!_isFill) FillStructure(); return _justifExoneration; } }
        public string ModeTraitement { get { if (!_isFill) FillStructure(); return _modeTraitement; } }
        public string DisciplineMedicoTarifaire { get { if (!_isFill) FillStructure(); return _disciplineMedicoTarifaire; } }        
        public Nullable<DateTime> DateDebutSoin { get { if (!_isFill) FillStructure(); return _dateDebutSoin; } }
        public Nullable<DateTime> DateFinSoin { get { if (!_isFill) FillStructure(); return _dateFinSoin; } }
        public decimal PrixUnitaire { get { if (!_isFill) FillStructure(); return _prixUnitaire; } }
        public decimal BaseRemboursement { get { if (!_isFill) FillStructure(); return _baseRemboursement; } }
        public decimal TauxRemboursement { get { if (!_isFill) FillStructure(); return _tauxRemboursement; } }
        public decimal MontantRembourse { get { if (!_isFill) FillStructure(); return _montantRembourse; } }
        public string SigneActe { get { if (!_isFill) FillStructure(); return _signeActe; } }
        public string NaturePrestation { get { if (!_isFill) FillStructure(); return _naturePrestation; } }
        public string CodeActe { get { if (!_isFill) FillStructure(); return _codeActe; } }
        public int QttActes { get { if (!_isFill) FillStructure(); return _qttActes; } }
        public decimal CoeffActe { get { if (!_isFill) FillStructure(); return _coeffActe; } }
        public int NbrActes { get { if (!_isFill) FillStructure(); return _nbrActes; } }
        public decimal MontantDepense { get { if (!_isFill) FillStructure(); return _montantDepense; } }
        public string QualificatifDepense { get { if (!_isFill) FillStructure(); return _qualificatifDepense; } }
        public decimal CoeffMcoEtablissement { get { if (!_isFill) FillStructure(); return _coeffMcoEtablissement; } }
        public string CodeForfaitAGenerer { get { if (!_isFill) FillStructure(); return _codeForfaitAGenerer; } }
        public decimal TauxAlsaceMoselle { get { if (!_isFill) FillStructure(); return _tauxAlsaceMoselle; } }
        public decimal MontantAlsaceMoselle { get { if (!_isFill) FillStructure(); return _montantAlsaceMoselle; } }
        public decimal TauxAMC { get { if (!_isFill) FillStructure(); return _tauxAMC; } }
        public decimal MontantAMC { get { if (!_isFill) FillStructure(); return _montantAMC; } }
        public decimal BaseRembAMC { get { if (!_isFill) FillStructure(); return _baseRembAMC; } }
        
        /// <summary>
        /// The base parse sets the type, the level and the filled flag; the fields are then read in
        /// order, with pos advanced by each width. Trace of the start: number at 5, code at 7,
        /// justification at 9, mode at 10, discipline at 12, dates at 15 and 21, unit price at 27.
        /// Changing any width shifts every later offset.
        /// </summary>
        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 5;
            _numeroLigne = GetString(pos, 2);
            pos += 2;
            _codeGestion = GetString(pos, 2);
            pos += 2;
            _justifExoneration = GetString(pos, 1);
            pos += 1;
            _modeTraitement = GetString(pos, 2);
            pos += 2;
            _disciplineMedicoTarifaire = GetString(pos, 3);
            pos += 3;
            _dateDebutSoin = GetDate(pos, 6);
            pos += 6;
            _dateFinSoin = GetDate(pos, 6);
            pos += 6;
            // Amounts take eight characters with two implied decimals, so 00012345 gives 123.45.
            // Blank or non-numeric text gives 0 rather than null, so .Value does not throw.
            _prixUnitaire = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _baseRemboursement = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            // A three-digit rate with two implied decimals: 100 reads as 1.00.
            _tauxRemboursement = GetDecimal(pos, 3, 2).Value;
            pos += 3;
            _montantRembourse = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _signeActe = GetString(pos, 1);
            pos += 1;
            _naturePrestation = GetString(pos, 3);
            pos += 3;
            _codeActe = GetString(pos, 2);
            pos += 2;
            // int.Parse on the trimmed text means a blank quantity throws here instead of falling
            // back to 0.
            _qttActes = GetInteger(pos, 3);
            pos += 3;
            _coeffActe = GetDecimal(pos, 5, 2).Value;
            pos += 5;
            _nbrActes = GetInteger(pos, 3);
            pos += 3;
            _montantDepense = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _qualificatifDepense = GetString(pos, 2);
            pos += 2;
            // Read at offset 81, right after the qualifier; five characters with two decimals, so
            // 01000 gives 10.00.
            _coeffMcoEtablissement = GetDecimal(pos, 5, 2).Value;
            pos += 5;
            // Six characters of trimmed text at offset 86; the Alsace-Moselle rate follows at 92.
            _codeForfaitAGenerer = GetString(pos, 6);
            pos += 6;
            _tauxAlsaceMoselle = GetDecimal(pos, 3, 2).Value;
            pos += 3;
            _montantAlsaceMoselle = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _tauxAMC = GetDecimal(pos, 3, 2).Value;
            pos += 3;
            _montantAMC = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            // The last field starts at offset 114 and covers eight characters.
            _baseRembAMC = GetDecimal(pos, 8, 2).Value;
            pos += 8;            
        }        
    }
}
