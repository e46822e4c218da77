/*
 * Parses a fixed-width line of eight fields, from offset 5 to 46, lazily on first property access.
 * The leading number goes through GetInteger, so blank or non-numeric text there makes the parse
 * throw. The amounts use two implied decimals and fall back to 0 when unreadable.
 */
using System;

namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(47)]
    public class L250_Retenue : LineRSPBase
    {
        private int _numeroLigneNoemie;
        private string _referenceDette;
        private DateTime _dateEnregistrementDette;
        private string _natureDette;
        private string _natureOperationRecuperation;
        private decimal _montant;
        private string _signeMontant;
        private Nullable<decimal> _montantSoldeDette;
        public int NumeroLigneNoemie { get { if (!_isFill) FillStructure(); return _numeroLigneNoemie; } }
        public string ReferenceDette { get { if (!_isFill) FillStructure(); return _referenceDette; } }
        public DateTime DateEnregistrementDette { get { if (!_isFill) FillStructure(); return _dateEnregistrementDette; } }
        public string NatureDette { get { if (!_isFill) FillStructure(); return _natureDette; } }
        public string NatureOperationRecuperation { get { if (!_isFill) FillStructure(); return _natureOperationRecuperation; } }
        public decimal Montant { get { if (!_isFill) FillStructure(); return _montant; } }
        /// <summary>
        /// Only the sign "P" keeps the amount positive; any other value negates it, so 00001500,
        /// read as 15.00, becomes -15.00.
        /// </summary>
        public decimal MontantSigne { get { if (!_isFill) FillStructure(); return (_signeMontant == "P") ? _montant : -_montant; } }
        public string SigneMontant { get { if (!_isFill) FillStructure(); return _signeMontant; } }
        public Nullable<decimal> MontantSoldeDette { get { if (!_isFill) FillStructure(); return _montantSoldeDette; } }        

        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 5;
            _numeroLigneNoemie = GetInteger(pos, 2);
            pos += 2;
            _referenceDette = GetString(pos, 10);
            pos += 10;
            // GetDate never returns null, so .Value does not throw; a blank or invalid date
            // becomes DateTime.MinValue.
            _dateEnregistrementDette = GetDate(pos, 6).Value;
            pos += 6;
            _natureDette = GetString(pos, 3);
            pos += 3;
            _natureOperationRecuperation = GetString(pos, 3);
            pos += 3;
            _montant = GetDecimal(pos, 8, 2).Value;
            pos += 8;
            _signeMontant = GetString(pos, 1);
            pos += 1;
            // Kept nullable, but GetDecimal returns 0 rather than null on unreadable text, so this
            // always ends up with a value.
            _montantSoldeDette = GetDecimal(pos, 8, 2);
            pos += 8;            
        }        
    }
}
