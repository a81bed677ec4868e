/*
 * Lets XAML bind a property to a configuration by naming a ConfigKind. ProvideValue builds a
 * Binding to "Value" on a new data object for that kind and returns the Binding's own ProvideValue
 * result. Because that data object raises PropertyChanged on configuration changes, the target
 * property refreshes without further code.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
	/// <summary>
	/// MarkupExtension class which establishes a binding to configuration xml.
	/// </summary>
	public class XmlConfigurationExtension : MarkupExtension
	{
		public enum ConfigurationKind
		{
			ContextMenuConfiguration,
			DiagramHandlerConfiguration
		}

		/// <summary>
		/// The configuration kind must be provided; otherwise ProvideValue throws.
		/// </summary>
		public ConfigurationKind? ConfigKind { get; set; }

		private static Binding CreateBinding(ConfigurationKind configKind)
		{
			switch (configKind)
			{
				case ConfigurationKind.ContextMenuConfiguration:
					// Each use in XAML creates its own source object, and that object registers a
					// weak listener when it is constructed.
					return new Binding("Value")
					{
						Source = new ContextMenuConfigurationData(),
						NotifyOnSourceUpdated = true
					};
				case ConfigurationKind.DiagramHandlerConfiguration:
					return new Binding("Value")
					{
						Source = new DiagramHandlerConfigurationData(),
						NotifyOnSourceUpdated = true
					};
				default:
					return null;
			}
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// An unset ConfigKind fails here, at markup load, rather than producing an empty
			// binding.
			if(ConfigKind.HasValue)
				return CreateBinding(ConfigKind.Value).ProvideValue(serviceProvider);
			else
				throw new InvalidOperationException("ConfigKind cannot be blank");
		}
	}
}
