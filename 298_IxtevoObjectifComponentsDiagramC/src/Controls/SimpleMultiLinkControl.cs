using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
	/// <summary>
	/// Multi-link control with shared edge mechanism.
	/// </summary>
	public class SimpleMultiLinkControl : MultiLinkControl
	{
		#region Constructor	

		/// <summary>
		/// Static constructor.
		/// </summary>
		static SimpleMultiLinkControl()
		{
			// Without this override the control would use the MultiLinkControl style it inherits
			// instead of a style of its own.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleMultiLinkControl),
				new FrameworkPropertyMetadata(typeof(SimpleMultiLinkControl)));
		}

		#endregion Constructor
	}
}
