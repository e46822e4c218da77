/*
 * Parses a fixed-width line holding an identifier, a count and a signed cumulative amount, read
 * from offset 5 to 41 on first property access.
 */
namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(43)]
    public class L990_Controle : LineRSPBase
    {
        private string _idNiveauRupture;
        private int _compteurNivInf;
        private decimal _cumulMontantNivInf;
        private string _signeCumul;
        public string IdNiveauRupture { get { if (!_isFill) FillStructure(); return _idNiveauRupture; } }
        public int CompteurNivInf { get { if (!_isFill) FillStructure(); return _compteurNivInf; } }
        public decimal CumulMontantNivInf { get { if (!_isFill) FillStructure(); return _cumulMontantNivInf; } }
        /// <summary>
        /// Only the sign "P" keeps the total positive; otherwise it is negated, so 00000012345,
        /// read as 123.45, becomes -123.45.
        /// </summary>
        public decimal CumulMontantNivInfSigne { get { if (!_isFill) FillStructure(); return (_signeCumul == "P") ? _cumulMontantNivInf : -_cumulMontantNivInf; } }
        public string SigneCumul { get { if (!_isFill) FillStructure(); return _signeCumul; } }

        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 5;
            _idNiveauRupture = GetString(pos, 17);
            pos += 17;
            // An eight-digit count read with int.Parse, so a blank field throws.
            _compteurNivInf = GetInteger(pos, 8);
            pos += 8;
            // Eleven characters with two implied decimals; unreadable text yields 0.
            _cumulMontantNivInf = GetDecimal(pos, 11, 2).Value;
            pos += 11;
            _signeCumul = GetString(pos, 1);
            pos += 1;
        }        
    }



}
