/*
 * Represents a view type node of the tree query and owns the list of composition links below it,
 * each of which can lead to a further ViewTypeViewModel. The private ViewModelCollection is the
 * only store. ChildViewTypeCompositions is a read-only wrapper over it, so callers see additions
 * and removals but change the list only through the create and remove methods, AddChild or
 * CopyFromViewData. Scalar properties have internal setters and are filled from ViewTypeViewData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    [ViewModel(typeof(ViewTypeViewData))]
    public class ViewTypeViewModel : ViewModel
    {
		private string _name;
		private string _type;
		private Guid _viewUuid;
		/// <summary>
		/// Readonly, so the wrapper created in the constructor stays bound to the one list that all
		/// additions and removals go through.
		/// </summary>
		private readonly ViewModelCollection<ViewTypeCompositionViewModel> _childViewTypeCompositions = new ViewModelCollection<ViewTypeCompositionViewModel>();
		private string _fullyQualifiedName;
		private string _contextElementFullTypeName;
		private string _contextElementStereoTypeName;

		public ViewTypeViewModel()
		{
			// Built once here; a ReadOnlyObservableCollection forwards the change notifications of
			// the list it wraps, so bindings to ChildViewTypeCompositions follow every change to
			// the backing list.
			ChildViewTypeCompositions = new ReadOnlyObservableCollection<ViewTypeCompositionViewModel>(_childViewTypeCompositions);
		}

		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		public string Type
		{
			get { return _type; }
			internal set
			{
				if (_type != value)
				{
					_type = value;
					FirePropertyChanged(nameof(Type));
				}
			}
		}
		public Guid ViewUuid
		{
			get { return _viewUuid; }
			internal set
			{
				if (_viewUuid != value)
				{
					_viewUuid = value;
					FirePropertyChanged(nameof(ViewUuid));
				}
			}
		}

		/// <summary>
		/// Provides access to a <see cref="ReadOnlyObservableCollection{T}"/> of type <see cref="ViewTypeCompositionViewModel"/>.
		/// </summary>
		public ReadOnlyObservableCollection<ViewTypeCompositionViewModel> ChildViewTypeCompositions { get; private set; }

		/// <summary>
		/// Creates new item of type <see cref="ViewTypeCompositionViewModel"/> and adds it to <see cref="ChildViewTypeCompositions"/>.
		/// </summary>
		/// <param name="localInitialization">If local initialization is <code>true</code>, the new item is initialized locally. Otherwise, it is initialized using
		/// the service.</param>
		/// <returns>New item of type <see cref="ViewTypeCompositionViewModel"/></returns>
		public ViewTypeCompositionViewModel CreateItemInChildViewTypeCompositions(bool localInitialization)
		{
			ViewTypeCompositionViewModel newViewModel;
			// The local path constructs the item directly and passes this model's EntityId and
			// this model to InitNew; otherwise ViewModelService builds it with this model passed
			// as parent.
			if (localInitialization)
			{
                newViewModel = new ViewTypeCompositionViewModel();
				newViewModel.InitNew(EntityId, this);
			}
			else
			{
				newViewModel = ViewModelService.InitViewModel<ViewTypeCompositionViewModel>(this, 0, null);
			}
			// Both paths add the item through the overload that also takes this model, and the
			// same instance is returned to the caller.
			_childViewTypeCompositions.Add(this, newViewModel);
			return newViewModel;
		}
		/// <summary>
		/// Removes given <see cref="ViewTypeCompositionViewModel"/> instance from <see cref="ChildViewTypeCompositions"/> collection.
		/// </summary>
		/// <param name="item">Item to remove.</param>
		public void RemoveItemFromChildViewTypeCompositions(ViewTypeCompositionViewModel item)
		{
			// Removes the given instance from the backing list; ChildViewTypeCompositions shows
			// the removal through its wrapper.
			_childViewTypeCompositions.Remove(item);
		}


        /// <summary>
        /// Appends every composition in list order; Cast is needed because the collection is typed
        /// to ViewTypeCompositionViewModel while the returned list holds ViewModel.
        /// </summary>
        protected override List<ViewModel> GetChildren()
		{
            var children = base.GetChildren();
            children.AddRange(_childViewTypeCompositions.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// For the ChildViewTypeCompositions name the item is cast and added with the one-argument
        /// Add; the parent link is then set explicitly, both for it and for any child passed to the
        /// base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(ChildViewTypeCompositions))
			{
				_childViewTypeCompositions.Add((ViewTypeCompositionViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
            }
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Scalar properties go through their setters, so only changed values raise events. The
		/// compositions from the data are then handed to CopyFromViewDataCollection with this model
		/// as parent.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ViewTypeViewData)viewData;
			this.Name = data.Name;
			this.Type = data.Type;
			this.ViewUuid = data.ViewUuid;
			this.FullyQualifiedName = data.FullyQualifiedName;
			this.ContextElementFullTypeName = data.ContextElementFullTypeName;
			this.ContextElementStereoTypeName = data.ContextElementStereoTypeName;

			_childViewTypeCompositions.CopyFromViewDataCollection(this, data.ChildViewTypeCompositions);
		}

        /// <summary>
        /// Yields EntityId when it is set and nothing otherwise; the compositions' ids are not
        /// included.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
        public string FullyQualifiedName
		{
			get { return _fullyQualifiedName; }
			internal set
			{
				if (_fullyQualifiedName != value)
				{
					_fullyQualifiedName = value;
					FirePropertyChanged(nameof(FullyQualifiedName));
				}
			}
		}
		public string ContextElementFullTypeName
		{
			get { return _contextElementFullTypeName; }
			internal set
			{
				if (_contextElementFullTypeName != value)
				{
					_contextElementFullTypeName = value;
					FirePropertyChanged(nameof(ContextElementFullTypeName));
				}
			}
		}
		public string ContextElementStereoTypeName
		{
			get { return _contextElementStereoTypeName; }
			internal set
			{
				if (_contextElementStereoTypeName != value)
				{
					_contextElementStereoTypeName = value;
					FirePropertyChanged(nameof(ContextElementStereoTypeName));
				}
			}
		}
	}
}
