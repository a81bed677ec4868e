/*
 * Relays XmlConfigurationManager.ConfigurationChanged to IWeakEventListener objects without the
 * source holding strong references to them. AddListener and RemoveListener go through the single
 * registered instance from CurrentManager. WPF calls StartListening when a source gets its first
 * listener and StopListening after its last one is removed. Each raised event is passed to
 * DeliverEvent, which calls the listeners' ReceiveWeakEvent.
 */
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
	public class XmlConfigurationChangedManager : WeakEventManager
	{
		public static void AddListener(XmlConfigurationManager source, IWeakEventListener listener)
		{
			CurrentManager.ProtectedAddListener(source, listener);
		}

		public static void RemoveListener(XmlConfigurationManager source, IWeakEventListener listener)
		{
			CurrentManager.ProtectedRemoveListener(source, listener);
		}

		private void OnConfigurationChanged(object sender, EventArgs e)
		{
			DeliverEvent(sender, e);
		}

		protected static XmlConfigurationChangedManager CurrentManager
		{
			get
			{
				var managerType = typeof(XmlConfigurationChangedManager);
				// Created and registered on first use so that later calls share one manager.
				var manager = (XmlConfigurationChangedManager)GetCurrentManager(managerType);
				if (manager == null)
				{
					manager = new XmlConfigurationChangedManager();
					SetCurrentManager(managerType, manager);
				}
				return manager;
			}
		}

		protected override void StartListening(object source)
		{
			// The cast holds because AddListener only accepts XmlConfigurationManager sources.
			var xmlConfigurationManager = (XmlConfigurationManager)source;
			xmlConfigurationManager.ConfigurationChanged += OnConfigurationChanged;
		}

		protected override void StopListening(object source)
		{
			var xmlConfigurationManager = (XmlConfigurationManager)source;
			xmlConfigurationManager.ConfigurationChanged -= OnConfigurationChanged;
		}
	}
}
