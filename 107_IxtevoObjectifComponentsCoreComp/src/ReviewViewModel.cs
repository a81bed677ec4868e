/*
 * A display-only view model for a review, loaded from ReviewViewData by CopyFromViewData. Its
 * setters are internal or private, so values change only through that load path. A current
 * element-state child is attached through the framework's child hooks. The view model observes its
 * own entity and, when one is set, its stereotype entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{

	[ViewModel(typeof(ReviewViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public partial class ReviewViewModel : ViewModel
	{
		private string _name;

		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName == value)
					return;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				var old = _stereoTypeId;
				_stereoTypeId = value;
				// Notifies only when the id goes from null to a value or to a different id.
				// Example: the same id with a newer version is stored, but no notification is
				// raised.
				if ((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
					FirePropertyChanged("StereoTypeId");
			}
		}

        private string _stereoTypeHierarchy;

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private CurrentElementStateViewModel _currentElementStateView;

		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			// The private setter is used only by CopyFromViewData; a non-null child is re-parented
			// to this view model.
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
						_currentElementStateView.SetParentViewModel(this);
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}



		public ReviewViewModel()
		{
		}


		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// The child is added even when it is null.
			children.Add(_currentElementStateView);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				// Assigns the field directly, which skips the notification in the property setter;
				// the parent is set after the switch.
				case "CurrentElementStateView":
					_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ReviewViewData)viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			// GetObservedEntityIds reads StereoTypeId, so loading a different stereotype changes
			// the set of observed entities.
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			CurrentUserIsReviewer = data.CurrentUserIsReviewer;
			CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
		}

		/// <summary>
		/// Yields up to two ids: this entity first, then the stereotype, skipping either one when
		/// it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;


			if (StereoTypeId != null)
				yield return StereoTypeId;

		}

		private bool _currentUserIsReviewer;
		public bool CurrentUserIsReviewer
		{
			get { return _currentUserIsReviewer; }
			internal set
			{
				if (_currentUserIsReviewer != value)
				{
					_currentUserIsReviewer = value;
					FirePropertyChanged("CurrentUserIsReviewer");
				}
			}
		}

		/// <summary>
		/// Position is always -1 for this view model.
		/// </summary>
		public long Position { get { return -1; } }
	}
}
