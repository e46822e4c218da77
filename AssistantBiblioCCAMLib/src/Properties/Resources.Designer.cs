namespace AssistantBiblioCCAMLib.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AssistantBiblioCCAMLib.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap ABCES {
            get {
                object obj = ResourceManager.GetObject("ABCES", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot; ?&gt;
        ///&lt;mappers&gt;
        ///  &lt;map code=&quot;Actes consultations et visites des omnipraticiens : Cotations spécifiques du médecin traitant inscrit&quot; replace=&quot;Médecin traitant&quot;/&gt;
        ///  &lt;map code=&quot;Actes consultations et visites des omnipraticiens : Forfaits pour soins techniques et procédures diagnostiques et thérapeutiques&quot; replace=&quot;Forfaits techniques&quot;/&gt;
        ///  &lt;map code=&quot;Forfaits en rémunération exclusive : réalisation d&apos;une extraction, d&apos;une incision de phlegmon ou d&apos;adénophlegmon&quot; replace=&quot;Extraction / Incision&quot;/&gt;
        ///&lt;/mappers&gt; ressemblant.
        /// </summary>
        internal static string ActesNomenclatureCCAM {
            get {
                return ResourceManager.GetString("ActesNomenclatureCCAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;xs:schema xmlns:xs=&quot;http://www.w3.org/2001/XMLSchema&quot; xmlns:ccam=&quot;http://www.ameli.fr/ccam&quot; targetNamespace=&quot;http://www.ameli.fr/ccam&quot; elementFormDefault=&quot;qualified&quot; attributeFormDefault=&quot;unqualified&quot;&gt;
        ///	&lt;xs:element name=&quot;ListeActes&quot;&gt;
        ///		&lt;xs:complexTyp [le reste de la chaîne est tronqué]&quot;; semblable à .
        /// </summary>
        internal static string ActesNomenclatureCCAM_xsd {
            get {
                return ResourceManager.GetString("ActesNomenclatureCCAM_xsd", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap CARIE {
            get {
                object obj = ResourceManager.GetObject("CARIE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CHRONO {
            get {
                object obj = ResourceManager.GetObject("CHRONO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CONSUL {
            get {
                object obj = ResourceManager.GetObject("CONSUL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap COURON1 {
            get {
                object obj = ResourceManager.GetObject("COURON1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap COURON2 {
            get {
                object obj = ResourceManager.GetObject("COURON2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap COURON3 {
            get {
                object obj = ResourceManager.GetObject("COURON3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap COURON4 {
            get {
                object obj = ResourceManager.GetObject("COURON4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap COURON5 {
            get {
                object obj = ResourceManager.GetObject("COURON5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap COURON6 {
            get {
                object obj = ResourceManager.GetObject("COURON6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap COURON7 {
            get {
                object obj = ResourceManager.GetObject("COURON7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CROC {
            get {
                object obj = ResourceManager.GetObject("CROC", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CROC2 {
            get {
                object obj = ResourceManager.GetObject("CROC2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER {
            get {
                object obj = ResourceManager.GetObject("DENTIER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER2 {
            get {
                object obj = ResourceManager.GetObject("DENTIER2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER3 {
            get {
                object obj = ResourceManager.GetObject("DENTIER3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER4 {
            get {
                object obj = ResourceManager.GetObject("DENTIER4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER5 {
            get {
                object obj = ResourceManager.GetObject("DENTIER5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER6 {
            get {
                object obj = ResourceManager.GetObject("DENTIER6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER7 {
            get {
                object obj = ResourceManager.GetObject("DENTIER7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DENTIER8 {
            get {
                object obj = ResourceManager.GetObject("DENTIER8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EXTRACT {
            get {
                object obj = ResourceManager.GetObject("EXTRACT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EXTRACT3 {
            get {
                object obj = ResourceManager.GetObject("EXTRACT3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap IMPLANT {
            get {
                object obj = ResourceManager.GetObject("IMPLANT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap INSCNL {
            get {
                object obj = ResourceManager.GetObject("INSCNL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MEDICAM {
            get {
                object obj = ResourceManager.GetObject("MEDICAM", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NOTE {
            get {
                object obj = ResourceManager.GetObject("NOTE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OUTILS {
            get {
                object obj = ResourceManager.GetObject("OUTILS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OUTILS2 {
            get {
                object obj = ResourceManager.GetObject("OUTILS2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PAROCHIR {
            get {
                object obj = ResourceManager.GetObject("PAROCHIR", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PINCE {
            get {
                object obj = ResourceManager.GetObject("PINCE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RADIO1 {
            get {
                object obj = ResourceManager.GetObject("RADIO1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RADIO2 {
            get {
                object obj = ResourceManager.GetObject("RADIO2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SIEGE {
            get {
                object obj = ResourceManager.GetObject("SIEGE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SMILE {
            get {
                object obj = ResourceManager.GetObject("SMILE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TENON {
            get {
                object obj = ResourceManager.GetObject("TENON", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
