/*
 * Shows a basic use-case flow's steps, its alternative flows and an end step as one
 * position-sorted tree, and keeps a set of selected alternative flows in step with a selected
 * story. Setting BasicFlow or EndFlowStep builds a composite list whose default collection view is
 * sorted by ViewModelPositionComparer and re-sorted whenever an item reports a Position change.
 * Handlers on every nested AlternativeUseCaseFlows list mirror the whole flow tree into
 * AlternateFlows. Selection runs both ways: choosing a story marks its assigned flows, and
 * toggling IsFlowSelected on a tree item cascades to parent or child flows and then picks the
 * story whose assigned flows match exactly. Two flags, _isInternalFlowSelectedUpdate and
 * _isAutoAssigningStoryMatch, stop these two paths from re-triggering each other.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Controls;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Controls
{
	/// <summary>
	/// Its look comes from a default style keyed to this type; the template may supply a
	/// ScrollViewer named "_tv_scrollviewer_" that drives the boundary flags.
	/// </summary>
	public class StoriesControl : TreeView
	{
		//---------------------------------------------------------------------------
		#region public properties
		//---------------------------------------------------------------------------

		public object StartFlowStep
		{
			get { return GetValue(StartFlowStepProperty); }
			set { SetValue(StartFlowStepProperty, value); }
		}

		/// <summary>
		/// Each change rebuilds SortedItemsSource, but only once the value is a
		/// UseCaseFlowStepViewModel and BasicFlow is a UseCaseFlowViewModel; the step's Position is
		/// overwritten when it is added.
		/// </summary>
		public object EndFlowStep
		{
			get { return GetValue(EndFlowStepProperty); }
			set { SetValue(EndFlowStepProperty, value); }
		}

		/// <summary>
		/// The basic flow on which the control operates
		/// </summary>
		public object BasicFlow
		{
			get { return GetValue(BasicFlowProperty); }
			set { SetValue(BasicFlowProperty, value); }
		}

		/// <summary>
		/// Get or Set if the text of StoryItems should be shown in a wider presentation
		/// </summary>
		public bool ShowExpandedText
		{
			// Flipped by ToggleTextExpansionCommand, which any Control inside this control can
			// raise.
			get { return (bool)GetValue(ShowExpandedTextProperty); }
			set { SetValue(ShowExpandedTextProperty, value); }
		}

		/// <summary>
		/// Get if content of the ScrollViewer lies beyond its top boundary
		/// </summary>
		public bool IsItemOutOfTopBoundary
		{
			// Recomputed on every scroll change of the template's scroll viewer, so a value set
			// from outside lasts only until the next scroll event.
			get { return (bool)GetValue(IsItemOutOfTopBoundaryProperty); }
			set { SetValue(IsItemOutOfTopBoundaryProperty, value); }
		}

		/// <summary>
		/// Get if content of the ScrollViewer lies beyond its bottom boundary
		/// </summary>
		public bool IsItemOutOfBottomBoundary
		{
			get { return (bool)GetValue(IsItemOutOfBottomBoundaryProperty); }
			set { SetValue(IsItemOutOfBottomBoundaryProperty, value); }
		}

		/// <summary>
		/// Gets or sets the story selection source
		/// </summary>
		public IEnumerable StorySelectionSource
		{
			// Replacing this collection re-runs AutoSelectStory; only the UseCaseStoryViewModel
			// items in it can be matched.
			get { return (IEnumerable)GetValue(StorySelectionSourceProperty); }
			set { SetValue(StorySelectionSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the operation mode of the control
		/// </summary>
		public StoriesControlMode Mode
		{
			get { return (StoriesControlMode)GetValue(ModeProperty); }
			set { SetValue(ModeProperty, value); }
		}

		/// <summary>
		/// Accepts any object, but only UseCaseStoryViewModel and UseCaseSliceStoryViewModel values
		/// change the flow selection; any other non-null value just clears it.
		/// </summary>
		public object SelectedStoryItem
		{
			get { return GetValue(SelectedStoryItemProperty); }
			set { SetValue(SelectedStoryItemProperty, value); }
		}

		/// <summary>
		/// Gets or sets the selected story description text
		/// </summary>
		public string SelectedStoryItemText
		{
			get { return (string)GetValue(SelectedStoryItemTextProperty); }
			set { SetValue(SelectedStoryItemTextProperty, value); }
		}

		#endregion public properties

		//---------------------------------------------------------------------------
		#region public attached properties
		//---------------------------------------------------------------------------

		public static bool GetIsFlowSelected(DependencyObject obj)
		{
			// The property is registered without a default, so an element that never had it set
			// reads false.
			return (bool)obj.GetValue(IsFlowSelectedProperty);
		}

		public static void SetIsFlowSelected(DependencyObject obj, bool value)
		{
			// Setting this on a tree item element runs IsFlowSelected_Changed, which selects or
			// deselects related flows and re-matches the story.
			obj.SetValue(IsFlowSelectedProperty, value);
		}

		/// <summary>
		/// Flat list of every alternative flow nested anywhere under the current BasicFlow, not
		/// including the basic flow itself; both it and its read-only wrapper are created in the
		/// constructor.
		/// </summary>
		private ObservableCollection<UseCaseFlowViewModel> _AlternateFlows;
		public ReadOnlyObservableCollection<UseCaseFlowViewModel> AlternateFlows { get; private set; }

		/// <summary>
		/// Set only from RefreshSortedItemsSource or cleared in OnBasicFlowChanged; each new value
		/// runs SortedItemsSource_Changed, which moves the sort and change handlers to the new
		/// list.
		/// </summary>
		public object SortedItemsSource
		{
			get { return GetValue(SortedItemsSourceProperty); }
			private set { SetValue(SortedItemsSourcePropertyKey, value); }
		}


		#endregion public attached properties

		//---------------------------------------------------------------------------
		#region public dependency property stuff
		//---------------------------------------------------------------------------

		#region Attached property: IsFlowSelected
		/// <summary>
		/// Identifies the IsFlowSelected attached property.
		/// </summary>
		public static readonly DependencyProperty IsFlowSelectedProperty = DependencyProperty.RegisterAttached("IsFlowSelected", 
																								typeof(bool), 
																								typeof(StoriesControl), 
																								new FrameworkPropertyMetadata(new PropertyChangedCallback(IsFlowSelected_Changed)));

		#endregion Attached property: IsFlowSelected

		#region Attached property: SelectedAlternateFlows
		/// <summary>
		/// The key stays private so only this class can assign the collection; the public
		/// identifier below lets XAML bind to it.
		/// </summary>
		private static readonly DependencyPropertyKey SelectedAlternateFlowsPropertyKey = DependencyProperty.RegisterReadOnly("SelectedAlternateFlows", 
																				typeof(ReadOnlyObservableCollection<UseCaseFlowViewModel>), 
																				typeof(StoriesControl), 
																				new PropertyMetadata(null));
		/// <summary>
		/// Identifies the SelectedAlternateFlows read only attached property.
		/// </summary>
		public static readonly DependencyProperty SelectedAlternateFlowsProperty = SelectedAlternateFlowsPropertyKey.DependencyProperty;
		#endregion Attached property: SelectedAlternateFlows

		#region Attached property: SortedItemsSource
		/// <summary>
		/// The callback fires on every new value, detaching from the old composite list and
		/// attaching to the new one.
		/// </summary>
		private static readonly DependencyPropertyKey SortedItemsSourcePropertyKey = DependencyProperty.RegisterReadOnly("SortedItemsSource",
																				typeof(object),
																				typeof(StoriesControl),
																				new PropertyMetadata(SortedItemsSource_Changed));
		/// <summary>
		/// Identifies the SortedItemsSource read only attached property.
		/// </summary>
		public static readonly DependencyProperty SortedItemsSourceProperty = SortedItemsSourcePropertyKey.DependencyProperty;
		#endregion Attached property: SortedItemsSource

		#region Dependency property: SelectedStoryItemText
		/// <summary>
		/// Identifies the SelectedStoryItemText dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedStoryItemTextProperty = DependencyProperty.Register("SelectedStoryItemText",
			typeof(string), typeof(StoriesControl), new PropertyMetadata(null));
		#endregion Dependency property: SelectedStoryItemText

		#region Dependency property: StartFlowStep
		/// <summary>
		/// Identifies the StartFlowStep dependency property.
		/// </summary>
		public static readonly DependencyProperty StartFlowStepProperty = DependencyProperty.Register("StartFlowStep", typeof(object), typeof(StoriesControl), new PropertyMetadata(null));
		#endregion Dependency property: StartFlowStep

		#region Dependency property: EndFlowStep
		/// <summary>
		/// Identifies the EndFlowStep dependency property.
		/// </summary>

		public static readonly DependencyProperty EndFlowStepProperty = DependencyProperty.Register("EndFlowStep",
			typeof(object), typeof(StoriesControl), new PropertyMetadata(EndFlowStep_Changed));

		/// <summary>
		/// Has no effect until BasicFlow is also a flow, since RefreshSortedItemsSource returns
		/// early otherwise.
		/// </summary>
		private static void EndFlowStep_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((StoriesControl)d).RefreshSortedItemsSource();
		}

		#endregion Dependency property: EndFlowStep

		#region Dependency property: BasicFlow
		/// <summary>
		/// Identifies the BasicFlow dependency property.
		/// </summary>
		public static readonly DependencyProperty BasicFlowProperty = DependencyProperty.Register("BasicFlow",
			typeof(object), typeof(StoriesControl), new PropertyMetadata(null, new PropertyChangedCallback(OnBasicFlowChanged)));

		private static void OnBasicFlowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StoriesControl c = d as StoriesControl;
			if (c == null)
			{
				return;
			}

			// Unsubscribes the old flow tree first, so later edits to it no longer reach
			// _AlternateFlows or the selection.
			if (e.OldValue is UseCaseFlowViewModel)
			{
				c.DetachFromAlternateFlows((UseCaseFlowViewModel)e.OldValue);
			}

			if (e.NewValue is UseCaseFlowViewModel)
			{
				UseCaseFlowViewModel newBasicFlow = (UseCaseFlowViewModel)e.NewValue;

				// AttachToAlternateFlows only adds, so the list is emptied first; otherwise flows
				// of the previous basic flow would remain.
				c._AlternateFlows.Clear();
				// Leaves SortedItemsSource as it was if EndFlowStep is not yet a step view model.
				c.RefreshSortedItemsSource();
				c.AttachToAlternateFlows(newBasicFlow);
			}
			else
			{
				// Any non-flow value, including null, removes the list; SortedItemsSource_Changed
				// then detaches from the old composite list.
				c.SortedItemsSource = null;
			}
		}

		private void RefreshSortedItemsSource()
		{
			// Both inputs must be the expected view model types; if either is missing, the
			// previous list stays in place.
			UseCaseFlowViewModel basicFlow = BasicFlow as UseCaseFlowViewModel;
			UseCaseFlowStepViewModel endFlowStep = EndFlowStep as UseCaseFlowStepViewModel;
			if(basicFlow == null || endFlowStep == null)
			{
				return;
			}


			// Uses a new composite list on every call, so the property value always changes and
			// the sort handlers are re-attached.
			ObservableCompositeList items = new ObservableCompositeList();

			items.AddList(basicFlow.UseCaseFlowSteps);
			// Only the direct alternative flows of the basic flow are added here, not the deeper
			// nested ones.
			items.AddList(basicFlow.AlternativeUseCaseFlows);

			// Gives the end step the largest possible long Position; the view is sorted with
			// ViewModelPositionComparer in AttachToCustomItemsSource.
			endFlowStep.Position = long.MaxValue;
			items.AddList(new List<object>() { endFlowStep });

			SortedItemsSource = items;
		}

		/// <summary>
		/// Mirrors AttachToAlternateFlows, walking the full tree with GetAlternateFlows so every
		/// nested list's handler is removed; it removes only handlers and leaves _AlternateFlows to
		/// the caller.
		/// </summary>
		private void DetachFromAlternateFlows(UseCaseFlowViewModel basicFlow)
		{
			if (basicFlow == null)
			{
				return;
			}

			((INotifyCollectionChanged)basicFlow.AlternativeUseCaseFlows).CollectionChanged -= AlternateFlows_CollectionChanged;

			foreach (var curAlternateFlow in GetAlternateFlows(basicFlow))
			{
				((INotifyCollectionChanged)curAlternateFlow.AlternativeUseCaseFlows).CollectionChanged -= AlternateFlows_CollectionChanged;
			}
		}

		/// <summary>
		/// Attaches to the alternate flows of the basic flow
		/// </summary>
		private void AttachToAlternateFlows(UseCaseFlowViewModel basicFlow)
		{
			// Subscribes to the basic flow's own list as well, but the basic flow is never added
			// to _AlternateFlows.
			if (basicFlow == null)
			{
				return;
			}

			// Attach to basic flow alternative flows list changed
			((INotifyCollectionChanged)basicFlow.AlternativeUseCaseFlows).CollectionChanged += AlternateFlows_CollectionChanged;
			// Order follows GetAlternateFlows: for a basic flow with A1 and A2 where A1 holds A1a,
			// the list becomes A1, A2, A1a.
			foreach (var curAlternateFlow in GetAlternateFlows(basicFlow))
			{
				((INotifyCollectionChanged)curAlternateFlow.AlternativeUseCaseFlows).CollectionChanged += AlternateFlows_CollectionChanged;
				_AlternateFlows.Add(curAlternateFlow);
			}
		}

		/// <summary>
		/// Updates the AlternateFlows list to include all nested flows
		/// </summary>
		private void AlternateFlows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Handle new items
			if (e.NewItems != null)
			{
				// Each added flow gets the same handler, so flows later added beneath it are
				// tracked too.
				var items = e.NewItems.OfType<UseCaseFlowViewModel>();
				foreach (UseCaseFlowViewModel curItem in items)
				{
					((INotifyCollectionChanged)curItem.AlternativeUseCaseFlows).CollectionChanged += AlternateFlows_CollectionChanged;
					_AlternateFlows.Add(curItem);
				}
			}

			// Handle removed items
			if (e.OldItems != null)
			{
				// A removed flow takes its whole subtree with it: every descendant is unhooked and
				// dropped from both _AlternateFlows and the selection; Remove on a flow that is
				// not present changes nothing.
				var items = e.OldItems.OfType<UseCaseFlowViewModel>();
				foreach (UseCaseFlowViewModel curItem in items)
				{
					((INotifyCollectionChanged)curItem.AlternativeUseCaseFlows).CollectionChanged -= AlternateFlows_CollectionChanged;
					_AlternateFlows.Remove(curItem);
					// Removing from the selection also unhooks its PropertyChanged handler through
					// SelectedAlternateFlows_CollectionChanged.
					_SelectedAlternateFlows.Remove(curItem);

					// The recursive result is copied with ToList before the loop removes handlers
					// and items.
					foreach (var curNestedItem in curItem.GetAlternateFlowsRecursive().ToList())
					{
						((INotifyCollectionChanged)curNestedItem.AlternativeUseCaseFlows).CollectionChanged -= AlternateFlows_CollectionChanged;
						_AlternateFlows.Remove(curNestedItem);
						_SelectedAlternateFlows.Remove(curNestedItem);
					}
				}
			}
		}

		/// <summary>
		/// Returns a new list, direct children first and then each child's descendants, so callers
		/// can subscribe while iterating; a null flow gives an empty sequence.
		/// </summary>
		private IEnumerable<UseCaseFlowViewModel> GetAlternateFlows(UseCaseFlowViewModel flow)
		{
			if(flow == null)
			{
				return Enumerable.Empty<UseCaseFlowViewModel>();
			}

			var flows = new List<UseCaseFlowViewModel>();

			flows.AddRange(flow.AlternativeUseCaseFlows);
			foreach (var curFlow in flow.AlternativeUseCaseFlows)
			{
				flows.AddRange(GetAlternateFlows(curFlow));
			}

			return flows;
		}
		#endregion Dependency property: BasicFlow

		#region Dependency property: ShowExpandedText
		/// <summary>
		/// Identifies the ShowExpandedText dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowExpandedTextProperty = DependencyProperty.Register("ShowExpandedText",
			typeof(bool), typeof(StoriesControl), new UIPropertyMetadata(false));
		#endregion Dependency property: ShowExpandedText

		#region Dependency property: IsItemOutOfTopBoundary
		/// <summary>
		/// Identifies the IsItemOutOfTopBoundary dependency property.
		/// </summary>
		public static readonly DependencyProperty IsItemOutOfTopBoundaryProperty = DependencyProperty.Register("IsItemOutOfTopBoundary",
			typeof(bool), typeof(StoriesControl), new UIPropertyMetadata(false));
		#endregion Dependency property: IsItemOutOfTopBoundary

		#region Dependency property: IsItemOutOfBottomBoundary
		/// <summary>
		/// Identifies the IsItemOutOfBottomBoundary dependency property.
		/// </summary>
		public static readonly DependencyProperty IsItemOutOfBottomBoundaryProperty = DependencyProperty.Register("IsItemOutOfBottomBoundary",
			typeof(bool), typeof(StoriesControl), new UIPropertyMetadata(false));
		#endregion Dependency property: IsItemOutOfBottomBoundary

		#region Dependency property: StorySelectionSource
		/// <summary>
		/// Identifies the StorySelectionSource dependency property.
		/// </summary>
		public static readonly DependencyProperty StorySelectionSourceProperty = DependencyProperty.Register("StorySelectionSource",
			typeof(IEnumerable), typeof(StoriesControl), new PropertyMetadata(StorySelectionSource_Changed));

		/// <summary>
		/// Fires only when the property receives a new collection, not when items are added to or
		/// removed from the existing one.
		/// </summary>
		private static void StorySelectionSource_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((StoriesControl)d).AutoSelectStory();
		}
		#endregion Dependency property: StorySelectionSource

		#region Dependency property: Mode
		/// <summary>
		/// Identifies the Mode dependency property.
		/// </summary>
		public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode",
			typeof(StoriesControlMode), typeof(StoriesControl), new PropertyMetadata(StoriesControlMode.Editing));
		#endregion Dependency property: Mode

		#region Dependency property: SelectedStoryItem
		/// <summary>
		/// Identifies the SelectedStoryItem dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedStoryItemProperty = DependencyProperty.Register("SelectedStoryItem",
			typeof(object), typeof(StoriesControl), new PropertyMetadata(null, SelectedStory_Changed));

		/// <summary>
		/// A value that is not a ViewModel is passed on as null and is therefore handled like a
		/// cleared selection.
		/// </summary>
		private static void SelectedStory_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((StoriesControl)d).SelectedStory_Changed(e.NewValue as ViewModel);
		}

		/// <summary>
		/// Selects the flows assigned to the given story
		/// </summary>
		private void SelectedStory_Changed(ViewModel useCaseStory)
		{
			// When AutoSelectStory assigns the story, the flows already match it; rebuilding them
			// here would needlessly clear and reset them.
			if (_isAutoAssigningStoryMatch)
			{
				return;
			}

			try
			{
				// While this is true, IsFlowSelected_Changed ignores changes, so the UiIsSelected
				// writes below do not cascade or trigger a second story match.
				_isInternalFlowSelectedUpdate = true;

				// Iterates over a copy, then clears, so every previously selected flow is visibly
				// deselected before the new story's flows are applied.
				foreach (var curFlow in _SelectedAlternateFlows.ToList())
				{
					curFlow.UiIsSelected = false;
				}
				_SelectedAlternateFlows.Clear();

				// With no story the selection is now empty, so AutoSelectStory picks the first
				// story with zero assigned flows, since All over an empty set is true, or null if
				// there is none.
				if (useCaseStory == null)
				{
					AutoSelectStory();
					return;
				}

				IEnumerable<UseCaseFlowRshpViewModel> assignedFlows;
				if (useCaseStory is UseCaseStoryViewModel)
				{
					assignedFlows = ((UseCaseStoryViewModel)useCaseStory).AssignedUseCaseFlows;
				}
				else if (useCaseStory is UseCaseSliceStoryViewModel)
				{
					assignedFlows = ((UseCaseSliceStoryViewModel)useCaseStory).AssignedUseCaseFlows;
				}
				else
				{
					// Any other ViewModel type leaves all flows deselected and does not trigger
					// auto-selection.
					return;
				}

				foreach (var flowRshp in assignedFlows)
				{
					// Flows are matched by IntermediaryId within AlternateFlows only, so
					// relationships pointing at flows outside the current tree, including the
					// basic flow, are skipped.
					var flow = AlternateFlows.FirstOrDefault(cur => cur.IntermediaryId == flowRshp.UseCaseFlowIntermediaryId);
					if (flow != null)
					{
						_SelectedAlternateFlows.Add(flow);
						flow.UiIsSelected = true;
					}
				}
			}
			finally
			{
				// Runs on the early returns and on exceptions as well, so later user clicks are
				// never ignored by mistake.
				_isInternalFlowSelectedUpdate = false;
			}
		}
		#endregion Dependency property: SelectedStoryItem

		#endregion public dependency property stuff

		//---------------------------------------------------------------------------
		#region public attached dependency property stuff
		//---------------------------------------------------------------------------

		#region Attached property: IsFlowSelected
		private static void IsFlowSelected_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only real bool values are handled; the value itself decides between the select and
			// deselect cascades.
			if (!(e.NewValue is bool))
			{
				return;
			}

			var item = d as FrameworkElement;
			if(item == null)
			{
				return;
			}

			 var flow = item.DataContext as UseCaseFlowViewModel;

			// Elements that are not inside a StoriesControl, or whose DataContext is not a flow,
			// are ignored.
			var control = UiHelper.FindVisualAncestor<StoriesControl, Window>(item);

			if(flow == null || control == null)
			{
				return;
			}

			//only handle this if this change didn't originate from within the control itself
			if (control._isInternalFlowSelectedUpdate == true)
				return;

			// Selecting a flow selects its ancestors up to the basic flow; deselecting it
			// deselects its whole subtree.
			bool isSelected = (bool)e.NewValue;

			if (isSelected)
			{
				//IsSelected = true
				//   ensure that also all parent flows are selected except the basic flows

				//get items which are parents of the current flow
				var flowsToSelect = GetParentFlowsExceptBasicFlow(flow).ToList();

				//ensure all parents are marked as selected to show
				foreach (var curFlow in flowsToSelect)
				{
					// For C inside B inside A inside the basic flow, selecting C marks B and A,
					// and the basic flow is skipped.
					curFlow.UiIsSelected = true;
				}


				//remember list of flows to wire later together
				flowsToSelect.Add(flow);

				//add selected flows to collection of all selected flows for column wiring detection
				foreach (var curFlow in flowsToSelect)
				{
					// Ancestors may already be selected, so Contains keeps the selection free of
					// duplicates.
					if (!control._SelectedAlternateFlows.Contains(curFlow))
					{
						control._SelectedAlternateFlows.Add(curFlow);
					}
				}
			}
			else
			{
				//IsSelected = false
				//   ensure that also all child flows are deselected

				//get items which are childs of the current flow
				var flowsToDeselect = GetChildFlows(flow).ToList();

				//ensure all children are marked as deselected
				foreach (var curFlow in flowsToDeselect)
				{
					// For A holding B, which holds C, deselecting A clears B and C as well.
					curFlow.UiIsSelected = false;
				}

				//remember list of flows to wire later together
				flowsToDeselect.Add(flow);

				//remove deselected flows from collection of all selected flows for column wiring detection
				foreach (var curFlow in flowsToDeselect)
				{
					// Removing a flow that was never selected changes nothing.
					control._SelectedAlternateFlows.Remove(curFlow);
				}
			}

			// After either cascade, the story is re-matched; AutoSelectStory raises
			// _isAutoAssigningStoryMatch so SelectedStory_Changed does not rebuild the selection
			// it just produced.
			control.AutoSelectStory();
		}

		/// <summary>
		/// True only while SelectedStory_Changed applies a story's flows.
		/// </summary>
		private bool _isInternalFlowSelectedUpdate = false;

		/// <summary>
		/// Finds the story whose assigned flows equal the current selection by count and by
		/// IntermediaryId, and assigns it or null to SelectedStoryItem.
		/// </summary>
		private void AutoSelectStory()
		{
			//if the already selected item is a story and contains exactly the current selected flows
			//then skip the update of the selected story
			{
				// Example: a selected story with assigned ids 7 and 9 and a selection holding ids
				// 9 and 7 gives equal counts of 2 with both found, so the story is kept. A
				// selected slice story is not a UseCaseStoryViewModel, so it is always replaced by
				// a matching story or null.
				var selection = SelectedStoryItem as UseCaseStoryViewModel;
				if (selection != null &&
					selection.AssignedUseCaseFlows.Count == SelectedAlternateFlows.Count &&
					selection.AssignedUseCaseFlows.All(storyFlow =>
							  SelectedAlternateFlows.Any(cur => cur.IntermediaryId == storyFlow.UseCaseFlowIntermediaryId)))
				{
					return;
				}
			}

			//find story which has all flows as selected
			var matchingStory = (StorySelectionSource ?? Enumerable.Empty<object>()).OfType<UseCaseStoryViewModel>().FirstOrDefault(story =>
													  story.AssignedUseCaseFlows.Count == SelectedAlternateFlows.Count &&
													  story.AssignedUseCaseFlows.All(storyFlow =>
											   SelectedAlternateFlows.Any(cur => cur.IntermediaryId == storyFlow.UseCaseFlowIntermediaryId)));

			//select the matching story or the none story when there is no matching
			_isAutoAssigningStoryMatch = true;
			// FirstOrDefault takes the first match in source order and returns null when none
			// matches; the flag makes SelectedStory_Changed return immediately for this
			// assignment.
			SelectedStoryItem = matchingStory;
			_isAutoAssigningStoryMatch = false;
		}

		/// <summary>
		/// True only during AutoSelectStory's own assignment of SelectedStoryItem.
		/// </summary>
		private bool _isAutoAssigningStoryMatch;

		/// <summary>
		/// Backing list for SelectedAlternateFlows; every add and remove passes through
		/// SelectedAlternateFlows_CollectionChanged, which keeps PropertyChanged hooked only on
		/// selected flows.
		/// </summary>
		private ObservableCollection<UseCaseFlowViewModel> _SelectedAlternateFlows;
		public ReadOnlyObservableCollection<UseCaseFlowViewModel> SelectedAlternateFlows
		{
			// The value is assigned once, in the constructor, and always wraps
			// _SelectedAlternateFlows.
			get { return (ReadOnlyObservableCollection<UseCaseFlowViewModel>)GetValue(SelectedAlternateFlowsProperty); }
			private set { SetValue(SelectedAlternateFlowsPropertyKey, value); }
		}

		private void AddSelectedFlow(UseCaseFlowViewModel flowViewModel)
		{
			if(!_SelectedAlternateFlows.Contains(flowViewModel))
			{
				_SelectedAlternateFlows.Add(flowViewModel);
			}
		}

		/// <summary>
		/// Same traversal order as GetAlternateFlows but without a null check, so the flow passed
		/// in must not be null.
		/// </summary>
		private static IEnumerable<UseCaseFlowViewModel> GetChildFlows(UseCaseFlowViewModel flow)
		{
			var flows = new List<UseCaseFlowViewModel>(flow.AlternativeUseCaseFlows);
			foreach (var curFlow in flow.AlternativeUseCaseFlows)
			{
				flows.AddRange(GetChildFlows(curFlow));
			}

			return flows;
		}

		/// <summary>
		/// Lazily walks up the ParentViewModel chain until a parent is not a flow; the basic flow
		/// is skipped by reference, but the walk continues past it.
		/// </summary>
		private static IEnumerable<UseCaseFlowViewModel> GetParentFlowsExceptBasicFlow(UseCaseFlowViewModel contextViewModel)
		{
			var curParentFlow = contextViewModel.ParentViewModel as UseCaseFlowViewModel;
			var basicFlow = contextViewModel.BasicFlow;

			while (curParentFlow != null)
			{
				if (curParentFlow != basicFlow)
				{
					yield return curParentFlow;
				}

				curParentFlow = curParentFlow.ParentViewModel as UseCaseFlowViewModel;
			}
		}
		#endregion Attached property: IsFlowSelected

		#region Attached property: SortedItemsSource
		/// <summary>
		/// Moving the handlers from the old list to the new one keeps each item notifying only the
		/// list that is currently shown.
		/// </summary>
		private static void SortedItemsSource_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StoriesControl storiesControl = d as StoriesControl;

			if (storiesControl != null)
			{
				storiesControl.DetachFromCustomItemsSource(e.OldValue);
				storiesControl.AttachToCustomItemsSource();
			}
		}
		#endregion Attached property: SortedItemsSource

		#endregion public attached dependency property stuff

		//---------------------------------------------------------------------------
		#region public routed commands
		//---------------------------------------------------------------------------

		public static RoutedCommand ToggleTextExpansionCommand = new RoutedCommand(); 
		/// <summary>
		/// The command parameter must be the ScrollViewer to move; each execution shifts it by 10
		/// units, for example from offset 25 to 15 when scrolling left.
		/// </summary>
		public static RoutedCommand AlternateFlowsScrollRightCommand = new RoutedCommand(); 
		public static RoutedCommand AlternateFlowsScrollLeftCommand = new RoutedCommand(); 
		#endregion public routed commands

		//---------------------------------------------------------------------------
		#region public constructors
		//---------------------------------------------------------------------------
		static StoriesControl()
		{
			// Makes WPF look up the theme style for StoriesControl instead of using the TreeView
			// style.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StoriesControl), new FrameworkPropertyMetadata(typeof(StoriesControl)));
		}
		#endregion public constructors

		//---------------------------------------------------------------------------
		#region public method overrides
		//---------------------------------------------------------------------------
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Preview handlers run before TreeView's own input handling, so they can stop clicks
			// and keys first.
			PreviewMouseLeftButtonDown += OnStoriesControlPreviewMouseDown;
			PreviewKeyDown += OnStoriesControlPreviewKeyDown;

			// If the template has no such part, IsItemOutOfTopBoundary and
			// IsItemOutOfBottomBoundary keep their false defaults.
			ScrollViewer scrollViewer = GetTemplateChild("_tv_scrollviewer_") as ScrollViewer;
			if (scrollViewer != null)
			{
				scrollViewer.ScrollChanged += OnScrollViewerScrollChanged;
			}
		}
		#endregion public method overrides

		//---------------------------------------------------------------------------
		#region private initialize stuff
		//---------------------------------------------------------------------------

		public StoriesControl()
		{
			// Expand / Collapse Flow Content
			_toggleTextExpansionCommandCustomCommandBinding = new CommandBinding(ToggleTextExpansionCommand, ExecutedToggleTextExpansionCommand, CanExecuteToggleTextExpansionCommand);
			// Bound on the control itself, so these commands raised anywhere in its visual tree
			// are handled here.
			CommandBindings.Add(_toggleTextExpansionCommandCustomCommandBinding);


			_AlternateFlowsScrollLeftCommandBinding = new CommandBinding(AlternateFlowsScrollLeftCommand, AlternateFlowsScrollLeftCommand_Executed);
			CommandBindings.Add(_AlternateFlowsScrollLeftCommandBinding);

			_AlternateFlowsScrollRightCommandBinding = new CommandBinding(AlternateFlowsScrollRightCommand, AlternateFlowsScrollRightCommand_Executed);
			CommandBindings.Add(_AlternateFlowsScrollRightCommandBinding);
			
			// These collections must exist before BasicFlow or SelectedStoryItem is set, because
			// their change callbacks use them.
			_AlternateFlows = new ObservableCollection<UseCaseFlowViewModel>();
			AlternateFlows = new ReadOnlyObservableCollection<UseCaseFlowViewModel>(_AlternateFlows);


			_SelectedAlternateFlows = new ObservableCollection<UseCaseFlowViewModel>();
			SelectedAlternateFlows = new ReadOnlyObservableCollection<UseCaseFlowViewModel>(_SelectedAlternateFlows);
			// From here on, every flow entering or leaving the selection gets its PropertyChanged
			// handler attached or removed.
			_SelectedAlternateFlows.CollectionChanged += SelectedAlternateFlows_CollectionChanged;
		}

		private CommandBinding _AlternateFlowsScrollLeftCommandBinding;
		private void AlternateFlowsScrollLeftCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var scrollViewer = e.Parameter as ScrollViewer;
			if (scrollViewer == null)
			{
				return;
			}

			// ScrollableWidth is positive only when the content is wider than the viewport, so
			// nothing happens when all columns fit.
			if (scrollViewer.ScrollableWidth > 0)
			{
				scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - 10);
			}
		}

		private CommandBinding _AlternateFlowsScrollRightCommandBinding;
		private void AlternateFlowsScrollRightCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var scrollViewer = e.Parameter as ScrollViewer;
			if (scrollViewer == null)
			{
				return;
			}

			if (scrollViewer.ScrollableWidth > 0)
			{
				scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 10);
			}
		}

		/// <summary>
		/// Keeps UseCaseFlow_PropertyChanged subscribed exactly to the flows that are currently
		/// selected.
		/// </summary>
		private void SelectedAlternateFlows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems.OfType<UseCaseFlowViewModel>())
				{
					item.PropertyChanged += UseCaseFlow_PropertyChanged;
				}
			}

			if (e.OldItems != null)
			{
				foreach (var item in e.OldItems.OfType<UseCaseFlowViewModel>())
				{
					item.PropertyChanged -= UseCaseFlow_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// When a selected flow's start or resume step changes, removing and re-adding it raises
		/// Remove and Add notifications so listeners of SelectedAlternateFlows see the change; the
		/// flow moves to the end of the list.
		/// </summary>
		private void UseCaseFlow_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var flowViewModel = (UseCaseFlowViewModel)sender;

			// GetPropertyName turns each lambda into its property name, so the comparison follows
			// renames of those properties.
			if (e.PropertyName == GetPropertyName<UseCaseFlowViewModel>(f => f.StartStepIntermediaryId) ||
				e.PropertyName == GetPropertyName<UseCaseFlowViewModel>(f => f.ResumeStepIntermediaryId))
			{
				if (_SelectedAlternateFlows.Contains(flowViewModel))
				{
					_SelectedAlternateFlows.Remove(flowViewModel);
					_SelectedAlternateFlows.Add(flowViewModel);
				}
			}
		}

		private CommandBinding _toggleTextExpansionCommandCustomCommandBinding;
		private void CanExecuteToggleTextExpansionCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			// Enabled only when the command comes from a Control.
			e.CanExecute = e.Source is Control;
		}

		private void ExecutedToggleTextExpansionCommand(object sender, ExecutedRoutedEventArgs e)
		{
			ShowExpandedText = !ShowExpandedText;
		}
		#endregion private initialize stuff

		//---------------------------------------------------------------------------
		#region private routed commands stuff
		//---------------------------------------------------------------------------

		/// <summary>
		/// Detach from property changed event of all items in this collection
		/// </summary>
		private void DetachFromCustomItemsSource(object oldCustomItemsSource)
		{
			// Only ObservableCompositeList values were ever attached, so any other old value has
			// nothing to detach.
			var oldCustomItemsSourceList = oldCustomItemsSource as ObservableCompositeList;
			if(oldCustomItemsSourceList == null)
			{
				return;
			}

			oldCustomItemsSourceList.CollectionChanged -= OnSortedCollectionChanged;

			foreach (var item in oldCustomItemsSourceList.OfType<INotifyPropertyChanged>())
			{
				item.PropertyChanged -= OnSortedPropertyChanged;
			}
		}

		private void AttachToCustomItemsSource()
		{
			ObservableCompositeList compositeList = SortedItemsSource as ObservableCompositeList;

			if (compositeList == null)
			{
				return;
			}

			// Attach sort logic
			ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(compositeList);
			IComparer comparer = new ViewModelPositionComparer();

			// Removing before adding means calling this twice for the same list leaves exactly one
			// subscription.
			compositeList.CollectionChanged -= OnSortedCollectionChanged;
			compositeList.CollectionChanged += OnSortedCollectionChanged;

			foreach (var item in compositeList.OfType<INotifyPropertyChanged>())
			{
				item.PropertyChanged -= OnSortedPropertyChanged;
				item.PropertyChanged += OnSortedPropertyChanged;
			}

			// Assigning CustomSort re-sorts the whole view once; later single-item moves are
			// handled by OnSortedPropertyChanged.
			view.CustomSort = comparer;
		}

		/// <summary>
		/// Keeps item PropertyChanged subscriptions in line with list membership; only Add, Remove
		/// and Replace change subscriptions, and other actions fall through the switch.
		/// </summary>
		protected void OnSortedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
						if (e.NewItems != null)
						{
							foreach (object item in e.NewItems)
							{
								AttachToSortedPropertyChanged(item);
							}
						}
						break;
					}

				case NotifyCollectionChangedAction.Remove:
					{
						if (e.OldItems != null)
						{
							foreach (object item in e.OldItems)
							{
								DetachFromSortedPropertyChanged(item);
							}
						}
						break;
					}

				case NotifyCollectionChangedAction.Replace:
					{
						if (e.OldItems != null)
						{
							foreach (object item in e.OldItems)
							{
								DetachFromSortedPropertyChanged(item);
							}
						}

						if (e.NewItems != null)
						{
							foreach (object item in e.NewItems)
							{
								AttachToSortedPropertyChanged(item);
							}
						}

						break;
					}
			}
		}

		protected void AttachToSortedPropertyChanged(object item)
		{
			INotifyPropertyChanged propertyChanged = item as INotifyPropertyChanged;

			if (propertyChanged != null)
			{
				propertyChanged.PropertyChanged += OnSortedPropertyChanged;
			}
		}

		protected void DetachFromSortedPropertyChanged(object item)
		{
			INotifyPropertyChanged propertyChanged = item as INotifyPropertyChanged;

			if (propertyChanged != null)
			{
				propertyChanged.PropertyChanged -= OnSortedPropertyChanged;
			}
		}

		/// <summary>
		/// Only a Position change from a ViewModel moves an item: EditItem followed by CommitEdit
		/// makes the ListCollectionView put that single item back into place under CustomSort.
		/// </summary>
		protected void OnSortedPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Position" && sender is ViewModel)
			{
				ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(SortedItemsSource);

				view.EditItem(sender);
				view.CommitEdit();
			}
		}

		/// <summary>
		/// Yields the name of the specified property.
		/// </summary>
		public static string GetPropertyName<TInputType>(Expression<Func<TInputType, object>> expression)
		{
			// Exit if there is no input
			if (expression == null)
			{
				// With no expression there is no name, so callers comparing it get no match.
				return null;
			}

			// Reflectively get the property info from the memberExpression
			MemberExpression memberExpression = ((expression.Body as MemberExpression) ?? (((UnaryExpression)expression.Body).Operand as MemberExpression));
			if (memberExpression != null)
			{
				// Returns only the last member name, so for f => f.A.B the result is B.
				return memberExpression.Member.Name;
			}
			return null;
		}

		#endregion private routed commands stuff

		#region RoutedCommands

		/// <summary>
		/// Keys typed into text boxes or the rich text editor pass through; inside a tree item,
		/// Space, Return and Escape are marked handled so the TreeView never processes them.
		/// </summary>
		private void OnStoriesControlPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// The handler is attached to the control itself, so sender is normally this instance.
			if (!(sender is StoriesControl))
			{
				return;
			}

			// Checks both the source itself and its ancestors, so keys typed inside a TextBox
			// template part are also let through.
			if ((e.OriginalSource as TextBox ?? UiHelper.TryFindParent<TextBox>((DependencyObject)e.OriginalSource)) != null)
			{
				return;
			}

			if ((UiHelper.TryFindParent<FlowDocument>((DependencyObject)e.OriginalSource)) != null ||
				(UiHelper.TryFindParent<RichTextEditorWithPreview>((DependencyObject)e.OriginalSource)) != null)
			{
				return;
			}

			// Keys that do not come from within a tree item, such as those on the control's own
			// background, are left to TreeView.
			if ((e.OriginalSource as TreeViewItem ?? UiHelper.TryFindParent<TreeViewItem>((DependencyObject)e.OriginalSource)) == null)
			{
				return;
			}

			if (e.Key == Key.Space || 
				e.Key == Key.Return ||
				e.Key == Key.Return)
			{
				e.Handled = true;
				return;
			}

			if (e.Key == Key.Escape)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Prevents the mouse down jump to be performed by the control itself when the selected item is clicked.
		/// </summary>
		private void OnStoriesControlPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Clicking the item that is already selected deselects it; clicks on editors, text
			// boxes, buttons or other items pass through unchanged.
			StoriesControl treeViewControl = sender as StoriesControl;

			if (treeViewControl == null || treeViewControl.SelectedItem == null)
			{
				return;
			}

			if((UiHelper.TryFindParent<TextBox>((DependencyObject)e.OriginalSource)) != null)
			{
				return;
			}

			if ((UiHelper.TryFindParent<FlowDocument>((DependencyObject)e.OriginalSource)) != null ||
				(UiHelper.TryFindParent<RichTextEditorWithPreview>((DependencyObject)e.OriginalSource)) != null)
			{
				return;
			}

			if((UiHelper.TryFindParent<ButtonBase>((DependencyObject)e.OriginalSource)) != null)
			{
				return;
			}

			// get the item that was clicked. Return if the item is not the one currently selected
			TreeViewItem treeViewItem = UiHelper.TryFindParent<TreeViewItem>((DependencyObject)e.OriginalSource);

			// For data-bound items the container's DataContext is the data item, which is what
			// SelectedItem holds.
			if (treeViewItem == null || treeViewItem.DataContext != treeViewControl.SelectedItem)
			{
				return;
			}

			// unselect the selected item, leaving it unscrolled and in place.
			treeViewItem.Focus();
			// Focus is set first so the keyboard focus stays on the clicked item while it loses
			// selection.
			treeViewItem.IsSelected = false;

			// Marking the event handled keeps TreeView from processing the click, which would
			// otherwise select the item again and scroll it into view.
			e.Handled = true;
		}

		/// <summary>
		/// Updates the properties IsItemOutOfTopBoundary and IsItemOutOfBottomBoundary
		/// </summary>
		private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			ScrollViewer scrollViewer = sender as ScrollViewer;
			if (scrollViewer == null)
			{
				return;
			}

			// Example: with ScrollableHeight 200, ViewportHeight 300 and ExtentHeight 500, offset
			// 0 gives top false and bottom true because 0+300<500, while offset 200 gives top true
			// and bottom false because 200+300 is not less than 500.
			IsItemOutOfTopBoundary = scrollViewer.ScrollableHeight > 0 && scrollViewer.VerticalOffset > 0;
			IsItemOutOfBottomBoundary = scrollViewer.ScrollableHeight > 0 && scrollViewer.VerticalOffset + scrollViewer.ViewportHeight < scrollViewer.ExtentHeight;
		}
		#endregion RoutedCommands
	}
}
