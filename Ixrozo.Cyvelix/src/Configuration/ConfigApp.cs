/*
 * Opens the application's configuration file and applies the user's chosen DevExpress
 * look-and-feel. The configuration file name is shared with ConnectionBase and opened once when
 * the class is first used; InitAppConfiguration reopens it after the name changes. ApplyStyle
 * reads the style kind and name from user parameters, checks them, and passes them to the overload
 * that sets the default look-and-feel. Any failure on the style path falls back to the "Blue" skin
 * and returns false.
 */
using System;

using System.Configuration;
using DevExpress.LookAndFeel;
using Ixrozo.Cyvelix.Exception;
using Ixrozo.Cyvelix.Format;
using Ixrozo.Cyvelix.Data;


namespace Ixrozo.Cyvelix.Configuration
{
    public class ConfigApp
    {
        public enum TypeStyle
        {
            SKIN=0,
            STYLE
        }

        /// <summary>
        /// Declared before configGlobal on purpose: static field initializers run in textual order,
        /// so this name is already set when InitAppConfig runs during type initialization.
        /// </summary>
        private static string cyvelixConfigurationFile = "CyvelixNet.exe.config";
        public static string CyvelixConfigurationFile
        {
            get
            {
                return cyvelixConfigurationFile;
            }
            set
            {
                cyvelixConfigurationFile = value;
            }
        }

        /// <summary>
        /// Null when opening fails. Call InitAppConfiguration to reload it after
        /// CyvelixConfigurationFile changes.
        /// </summary>
        public static System.Configuration.Configuration configGlobal = InitAppConfig();

        internal static System.Configuration.Configuration InitAppConfig()
        {
            try
            {
                // Set before opening, so the database layer gets the file name even if opening the
                // configuration throws.
                ConnectionBase.DBConfigFile = CyvelixConfigurationFile;
                // OpenExeConfiguration takes the executable path and adds ".config" itself, so
                // "CyvelixNet.exe.config" becomes "CyvelixNet.exe". A name without ".config" gives
                // LastIndexOf -1, Substring throws, and the method returns null.
                return ConfigurationManager.OpenExeConfiguration(CyvelixConfigurationFile.Substring(0, CyvelixConfigurationFile.LastIndexOf(".config")));
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Permet d'initialiser la config de l'application dans la variable de config configGlobal
        /// </summary>
        public static void InitAppConfiguration()
        {
            configGlobal = InitAppConfig();
        }

        /// <summary>
        /// Chargement des informations de config - clefs et données de connexion
        /// </summary>
        public static bool LoadParameters()
        {
            // Chargement des valeurs de dents en mode FDI si présent
            Dent.Init();
            return true;  



        }

        public static bool ApplyStyle()
        {
            try
            {
                string styleName = ParameterAccess.GetParamValue(Parameter.RangeParameter.User, "Configuration", "StyleName", "Blue");
                string styleOrSkin = ParameterAccess.GetParamValue(Parameter.RangeParameter.User, "Configuration", "StyleOrSkin", "SKIN");
                // Any other value resets both the kind and the name, so a style name is never
                // paired with a kind it was not saved for.
                if(styleOrSkin != "SKIN" && styleOrSkin != "STYLE")
                {
                    styleOrSkin = "SKIN";
                    styleName = "Blue";
                }

                if (styleOrSkin == "SKIN")
                    return ApplyStyle(TypeStyle.SKIN, styleName);



                return ApplyStyle(TypeStyle.STYLE, styleName);

            }
            catch(System.Exception exp)
            {
                // Failure while reading the parameters: fall back to the Blue skin before logging.
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Skin, false, false, "Blue");
                ExceptionManager.CatchException(exp);
                return false;
            }

        }


        public static bool ApplyStyle(TypeStyle styleType, string styleName)
        {
            try
            {
                if (styleType == TypeStyle.STYLE)
                {
                    // Enum.Parse is case-sensitive. A name that matches no LookAndFeelStyle member
                    // throws and ends in the Blue fallback below.
                    LookAndFeelStyle style = (LookAndFeelStyle)Enum.Parse(typeof(LookAndFeelStyle), styleName);
                    DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(style, false, false);
                }
                else
                {
                    // The skin name is passed through unchecked.
                    DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Skin, false, false, styleName);
                }

                return true;

            }
            catch(System.Exception exp)
            {
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SetStyle(LookAndFeelStyle.Skin, false, false, "Blue");
                ExceptionManager.CatchException(exp);
                return false;
            }
        }

    }
}
