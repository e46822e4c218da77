/*
 * Parses a fixed-width line with a one-character code at offset 5 and 128 characters of text from
 * offset 6. Both are trimmed and filled lazily on the first property read.
 */
namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(135)]
    public class L295_Commentaire : LineRSPBase
    {
        private string _codeCommentaire;
        private string _commentaire;
        public string CodeCommentaire { get { if (!_isFill) FillStructure(); return _codeCommentaire; } }
        public string Commentaire { get { if (!_isFill) FillStructure(); return _commentaire; } }

        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 5;
            _codeCommentaire = GetString(pos, 1);
            pos += 1;
            _commentaire = GetString(pos, 128);
            pos += 128;                       
        }        
    }
}
