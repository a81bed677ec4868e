/*
 * Immutable pairing of a designer panel view model with the WPF Grid that lays it out; the
 * constructor fixes both, and the read-only properties only return them.
 */
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;

public struct PanelAndWpfGridPair
{
	private readonly FormControlPanelViewModel _designerPanel;
	private readonly Grid _wpfGrid;

	public PanelAndWpfGridPair(FormControlPanelViewModel designerPanel, Grid wpfGrid)
	{
		_designerPanel = designerPanel;
		_wpfGrid = wpfGrid;
	}

	public FormControlPanelViewModel DesignerPanel
	{
		get { return _designerPanel; }
	}

	public Grid WpfGrid
	{
		get { return _wpfGrid; }
	}
}
