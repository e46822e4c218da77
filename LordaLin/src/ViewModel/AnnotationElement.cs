/*
 * Value pair holding a practitioner identifier and an annotation text.
 */
namespace LordaLin.ViewModel
{
    public struct AnnotationElement
    {
        public int PraticienID { get; set; }
        public string Texte { get; set; }
    }
}
