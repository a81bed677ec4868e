using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	/// <summary>
	/// Class representing a <see cref="StateAccessViewModel"/> representation of an ViewData object.
	/// </summary>
	[ViewModel(typeof(StateAccessViewData))]
	public class StateAccessViewModel : ValidatingViewModel
	{
		#region Private Fields

		/// <summary>
		/// the ProjectGroupId
		/// </summary>
		private EntityId _projectGroupId;
		/// <summary>
		/// the ProjectGroupName
		/// </summary>
		private string _projectGroupName;
		/// <summary>
		/// the ProjectUserFullName
		/// </summary>
		private string _projectUserFullName;
		/// <summary>
		/// the ProjectUserId
		/// </summary>
		private EntityId _projectUserId;
		/// <summary>
		/// the StateAccessKind
		/// </summary>
		private AccessKind _stateAccessKind;
		/// <summary>
		/// The stereo type hierarchy (e.g. Employee, e.g. OpenItem)
		/// </summary>
		private string _stereoTypeHierarchy;

		#endregion

		#region Public Static Fields

		#region Constants

		/// <summary>
		/// The default value for <see cref="ContextStereoTypeHierarchy"/>.
		/// </summary>
		internal const string DefaultAllUsersStereoTypeHierarchy = "DefaultAllUsers";

		#endregion //Constants

		#endregion //Public Static Fields

		#region Back end of editable properties

		#region AccessKind All
		/// <summary>
		/// Property All (Synthetic)
		/// The property resets the value for all `AccessKind` members of enum <see cref="AccessKind" />.
		/// </summary>
		public bool All
		{
			get
			{
				// All is true only when StateAccessKind equals AccessKind.All exactly, not when
				// every single flag is checked.
				return StateAccessKind == AccessKind.All;
			}
			set
			{
				SetAccessValue(value, AccessKind.All);
			}
		}

		#endregion //AccessKind All

		#region AvailableAccessKinds
		/// <summary>
		/// The available <see cref="AccessKind" />.
		/// </summary>
		public List<AccessKind> AvailableAccessKinds 
		{ 
			get; 
			private set; 
		}
		#endregion //AvailableAccessKinds

		#region AccessKind ChangeState
		/// <summary>
		/// Property ChangeState (Synthetic)
		/// The value of this property is derived from the <see cref="AccessKind"/> 'ChangeState'.
		/// </summary>
		public bool ChangeState
		{
			get
			{
				return IncludesValue(AccessKind.ChangeState);
			}
			set
			{
				SetAccessValue(value, AccessKind.ChangeState);
			}
		}

		#endregion //AccessKind ChangeState

		#region ContextStereoTypeHierarchy
		/// <summary>
		/// The effective stereo type hierarchy (e.g. Employee, e.g. OpenItem)
		/// </summary>
		public string ContextStereoTypeHierarchy
		{
			get
			{
				// An empty or whitespace hierarchy falls back to
				// DefaultAllUsersStereoTypeHierarchy, so callers never get null here.
				if (string.IsNullOrWhiteSpace(StereoTypeHierarchy))
					return DefaultAllUsersStereoTypeHierarchy;
				else
					return StereoTypeHierarchy;
			}
		}
		#endregion //ContextStereoTypeHierarchy

		#region AccessKind Create
		/// <summary>
		/// Property Create (Synthetic)
		/// The value of this property is derived from the <see cref="AccessKind"/> 'Create'.
		/// </summary>
		public bool Create
		{
			get
			{
				return IncludesValue(AccessKind.Create);
			}
			set
			{
				SetAccessValue(value, AccessKind.Create);
			}
		}

		#endregion //AccessKind Create

		#region AccessKind Delete
		/// <summary>
		/// Property Delete (Synthetic)
		/// The value of this property is derived from the <see cref="AccessKind"/> 'Delete'.
		/// </summary>
		public bool Delete
		{
			get
			{
				return IncludesValue(AccessKind.Delete);
			}
			set
			{
				SetAccessValue(value, AccessKind.Delete);
			}
		}

		#endregion //AccessKind Delete

		#region DisplayName
		/// <summary>
		/// The property DisplayName (Synthetic)
		/// </summary>
		public string DisplayName 
		{ 
			get 
			{
				// The group name wins over the user name; with neither set the entry is shown as
				// the localized all-users label.
				if (string.IsNullOrWhiteSpace(ProjectGroupName))
				{
					if (string.IsNullOrWhiteSpace(ProjectUserFullName))
						return LocalizationService.Localize("StateAccessRightDialog_AllUsers_Label");
					else
						return ProjectUserFullName;
				}

				return ProjectGroupName;
			} 
		}
		#endregion //DisplayName

		#region AccessKind List
		/// <summary>
		/// Property List (Synthetic)
		/// The value of this property is derived from the <see cref="AccessKind"/> 'List'.
		/// </summary>
		public bool List
		{
			get
			{
				return IncludesValue(AccessKind.List);
			}
			set
			{
				SetAccessValue(value, AccessKind.List);
			}
		}

		#endregion //AccessKind List

		#region AccessKind None
		/// <summary>
		/// Property None (Synthetic)
		/// The value of this property is derived from the <see cref="AccessKind"/> 'None'.
		/// </summary>
		public bool None
		{
			get
			{
				// IncludesValue tests (kind & None) > 0, so this is true only if None has a
				// nonzero value.
				return IncludesValue(AccessKind.None);
			}
			set
			{
				SetAccessValue(value, AccessKind.None);
			}
		}

		#endregion //AccessKind None

		#region ProjectGroup
		/// <summary>
		/// ProjectGroup identifier, used when the `AccessKind` is valid for a specific project group.
		/// </summary>
		public EntityId ProjectGroupId
		{
			get 
			{
				return _projectGroupId;
			}
			set 
			{ 
				// Validation always runs, but a change is raised only when the id differs ignoring
				// version; setting null over a non-null id raises nothing.
				var oldValue = _projectGroupId; 
				_projectGroupId = value;
				// ReSharper disable ExplicitCallerInfoArgument
				Validate();

				if ((oldValue == null && _projectGroupId != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectGroupId)))
				{
					FirePropertyChanged("ProjectGroupId");
				}
				// ReSharper restore ExplicitCallerInfoArgument
			}
		}

		#region ProjectGroupName
		/// <summary>
		/// ProjectGroupName used if project group is valid for the `StateAccessViewData`, used when the `AccessKind` 
		/// is valid for a specific project group.
		/// </summary>
		public string ProjectGroupName
		{
			get 
			{
				return _projectGroupName;
			}
			internal set 
			{ 
				if(_projectGroupName != value)
				{
					_projectGroupName = value;
					// ReSharper disable ExplicitCallerInfoArgument
					FirePropertyChanged("ProjectGroupName");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		#endregion //ProjectGroupName

		#endregion //ProjectGroup
		#region ProjectUser
		/// <summary>
		/// Project user fullname. Used when the `AccessKind` is valid for a specific <see cref="ProjectGroupName"/>.
		/// </summary>
		public string ProjectUserFullName
		{
			get 
			{
				return _projectUserFullName;
			}
			set 
			{ 
				if(_projectUserFullName != value)
				{
					var oldValue = _projectUserFullName; 
					_projectUserFullName = value;
					// ReSharper disable ExplicitCallerInfoArgument
					Validate();
					FirePropertyChanged("ProjectUserFullName");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		/// <summary>
		/// Project user identifier name. Used when the `AccessKind` is valid for a specific <see cref="ProjectUserFullName"/>.
		/// </summary>
		public EntityId ProjectUserId
		{
			get 
			{
				return _projectUserId;
			}
			set
			{
				var oldValue = _projectUserId; 
				_projectUserId = value;
				// ReSharper disable ExplicitCallerInfoArgument
				Validate();

				if ((oldValue == null && _projectUserId != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId)))
				{
					FirePropertyChanged("ProjectUserId");
				}
				// ReSharper restore ExplicitCallerInfoArgument
			}
		}

		#endregion //ProjectUser


		#region AccessKind Read
		/// <summary>
		/// Property Read (Synthetic)
		/// The value of this property is derived from the <see cref="AccessKind"/> 'Read'.
		/// </summary>
		public bool Read
		{
			get
			{
				return IncludesValue(AccessKind.Read);
			}
			set
			{
				SetAccessValue(value, AccessKind.Read);
			}
		}

		#endregion //AccessKind Read

		/// <summary>
		/// Contains the kind of the access.
		/// </summary>
		public AccessKind StateAccessKind
		{
			get 
			{
				return _stateAccessKind;
			}
			set 
			{ 
				if(_stateAccessKind != value)
				{
					var oldValue = _stateAccessKind; 
					_stateAccessKind = value;
					// ReSharper disable ExplicitCallerInfoArgument
					Validate();
					FirePropertyChanged("StateAccessKind");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		#region StereoTypeHierarchy
		/// <summary>
		/// Property Stereo Type Hierarchy (Basic)
		/// The value represents the user stereotype hierarchy for context based access right evaluation
		/// <para><example>Employee = Employee</example></para>
		/// <para><example>OpenItem = OpenItem</example></para>
		/// </summary>
		public string StereoTypeHierarchy
		{
			get 
			{
				return _stereoTypeHierarchy;
			}
			set 
			{ 
				if(_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy; 
					_stereoTypeHierarchy = value;
					// ReSharper disable ExplicitCallerInfoArgument
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		#endregion //StereoTypeHierarchy

		#region AccessKind Write
		/// <summary>
		/// Property Write (Synthetic)
		/// The value of this property is derived from the <see cref="AccessKind"/> 'Write'.
		/// </summary>
		public bool Write
		{
			get
			{
				return IncludesValue(AccessKind.Write);
			}
			set
			{
				SetAccessValue(value, AccessKind.Write);
			}
		}

		#endregion //AccessKind Write


		#endregion //Back end of editable properties

		#region ViewModel/ViewData copying

		/// <summary>
		/// Copies the data of the given view data to this view model.
		/// </summary>
		/// <param name="viewData">The view data from which to copy the properties from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var accessRightViewData = (StateAccessViewData)viewData;

			StateAccessKind = accessRightViewData.StateAccessKind;

			// Each name is set before its id so DisplayName is already current when the id change
			// is raised.
			ProjectGroupName = accessRightViewData.ProjectGroupName;
			ProjectGroupId = accessRightViewData.ProjectGroupId; 

			ProjectUserId = accessRightViewData.ProjectUserId;
			ProjectUserFullName = accessRightViewData.ProjectUserFullName;

			StereoTypeHierarchy = accessRightViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// Copies the data of this view model to the given view data.
		/// </summary>
		/// <param name="viewData">The view data to copy the properties to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var accessRightViewData = (StateAccessViewData)viewData;

			// Group and user names and the stereotype hierarchy are not written back; only the
			// access kind and ids go to the view data.
			accessRightViewData.StateAccessKind = StateAccessKind;
			accessRightViewData.ProjectGroupId = ProjectGroupId;
			accessRightViewData.ProjectUserId = ProjectUserId;
		}

		/// <summary>
		/// Gets the entity-ids of entities contained in this view model that should be observered for changes when the view model is an active instance.
		/// </summary>
		/// <returns>An enumerable of entity-ids that should be observed.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			// Group and user ids are observed too, so changes to the referenced group or user
			// reach this model.
			if (ProjectGroupId != null)
			{
				yield return ProjectGroupId;
			}

			if (ProjectUserId != null)
			{
				yield return ProjectUserId;
			}
		}
		#endregion

		#region Validation

		/// <summary>
		/// This method checks the state of all properties and sets single validation errors.
		/// </summary>
		protected override void Validate()
		{
			ValidateStateAccessKind();
			ValidateProjectGroupName();
			ValidateProjectGroupId();
			ValidateProjectUserId();
			ValidateProjectUserFullName();
			ValidateStereoTypeHierarchy();
			ValidateAvailableAccessKinds();

			ValidateNone();
			ValidateList();
			ValidateRead();
			ValidateWrite();
			ValidateCreate();
			ValidateDelete();
			ValidateChangeState();
			ValidateAll();
		}

		/// <summary>
		///   Perform the validation of the <see cref="StateAccessKind"/> property and set error s.
		/// </summary>
		private void ValidateStateAccessKind()
		{
			string errorText = null;
			SetValidationError("StateAccessKind", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="ProjectGroupName"/> property and set error s.
		/// </summary>
		private void ValidateProjectGroupName()
		{
			string errorText = null;
			SetValidationError("ProjectGroupName", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="ProjectGroupId"/> property and set error s.
		/// </summary>
		private void ValidateProjectGroupId()
		{
			string errorText = null;
			SetValidationError("ProjectGroupId", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="ProjectUserId"/> property and set error s.
		/// </summary>
		private void ValidateProjectUserId()
		{
			string errorText = null;
			SetValidationError("ProjectUserId", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="ProjectUserFullName"/> property and set error s.
		/// </summary>
		private void ValidateProjectUserFullName()
		{
			string errorText = null;
			SetValidationError("ProjectUserFullName", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="StereoTypeHierarchy"/> property and set error s.
		/// </summary>
		private void ValidateStereoTypeHierarchy()
		{
			string errorText = null;
			SetValidationError("StereoTypeHierarchy", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="AvailableAccessKinds"/> property and set error s.
		/// </summary>
		private void ValidateAvailableAccessKinds()
		{
			string errorText = null;
			SetValidationError("AvailableAccessKinds", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="None"/> property and set error s.
		/// </summary>
		private void ValidateNone()
		{
			string errorText = null;
			SetValidationError("None", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="List"/> property and set error s.
		/// </summary>
		private void ValidateList()
		{
			string errorText = null;
			SetValidationError("List", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="Read"/> property and set error s.
		/// </summary>
		private void ValidateRead()
		{
			string errorText = null;
			SetValidationError("Read", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="Write"/> property and set error s.
		/// </summary>
		private void ValidateWrite()
		{
			string errorText = null;
			SetValidationError("Write", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="Create"/> property and set error s.
		/// </summary>
		private void ValidateCreate()
		{
			string errorText = null;
			SetValidationError("Create", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="Delete"/> property and set error s.
		/// </summary>
		private void ValidateDelete()
		{
			string errorText = null;
			SetValidationError("Delete", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="ChangeState"/> property and set error s.
		/// </summary>
		private void ValidateChangeState()
		{
			string errorText = null;
			SetValidationError("ChangeState", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="All"/> property and set error s.
		/// </summary>
		private void ValidateAll()
		{
			string errorText = null;
			SetValidationError("All", errorText);
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StateAccessViewModel" /> class.
		/// </summary>
		public StateAccessViewModel()
		{
			// DisplayName and ContextStereoTypeHierarchy have no setters, so their changes are
			// raised from changes to their source properties.
			PropertyChanged += ((sender, e) =>
			{
				if (e.PropertyName == "ProjectGroupName"
					|| e.PropertyName == "ProjectUserFullName")
				{
					FirePropertyChanged("DisplayName");
				}

				if (e.PropertyName == "StereoTypeHierarchy")
					FirePropertyChanged("ContextStereoTypeHierarchy");
			});

			// All is not in this list; it is handled by its own property.
			AvailableAccessKinds = new List<AccessKind>()
			{
				AccessKind.None,
				AccessKind.List,
				AccessKind.Read,
				AccessKind.Write,
				AccessKind.Create,
				AccessKind.Delete,
				AccessKind.ChangeState,
			};
		}
		#endregion
		#region Methods

		/// <summary>
		/// Adds an <see cref="AccessKind"/> value to existing <see cref="AccessKind"/>
		/// </summary>
		/// <param name="accessKindToAdd"><see cref="AccessKind"/> to add.</param>
		/// <param name="resetNone">
		/// Set as true if there is a need to reset <see cref="AccessKind.None"/>
		/// to existing <see cref="AccessKind"/>
		/// </param>
		/// <returns>Contains the updated <see cref="AccessKind"/></returns>
		private AccessKind AddValue(AccessKind accessKindToAdd, bool resetNone = true)
		{
			// When StateAccessKind is None the new flags replace it rather than being or-ed onto
			// it.
			if (resetNone && StateAccessKind == AccessKind.None)
				return accessKindToAdd;

			return (StateAccessKind | accessKindToAdd);
		}

		/// <summary>
		/// Gets default state access
		/// </summary>
		public AccessKind GetDefaultAccess()
		{
			// Default access is List, Read and ChangeState together.
			var resultingAccessKind = (AccessKind.ChangeState | AccessKind.Read | AccessKind.List);
			return resultingAccessKind;
		}

		/// <summary>
		/// Gets the element id to which the rights are given
		/// </summary>
		/// <remarks>It returns empty string if both ProjectGroupId and ProjectUserId are null</remarks>
		public string GetRightElementId()
		{
			string rightElementId = string.Empty;
			// A group id wins over a user id; with neither, an empty string is returned.
			if (ProjectGroupId != null)
				rightElementId = ProjectGroupId.Id;
			else if (ProjectUserId != null)
				rightElementId = ProjectUserId.Id;

			return rightElementId;
		}

		/// <summary>
		/// Checks if current <see cref="StateAccessKind"/> includes the given <see cref="AccessKind"/>
		/// </summary>
		/// <param name="expectedAccess">State access to check</param>
		/// <returns>Checks if current  includes <see cref="AccessKind"/></returns>
		private bool IncludesValue(AccessKind expectedAccess)
		{
			return ((StateAccessKind & expectedAccess) > 0);
		}

		/// <summary>
		/// Calculates the corresponding state access kind value for individual/custom AccessKind
		/// </summary>
		/// <param name="isAccesKindChecked">Value of the CheckBox</param>
		/// <param name="contextAccessKind"><see cref="AccessKind"/> being modified</param>
		/// <returns>corresponding state access kind value for individual/custom AccessKind</returns>
		private AccessKind InternallyCalculateAccessKind(bool isAccesKindChecked, AccessKind contextAccessKind)
		{
			// Checking a right also sets the rights it depends on: Write, Create, Delete and
			// ChangeState bring Read and List, Read brings List. Unchecking Write, Create, Delete
			// or ChangeState removes only that flag, while unchecking Read leaves List alone and
			// unchecking List or All leaves None. Example: from List|Read, checking Write gives
			// List|Read|Write.
			switch (contextAccessKind)
			{
				case AccessKind.List:
					{
						if (!isAccesKindChecked)
							return AccessKind.None;
						else
							return AccessKind.List;
					}
				case AccessKind.Read:
					{
						if (!isAccesKindChecked)
							return AccessKind.List;
						else
							return AddValue(AccessKind.List | AccessKind.Read);
					}
				case AccessKind.Write:
					{
						if (!isAccesKindChecked)
							return RemoveValue(AccessKind.Write);
						else
							return AddValue(AccessKind.Write | AccessKind.Read | AccessKind.List);
					}
				case AccessKind.Create:
					{
						if (!isAccesKindChecked)
							return RemoveValue(AccessKind.Create);
						else
							return AddValue(AccessKind.Create | AccessKind.Read | AccessKind.List);
					}
				case AccessKind.Delete:
					{
						if (!isAccesKindChecked)
							return RemoveValue(AccessKind.Delete);
						else
							return AddValue(AccessKind.Delete | AccessKind.Read | AccessKind.List);
					}
				case AccessKind.ChangeState:
					{
						if (!isAccesKindChecked)
							return RemoveValue(AccessKind.ChangeState);
						else
							return AddValue(AccessKind.List | AccessKind.Read | AccessKind.ChangeState);
					}
				case AccessKind.All:
					{
						if (!isAccesKindChecked)
							return AccessKind.None;
						else
							return AccessKind.All;
					}
				default:
					{
						// Any other kind yields List when unchecked and None when checked.
						if (!isAccesKindChecked)
							return AccessKind.List;

						return AccessKind.None;
					}
			}
		}

		/// <summary>
		/// Removes an <see cref="AccessKind"/> value from existing <see cref="AccessKind"/>
		/// </summary>
		/// <param name="accessKindToRemove"><see cref="AccessKind"/> to remove.</param>
		/// <returns>Contains the updated <see cref="AccessKind"/></returns>
		private AccessKind RemoveValue(AccessKind accessKindToRemove)
		{
			return StateAccessKind & ~accessKindToRemove;
		}

		/// <summary>
		/// Sets the access value.
		/// </summary>
		/// <param name="isAccesKindChecked">Value of the CheckBox</param>
		/// <param name="contextAccessKind"><see cref="AccessKind"/> being modified</param>
		public void SetAccessValue(bool isAccesKindChecked, AccessKind contextAccessKind)
		{
			var newAccessKind = InternallyCalculateAccessKind(isAccesKindChecked, contextAccessKind);

			// The setter raises StateAccessKind only on a real change; the explicit events below
			// also refresh every checkbox, since each derives from the same flags.
			StateAccessKind = newAccessKind;

			#region Firing propertychange of synthetic properties

			FirePropertyChanged("StateAccessKind");
			FirePropertyChanged("None");
			FirePropertyChanged("All");
			FirePropertyChanged("List");
			FirePropertyChanged("Read");
			FirePropertyChanged("Write");
			FirePropertyChanged("Create");
			FirePropertyChanged("Delete");
			FirePropertyChanged("ChangeState");

			#endregion //Firing propertychange of synthetic properties
		}
		/// <summary>
		/// Sets the default state access.
		/// </summary>
		public void SetDefaultAccess()
		{
			// Sets the flags directly, so unlike SetAccessValue the derived checkbox properties
			// get no change events.
			StateAccessKind = GetDefaultAccess();
			return;
		}

		#endregion
	}
}
