/*
 * The constructor creates one MultiBinding per extension object, and every other member passes
 * straight through to it. Bindings returns its live collection, so XAML children are added to it
 * directly. Converter, ConverterParameter and Mode read and write the MultiBinding's own settings,
 * with no copy kept here.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	/// <summary>
	/// Holds the MultiBinding a delay multi-binding extension attaches; its child bindings are
	/// the extension's content.
	/// </summary>
	[ContentProperty("Bindings")]
	public abstract class MultiBindingExtensionBase : BindingBaseExtensionBase
	{
		protected MultiBindingExtensionBase()
		{
			MultiBinding = new MultiBinding();
		}

		public MultiBinding MultiBinding { get; private set; }

		public Collection<BindingBase> Bindings
		{
			get { return MultiBinding.Bindings; }
		}

		public IMultiValueConverter Converter
		{
			get { return MultiBinding.Converter; }
			set { MultiBinding.Converter = value; }
		}

		public object ConverterParameter
		{
			get { return MultiBinding.ConverterParameter; }
			set { MultiBinding.ConverterParameter = value; }
		}

		public BindingMode Mode
		{
			get { return MultiBinding.Mode; }
			set { MultiBinding.Mode = value; }
		}
	}
}
