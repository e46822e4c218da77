/*
 * Parses a short fixed-width line with a five-character code at offset 5 and an eight-character
 * amount at offset 10. The amount has two implied decimals, so 00010000 reads as 100.00. Both
 * fields are filled lazily on first access.
 */
namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(19)]
    public class L261_PaiementPonct_Forfait : LineRSPBase
    {
        private string _codePaiement;
        private decimal _montantPaiement;
        public string CodePaiement { get { if (!_isFill) FillStructure(); return _codePaiement; } }
        public decimal MontantPaiement { get { if (!_isFill) FillStructure(); return _montantPaiement; } }        

        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 5;
            _codePaiement = GetString(pos, 5);
            pos += 5;
            _montantPaiement = GetDecimal(pos, 8, 2).Value;
            pos += 8;            
        }        
    }
}
