/*
 * Acts as a tree node for a pattern view group: a name, stereotype data, a position, and two child
 * lists, nested groups and arbitrary group items, that SubElements joins for display. The
 * constructor wraps both backing collections read-only, validates once, builds SubElements and
 * observes the group items. CopyFromViewData fills every field and both child lists, while
 * CopyToViewData writes back only Name, Position and ElementPositionId. GetObservedEntityIds
 * yields up to three ids: the group's own id, then the stereotype's, then the element position's.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData))]
	public class PatternViewGroupViewModel : ValidatingViewModel
	{
		private string _name;
		public string Name
		{
			get { return _name; }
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

		private string _stereoTypeName;
		public string StereoTypeName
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
				// The new id is always stored. Notification happens only when null becomes
				// non-null or when the old id differs ignoring version, so a newer version of the
				// same id is replaced silently.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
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

		/// <summary>
		/// Typed as plain ViewModel, so a group can hold items of any view model kind.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> GroupItems { get; private set; }
		
		private readonly ViewModelCollection<ViewModel> _groupItems = new ViewModelCollection<ViewModel>();

		/// <summary>
		/// Sorting starts by view model type and then name, until SubElementsSortCriteria is set.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
		private readonly ViewModelCollection<PatternViewGroupViewModel> _childViewGroups = new ViewModelCollection<PatternViewGroupViewModel>();

		public PatternViewGroupViewModel()
		{
			// Both wrappers must exist before InitSubElements, which adds them to SubElements.
			ChildViewGroups = new ReadOnlyObservableCollection<PatternViewGroupViewModel>(_childViewGroups);
			GroupItems = new ReadOnlyObservableCollection<ViewModel>(_groupItems);

			// Runs while Name is still null, so a new group starts with the empty-name error set.
			Validate();
			InitSubElements();
			// Observation is set up for _groupItems only, not for _childViewGroups.
			ObserveChildren(_groupItems);
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateGroupItems();
			ValidateSubElementsSortCriteria();
			ValidatePosition();
			ValidateElementPositionId();
			ValidateChildViewGroups();
			ValidateIsExpanded();
		}

		private void ValidateName()
		{
			string errorText = null;
			// A null or empty name gets the localized error. A name of only spaces passes.
			if (String.IsNullOrEmpty(_name))
			{
				errorText = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError("Name", errorText);
		}

		private void ValidateStereoTypeName()
		{
			string errorText = null;

			SetValidationError("StereoTypeName", errorText);
		}

		private void ValidateStereoTypeId()
		{
			string errorText = null;

			SetValidationError("StereoTypeId", errorText);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string errorText = null;

			SetValidationError("StereoTypeHierarchy", errorText);
		}

		private void ValidateGroupItems()
		{
			string errorText = null;

			SetValidationError("GroupItems", errorText);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Children are the base list, then nested groups, then group items, in that order.
			var children = base.GetChildren();

			children.AddRange(_childViewGroups.Cast<ViewModel>());
			children.AddRange(_groupItems);

			return children;
		}

		/// <summary>
		/// Routes a child by property name to the matching backing list, then sets this model as
		/// its parent in every branch.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			if (propertyName == "ChildViewGroups")
				_childViewGroups.Add((PatternViewGroupViewModel)childViewModel);
			else if (propertyName == "GroupItems")
				_groupItems.Add(childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PatternViewGroupViewData)viewData;
			// Values go through their setters, so several fields validate and notify during a
			// load.
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;
			// Nested groups are copied recursively as PatternViewGroupViewData, and group items as
			// any ViewData type.
			_childViewGroups.CopyFromViewDataCollection<Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData>(this, data.ChildViewGroups);
			_groupItems.CopyFromViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(this, data.GroupItems);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PatternViewGroupViewData)viewData;
			data.Name = Name;
			data.Position = Position;
			data.ElementPositionId = ElementPositionId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ((EntityId != null))
			{
				yield return EntityId;
			}
			// Null ids are skipped, so a group without a stereotype or element position observes
			// only its own id.
			if ((StereoTypeId != null))
			{
				yield return StereoTypeId;
			}
			if ((ElementPositionId != null))
			{
				yield return ElementPositionId;
			}
		}
		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}
		/// <summary>
		/// Built once in InitSubElements and never replaced, so bindings to SubElements stay valid.
		/// </summary>
		private ObservableCompositeList _subElements;

		private void InitSubElements()
		{
			// The composite list holds the read-only wrappers. Because
			// ReadOnlyObservableCollection forwards CollectionChanged from its backing list,
			// adding to either backing collection reaches SubElements. Group items come before
			// child groups.
			_subElements = new ObservableCompositeList();
			_subElements.AddList(GroupItems);
			_subElements.AddList(ChildViewGroups);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string errorText = null;

			SetValidationError("SubElementsSortCriteria", errorText);
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				// An equal value returns early. Unlike most setters here, this one does not
				// validate.
				if (_subElementsSortCriteria == value)
					return;

				_subElementsSortCriteria = value;
				FirePropertyChanged("SubElementsSortCriteria");
			}
		}
		private long _position;
		public long Position
		{
			get { return _position; }
			set
			{
				// Position is a long compared by value, so the same number does not trigger
				// validation or notification.
				if (_position != value)
				{
					var oldValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		private EntityId _elementPositionId;
		public EntityId ElementPositionId
		{
			get { return _elementPositionId; }
			// Unlike Position, this setter always stores the value and validates, even when
			// nothing changed. Notification follows the same version-ignoring rule as
			// StereoTypeId.
			set
			{
				var oldValue = _elementPositionId;
				_elementPositionId = value;
				Validate();
				if ((oldValue == null && _elementPositionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		private void ValidatePosition()
		{
			string errorText = null;

			SetValidationError("Position", errorText);
		}

		private void ValidateElementPositionId()
		{
			string errorText = null;

			SetValidationError("ElementPositionId", errorText);
		}

		public ReadOnlyObservableCollection<PatternViewGroupViewModel> ChildViewGroups { get; private set; }

		private void ValidateChildViewGroups()
		{
			string errorText = null;

			SetValidationError("ChildViewGroups", errorText);
		}

		/// <summary>
		/// Expansion state lives only in the view model. CopyFromViewData and CopyToViewData never
		/// touch it, and its setter skips validation.
		/// </summary>
		private bool _isExpanded;
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded == value)
					return;

				_isExpanded = value;
				FirePropertyChanged("IsExpanded");
			}
		}

		private void ValidateIsExpanded()
		{
			string errorText = null;

			SetValidationError("IsExpanded", errorText);
		}
	}
}
