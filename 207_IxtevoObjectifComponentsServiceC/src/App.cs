/*
 * Starts the WPF service-initializer application. The constructor hooks crash reporting and
 * assembly resolution, sets up the assembly loader paths and logging, then checks for
 * Administrator rights. If the process lacks them, or they cannot be determined, it launches an
 * elevated copy and shuts down. OnStartup then picks the UI culture, loads localized and local
 * resources into the application dictionary, and starts help initialization in the background,
 * reading the map that Init filled during construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using log4net.Config;
using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAssemblyService;
using static Ixtevo.RiaFramework.RiaResources.ResourceService;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App
	{
		/// <summary>
		/// Maps a component assembly path to the pack URI of its theme dictionary; filled in Init
		/// and handed to ResourceLoader.LoadLocalResources in OnStartup.
		/// </summary>
		private readonly Dictionary<string, Uri> _localStaticFeatures = new Dictionary<string, Uri>();

		public App()
		{
			// Subscribed first so a failure in any later constructor step is shown in a message
			// box and ends the process.
			AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;
			try
			{
				// The temporary resolver is attached only while AssemblyLoader's own handler is
				// being registered, and the finally detaches it again, so afterwards only
				// AssemblyLoader's handler remains on AssemblyResolve.
				AppDomain.CurrentDomain.AssemblyResolve += ResolveEventHandler;
				AppendAssemblyLoaderResolveEventHandler();
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= ResolveEventHandler;
			}

			InitAssemblyLoader();
			Init();

			// A null result (no identity) lifts through ! and ?? to true, so an unknown status is
			// treated like missing rights and triggers the elevated restart.
			if (!ProcessHasAdminRights() ?? true)
			{
				Restart();
				Current.Shutdown();
			}
		}

		private bool ? ProcessHasAdminRights()
		{
			var userIdentity = WindowsIdentity.GetCurrent();
			if (userIdentity == null)
			{
				return null;
			}

			return new WindowsPrincipal(userIdentity).IsInRole(WindowsBuiltInRole.Administrator);
		}

		private static bool Restart()
		{
			var fileName = Assembly.GetExecutingAssembly().Location;
			// The runas verb requests an elevated start of the same executable; if it cannot
			// start, the exception is swallowed and false is returned.
			var processStartInfo = new ProcessStartInfo(fileName) { Verb = "runas" };
			try
			{
				Process.Start(processStartInfo);
				return true;
			}
			catch (Exception)
			{
				// Process cancelled
			}

			return false;
		}

		private static void AppendAssemblyLoaderResolveEventHandler()
		{
			AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
		}

		private static void InitAssemblyLoader()
		{
			AssemblyLoader.AppendAssemblyPaths(new[] { "3rdPartyAssemblyPaths" });
			AssemblyLoader.AppendAssemblyPathsFromAvailableComponents();
		}


		public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
		{
			var requestedAssemblyName = new AssemblyName(args.Name);
			var resolvedAssembly = Assembly.Load(requestedAssemblyName.Name);

			if (resolvedAssembly == null)
			{
				return null;
			}

			var resolvedAssemblyName = new AssemblyName(resolvedAssembly.FullName);
			var pktRequested = requestedAssemblyName.GetPublicKeyToken();
			var pktResolved = resolvedAssemblyName.GetPublicKeyToken();

			// Load assembly through App.config binding redirect
			if (resolvedAssemblyName.Version.Major == requestedAssemblyName.Version.Major &&
				resolvedAssemblyName.Version.Minor == requestedAssemblyName.Version.Minor &&
				resolvedAssemblyName.Version > requestedAssemblyName.Version &&
				resolvedAssemblyName.CultureInfo.Equals(requestedAssemblyName.CultureInfo) &&
				pktRequested.Length == pktResolved.Length)
			{
				return resolvedAssembly;
			}

			return null;
		}

		private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (e.ExceptionObject is Exception exception)
			{
				MessageBox.Show(
					$"{exception.Message}\n\n{exception.StackTrace}\n\nInner exception: {(exception.InnerException != null ? exception.InnerException.Message : "---")}",
					"Error", MessageBoxButton.OK, MessageBoxImage.Error);
				Environment.Exit(-1);
			}
		}

		private void Init()
		{
			XmlConfigurator.Configure();

			//Add core components which only consist of static content and no resources. 
			_localStaticFeatures.Add(@"Objectif\Components\UserInterfaceComponent\Bin\UiCore.dll",
				new Uri(@"pack://application:,,,/UiCore.dll;Component/Themes/generic.xaml", UriKind.Absolute));
		}

		protected override void OnStartup(StartupEventArgs args)
		{
			base.OnStartup(args);

			LocalizationManager.Instance = new LocalizationManager();
			LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();

			System.Threading.Thread.CurrentThread.CurrentUICulture =
				LocalizationManager.Instance.BestMatchingCulture;

			ResourceLoader.LoadLocalizationResourcesFromCoreComponents(System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Current.Resources);
			ResourceLoader.LoadLocalResources(_localStaticFeatures, System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Current.Resources); //adds localization and resources of MainWindow  

			// Runs on a background thread so help setup does not block startup or keep the process
			// alive after the UI closes.
			new System.Threading.Thread(HelpProvider.ForceInitialize)
			{
				Name = "Initialize Help",
				IsBackground = true,
			}.Start();
		}
	}
}
