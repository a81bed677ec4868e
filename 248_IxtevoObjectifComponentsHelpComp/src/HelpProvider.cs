/*
 * Wires the WPF Help command to context-sensitive browser help. The static constructor reads the
 * base help address from app settings and registers a class-level binding of
 * ApplicationCommands.Help on every FrameworkElement. Pressing Help on an element that carries the
 * attached HelpContext value therefore routes to Executed. Executed picks the effective context
 * object and writes command details to the output for view-model commands. It then builds a URL
 * from the context's type, the UI culture and the running product, and hands it to HelpUtility to
 * open.
 */
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Input;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using System.Diagnostics;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Reflection;

namespace Ixtevo.Objectif.Components.HelpComponent.HelpProvider
{
    public class HelpProvider
    {
        private const string HELP_URL = "HelpUrl";
        /// <summary>
        /// Stays null when the setting is missing or unreadable, because the static constructor
        /// swallows the read failure; Executed then returns before any URL is built.
        /// </summary>
        private static readonly string _helpUrl;

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        static HelpProvider()
        {
            AppSettingsReader settings = new AppSettingsReader();
            try
            {
                _helpUrl = (string)settings.GetValue(HELP_URL, typeof(string));
            }
            catch
            {
            }

            // Registered as a class binding on FrameworkElement, so every element gets Help
            // handling without per-element setup; this runs once, when the type is first used.
            CommandManager.RegisterClassCommandBinding(
				typeof(FrameworkElement),
				new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
        }

        /// <summary>
        /// Has no body; calling it is enough to run the static constructor and so register the Help
        /// binding.
        /// </summary>
        public static void ForceInitialize() { }

        #region Dependency Properties

        /// <summary>
        /// Any non-null value enables Help on the element; the value's runtime type, not its
        /// content, selects the help page.
        /// </summary>
        public static readonly DependencyProperty HelpContextProperty =
            DependencyProperty.RegisterAttached("HelpContext", typeof (object), typeof (HelpProvider));

        public static object GetHelpContext(DependencyObject obj)
        {
            return obj.GetValue(HelpContextProperty);
        }

        public static void SetHelpContext(DependencyObject obj, object value)
        {
            obj.SetValue(HelpContextProperty, value);
        }

        #endregion

        /// <summary>
        /// Only ever sets CanExecute to true; without a context the default false stands and Help
        /// stays disabled.
        /// </summary>
        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GetHelpContext(sender as FrameworkElement) != null)
            {
                e.CanExecute = true;
            }
        }

        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            if (element == null)
                return;

            object helpContext = GetHelpContext(element);

            if (helpContext == null || string.IsNullOrEmpty(_helpUrl))
                return;

            IViewModelCommand viewModelCommand = helpContext as IViewModelCommand;

            if (viewModelCommand != null)
                WriteCommandInfoToOutput(viewModelCommand);

            // A dynamic command may carry its own help context, which then replaces the command
            // object as the source of the help type.
            DynamicViewModelCommand dynamicviewModelCommand = viewModelCommand as DynamicViewModelCommand;
            if (null != dynamicviewModelCommand && null != dynamicviewModelCommand.HelpContext)
            {
                helpContext = dynamicviewModelCommand.HelpContext;
            }

            // Only the type is used: for example, a context of type Bar in namespace A.B yields a
            // URL ending in ?namespace=A.B&type=Bar.
            string helpUrl = GetHelpUrl(helpContext.GetType());

            if (helpUrl != null)
                LaunchHelp(helpUrl);
        }

        private static void WriteCommandInfoToOutput(IViewModelCommand viewModelCommand)
        {
            // Achtung, bei DynamicViewModelCommands kann es keine Lokalisierungsstrings geben
            if (viewModelCommand is DynamicViewModelCommand)
                return;

            // The context-specific key is tried first, with false as the second argument; if it
            // yields null or empty, the plain type-name key is used instead.
            string localizedText = LocalizationService.Localize(viewModelCommand.GetType().FullName + "#DevianceContextLocalization", false);
            if (string.IsNullOrEmpty(localizedText))
                localizedText = LocalizationService.Localize(viewModelCommand.GetType().FullName);

            if (!string.IsNullOrEmpty(viewModelCommand.ContextMenuGroup))
            {                
                // The ?? falls back to the ContextMenuGroup_ key only when the definition lookup
                // returns null, not when it returns an empty string; the menu weight follows the
                // group label.
                OutputProvider.Instance.AddMessage("{0}: {1}{2}{3}: {4}", localizedText, viewModelCommand.GetType().FullName, Environment.NewLine, LocalizationService.Localize("ContextMenuGroup_Definition_" + viewModelCommand.ContextMenuGroup) ?? LocalizationService.Localize("ContextMenuGroup_" + viewModelCommand.ContextMenuGroup), viewModelCommand.ContextMenuWeight);
            }
            else
            {
                OutputProvider.Instance.AddMessage("{0}: {1}", localizedText, viewModelCommand.GetType().FullName);
            }
        }


        public static string GetHelpUrl(Type type)
        {
            string productName = GetProductName();

            // Defaults to orpm, so any unrecognized product name gets it; only one product name
            // maps to orm.
            string product = "orpm";
            if (productName == "objectiF RM")
                product = "orm";
            else if (productName == "objectiF RPM")
                product = "orpm";

            // The trailing slash of the base is trimmed so the segments join with single slashes;
            // under UI culture de-DE the path is <base>/produkte/orpm, and under any other culture
            // it is <base>/products/orpm.
            return JoinUrlAndParameters(
                    string.Format("{0}/{1}/{2}", _helpUrl.TrimEnd('/'), Thread.CurrentThread.CurrentUICulture.IetfLanguageTag.Equals("de-DE", StringComparison.InvariantCultureIgnoreCase) ? "produkte" : "products", product),
                    GetTypeInfo(type));
        }

        private static string JoinUrlAndParameters(string url, string parameters)
        {
            return string.Format("{0}?{1}", url, parameters);
        }

        private static string GetTypeInfo(Type type)
        {
            return string.Format("namespace={0}", type.Namespace) +
                   string.Format("&type={0}", type.Name);
        }

        public static string GetProductName()
        {
            FileVersionInfo info = GetProductFileVersionInfo();

            // Falls back to the file description when the product name is empty.
            if (string.IsNullOrEmpty(info.ProductName))
                return info.FileDescription;

            return info.ProductName;
        }

        private static FileVersionInfo GetProductFileVersionInfo()
        {
            // GetEntryAssembly can be null when no managed entry point started the process, so the
            // assembly holding this code is used instead.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            return FileVersionInfo.GetVersionInfo(assembly.Location);
        }

        private static void LaunchHelp(string url)
        {
           HelpUtility.LaunchBrowserHelp(url);
        }
    }
}
