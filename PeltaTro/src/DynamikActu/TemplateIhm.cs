/*
 * Display template that DynamikActu references by TemplateIhmId, holding a name, HTML content, an
 * HTML form and a sample image string.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.DynamikActu
{
    public class TemplateIhm
    {
        public int id { get; set; }
        [Display(Name ="Nom du Template")]
        public string name { get; set; }
        [Display(Name="Contenu Html")]
        public string contenuHtml { get; set; }
        [Display(Name="Formulaire Html")]
        public string FormHtml { get; set; }
        [Display(Name="Exemple d'image")]
        public string SampleImage { get; set; }
    }
}
