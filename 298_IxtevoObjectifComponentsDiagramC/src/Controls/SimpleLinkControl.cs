/*
 * Registers its own default style key, so WPF looks up a theme style keyed to SimpleLinkControl
 * rather than to LinkControl. Otherwise it adds no behaviour beyond LinkControl.
 */
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
	/// <summary>
	/// Simple single link control.
	/// </summary>
	public class SimpleLinkControl : LinkControl
	{
		#region Constructor	

		/// <summary>
		/// Static constructor.
		/// </summary>
		static SimpleLinkControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleLinkControl),
				new FrameworkPropertyMetadata(typeof(SimpleLinkControl)));
		}

		#endregion Constructor
	}
}
