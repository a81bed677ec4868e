/*
 * Holds a list of panes, creates one per requested type on demand and tracks which one is shown.
 * Show only finds panes that GetOrCreatePane has already added, and each change of CurrentPane
 * raises PropertyChanged.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordXaml.Resources.Controls;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// Interaction logic for PaneManager.xaml
/// </summary>
public partial class PaneManager : System.Windows.Controls.UserControl, INotifyPropertyChanged
{
	private Pane? _currentPane;

	public Pane? CurrentPane
	{
		get { return this._currentPane; }
		private set
		{
			// Panes are compared by reference, so assigning the pane already shown raises no
			// notification.
			if (this._currentPane != value)
			{
				this._currentPane = value;
				this.NotifyPropertyChanged("CurrentPane");
			}
		}
	}

	private readonly List<Pane> _panes = new();

	public PaneManager()
	{
		this.InitializeComponent();
	}

	public TPaneType GetOrCreatePane<TPaneType>() where TPaneType : Pane, new()
	{
		if (this.TryGetPane<TPaneType>(out TPaneType? pane))
		{
			return pane!;
		}

		try
		{
			Pane newPane = new TPaneType();
			this._panes.Add(newPane);
			return (TPaneType)newPane;
		}
		catch (Exception)
		{
		}

		return new TPaneType();
	}

	public bool TryGetPane<TPaneType>(out TPaneType? pane) where TPaneType : Pane
	{
		// Takes the first listed pane that is of the type or derives from it, so a derived pane
		// also answers a request for its base type.
		pane = this._panes.FirstOrDefault(cur => cur is TPaneType) as TPaneType;
		return pane != null;
	}

	public TPaneType Show<TPaneType>(out TPaneType pane) where TPaneType : Pane, new()
	{
		// No pane is created here; if none matches, CurrentPane keeps its old value, and the
		// result is null unless that pane fits the type.
		if (this.TryGetPane(out pane!))
		{
			this.CurrentPane = pane;
		}

		return (this.CurrentPane as TPaneType)!;
	}

	public event PropertyChangedEventHandler? PropertyChanged;

	private void NotifyPropertyChanged(string property)
	{
		if (this.PropertyChanged != null)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(property));
		}
	}
}
