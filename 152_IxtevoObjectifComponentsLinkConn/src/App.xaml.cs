using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using log4net;
using log4net.Config;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector
{
	public class App : Application
	{
		private bool _contentLoaded;

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

            if (e.Args.Length != 0)
			    ReadLinkAndOpenClient(e.Args);
            else
            {
                string message = "Keine Link-Datei gefunden.";
                string caption = "LinkConnector";
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            Shutdown();
        }

		private static void ReadLinkAndOpenClient(string[] args)
		{			
			LinkConnectorLocalizationService.Instance.LoadResourceManager();
			if (LinkConnectorReader.Init())
			{
				LinkConnectorReader.ReadLinkFileAndOpenClient(args);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			Uri resourceLocator = new Uri("/LinkConnector;component/app.xaml", UriKind.Relative);
			LoadComponent(this, resourceLocator);
		}

		[STAThread]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public static void Main()
		{
			App app = new App();
			app.InitializeComponent();
			app.Run();
		}
	}
}
