/*
 * Runs the FichierRSPBase parse, then reads fields starting at offset 49 rather than 5. All values
 * are read lazily on first property access. Amounts use eleven characters with two implied
 * decimals, and the file total is signed by a separate one-character flag.
 */
using System;

namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(128)]
    public class L999_FinFichier : FichierRSPBase
    {
        private string _idFichier;
        private int _nombreEnregistrements;
        private string _typeFlux;
        private int _nombreLots;
        private decimal _cumulMontantFichier;
        private string _signeCumul;
        /// <summary>
        /// Declared as a non-nullable decimal, so the nullable CumulConverti property always has a
        /// value; unreadable text gives 0.
        /// </summary>
        private decimal _cumulConverti;
        public string IdFichier { get { if (!_isFill) FillStructure(); return _idFichier; } }
        public int NombreEnregistrements { get { if (!_isFill) FillStructure(); return _nombreEnregistrements; } }
        public string TypeFlux { get { if (!_isFill) FillStructure(); return _typeFlux; } }
        public int NombreLots { get { if (!_isFill) FillStructure(); return _nombreLots; } }
        public decimal CumulMontantFichier { get { if (!_isFill) FillStructure(); return _cumulMontantFichier; } }
        /// <summary>
        /// Only the sign "P" keeps the file total positive; any other value negates it.
        /// </summary>
        public decimal CumulMontantFichierSigne { get { if (!_isFill) FillStructure(); return (_signeCumul == "P") ? _cumulMontantFichier : -_cumulMontantFichier; } }
        public string SigneCumul { get { if (!_isFill) FillStructure(); return _signeCumul; } }
        public Nullable<decimal> CumulConverti { get { if (!_isFill) FillStructure(); return _cumulConverti; } }        

        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 49;
            _idFichier = GetString(pos, 6);
            pos += 6;            
            _nombreEnregistrements = GetInteger(pos, 8);
            pos += 8;
            _typeFlux = GetString(pos, 1);
            // Moves past the one-character type and an 18-character span that is not read, so the
            // lot count is read at offset 82.
            pos += 1+18;
            _nombreLots = GetInteger(pos, 3);
            pos += 3;
            _cumulMontantFichier = GetDecimal(pos, 11, 2).Value;
            pos += 11;
            _signeCumul = GetString(pos, 1);
            pos += 1;
            _cumulConverti = GetDecimal(pos, 11, 2).Value;
            pos += 11;
        }        
    }
}
