/*
 * Makes the MVVM Light SimpleIoc container the global service locator and registers a schema
 * context and a main view model under fixed keys, each only if its key is not already registered.
 * Main resolves the view model by key, getting the cached instance SimpleIoc keeps.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using AssistantContext;

namespace SchemaDentaireVectoriel.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // Lacation Service
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            //Context Context
            if (!SimpleIoc.Default.IsRegistered<IContext>(nameof(ContextNames.ContextSchemaD)))
            {
                //contexte IDE
                SimpleIoc.Default.Register<IContext>(() => new ContextSchemaD(), nameof(ContextNames.ContextSchemaD));
            }
            // The context is resolved before the view model is registered so its factory captures
            // this instance.
            IContext ide = ServiceLocator.Current.GetInstance<IContext>(nameof(ContextNames.ContextSchemaD));

            // Context Main
            if (!SimpleIoc.Default.IsRegistered<SchemaDentaireViewModel>("MainSchemaD"))
            {
                SimpleIoc.Default.Register<SchemaDentaireViewModel>(() => new SchemaDentaireViewModel(ide), "MainSchemaD");
            }
        }

        public SchemaDentaireViewModel Main => ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>("MainSchemaD");

        public static void Cleanup()
        {
        }
    }

}
