/*
 * View model for a deriving goal, loaded from and saved back to a DerivingGoalViewData.
 * CopyFromViewData fills all six values, but CopyToViewData writes back only GoalId and UseCaseId.
 * The name and hierarchy setters notify only when the string differs. The entity-id setters
 * compare through EqualsIgnoreVersion to decide whether to notify. GoalId, UseCaseId and
 * GoalStereoTypeHierarchy also rerun Validate, which passes null to SetValidationError for each of
 * the six properties in turn.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(DerivingGoalViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic, SupportedExtendedViewModelCommandKind.Generic)]
	public class DerivingGoalViewModel : ValidatingViewModel
	{
		#region GoalName
		private string _goalName;

		public string GoalName
		{
			get => _goalName;
			// The setter is internal, so outside the assembly the name is changed only through
			// SetGoalName or CopyFromViewData. It does not call Validate.
			internal set
			{
				if (_goalName != value)
				{
					_goalName = value;
					FirePropertyChanged(nameof(GoalName));
				}
			}
		}
		#endregion

		internal void SetGoalName(string name)
		{
			GoalName = name;
		}

		#region GoalId
		private EntityId _goalId;

		public EntityId GoalId
		{
			get => _goalId;
			set
			{
				// The old id is captured before overwriting so the change test below compares
				// previous and new values.
				var oldValue = _goalId;
				_goalId = value;
				// Validate runs on every assignment, even when no notification follows.
				Validate();
				// Notifies when the id goes from null to non-null, or when a non-null old id is
				// not EqualsIgnoreVersion to the new one; null to null raises nothing.
				if (oldValue == null && _goalId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_goalId))
				{
					FirePropertyChanged(nameof(GoalId));
				}
			}
		}
		#endregion

		protected override void Validate()
		{
			ValidateGoalName();
			ValidateGoalId();
			ValidateUseCaseId();
			ValidateGoalStereoTypeName();
			ValidateGoalStereoTypeId();
			ValidateGoalStereoTypeHierarchy();
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if a different view data type is passed.
			var typedViewData = (DerivingGoalViewData)viewData;
			GoalName = typedViewData.GoalName;
			GoalId = typedViewData.GoalId;
			UseCaseId = typedViewData.UseCaseId;
			GoalStereoTypeName = typedViewData.GoalStereoTypeName;
			GoalStereoTypeId = typedViewData.GoalStereoTypeId;
			GoalStereoTypeHierarchy = typedViewData.GoalStereoTypeHierarchy;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Only the two ids are written out; name, stereotype and hierarchy values set here are
			// not copied back.
			DerivingGoalViewData typedViewData = (DerivingGoalViewData)viewData;
			typedViewData.GoalId = this.GoalId;
			typedViewData.UseCaseId = this.UseCaseId;
		}

		/// <summary>
		/// Lazily yields up to four ids in fixed order, skipping any that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (GoalId != null)
			{
				yield return GoalId;
			}
			if (UseCaseId != null)
			{
				yield return UseCaseId;
			}
			if (GoalStereoTypeId != null)
			{
				yield return GoalStereoTypeId;
			}
		}

		#region GoalName

		private void ValidateGoalName()
		{
			string validationError = null;
			SetValidationError(nameof(GoalName), validationError);
		}

		#endregion GoalName

		#region GoalId

		private void ValidateGoalId()
		{
			string validationError = null;
			SetValidationError(nameof(GoalId), validationError);
		}

		#endregion GoalId

		#region UseCaseId

		private void ValidateUseCaseId()
		{
			string validationError = null;
			SetValidationError(nameof(UseCaseId), validationError);
		}

		public EntityId UseCaseId
		{
			get => _useCaseId;
			set
			{
				var oldValue = _useCaseId;
				_useCaseId = value;
				Validate();
				if (oldValue == null && _useCaseId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseId))
				{
					FirePropertyChanged(nameof(UseCaseId));
				}
			}
		}
		private EntityId _useCaseId;

		#endregion UseCaseId

		#region GoalStereoTypeName
		private string _goalStereoTypeName;

		public string GoalStereoTypeName
		{
			get => _goalStereoTypeName;
			internal set
			{
				if (_goalStereoTypeName != value)
				{
					_goalStereoTypeName = value;
					FirePropertyChanged(nameof(GoalStereoTypeName));
				}
			}
		}

		/// <summary>
		/// Sets the id first, then the name; each setter notifies on its own, so listeners may see
		/// the new id with the old name in between.
		/// </summary>
		public void SetGoalStereoType(EntityId stereotypeId, string stereotypeName)
		{
			GoalStereoTypeId = stereotypeId;
			GoalStereoTypeName = stereotypeName;
		}
		#endregion

		#region GoalStereoTypeId
		private EntityId _goalStereoTypeId;

		public EntityId GoalStereoTypeId
		{
			get => _goalStereoTypeId;
			// Unlike GoalId and UseCaseId, this setter does not call Validate.
			internal set
			{
				var oldValue = _goalStereoTypeId;
				_goalStereoTypeId = value;
				if (oldValue == null && _goalStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_goalStereoTypeId))
				{
					FirePropertyChanged(nameof(GoalStereoTypeId));
				}
			}
		}
		#endregion

		private void ValidateGoalStereoTypeName()
		{
			string validationError = null;
			SetValidationError(nameof(GoalStereoTypeName), validationError);
		}

		private void ValidateGoalStereoTypeId()
		{
			string validationError = null;
			SetValidationError(nameof(GoalStereoTypeId), validationError);
		}

		#region GoalStereoTypeHierarchy

		public string GoalStereoTypeHierarchy
		{
			get
			{
				return _goalStereoTypeHierarchy;
			}
			set
			{
				// Validate and the notification run only when the value actually changes.
				if (_goalStereoTypeHierarchy != value)
				{
					_goalStereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(GoalStereoTypeHierarchy));
				}
			}
		}
		private string _goalStereoTypeHierarchy;

		private void ValidateGoalStereoTypeHierarchy()
		{
			string validationError = null;
			SetValidationError(nameof(GoalStereoTypeHierarchy), validationError);
		}

		#endregion GoalStereoTypeHierarchy

		/// <summary>
		/// Yields GoalId even when it is null, unlike GetObservedEntityIds, which skips nulls.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return GoalId;
		}
	}
}
