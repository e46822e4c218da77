/*
 * Sets up the MVVM Light container for the application and exposes its view models as properties
 * for XAML bindings. The constructor registers logging, web API clients, model services, hub
 * clients and relays, then the API facade and the view models, and the properties resolve them
 * through CommonServiceLocator. EntryEditorViewModel is registered only on demand and is removed
 * again by Clean or Cleanup, so the next read creates a fresh one.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation;
using ShortNoticeList.Presentation.Model;
using LordaLin.ViewModel;

namespace ShortNoticeList.ViewModel
{
	/// <summary>
	/// This class contains static references to all the view models in the
	/// application and provides an entry point for the bindings.
	/// </summary>
	public class ViewModelLocator : LordaLin.ViewModel.ViewModelLocator
	{
		/// <summary>
		/// Initializes a new instance of the ViewModelLocator class.
		/// </summary>
		public ViewModelLocator()
		{
			// Each service registration is guarded by IsRegistered, so a registration that already
			// exists, whether from an earlier locator or from elsewhere, is left as it is.
			if (!SimpleIoc.Default.IsRegistered<ISCLogManager>())
			{
				// Both log interfaces resolve to the same SCLogManager.CurrentContext, and they
				// are registered even in design mode.
				SimpleIoc.Default.Register<ISCLogManager>(() => SCLogManager.CurrentContext);
			}
			if (!SimpleIoc.Default.IsRegistered<ILogManager>())
			{
				SimpleIoc.Default.Register<ILogManager>(() => SCLogManager.CurrentContext);
			}
			// In the designer, the REST client and the model and web API services are skipped, so
			// they are not available at design time.
			if (!ViewModelBase.IsInDesignModeStatic)
			{
				// Register other services here //
				if (!SimpleIoc.Default.IsRegistered<IRestClient>())
				{
					SimpleIoc.Default.Register<IRestClient, RestClient>();
				}
				// Model
				if (!SimpleIoc.Default.IsRegistered<IEntryService>())
				{
					SimpleIoc.Default.Register<IEntryService, EntryService>();
				}
				if (!SimpleIoc.Default.IsRegistered<IAreaService>())
				{
					SimpleIoc.Default.Register<IAreaService, AreaService>();
				}
				if (!SimpleIoc.Default.IsRegistered<IAreaProcessEntriesService>())
				{
					SimpleIoc.Default.Register<IAreaProcessEntriesService, AreaProcessEntriesService>();
				}
				if (!SimpleIoc.Default.IsRegistered<IAreaProcessService>())
				{
					SimpleIoc.Default.Register<IAreaProcessService, AreaProcessService>();
				}
				if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IPatientService>())
				{
					SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IPatientService, Cyvelix.WebApi.Client.Services.PatientService>();
				}
				if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IPractitionerService>())
				{
					SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IPractitionerService, Cyvelix.WebApi.Client.Services.PractitionerService>();
				}
				if (!SimpleIoc.Default.IsRegistered<ISettingsService>())
				{
					SimpleIoc.Default.Register<ISettingsService, SettingsService>();
				}
				if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.ISmsService>())
				{
					SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.ISmsService, Cyvelix.WebApi.Client.Services.SmsService>();
				}
				if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IRecallService>())
				{
					SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IRecallService, Cyvelix.WebApi.Client.Services.RecallService>();
				}
				if (!SimpleIoc.Default.IsRegistered<ICyvelixEntitiesService>())
				{
					SimpleIoc.Default.Register<ICyvelixEntitiesService, CyvelixEntitiesService>();
				}
				if (!SimpleIoc.Default.IsRegistered<ICallBackPatientService>())
				{
					SimpleIoc.Default.Register<ICallBackPatientService, CallBackPatientService>();
				}
			}

			if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IProxyConfiguration>())
			{
				// The factory reads Configuration.ShortNoticeListUri when the proxy configuration
				// is first resolved, not while the locator is being built.
				SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IProxyConfiguration>(() => new Cyvelix.WebApi.Client.OblaDorProxyConfiguration() { Uri = Configuration.ShortNoticeListUri });
			}

			// The relays and hub clients below are registered in design mode as well.
			if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IOblaDorServerRelay>())
			{
				SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IOblaDorServerRelay, OblaDorServerRelay>();
			}
			if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IOblaDorHubClient>())
			{
				SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IOblaDorHubClient, Cyvelix.WebApi.Client.OblaDorHubClient>();
			}
			if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.ICyvelixServerRelay>())
			{
				SimpleIoc.Default.Register<Cyvelix.WebApi.Client.ICyvelixServerRelay, CyvelixServerRelay>();
			}
			if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.ICyvelixHubClient>())
			{
				SimpleIoc.Default.Register<Cyvelix.WebApi.Client.ICyvelixHubClient, Cyvelix.WebApi.Client.CyvelixHubClient>();
			}
			if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IThirdPartyService>())
			{
				SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IThirdPartyService, Cyvelix.WebApi.Client.Services.ThirdPartyService>();
			}

			SimpleIoc.Default.Register<global::ShortNoticeList.Presentation.ShortNoticeListApi>();

			// ViewModels
			SimpleIoc.Default.Register<AboutViewModel>();
			// The view models, AboutViewModel included, are registered as concrete classes without
			// guards. SimpleIoc creates each one on first resolution and returns that same
			// instance afterwards.
			SimpleIoc.Default.Register<OblaDorViewModel>();
			SimpleIoc.Default.Register<ShortNoticeListViewModel>();
			SimpleIoc.Default.Register<MessageBoxViewModel>();
			SimpleIoc.Default.Register<ProcessAreaViewModel>();
			SimpleIoc.Default.Register<ProcessHistoryViewModel>();
			SimpleIoc.Default.Register<CallBackPatientsViewModel>();
		}

		/// <summary>
		/// The API is exposed as IShortNoticeListApi but resolved as the concrete
		/// ShortNoticeListApi registered in the constructor.
		/// </summary>
		public IShortNoticeListApi Api
		{
			get
			{
				return global::CommonServiceLocator.ServiceLocator.Current.GetInstance<global::ShortNoticeList.Presentation.ShortNoticeListApi>();
			}
		}

		/// <summary>
		/// Each view model property resolves through CommonServiceLocator's current provider on
		/// every read, so repeated reads return the cached instance rather than building a new one.
		/// </summary>
		public OblaDorViewModel OblaDor
		{
			get
			{
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<OblaDorViewModel>();
			}
		}

		public ShortNoticeListViewModel ShortNoticeList
		{
			get
			{
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<ShortNoticeListViewModel>();
			}
		}

		public AboutViewModel About
		{
			get
			{
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<AboutViewModel>();
			}
		}

		public MessageBoxViewModel MessageBox
		{
			get
			{
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<MessageBoxViewModel>();
			}
		}

		public ProcessAreaViewModel ProcessArea
		{
			get
			{
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<ProcessAreaViewModel>();
			}
		}

		public CallBackPatientsViewModel CallBackPatients
		{
			get
			{
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<CallBackPatientsViewModel>();
			}
		}

		public ProcessHistoryViewModel ProcessHistory
		{
			get
			{
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<ProcessHistoryViewModel>();
			}
		}

		public EntryEditorViewModel EntryEditor
		{
			get
			{
				// ContainsCreated checks for an existing instance; when there is none, the view
				// model is registered before it is resolved, so the first read after Clean or
				// Cleanup builds a new editor.
				if (!SimpleIoc.Default.ContainsCreated<EntryEditorViewModel>())
				{
					SimpleIoc.Default.Register<EntryEditorViewModel>();
				}
				return CommonServiceLocator.ServiceLocator.Current.GetInstance<EntryEditorViewModel>();
			}
		}

		/// <summary>
		/// Static counterpart of Cleanup: unregistering drops the editor registration and its
		/// instance, so the next EntryEditor read starts a new one.
		/// </summary>
		public static void Clean()
		{
			if (SimpleIoc.Default.IsRegistered<EntryEditorViewModel>())
			{
				SimpleIoc.Default.Unregister<EntryEditorViewModel>();
			}
		}

		/// <summary>
		/// Cleans this instance.
		/// </summary>
		public override void Cleanup()
		{
			// Only the editor view model is released, and the other registrations stay in the
			// container.
			if (SimpleIoc.Default.IsRegistered<EntryEditorViewModel>())
			{
				SimpleIoc.Default.Unregister<EntryEditorViewModel>();
			}
		}

		/// <summary>
		/// Applies a culture, French by default, to the current thread's formatting and UI, and to
		/// the default Language of every FrameworkElement, which WPF uses when bindings format
		/// values.
		/// </summary>
		private static void SetCulture(string culture = "fr-FR")
		{
			try
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
				System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
				// The metadata override applies to the whole process. WPF throws if it is applied
				// twice to the same type, and the empty catch swallows that error as well as an
				// unknown culture name.
				System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement), new System.Windows.FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
			}
			catch { }
		}
	}
}
