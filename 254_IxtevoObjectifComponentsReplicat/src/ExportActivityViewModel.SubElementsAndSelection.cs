/*
 * Keeps the tri-state check marks of the export activity tree consistent. ViewModelPropertyChanged
 * is one static handler shared by every node. It handles three cases in order. First, a node whose
 * lazy children have loaded is marked in _updateOnSynchronized. Second, once that marked node
 * reaches Synchronized, its children inherit its selection and get the handler. Third, an
 * IsSelectedThreeState change is pushed down to all descendants and then recomputed up through the
 * ancestors. The static _suspendIsSelectedThreeStateUpdate flag stops the nested property changes
 * caused by that propagation from starting propagations of their own.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
	using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.ComponentModel;
	using System.Linq;

	partial class ExportActivityViewModel : ViewModel
	{
		/// <summary>
		/// Built by InitSubElements and holding only ChildActivities. It stays null until the
		/// constructor calls InitSubElements.
		/// </summary>
		private ObservableCompositeList _subElements;
		/// <summary>
		/// Nodes whose lazy children have loaded and still wait for their next Synchronized state.
		/// </summary>
		private static readonly System.Collections.Generic.HashSet<ViewModel> _updateOnSynchronized = new System.Collections.Generic.HashSet<ViewModel>();
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;

		/// <summary>
		/// Static, so one propagation anywhere in the process mutes selection handling in every
		/// instance until it finishes.
		/// </summary>
		private static bool _suspendIsSelectedThreeStateUpdate;

		/// <summary>
		/// Needs ChildActivities to be assigned already, because the list is added by reference.
		/// </summary>
		private void InitSubElements()
		{
			ObservableCompositeList subElements = new ObservableCompositeList();
			subElements.AddList(ChildActivities);
			
			_subElements = subElements;
			FirePropertyChanged(nameof(SubElements));
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged(nameof(SubElementsSortCriteria));
				}
			}
		}

		public ObservableCompositeList SubElements => _subElements;

		/// <summary>
		/// The checks run in a fixed order and each returns early. A lazy-load notification only
		/// marks the node, and the child wiring waits for its next Synchronized state.
		/// </summary>
		private static void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var viewModel = (ViewModel)sender;

			if (e.PropertyName == nameof(ViewModel.AreLazyChildrenLoaded))
			{
				_updateOnSynchronized.Add(viewModel);
				return;
			}

			if (e.PropertyName == nameof(ViewModel.ViewModelState)
				&& _updateOnSynchronized.Contains(viewModel)
				&& viewModel.ViewModelState == ViewModelState.Synchronized)
			{
				var children = viewModel.GetAllChildren();
				foreach (var child in children)
				{
					// A null (indeterminate) parent state is not copied, so the children keep
					// their own values in that case.
					if (viewModel.IsSelectedThreeState != null)
					{
						child.IsSelectedThreeState = viewModel.IsSelectedThreeState;
					}
					// New children get the handler only at this point. Without it, their check
					// changes would not propagate.
					child.PropertyChanged += ViewModelPropertyChanged;
				}
				
				// Removing the mark means a later Synchronized state does not attach the handler
				// to the same children a second time, which would run it twice per event.
				_updateOnSynchronized.Remove(viewModel);
				return;
			}

			if (e.PropertyName == nameof(ViewModel.IsSelectedThreeState)
				&& !_suspendIsSelectedThreeStateUpdate)
			{
				// Raised before any state is written, so the IsSelectedThreeState changes below do
				// not re-enter this branch.
				_suspendIsSelectedThreeStateUpdate = true;

				if (viewModel.IsSelectedThreeState.HasValue)
				{
					UpdateAllChildren(viewModel, viewModel.IsSelectedThreeState);
				}
				else
				{
					// A node that becomes null is forced to false, and its descendants are cleared
					// with it.
					viewModel.IsSelectedThreeState = false;
					UpdateAllChildren(viewModel, false);
				}

				UpdateParent(viewModel);

				_suspendIsSelectedThreeStateUpdate = false;
			}
		}

		/// <summary>
		/// Walks depth first and sets every descendant, not only the direct children.
		/// </summary>
		private static void UpdateAllChildren(ViewModel model, bool? isChecked)
		{
			foreach (var child in model.GetAllChildren())
			{
				child.IsSelectedThreeState = isChecked;
				UpdateAllChildren(child, isChecked);
			}
		}

		/// <summary>
		/// Recomputes each ancestor from its direct children. The result is false when all of them
		/// are explicitly false, true when all are explicitly true, and null otherwise. For
		/// example, children {true, false} give null and {true, true} give true. A parent with no
		/// children gets false. The walk stops at a missing parent or at an
		/// ExportPackagesDialogModel.
		/// </summary>
		private static void UpdateParent(ViewModel model)
		{
			var parent = model.ParentViewModel;
         if (parent != null && !(parent is ExportPackagesDialogModel))
         {
            var children = parent.GetAllChildren();

            if (children.All(c => c.IsSelectedThreeState.HasValue && !c.IsSelectedThreeState.Value))
            {
               parent.IsSelectedThreeState = false;
            }
            else if (children.All(c => c.IsSelectedThreeState.HasValue && c.IsSelectedThreeState.Value))
            {
               parent.IsSelectedThreeState = true;
            }
            else
            {
               parent.IsSelectedThreeState = null;
            }

            UpdateParent(parent);
         }
		}
	}
}

#pragma warning restore 1591
