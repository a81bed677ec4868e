/*
 * Shared entry point to three optional configuration providers: context menu, drag-and-drop and
 * diagram handler. It also owns the ConfigurationChanged event that drives UI refreshes. Each
 * accessor returns null, or false, until its provider property has been assigned, so providers
 * must be set before bound data reads configuration. Raising ConfigurationChanged, directly or by
 * setting CofigurationHasChanged to true, reaches XmlConfigurationChangedManager, which tells
 * bound data objects to re-read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
	public class XmlConfigurationManager
	{
		private static XmlConfigurationManager _xmlConfigurationManager;
		public event EventHandler ConfigurationChanged;
		public ContextMenuConfigurationProvider XmlContextMenuConfigurationProvider { get; set; }
		public DragDropConfigurationProvider XmlDragDropConfigurationProvider { get; set; }
		public DiagramHandlerConfigurationProvider XmlDiagramHandlerConfigurationProvider { get; set;}

		public static XmlConfigurationManager Instance
		{
			// Created on first access and reused afterwards.
			get { return _xmlConfigurationManager ?? (_xmlConfigurationManager = new XmlConfigurationManager()); }
		}

		public XmlDocument ContextMenuConfiguration()
		{
			return ContextMenuConfiguration(false);
		}

		public XmlDocument ContextMenuConfiguration(bool deepCommandNodeImport)
		{
			return XmlContextMenuConfigurationProvider == null
													? null
			                        									: XmlContextMenuConfigurationProvider.GetConfiguration(deepCommandNodeImport);
		}

		public XmlDocument DragDropConfiguration()
		{
			return XmlDragDropConfigurationProvider == null
													? null
			                  			: XmlDragDropConfigurationProvider.GetConfiguration();
		}

		public IEnumerable<ContextMenuCommand> ContextMenuCommands()
		{
			return XmlContextMenuConfigurationProvider == null
				? null
				: XmlContextMenuConfigurationProvider.GetCommands();
		}

		/// <summary>
		/// Without a context-menu provider, every command is reported as unavailable.
		/// </summary>
		public bool IsCommandAvailableForExecutionContext(string commandFullName, ContextKind executionContext)
		{
			return XmlContextMenuConfigurationProvider != null
													&& XmlContextMenuConfigurationProvider.IsCommandAvailableForExecutionContext(
														commandFullName,
														executionContext);
		}

		public object  DiagramHandlerConfiguration()
		{
			if (XmlDiagramHandlerConfigurationProvider != null)
			{
				var config = this.XmlDiagramHandlerConfigurationProvider.GetConfiguration();
				// A provider that returns null gives the same result as having no provider.
				if(config != null) 
					return config;
			}
			return null;
		}

		public bool CofigurationHasChanged
		{
			get
			{
				// The getter always returns false, so the property only works as a trigger.
				return false;
			}
			set
			{
				// Setting true raises the event; setting false has no effect.
				if(value)
					RaiseConfigurationChanged();
			}
		}

		/// <summary>
		/// Raises ConfigurationChanged event to enable context menu refresh
		/// </summary>
		public void RaiseConfigurationChanged()
		{
			// With no subscribers the call does nothing.
			if (ConfigurationChanged != null)
				ConfigurationChanged(this, EventArgs.Empty);
		}
	}
}
