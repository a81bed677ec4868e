/*
 * Edits one project group member's relative availability, a fraction kept between 0 and 1, against
 * a maximum supplied by the view data. It links three child view models: the owning group, the
 * member group and the member user. Loading assigns the scalar values through their setters, then
 * gets or creates each child through ViewModelFactory with this instance as parent; saving asks
 * each child for its own view data. Children reach their fields through the properties or through
 * AddChild, both of which call SetParentViewModel, and GetChildren reports them to the base class.
 * Any change to a validated value reruns Validate, where the only real rule is the one on
 * RelativeAvailability.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupMemberAvailabilityViewData))]
	public class ProjectGroupMemberAvailabilityViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		/// <summary>
		/// Kept within 0..1 by ValidateRelativeAvailability. Error messages show the maximum
		/// multiplied by 100.
		/// </summary>
		private double _relativeAvailability;

		private Ixtevo.RiaFramework.RiaViewData.EntityId _memberProjectUserId;

		private Ixtevo.RiaFramework.RiaViewData.EntityId _userId;

		/// <summary>
		/// Upper limit for RelativeAvailability. Changing it reruns Validate, so the error on
		/// RelativeAvailability follows the new limit.
		/// </summary>
		private double _maxAvailableRelativeAvailability;

		private ProjectGroupMemberAvailabilityOwnerViewModel _ownerProjectGroup;

		private ProjectGroupMemberAvailabilityGroupViewModel _memberProjectGroup;

		private ProjectGroupMemberAvailabilityUserViewModel _memberProjectUser;

		public double RelativeAvailability
		{
			get
			{
				return _relativeAvailability;
			}
			set
			{
				if (_relativeAvailability != value)
				{
					double relativeAvailability = _relativeAvailability;
					_relativeAvailability = value;
					Validate();
					FirePropertyChanged("RelativeAvailability");
				}
			}
		}

		public Ixtevo.RiaFramework.RiaViewData.EntityId MemberProjectUserId
		{
			get
			{
				return _memberProjectUserId;
			}
			// Private, and runs no Validate. The id is always stored, but PropertyChanged fires
			// only when it goes from null to a value, or to a different id ignoring version. A
			// version-only change updates the field silently, and null to null raises nothing.
			private set
			{
				Ixtevo.RiaFramework.RiaViewData.EntityId memberProjectUserId = _memberProjectUserId;
				_memberProjectUserId = value;
				if (memberProjectUserId == null && _memberProjectUserId != null)
				{
					FirePropertyChanged("MemberProjectUserId");
				}
				else if (memberProjectUserId != null && !memberProjectUserId.EqualsIgnoreVersion(_memberProjectUserId))
				{
					FirePropertyChanged("MemberProjectUserId");
				}
			}
		}

		public Ixtevo.RiaFramework.RiaViewData.EntityId UserId
		{
			get
			{
				return _userId;
			}
			// Same rule as MemberProjectUserId: the value is always stored, and the event is
			// raised only on a null-to-value change or an id change that ignores version.
			private set
			{
				Ixtevo.RiaFramework.RiaViewData.EntityId userId = _userId;
				_userId = value;
				if (userId == null && _userId != null)
				{
					FirePropertyChanged("UserId");
				}
				else if (userId != null && !userId.EqualsIgnoreVersion(_userId))
				{
					FirePropertyChanged("UserId");
				}
			}
		}

		public double MaxAvailableRelativeAvailability
		{
			get
			{
				return _maxAvailableRelativeAvailability;
			}
			set
			{
				if (_maxAvailableRelativeAvailability != value)
				{
					double maxAvailableRelativeAvailability = _maxAvailableRelativeAvailability;
					_maxAvailableRelativeAvailability = value;
					Validate();
					FirePropertyChanged("MaxAvailableRelativeAvailability");
				}
			}
		}

		public ProjectGroupMemberAvailabilityViewModel()
		{
		}

		/// <summary>
		/// Returns the base result without running PropagateDialogValidation, unlike the IsValid
		/// override below.
		/// </summary>
		public bool SelfAndChildrenAreValid => base.IsValid;

		public override bool IsValid
		{
			get
			{
				// Every read of IsValid runs PropagateDialogValidation before taking the base
				// result.
				PropagateDialogValidation();
				return base.IsValid;
			}
		}

		protected override void Validate()
		{
			ValidateRelativeAvailability();
			ValidateMemberProjectUserId();
			ValidateUserId();
			ValidateMaxAvailableRelativeAvailability();
			ValidateOwnerProjectGroup();
			ValidateMemberProjectGroup();
			ValidateMemberProjectUser();
		}

		private void ValidateRelativeAvailability()
		{
			string validationError = null;
			// Both sides are rounded to two decimals first. Example: 0.504 against a maximum of
			// 0.5 becomes 0.5 against 0.5, so there is no error. 0.6 against 0.5 fails, and the
			// message receives 0.5 * 100 = 50.
			if (Math.Round(_relativeAvailability, 2) > Math.Round(_maxAvailableRelativeAvailability, 2))
			{
				validationError = string.Format((string)(object)LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityTooHigh"), _maxAvailableRelativeAvailability * 100.0);
			}
			// Checked second, so its message wins. Example: 1.2 against a maximum of 0.5 first
			// gets the too-high message, which this check then replaces. The bounds use the
			// unrounded value, so 1.001 is already out of bounds.
			if (_relativeAvailability < 0.0 || _relativeAvailability > 1.0)
			{
				validationError = (string)(object)LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityOutOfBounds");
			}
			SetValidationError("RelativeAvailability", validationError);
		}

		private void ValidateMemberProjectUserId()
		{
			string validationError = null;
			SetValidationError("MemberProjectUserId", validationError);
		}

		private void ValidateUserId()
		{
			string validationError = null;
			SetValidationError("UserId", validationError);
		}

		private void ValidateMaxAvailableRelativeAvailability()
		{
			string validationError = null;
			SetValidationError("MaxAvailableRelativeAvailability", validationError);
		}

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ProjectGroupMemberAvailabilityViewData projectGroupMemberAvailabilityViewData = (ProjectGroupMemberAvailabilityViewData)(object)viewData;
			// RelativeAvailability is set before its maximum, so its first Validate compares
			// against the previous maximum. Setting MaxAvailableRelativeAvailability next reruns
			// Validate, leaving the error consistent with the loaded pair.
			RelativeAvailability = projectGroupMemberAvailabilityViewData.RelativeAvailability;
			MaxAvailableRelativeAvailability = projectGroupMemberAvailabilityViewData.MaxAvailableRelativeAvailability;
			MemberProjectUserId = projectGroupMemberAvailabilityViewData.MemberProjectUserId;
			UserId = projectGroupMemberAvailabilityViewData.UserId;
			// A null child in the view data yields a null child here. Otherwise the factory
			// returns a view model for that view data with this instance as parent, and the setter
			// then calls SetParentViewModel again.
			OwnerProjectGroup = ((projectGroupMemberAvailabilityViewData.OwnerProjectGroup != null) ? ViewModelFactory.GetOrCreate<ProjectGroupMemberAvailabilityOwnerViewModel>((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)this, (Ixtevo.RiaFramework.RiaViewData.ViewData)(object)projectGroupMemberAvailabilityViewData.OwnerProjectGroup) : null);
			MemberProjectGroup = ((projectGroupMemberAvailabilityViewData.MemberProjectGroup != null) ? ViewModelFactory.GetOrCreate<ProjectGroupMemberAvailabilityGroupViewModel>((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)this, (Ixtevo.RiaFramework.RiaViewData.ViewData)(object)projectGroupMemberAvailabilityViewData.MemberProjectGroup) : null);
			MemberProjectUser = ((projectGroupMemberAvailabilityViewData.MemberProjectUser != null) ? ViewModelFactory.GetOrCreate<ProjectGroupMemberAvailabilityUserViewModel>((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)this, (Ixtevo.RiaFramework.RiaViewData.ViewData)(object)projectGroupMemberAvailabilityViewData.MemberProjectUser) : null);
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ProjectGroupMemberAvailabilityViewData projectGroupMemberAvailabilityViewData = (ProjectGroupMemberAvailabilityViewData)(object)viewData;
			// MaxAvailableRelativeAvailability is loaded from view data but not written back. Each
			// child supplies its view data through its own GetViewData, or null is written when
			// the child is absent.
			projectGroupMemberAvailabilityViewData.RelativeAvailability = RelativeAvailability;
			projectGroupMemberAvailabilityViewData.MemberProjectUserId = MemberProjectUserId;
			projectGroupMemberAvailabilityViewData.UserId = UserId;
			projectGroupMemberAvailabilityViewData.OwnerProjectGroup = ((OwnerProjectGroup != null) ? ((Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupMemberAvailabilityOwnerViewData)(object)((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)OwnerProjectGroup).GetViewData<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupMemberAvailabilityOwnerViewData>()) : null);
			projectGroupMemberAvailabilityViewData.MemberProjectGroup = ((MemberProjectGroup != null) ? ((Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupMemberAvailabilityGroupViewData)(object)((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)MemberProjectGroup).GetViewData<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupMemberAvailabilityGroupViewData>()) : null);
			projectGroupMemberAvailabilityViewData.MemberProjectUser = ((MemberProjectUser != null) ? ((Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupMemberAvailabilityUserViewData)(object)((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)MemberProjectUser).GetViewData<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupMemberAvailabilityUserViewData>()) : null);
		}

		/// <summary>
		/// Yields up to three ids and skips null ones, so the member user id and user id are listed
		/// along with this view model's own id.
		/// </summary>
		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (MemberProjectUserId != null)
			{
				yield return MemberProjectUserId;
			}
			if (UserId != null)
			{
				yield return UserId;
			}
		}

		private void ValidateOwnerProjectGroup()
		{
			string validationError = null;
			SetValidationError("OwnerProjectGroup", validationError);
		}

		public ProjectGroupMemberAvailabilityOwnerViewModel OwnerProjectGroup
		{
			get
			{
				return _ownerProjectGroup;
			}
			set
			{
				// Reference comparison. A new non-null child is parented to this instance before
				// Validate and PropertyChanged run; assigning null just clears the field.
				if (_ownerProjectGroup != value)
				{
					_ownerProjectGroup = value;
					if (_ownerProjectGroup != null)
					{
						((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)_ownerProjectGroup).SetParentViewModel((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)this);
					}
					Validate();
					FirePropertyChanged("OwnerProjectGroup");
				}
			}
		}

		private void ValidateMemberProjectGroup()
		{
			string validationError = null;
			SetValidationError("MemberProjectGroup", validationError);
		}

		public ProjectGroupMemberAvailabilityGroupViewModel MemberProjectGroup
		{
			get
			{
				return _memberProjectGroup;
			}
			set
			{
				if (_memberProjectGroup != value)
				{
					_memberProjectGroup = value;
					if (_memberProjectGroup != null)
					{
						((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)_memberProjectGroup).SetParentViewModel((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)this);
					}
					Validate();
					FirePropertyChanged("MemberProjectGroup");
				}
			}
		}

		private void ValidateMemberProjectUser()
		{
			string validationError = null;
			SetValidationError("MemberProjectUser", validationError);
		}

		public ProjectGroupMemberAvailabilityUserViewModel MemberProjectUser
		{
			get
			{
				return _memberProjectUser;
			}
			set
			{
				if (_memberProjectUser != value)
				{
					_memberProjectUser = value;
					if (_memberProjectUser != null)
					{
						((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)_memberProjectUser).SetParentViewModel((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)this);
					}
					Validate();
					FirePropertyChanged("MemberProjectUser");
				}
			}
		}

		/// <summary>
		/// Appends all three child fields to the base list even when they are null, so the returned
		/// list can contain null entries.
		/// </summary>
		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> children = base.GetChildren();
			children.Add((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)_ownerProjectGroup);
			children.Add((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)_memberProjectGroup);
			children.Add((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)_memberProjectUser);
			return children;
		}

		/// <summary>
		/// Routes a child by property name straight into its backing field, bypassing the setters,
		/// so no Validate or PropertyChanged runs here. Names other than the three go to the base
		/// class, and every path ends by making this instance the child's parent.
		/// </summary>
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "OwnerProjectGroup")
			{
				_ownerProjectGroup = (ProjectGroupMemberAvailabilityOwnerViewModel)(object)childViewModel;
			}
			else if (propertyName == "MemberProjectGroup")
			{
				_memberProjectGroup = (ProjectGroupMemberAvailabilityGroupViewModel)(object)childViewModel;
			}
			else if (propertyName == "MemberProjectUser")
			{
				_memberProjectUser = (ProjectGroupMemberAvailabilityUserViewModel)(object)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel((Ixtevo.RiaFramework.RiaViewModel.ViewModel)(object)this);
		}
	}
}
