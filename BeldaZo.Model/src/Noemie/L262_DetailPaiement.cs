/*
 * Parses a fixed-width line of payment detail fields from offset 5 to 133, lazily on the first
 * property read. Text fields are trimmed and dates go through GetDate. The rank goes through
 * GetInteger and the amount through GetDecimal with two implied decimals.
 */
using System;

namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(134)]
    public class L262_DetailPaiement : LineRSPBase
    {
        private string _codeNaturePaiement;
        private string _libelleNaturePaiement;
        private string _nirPersonneOuvrantDroit;
        private string _cleNIR;
        /// <summary>
        /// Holds the same six characters that _dateNaissance is parsed from. Unlike the parsed
        /// value, it still shows text that GetDate turns into DateTime.MinValue or, for a month of
        /// 19, rewrites to January.
        /// </summary>
        private string _dateNaissanceString;
        private Nullable<DateTime> _dateNaissance;
        private int _rangNaissance;
        private string _periode;
        private Nullable<DateTime> _dateDebutPeriode;
        private Nullable<DateTime> _dateFinPeriode;
        private decimal _montantFacture;
        public string CodeNaturePaiement { get { if (!_isFill) FillStructure(); return _codeNaturePaiement; } }
        public string LibelleNaturePaiement { get { if (!_isFill) FillStructure(); return _libelleNaturePaiement; } }
        public string NIRPersonneOuvrantDroit { get { if (!_isFill) FillStructure(); return _nirPersonneOuvrantDroit; } }
        public string CleNIR { get { if (!_isFill) FillStructure(); return _cleNIR; } }
        public string DateNaissanceString { get { if (!_isFill) FillStructure(); return _dateNaissanceString; } }
        public Nullable<DateTime> DateNaissance { get { if (!_isFill) FillStructure(); return _dateNaissance; } }
        public int RangNaissance { get { if (!_isFill) FillStructure(); return _rangNaissance; } }
        public string Periode { get { if (!_isFill) FillStructure(); return _periode; } }
        public Nullable<DateTime> DateDebutPeriode { get { if (!_isFill) FillStructure(); return _dateDebutPeriode; } }
        public Nullable<DateTime> DateFinPeriode { get { if (!_isFill) FillStructure(); return _dateFinPeriode; } }
        public decimal MontantFacture { get { if (!_isFill) FillStructure(); return _montantFacture; } }        

        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 5;
            _codeNaturePaiement = GetString(pos, 5);
            pos += 5;
            _libelleNaturePaiement = GetString(pos, 80);
            pos += 80;
            _nirPersonneOuvrantDroit = GetString(pos, 13);
            pos += 13;
            _cleNIR = GetString(pos, 2);
            pos += 2;
            // pos is not advanced between these two reads, so both take the same six characters at
            // offset 105.
            _dateNaissanceString = GetString(pos, 6);
            _dateNaissance = GetDate(pos, 6);
            pos += 6;
            // A single digit read by int.Parse, so a blank rank throws instead of giving 0.
            _rangNaissance = GetInteger(pos, 1);
            pos += 1; 
            _periode = GetString(pos, 1);
            pos += 1;
            _dateDebutPeriode = GetDate(pos, 6);
            pos += 6;
            _dateFinPeriode = GetDate(pos, 6);
            pos += 6;
            // Eight characters at offset 125 with two implied decimals; unreadable text yields 0.
            _montantFacture = GetDecimal(pos, 8, 2).Value;
            pos += 8;            
        }        
    }
}
