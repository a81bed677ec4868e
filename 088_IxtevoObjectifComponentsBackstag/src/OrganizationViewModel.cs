/*
 * Holds one organization node as a validating view model that mirrors OrganizationViewData and
 * nests child organizations of the same type, forming a tree. CopyFromViewData fills the
 * properties through their setters, so each change runs Validate and raises change notifications,
 * then rebuilds the children from the view data collection. CopyToViewData writes back only the
 * name, the stereotype id and the children. Children enter through CreateItemInChildOrganizations
 * or the framework's AddChild, are exposed read-only and are reported by GetChildren.
 */
#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModelAttribute(typeof (OrganizationViewData))]
	public class OrganizationViewModel : ValidatingViewModel
	{
		#region Properties

		public string Name
		{
			get { return _name; }
			set
			{
				// Only a real change validates and notifies; assigning the same string, or null
				// over null, does nothing.
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;

					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		#region StereoTypeId
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				// Unlike the other setters, the value is stored and Validate runs on every
				// assignment; only the notification depends on the comparison below.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;

				Validate();
				// Notifies when the id goes from null to a value, or when a non-null old id is not
				// EqualsIgnoreVersion to the new one; null over null raises nothing.
				if ((oldValue == null && _stereoTypeId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		#endregion

		private string _stereoTypeName;
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// The setter is internal and calls no Validate; in this file the name is set only from
			// CopyFromViewData.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		/// <summary>
		/// Read-only view over _childOrganizations, created in the constructor; callers change the
		/// children through the Create and Remove methods.
		/// </summary>
		public ReadOnlyObservableCollection<OrganizationViewModel> ChildOrganizations { get; private set; }

		public OrganizationViewModel CreateItemInChildOrganizations(bool localInitialization)
		{
			OrganizationViewModel result;
			// Local initialization builds the child here and calls InitNew with this node's
			// EntityId and this as parent; otherwise ViewModelService creates it. Either way it is
			// then added with this as owner.
			if (localInitialization)
			{
				result = new OrganizationViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<OrganizationViewModel>(this);
			}

			_childOrganizations.Add(this, result);
			return result;
		}

		public void RemoveItemFromChildOrganizations(OrganizationViewModel item)
		{
			_childOrganizations.Remove(item);
		}

		#endregion

		#region Fields

		private string _name;

		private readonly ViewModelCollection<OrganizationViewModel> _childOrganizations = new ViewModelCollection<OrganizationViewModel>();

		#endregion

		#region Constructor

		public OrganizationViewModel()
		{
			// A ReadOnlyObservableCollection wraps the live collection, so later additions show
			// through and one wrapper built here is enough.
			ChildOrganizations = new ReadOnlyObservableCollection<OrganizationViewModel>(_childOrganizations);
			// Child organizations are added without the collection's access right check.
			_childOrganizations.IgnoreAccessRightCheck = true;
			ObserveChildren(_childOrganizations);
		}

		#endregion

		#region ValidatingViewModel Members

		/// <summary>
		/// Runs every per-property validator, so a setter that calls Validate refreshes all errors,
		/// not only its own.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateChildOrganizations();
			ValidateIsTemplate();
			ValidateStereoTypeHierarchy();
			ValidateIsExpanded();
			ValidateHierarchicalOwnerId();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
		}

		/// <summary>
		/// Any name is accepted, including null or empty; the error is cleared by passing null.
		/// </summary>
		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		/// <summary>
		/// Base children first, then each child organization, so the child organizations are
		/// included with the base children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_childOrganizations.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Only ChildOrganizations is routed here; any other property name goes to the base. The
		/// parent link is set for every child whichever branch ran.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "ChildOrganizations":
					_childOrganizations.Add((OrganizationViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
      
      childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region ViewModel Members

		protected override void CopyFromViewData(ViewData viewData)
		{
			OrganizationViewData data = (OrganizationViewData)viewData;

			// Each assignment goes through its setter, so changed values validate and notify;
			// StereoTypeId validates even when unchanged.
			Name = data.Name;
	  	IsTemplate = data.IsTemplate;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			HierarchicalOwnerId = data.HierarchicalOwnerId;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			
			// Children are rebuilt after the scalar properties, with this as owner.
			_childOrganizations.CopyFromViewDataCollection(this, data.ChildOrganizations);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			OrganizationViewData data = (OrganizationViewData)viewData;

			// IsTemplate, StereoTypeHierarchy, HierarchicalOwnerId and StereoTypeName flow only
			// from view data into this model and are not written back.
			data.Name = Name;
			data.StereoTypeId = StereoTypeId;

			data.ChildOrganizations = _childOrganizations.GetViewDataCollection<OrganizationViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields this node's id and its stereotype id, skipping nulls; with both null the
			// sequence is empty.
			if (EntityId != null)
				yield return EntityId;

			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		#endregion

		#region IsTemplate Members

		private bool _isTemplate;
		public bool IsTemplate
		{
			get { return _isTemplate; }
			set
			{
				if (_isTemplate != value)
				{
					bool oldValue = _isTemplate;
					_isTemplate = value;

					Validate();
					FirePropertyChanged("IsTemplate");
				}
			}
		}

		private void ValidateIsTemplate()
		{
			string error = null;
			SetValidationError("IsTemplate", error);
		}

		#endregion

		#region StereoTypeHierarchy Members

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;

					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		#endregion

		#region ChildOrganizations Members

		private void ValidateChildOrganizations()
		{
			string error = null;
			SetValidationError("ChildOrganizations", error);
		}

		#endregion

		#region IsExpanded Property

		private bool _isExpanded;
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				// Unlike the other setters, IsExpanded skips Validate and is neither copied from
				// nor written to view data.
				if (_isExpanded==value)
				{
					return;
				}
				
				_isExpanded = value;
				FirePropertyChanged("IsExpanded");
			}
		}

		private void ValidateIsExpanded()
		{
			string error = null;
			SetValidationError("IsExpanded", error);
		}

		#endregion

		#region HierarchicalOwnerId

		private string _hierarchicalOwnerId;
		public string HierarchicalOwnerId
		{
			get { return _hierarchicalOwnerId; }
			set
			{
				if (_hierarchicalOwnerId != value)
				{
					string oldValue = _hierarchicalOwnerId;
					_hierarchicalOwnerId = value;

					Validate();
					FirePropertyChanged("HierarchicalOwnerId");
				}
			}
		}

		private void ValidateHierarchicalOwnerId()
		{
			string error = null;
			SetValidationError("HierarchicalOwnerId", error);
		}

		#endregion

		#region StereoTypeId Members

		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		#endregion

		#region StereoTypeName Members

		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}

		#endregion
	}
}
