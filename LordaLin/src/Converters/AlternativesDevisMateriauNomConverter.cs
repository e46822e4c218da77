/*
 * Builds a French display name for a Materiau from a two-element multi-binding of the material and
 * its ConfigType. Three materials gain a "Tout " prefix only when the configuration is
 * ConfigType.Bridge, and the rest have fixed names whatever the type. Anything it cannot name is
 * passed back unchanged as the first binding value.
 */
using System;
using System.Linq;
using System.Windows.Data;
using LordaLin.ViewModel;

namespace LordaLin.Converters
{
    public class AlternativesDevisMateriauNomConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The label is produced only when exactly two values arrive, with a Materiau first and
            // a ConfigType second. Any other shape falls to the final return.
            if(values.Count() == 2)
            {
                if (values[0] is Materiau)
                {
                    Materiau materiau = (Materiau)values[0];
                    if (values[1] is ConfigType)
                    {
                        ConfigType configType = (ConfigType)values[1];
                        switch (materiau)
                        {
                            case Materiau.AlliageNonPrecieux:
                                return "Alliage non précieux";
                            case Materiau.AlliagePrecieux:
                                // Example: AlliagePrecieux with Bridge gives "Tout Alliage
                                // précieux", and with any other ConfigType just "Alliage
                                // précieux".
                                return (configType == ConfigType.Bridge ? "Tout " : "") + "Alliage précieux";
                            case Materiau.Ceramoceramique:
                                return (configType == ConfigType.Bridge ? "Tout " : "") + "Céramocéramique";
                            case Materiau.Ceramometallique:
                                return (configType == ConfigType.Bridge ? "Tout " : "") + "Céramométallique";
                            case Materiau.Metal:
                                return "Tout Métal";
                            case Materiau.MetalCeramCeram:
                                return "Métal/Céram/Céram";
                            case Materiau.MetalMetalCeram:
                                return "Métal/Métal/Céram";
                            case Materiau.MonoHorsZircone:
                                return "Mono. hors Zircone";
                            case Materiau.MonoZircone:
                                return "Mono. Zircone";
                        }
                    }
                }
            }
            return values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
