/*
 * Immutable pairing of a designer control view model with the WPF element that renders it; the
 * constructor fixes both values and the read-only properties expose them.
 */
using System.Windows;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;

public struct DesignerAndWpfControlPair
{
	private readonly FormControlViewModel _designerControl;
	private readonly FrameworkElement _wpfControl;

	public DesignerAndWpfControlPair(FormControlViewModel designerElement, FrameworkElement wpfElement)
	{
		_designerControl = designerElement;
		_wpfControl = wpfElement;
	}

	public FormControlViewModel DesignerControl
	{
		get { return _designerControl; }
	}

	public FrameworkElement WpfControl
	{
		get { return _wpfControl; }
	}
}
