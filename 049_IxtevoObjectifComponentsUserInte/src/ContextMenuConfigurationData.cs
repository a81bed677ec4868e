/*
 * Exposes the context-menu configuration as a bindable Value and raises PropertyChanged for
 * "Value" whenever the shared XmlConfigurationManager reports a change. It registers with
 * XmlConfigurationChangedManager in its constructor, so the manager does not keep it alive. Only
 * Dispose() removes that registration; the finalizer path does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
	public class ContextMenuConfigurationData : IWeakEventListener, INotifyPropertyChanged
	{
		public ContextMenuConfigurationData()
		{
			XmlConfigurationChangedManager.AddListener(XmlConfigurationManager.Instance, this);
		}

		~ContextMenuConfigurationData()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				XmlConfigurationChangedManager.RemoveListener(XmlConfigurationManager.Instance, this);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public Object Value
		{
			get
			{
				// Value is fetched from the manager on every read rather than stored here, so
				// raising PropertyChanged makes bindings pull the current document.
				return XmlConfigurationManager.Instance.ContextMenuConfiguration();
			}
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Events from any other manager type are returned as unhandled.
			if (managerType == typeof(XmlConfigurationChangedManager))
			{
				OnXmlConfigurationChanged(sender, e);
				return true;
			}
			return false;
		}

		private void OnXmlConfigurationChanged(object sender, EventArgs eventArgs)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Value"));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
