/*
 * Holds display settings such as background, button, list and colour choices. Each setting is a
 * property tied by an IniSerializer attribute to an INI section and key. The integer properties
 * also pass -1 to the attribute, while the string properties give only the section and key.
 */
using CalbeVo.Extensions;
using System;


namespace CalbeVo
{
    public class CyvelixFonds
    {
        /// <summary>
        /// Has no IniSerializer attribute, unlike every other property in this class, so it is not
        /// tied to any INI section or key.
        /// </summary>
        public DateTime ModifiedDate { get; set; }


        #region GlobalAspect


        [IniSerializer("Aspect Global", "Fond", -1)]
        public int GlobalAspectBackground { get; set; }

        [IniSerializer("Aspect Global", "Bouton", -1)]
        public int GlobalAspectButton { get; set; }

        [IniSerializer("Aspect Global", "Liste", -1)]
        public int GlobalAspectList { get; set; }
        #endregion

        [IniSerializer("Fonds", "Fonds", -1)]
        public int Background { get; set; }

        [IniSerializer("Fonds", "Pictos", -1)]
        public int Pictos { get; set; }

        [IniSerializer("Fonds", "Model")]
        public string Theme { get; set; }

        [IniSerializer("Fonds", "CustColor")]
        public string CustomColor { get; set; }

        [IniSerializer("Global", "Fonds")]
        public string GloabalBackground { get; set; }

         [IniSerializer("Global", "Boutons")]
        public string GlobalButtons { get; set; }

         [IniSerializer("Global", "Saisies")]
        public string GlobalCapture { get; set; }

         [IniSerializer("Global", "Liste")]
        public string GloablList { get; set; }


    }
}
