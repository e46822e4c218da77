/*
 * Chooses the DataTemplate WPF uses to draw each tooth and each act on it.
 * DentActeDataTemplateSelector builds a resource key from the act's tooth number, an occlusal
 * suffix and its graphic code. It then looks that key up in the resources of the nearest enclosing
 * UserControl or Window. The other selectors return one of their XAML-assigned templates, chosen
 * by a tooth's arch, by its number, or by the Editable flag of the hosting control's data context.
 * A failed lookup gives an empty DataTemplate in the first selector and null in the others.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SchemaDentaireVectoriel.Model;
using SchemaDentaireVectoriel.UserControls;

namespace SchemaDentaireVectoriel.Converter
{
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class DentActeDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Sets which acts this selector renders, checked against ExclusionsMode1 in
        /// SelectTemplate.
        /// </summary>
        public enum Mode
        {
            Mode1 = 0,
            Mode2 = 1,
            Full = 2
        }

        /// <summary>
        /// Static and mutable, so every instance shares the same list: Mode1 skips acts whose code
        /// is in it, and Mode2 shows only those acts.
        /// </summary>
        public static List<CodeGraphique> ExclusionsMode1 = new List<CodeGraphique>() { CodeGraphique.EXCLUDED, CodeGraphique.MILIEUECLRRACINE };

        /// <summary>
        /// When true, the resource key gains an "_occ" part, so occlusal and standard views can
        /// hold different templates for the same act.
        /// </summary>
        public bool occlusale { get; set; }
        public Mode mode { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // Avoid null reference and others defaulData
                DentActe dentacte = item as DentActe;
                // Items that are not acts, and acts filtered out by the mode, get an empty
                // DataTemplate rather than null.
                if (dentacte != null)
                {
                    // filter only managed acts depending on mode param
                    if(mode == Mode.Full || 
                        (mode == Mode.Mode1 && !ExclusionsMode1.Contains(dentacte.CodeGraphique)) || 
                        (mode == Mode.Mode2 && ExclusionsMode1.Contains(dentacte.CodeGraphique)))
                    {
                        // Numbers above 50 are shifted down by 40 to share templates with their
                        // counterparts: DentNumero 55 with occlusale true and code CANALCLR gives
                        // the key "15_occ_CANALCLR", or "15_CANALCLR" without occlusale.
                        string key = string.Format("{0}{1}_{2}", (dentacte.DentNumero > 50 ? dentacte.DentNumero - 40 : dentacte.DentNumero), 
                            (occlusale ? "_occ" : string.Empty), dentacte.CodeGraphique);
                        // Walks up the visual tree to the first UserControl or Window, which holds
                        // the keyed templates; reaching the root leaves parent null.
                        DependencyObject parent = VisualTreeHelper.GetParent(container);
                        DateTime startTime = DateTime.Now;
                        bool giveUp = false;
                        while (parent != null && !(parent is UserControl) && !(parent is System.Windows.Window))
                        {
                            // The walk is bounded by one second of wall-clock time, and past that
                            // the selector returns an empty template.
                            if ((DateTime.Now - startTime).TotalMilliseconds > 1000)
                            {
                                giveUp = true;
                                break;
                            }
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                        if (!giveUp)
                        {
                            // UserControl and Window both derive from ContentControl, so a match
                            // of either kind is searched, while a null parent skips to the empty
                            // template.
                            if (parent is ContentControl dcc)
                            {
                                // The control's own dictionary is tried first, then each top-level
                                // merged dictionary in order, and the first non-null entry wins;
                                // nested merged dictionaries and further ancestors are not
                                // searched.
                                object obj = dcc.Resources[key];
                                if (obj is null && dcc.Resources.MergedDictionaries.Count > 0)
                                {
                                    foreach (ResourceDictionary userControlRD in dcc.Resources.MergedDictionaries)
                                    {
                                        obj = userControlRD[key];
                                        if (obj != null) break;
                                    }
                                }
                                // A missing key, or a resource that is not a DataTemplate, yields
                                // an empty template.
                                return obj as DataTemplate ?? new DataTemplate();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
            // Any exception thrown during the lookup is swallowed and also ends here.
            return new DataTemplate();
        }
    }

    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class DentBaseDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Arcade 1 selects MaxiDT and 2 selects MandiDT; any other value, or an item that is not a
        /// Dent, gives null.
        /// </summary>
        public DataTemplate MaxiDT { get; set; }
        public DataTemplate MandiDT { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is Dent dent)
                {
                    switch (dent.Arcade)
                    {
                        case 1: return MaxiDT;
                        case 2: return MandiDT;
                    }
                }
            }
            catch (Exception)
            { }
            return null;
        }
    }

    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class DentSchematiqueDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DT18 { get; set; }
        public DataTemplate DT17 { get; set; }
        public DataTemplate DT16 { get; set; }
        public DataTemplate DT15 { get; set; }
        public DataTemplate DT14 { get; set; }
        public DataTemplate DT13 { get; set; }
        public DataTemplate DT12 { get; set; }
        public DataTemplate DT11 { get; set; }
        public DataTemplate DT21 { get; set; }
        public DataTemplate DT22 { get; set; }
        public DataTemplate DT23 { get; set; }
        public DataTemplate DT24 { get; set; }
        public DataTemplate DT25 { get; set; }
        public DataTemplate DT26 { get; set; }
        public DataTemplate DT27 { get; set; }
        public DataTemplate DT28 { get; set; }
        public DataTemplate DT48 { get; set; }
        public DataTemplate DT47 { get; set; }
        public DataTemplate DT46 { get; set; }
        public DataTemplate DT45 { get; set; }
        public DataTemplate DT44 { get; set; }
        public DataTemplate DT43 { get; set; }
        public DataTemplate DT42 { get; set; }
        public DataTemplate DT41 { get; set; }
        public DataTemplate DT31 { get; set; }
        public DataTemplate DT32 { get; set; }
        public DataTemplate DT33 { get; set; }
        public DataTemplate DT34 { get; set; }
        public DataTemplate DT35 { get; set; }
        public DataTemplate DT36 { get; set; }
        public DataTemplate DT37 { get; set; }
        public DataTemplate DT38 { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is Dent dent)
                {
                    // Each number maps to the property with the same digits, and 51-55, 61-65,
                    // 71-75 and 81-85 also map to the property for the number minus 40, so 53 and
                    // 13 both give DT13; unlisted numbers give null.
                    switch (dent.Numero)
                    {
                        case 18: return DT18;
                        case 17: return DT17;
                        case 16: return DT16;
                        case 15: case 55: return DT15;
                        case 14: case 54: return DT14;
                        case 13: case 53: return DT13;
                        case 12: case 52: return DT12;
                        case 11: case 51: return DT11;
                        case 21: case 61: return DT21;
                        case 22: case 62: return DT22;
                        case 23: case 63: return DT23;
                        case 24: case 64: return DT24;
                        case 25: case 65: return DT25;
                        case 26: return DT26;
                        case 27: return DT27;
                        case 28: return DT28;
                        case 48: return DT48;
                        case 47: return DT47;
                        case 46: return DT46;
                        case 45: case 85: return DT45;
                        case 44: case 84: return DT44;
                        case 43: case 83: return DT43;
                        case 42: case 82: return DT42;
                        case 41: case 81: return DT41;
                        case 31: case 71: return DT31;
                        case 32: case 72: return DT32;
                        case 33: case 73: return DT33;
                        case 34: case 74: return DT34;
                        case 35: case 75: return DT35;
                        case 36: return DT36;
                        case 37: return DT37;
                        case 38: return DT38;
                    }
                }
            }
            catch (Exception)
            { }
            return null;
        }
    }

    // https://stackoverflow.com/questions/9401361/wpf-bind-different-values-to-the-same-control-with-dynamic-template-selection
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class EditablePathTemplateSelector : DataTemplateSelector
    {
        //XAML object: generate if dent act editable
        public DataTemplate StandardDT { get; set; }
        public DataTemplate EditableDT { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // cast container to ContentPresenter: visual component of data template
            ContentPresenter cp = container as ContentPresenter;
            // Only a ContentPresenter whose visual parent is a ContentControl is handled; any
            // other container, or a data context that is neither a DentActe nor a Dent, gives
            // null.
            if (cp != null)
            {
                // visual parent of cp is the holder (contentcontrol)
                if (VisualTreeHelper.GetParent(cp) is ContentControl cc)
                {
                    // The host's DataContext is read instead of item, and a DentActe is tested
                    // before a Dent.
                    if (cc.DataContext is DentActe dentacte)
                    {
                        return dentacte.Editable ? EditableDT : StandardDT;
                    }
                    if (cc.DataContext is Dent dent)
                    {
                        return dent.Editable ? EditableDT : StandardDT;
                    }
                }
            }
            return null;
        }
    }
}
