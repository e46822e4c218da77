/*
 * WPF resource dictionary that merges one named application resource dictionary into itself when
 * SourceName is set. A static cache keyed by ResName keeps the first instance built for each name,
 * and later ResourceManager instances merge that same cached object instead of building a new one.
 * The setter never removes earlier merges, so setting SourceName twice on one instance leaves two
 * dictionaries merged.
 */
using System;
using System.Collections.Generic;

using System.Windows;

using AssistantBiblioCCAMLib.Resources;

namespace AssistantBiblioCCAMLib
{
    public class ResourceManager : ResourceDictionary
    {
        public enum ResName
        {
            AppColors,
            AppControls,
            AppIcons,
            ChoixPraticienRes,
            CompleteTelerikColorPicker,
            GlobalRes,
            CyvelixPresentationIcons,
            CyvelixPresentationColors,
            CyvelixPresentationButtons,
            CyvelixPresentationMessaging,
            CyvelixPresentationTiles,
            MetroResources,
        };

        #region Constructeur
        public ResourceManager()
        {

        }
        #endregion

        #region Proprietes
        /// <summary>
        /// Shared across all instances and never cleared, so a cached dictionary lives as long as
        /// the process and the same object can be merged into several ResourceManager instances.
        /// </summary>
        private static Dictionary<ResName, ResourceDictionary> _sharedResources = new Dictionary<ResName, ResourceDictionary>();

        private ResName _SourceName;

        public ResName SourceName
        {
            get
            {
                return _SourceName;
            }
            // The backing field is updated before any loading, so SourceName reports the new value
            // even if building or merging the dictionary throws.
            set
            {
                try
                {
                    _SourceName = value;

                    // On a cache miss a new dictionary of the matching type is built, cached and
                    // merged; on a hit the cached instance is merged.
                    if (!_sharedResources.ContainsKey(value))
                    {
                        ResourceDictionary ResToAdd = null;

                        // Every ResName member has a case, so ResToAdd stays null only for a value
                        // outside the enum, such as a cast integer, and that value is neither
                        // cached nor merged.
                        switch (value)
                        {
                            case ResName.AppColors:
                                ResToAdd = new AppColors();
                                break;
                            case ResName.AppControls:
                                ResToAdd = new AppControls();
                                break;
                            case ResName.AppIcons:
                                ResToAdd = new AppIcons();
                                break;
                            case ResName.ChoixPraticienRes:
                                ResToAdd = new ChoixPraticienRes();
                                break;
                            case ResName.CompleteTelerikColorPicker:
                                ResToAdd = new CompleteTelerikColorPicker();
                                break;
                            case ResName.GlobalRes:
                                ResToAdd = new GlobalRes();
                                break;
                            case ResName.CyvelixPresentationIcons:
                                ResToAdd = new CyvelixPresentationIcons();
                                break;
                            case ResName.CyvelixPresentationButtons:
                                ResToAdd = new CyvelixPresentationButtons();
                                break;
                            case ResName.CyvelixPresentationMessaging:
                                ResToAdd = new CyvelixPresentationMessaging();
                                break;
                            case ResName.CyvelixPresentationTiles:
                                ResToAdd = new CyvelixPresentationTiles();
                                break;
                            case ResName.CyvelixPresentationColors:
                                ResToAdd = new CyvelixPresentationColors();
                                break;
                            case ResName.MetroResources:
                                ResToAdd = new MetroResources();
                                break;
                        }

                        if (ResToAdd != null)
                        {
                            // Caching comes before the merge, so if merging throws the dictionary
                            // stays cached and the next instance merges it from the cache.
                            _sharedResources.Add(value, ResToAdd);

                            MergedDictionaries.Add(ResToAdd);
                        }
                    }
                    else
                    {
                        MergedDictionaries.Add(_sharedResources[value]);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while building or merging is shown in a message box, with the
                    // inner exception's message when there is one, and the setter then returns
                    // without rethrowing.
                    MessageBox.Show("ResourceManager Error " + ex.Message + " " + ex.InnerException?.Message);
                }
            }
        }
        #endregion
    }
}
