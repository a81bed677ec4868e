/*
 * View model for one referenced file item in a view group, filled from its view data by
 * CopyFromViewData. Each property setter raises a change notification only when the value really
 * changes, and entity ids are compared while ignoring version. IsLocked and IsLockedByCurrentUser
 * are derived from CheckOutUserId, so the constructor's handler re-raises both whenever that id is
 * reported as changed. The optional element-state child is kept in one field, which is reached
 * through its setter, GetChildren and AddChild.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
	using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces;
	using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;

	[ViewModel(typeof(ViewGroupItemReferencedFileProductViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class ViewGroupItemReferencedFileProductViewModel : ViewModel,
		ICheckOutFileProductView
	{
		#region Properties
		private String _name;
		public String Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		private String _stereoTypeName;
		public String StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				// The new id is stored before the comparison. A value that differs only in version
				// is therefore kept but raises no notification.
				EntityId before = _stereoTypeId;
				_stereoTypeId = value;
				if (before == null && _stereoTypeId != null || before != null && !before.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private EntityId _checkOutUserId;
		public EntityId CheckOutUserId
		{
			get { return _checkOutUserId; }
			internal set
			{
				// Version-only changes stay silent here as well, so IsLocked and
				// IsLockedByCurrentUser are not re-raised for them.
				EntityId before = _checkOutUserId;
				_checkOutUserId = value;
				if (before == null && _checkOutUserId != null || before != null && !before.EqualsIgnoreVersion(_checkOutUserId))
				{
					FirePropertyChanged("CheckOutUserId");
				}
			}
		}

		private String _stereoTypeHierarchy;
		public String StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private Boolean _currentUserIsAdminForFile;
		public Boolean CurrentUserIsAdminForFile
		{
			get { return _currentUserIsAdminForFile; }
			internal set
			{
				if (_currentUserIsAdminForFile != value)
				{
					_currentUserIsAdminForFile = value;
					FirePropertyChanged("CurrentUserIsAdminForFile");
				}
			}
		}
		#endregion

		public ViewGroupItemReferencedFileProductViewModel()
			: base()
		{
			// Update IsLocked and IsLockedByCurrentUser when CheckOutUserId is updated
			this.PropertyChanged += (sender, e) =>
			{
				// This handler runs for the model's own notifications, including those raised from
				// CheckOutUserId's setter during CopyFromViewData.
				if (e.PropertyName == "CheckOutUserId")
				{
					this.FirePropertyChanged("IsLocked");
					this.FirePropertyChanged("IsLockedByCurrentUser");
				}
			};
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ViewGroupItemReferencedFileProductViewData data = (ViewGroupItemReferencedFileProductViewData)viewData;

			this.Name = data.Name;
			this.StereoTypeName = data.StereoTypeName;
			this.StereoTypeId = data.StereoTypeId;
			this.StereoTypeHierarchy = data.StereoTypeHierarchy;
			this.CurrentUserIsAdminForFile = data.CurrentUserIsAdminForFile;

			this.CheckOutUserId = data.CheckOutUserId;
			// The factory returns the child view model for this parent and that view data, so
			// repeated copies can reuse it. Null view data clears the child.
			this.CurrentElementStateView = data.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView);
		}

		/// <summary>
		/// Yields, in order, this item's own id, its stereotype id and its check-out user id,
		/// skipping any that are null. An unlocked item with no stereotype yields only its own id,
		/// or nothing when that is null too.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
			if (this.CheckOutUserId != null)
			{
				yield return this.CheckOutUserId;
			}
		}

		#region Child ViewModels
		private CurrentElementStateViewModel _currentElementStateView;
		public CurrentElementStateViewModel CurrentElementStateView
		{
			get { return _currentElementStateView; }
			// A non-null child is re-parented to this model before the notification is raised.
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if ( _currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_currentElementStateView);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch(propertyName)
			{
				case "CurrentElementStateView":
					// Assigns the field directly, bypassing the setter, so no
					// CurrentElementStateView notification is raised here.
					_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Runs for every child, including those handled by the base class in the default
			// branch.
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region Locking
		public Boolean IsLocked
		{
			get { return CheckOutUserId != null; }
		}

		public Boolean IsLockedByCurrentUser
		{
			// Returns false when there is no session. Otherwise it casts the session to
			// ObjectifSessionInfo and compares ignoring version, so a check-out by the same
			// database user under an older version still counts as the current user's.
			get { return CheckOutUserId != null && ViewModelService.Instance.SessionInfo != null && CheckOutUserId.EqualsIgnoreVersion(((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId); }
		}
		#endregion
	}
}
