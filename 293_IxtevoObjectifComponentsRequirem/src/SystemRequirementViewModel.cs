/*
 * Represents one system requirement as a node with a name, identifier, stereotype, lock state, and
 * expand and sort settings, plus a CurrentElementStateView child and a collection of additional
 * child models. The additional children live in a private ViewModelCollection, which is exposed
 * read-only as AdditionalChildren and also fed into the SubElements composite list.
 * CopyFromViewData fills all of this from a SystemRequirementViewData, while CopyToViewData
 * returns only Name, StereoTypeId and Identifier. SetLock and ResetLock change the lock ids, and
 * IsLocked is worked out from them on every read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(SystemRequirementViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
	public class SystemRequirementViewModel: ValidatingViewModel
	{
		/// <summary>
		/// Order matters here: AdditionalChildren must wrap the collection before InitSubElements
		/// adds it to the composite list. The field initializer has already created
		/// _additionalChildren by the time this body runs.
		/// </summary>
		public SystemRequirementViewModel()
		{
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

			InitSubElements();

			this.ObserveChildren(_additionalChildren);
		}

		private void InitSubElements()
		{
			// The composite list gets one source, the read-only wrapper. That wrapper is a view
			// over _additionalChildren, not a copy, so it reflects every later change to that
			// collection.
			_subElements = new ObservableCompositeList();

			_subElements.AddList(AdditionalChildren);
		}

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		/// <summary>
		/// Defaults to TreeViewSortCriteria.Name through the field initializer; like IsExpanded, it
		/// notifies on change but never runs Validate.
		/// </summary>
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				// This setter is public and validated, unlike StereoTypeName. The event fires only
				// when the entity changes, e.g. from null to an id or from one entity to another,
				// not for a new version of the same one.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateElementLockId();
			ValidateLockedByUserId();
			ValidateStereoTypeHierarchy();
			ValidateCurrentElementStateView();
			ValidateAdditionalChildren();
			ValidateSubElementsSortCriteria();
			ValidateIsExpanded();
			ValidateIdentifier();
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SystemRequirementViewData) viewData;

			// Values are copied through the setters, so changed values raise their events. The
			// state view comes from ViewModelFactory with this model as parent, and
			// CopyFromViewDataCollection fills the additional children from the data's
			// AdditionalChildren.
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			ElementLockId = data.ElementLockId;
			LockedByUserId = data.LockedByUserId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Identifier = data.Identifier;
			CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
			_additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (SystemRequirementViewData) viewData;

			// Only Name, StereoTypeId and Identifier go back. The lock ids, stereotype name and
			// hierarchy, and the children are not written here.
			data.Name = Name;
			data.StereoTypeId = StereoTypeId;
			data.Identifier = Identifier;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the model's own id, then the stereotype id, the element lock id and the
			// locking user id in that order, skipping each null one.
			if(EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if(ElementLockId != null)
			{
				yield return ElementLockId;
			}
			if(LockedByUserId != null)
			{
				yield return LockedByUserId;
			}
		}

		public EntityId ElementLockId
		{
			get
			{
				return _elementLockId;
			}
			set
			{
				var oldValue = _elementLockId;
				_elementLockId = value;
				Validate();
				if ((oldValue == null && _elementLockId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementLockId)))
				{
					FirePropertyChanged("ElementLockId");
				}
			}
		}

		public EntityId LockedByUserId
		{
			get
			{
				return _lockedByUserId;
			}
			set
			{
				var oldValue = _lockedByUserId;
				_lockedByUserId = value;
				Validate();
				if ((oldValue == null && _lockedByUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_lockedByUserId)))
				{
					FirePropertyChanged("LockedByUserId");
				}
			}
		}

		private void ValidateElementLockId()
		{
			string validationError = null;
			SetValidationError("ElementLockId", validationError);
		}

		private void ValidateLockedByUserId()
		{
			string validationError = null;
			SetValidationError("LockedByUserId", validationError);
		}

		public bool IsLocked
		{
			get
			{
				// Either id alone counts as locked. For example, after SetLock only LockedByUserId
				// is set, and this returns true provided the session's user id was not null.
				return ElementLockId != null || LockedByUserId != null;
			}
		}

		internal void SetLock()
		{
			// The cast throws if the session info is of another type; ElementLockId is left as it
			// was.
			var sessionInfo = (ObjectifSessionInfo)ViewModelService.Instance.SessionInfo;
			LockedByUserId = sessionInfo.DatabaseUserEntityId;
		}

		internal void ResetLock()
		{
			// Clears both ids, each through its own setter, so each one runs Validate and its own
			// change check.
			ElementLockId = null;
			LockedByUserId = null;
		}

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			SetValidationError("StereoTypeHierarchy", validationError);
		}

		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		private void ValidateCurrentElementStateView()
		{
			string validationError = null;
			SetValidationError("CurrentElementStateView", validationError);
		}

		/// <summary>
		/// Lists the state view first, then each additional child in collection order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_currentElementStateView);
			children.AddRange(_additionalChildren.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Children attached by property name bypass the setters. The state view lands straight
			// in its field with no Validate or event, and an additional child is appended to the
			// backing collection, which AdditionalChildren also shows. Every branch then parents
			// the child to this model.
			switch (propertyName)
			{
				case "CurrentElementStateView":
					_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
					break;

				case "AdditionalChildren":
					_additionalChildren.Add(childViewModel);
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Set once in the constructor. Within this class, only AddChild and CopyFromViewData
		/// change the collection behind this view.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren
		{
			get;
			private set;
		}

		private void ValidateAdditionalChildren()
		{
			string validationError = null;
			SetValidationError("AdditionalChildren", validationError);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string validationError = null;
			SetValidationError("SubElementsSortCriteria", validationError);
		}

		private void ValidateIsExpanded()
		{
			string validationError = null;
			SetValidationError("IsExpanded", validationError);
		}

		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				if (_identifier != value)
				{
					var oldValue = _identifier;
					_identifier = value;
					Validate();
					FirePropertyChanged("Identifier");
				}
			}
		}

		private void ValidateIdentifier()
		{
			string validationError = null;
			SetValidationError("Identifier", validationError);
		}

		private ObservableCompositeList _subElements;

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

		private bool _isExpanded;

		private string _name;

		private string _stereoTypeName;

		private EntityId _stereoTypeId = null;

		private EntityId _elementLockId = null;

		private EntityId _lockedByUserId = null;

		private string _stereoTypeHierarchy;

		/// <summary>
		/// Created by the field initializer so the constructor can wrap it, and never reassigned in
		/// this class, so the wrapper and the composite list keep pointing at the same collection.
		/// </summary>
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

		private CurrentElementStateViewModel _currentElementStateView;

		private string _identifier;

	}
}
