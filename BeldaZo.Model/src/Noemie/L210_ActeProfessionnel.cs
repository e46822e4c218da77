/*
 * Parses one fixed-width line into typed fields. Reading any public property first calls the
 * virtual FillStructure, so the text is parsed only once, on first access. The base parse throws
 * if Datas is empty, so Datas must be set before any property is read. The base reads the
 * three-digit type and two-digit level; this class then walks a running offset from 5 to 117,
 * reading text with GetString, dates with GetDate, counts with GetInteger and amounts with
 * GetDecimal at two implied decimals. L212_ActeExecutant reuses this whole parse and continues at
 * offset 117.
 */
namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(118)]
    public class L210_ActeProfessionnel : LineRSPBase
    {
        protected string _numeroLigne;
        protected string _codeGestion;
        protected string _justifExoneration;
        protected string _modeTraitement;
        protected string _disciplineMedicoTarifaire;
        /// <summary>
        /// The three dates are nullable only in type: GetDate returns DateTime.MinValue, never
        /// null, for blank, "000000", wrong-length or unparsable text, and it reads a month of 19
        /// as January.
        /// </summary>
        protected System.Nullable<System.DateTime> _datePresciption;
        protected System.Nullable<System.DateTime> _dateDebutSoin;
        protected System.Nullable<System.DateTime> _dateFinSoin;
        /// <summary>
        /// Amounts are stored already scaled, so an eight-character field such as 00001250 becomes
        /// 12.50.
        /// </summary>
        protected decimal _prixUnitaire;
        protected decimal _baseRemboursement;
        protected decimal _tauxRemboursement;
        protected decimal _montantRembourse;
        protected string _signeActe;
        protected string _naturePrestation;
        protected string _codeComplementaire;
        protected int _qttActes;
        protected decimal _coeffActe;
        protected int _nbrActes;
        protected decimal _montantDepense;
        protected string _qualificatifDepense;
        protected decimal _tauxAlsaceMoselle;
        protected decimal _montantAlsaceMoselle;
        protected decimal _tauxAMC;
        protected decimal _montantAMC;
        protected decimal _baseRembAMC;
        public string NumeroLigne { get { if (!_isFill) FillStructure(); return _numeroLigne; } }
        public string CodeGestion { get { if (!_isFill) FillStructure(); return _codeGestion; } }
        public string JustifExoneration { get { if (!_isFill) FillStructure(); return _justifExoneration; } }
        public string ModeTraitement { get { if (!_isFill) FillStructure(); return _modeTraitement; } }
        public string DisciplineMedicoTarifaire { get { if (!_isFill) FillStructure(); return _disciplineMedicoTarifaire; } }
        public System.Nullable<System.DateTime> DatePresciption { get { if (!_isFill) FillStructure(); return _datePresciption; } }
        public System.Nullable<System.DateTime> DateDebutSoin { get { if (!_isFill) FillStructure(); return _dateDebutSoin; } }
        public System.Nullable<System.DateTime> DateFinSoin { get { if (!_isFill) FillStructure(); return _dateFinSoin; } }
        public decimal PrixUnitaire { get { if (!_isFill) FillStructure(); return _prixUnitaire; } }
        public decimal BaseRemboursement { get { if (!_isFill) FillStructure(); return _baseRemboursement; } }
        public decimal TauxRemboursement { get { if (!_isFill) FillStructure(); return _tauxRemboursement; } }
        public decimal MontantRembourse { get { if (!_isFill) FillStructure(); return _montantRembourse; } }
        /// <summary>
        /// Only the sign "P" keeps the reimbursed amount positive; any other value, blank included,
        /// negates it, so 12.50 with any other sign gives -12.50.
        /// </summary>
        public decimal MontantRembourseSigne { get { if (!_isFill) FillStructure(); return (_signeActe == "P") ? _montantRembourse : -_montantRembourse; } }
        public string SigneActe { get { if (!_isFill) FillStructure(); return _signeActe; } }
        public string NaturePrestation { get { if (!_isFill) FillStructure(); return _naturePrestation; } }
        public string CodeComplementaire { get { if (!_isFill) FillStructure(); return _codeComplementaire; } }
        public int QttActes { get { if (!_isFill) FillStructure(); return _qttActes; } }
        public decimal CoeffActe { get { if (!_isFill) FillStructure(); return _coeffActe; } }
        public int NbrActes { get { if (!_isFill) FillStructure(); return _nbrActes; } }
        public decimal MontantDepense { get { if (!_isFill) FillStructure(); return _montantDepense; } }
        public string QualificatifDepense { get { if (!_isFill) FillStructure(); return _qualificatifDepense; } }
        public decimal TauxAlsaceMoselle { get { if (!_isFill) FillStructure(); return _tauxAlsaceMoselle; } }
        public decimal MontantAlsaceMoselle { get { if (!_isFill) FillStructure(); return _montantAlsaceMoselle; } }
        public decimal TauxAMC { get { if (!_isFill) FillStructure(); return _tauxAMC; } }
        public decimal MontantAMC { get { if (!_isFill) FillStructure(); return _montantAMC; } }
        public decimal BaseRembAMC { get { if (!_isFill) FillStructure(); return _baseRembAMC; } }
        /// <summary>
        /// Runs the base parse first, which sets the type, the level and _isFill. The fields are
        /// then read left to right, and each pos increment must equal the width just read, or every
        /// later field shifts. Because _isFill is already true at this point, an exception here
        /// (for example from GetInteger) leaves the line marked filled, and later getters return
        /// only what was assigned before the failure.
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
            pos++;
            _modeTraitement = GetString(pos, 2);
            pos += 2;
            _disciplineMedicoTarifaire = GetString(pos, 3);
            pos += 3;
            _datePresciption = GetDate(pos, 6);
            pos += 6;
            _dateDebutSoin = GetDate(pos, 6);
            pos += 6;
            _dateFinSoin = GetDate(pos, 6);
            pos += 6;
            // GetDecimal returns 0 rather than null for blank or non-numeric text, so .Value does
            // not throw on any of these amount reads.
            _prixUnitaire = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _baseRemboursement = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            // A three-digit rate with two implied decimals: 100 reads as 1.00 and 070 as 0.70.
            _tauxRemboursement = GetDecimal(pos, 3, 2).Value;
            pos += 3;
            _montantRembourse = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _signeActe = GetString(pos, 1);
            pos++;
            _naturePrestation = GetString(pos, 3);
            pos += 3;
            _codeComplementaire = GetString(pos, 2);
            pos += 2;
            // GetInteger calls int.Parse on the trimmed text, so a blank or non-numeric quantity
            // throws, unlike the amounts, which fall back to 0.
            _qttActes = GetInteger(pos, 3);
            pos += 3;
            // Five characters with two decimals, so 00150 gives 1.50.
            _coeffActe = GetDecimal(pos, 5, 2).Value;
            pos += 5;
            _nbrActes = GetInteger(pos, 3);
            pos += 3;
            _montantDepense = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _qualificatifDepense = GetString(pos, 2);
            pos += 2;
            _tauxAlsaceMoselle = GetDecimal(pos, 3, 2).Value;
            pos += 3;
            _montantAlsaceMoselle = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _tauxAMC = GetDecimal(pos, 3, 2).Value;
            pos += 3;
            _montantAMC = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _baseRembAMC = GetDecimal(pos, 8, 2).Value;
            pos += 8;
        }
    }
}
