/*
 * Represents one composition link in the tree query: a role name, an identifier,
 * manual-composition flags and a localization key, plus the ViewTypeViewModel the link leads to.
 * Values arrive through CopyFromViewData; the setters are internal or private, raise
 * PropertyChanged only on an actual change and run no validation. Because the child view type in
 * turn holds composition view models, loading a view type through the factory builds the nested
 * tree level by level.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    [ViewModel(typeof(ViewTypeCompositionViewData))]
    public class ViewTypeCompositionViewModel : ViewModel
    {
		private string _childRoleName;
		private Guid _compositionUuid;
		private ViewTypeViewModel _childViewType;
		private bool _isManualComposition;
		private bool _manualViewTypeCompositionCanBeSource;
		private bool _manualViewTypeCompositionCanBeTarget;
		private string _localizationKey;

		public string ChildRoleName
		{
			get { return _childRoleName; }
			internal set
			{
				if (_childRoleName != value)
				{
					_childRoleName = value;
					FirePropertyChanged(nameof(ChildRoleName));
				}
			}
		}
		public Guid CompositionUuid
		{
			get { return _compositionUuid; }
			internal set
			{
				if (_compositionUuid != value)
				{
					_compositionUuid = value;
					FirePropertyChanged(nameof(CompositionUuid));
				}
			}
		}
		/// <summary>
		/// Private setter: the child changes only through CopyFromViewData or AddChild. The parent
		/// link is set before notifying, so the child already has this composition as its parent
		/// when the event fires.
		/// </summary>
		public ViewTypeViewModel ChildViewType
		{
			get { return _childViewType; }
			private set
			{
				if (!ReferenceEquals(_childViewType, value))
				{
					_childViewType = value;
                    if (_childViewType != null) _childViewType.SetParentViewModel(this);
					FirePropertyChanged(nameof(ChildViewType));
				}
			}
		}

        /// <summary>
        /// Adds the child field as is, so with no child the returned list gets a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
		{
            var children = base.GetChildren();
            children.Add(_childViewType);
            return children;
        }

        /// <summary>
        /// The ChildViewType case writes the field and bypasses the setter, so no PropertyChanged
        /// is raised; the parent link is set in both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(ChildViewType))
			{
				_childViewType = (ViewTypeViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
            }
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Scalars are set first, then the child is resolved through GetOrCreate with this model as
		/// parent; a null child in the data clears ChildViewType. Each setter raises an event only
		/// when its value differs.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ViewTypeCompositionViewData)viewData;
			this.ChildRoleName = data.ChildRoleName;
			this.CompositionUuid = data.CompositionUuid;
			this.IsManualComposition = data.IsManualComposition;
			this.ManualViewTypeCompositionCanBeSource = data.ManualViewTypeCompositionCanBeSource;
			this.ManualViewTypeCompositionCanBeTarget = data.ManualViewTypeCompositionCanBeTarget;
			this.LocalizationKey = data.LocalizationKey;
			this.ChildViewType = data.ChildViewType != null ? ViewModelFactory.GetOrCreate<ViewTypeViewModel>(this, data.ChildViewType) : null;
		}

        /// <summary>
        /// Yields EntityId when it is set and nothing otherwise; the child view type's id is not
        /// included.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
        public bool IsManualComposition
		{
			get { return _isManualComposition; }
			internal set
			{
				if (_isManualComposition != value)
				{
					_isManualComposition = value;
					FirePropertyChanged(nameof(IsManualComposition));
				}
			}
		}
		public bool ManualViewTypeCompositionCanBeSource
		{
			get { return _manualViewTypeCompositionCanBeSource; }
			internal set
			{
				if (_manualViewTypeCompositionCanBeSource != value)
				{
					_manualViewTypeCompositionCanBeSource = value;
					FirePropertyChanged(nameof(ManualViewTypeCompositionCanBeSource));
				}
			}
		}
		public bool ManualViewTypeCompositionCanBeTarget
		{
			get { return _manualViewTypeCompositionCanBeTarget; }
			internal set
			{
				if (_manualViewTypeCompositionCanBeTarget != value)
				{
					_manualViewTypeCompositionCanBeTarget = value;
					FirePropertyChanged(nameof(ManualViewTypeCompositionCanBeTarget));
				}
			}
		}
		public string LocalizationKey
		{
			get { return _localizationKey; }
			internal set
			{
				if (_localizationKey != value)
				{
					_localizationKey = value;
					FirePropertyChanged(nameof(LocalizationKey));
				}
			}
		}
	}
}
