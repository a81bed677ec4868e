/*
 * Holds the editable state of one link between a requirement, a persona and a stereotype, and
 * moves it to and from NeedsLinkNeedsRshipViewData. CopyFromViewData fills every property through
 * its setter, so each assignment reruns Validate and may raise a change event. CopyToViewData
 * writes the values back. Validate clears the error of every property, because each per-property
 * check passes a null message. GetObservedEntityIds tells the base class which entity ids to
 * watch, built from the same id properties.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(NeedsLinkNeedsRshipViewData))]
	public class NeedsLinkNeedsRshipViewModel : ValidatingViewModel
	{
		private string _needsRshipName;
		private string _stereoTypeName;
		private EntityId _requirementId;
		private EntityId _personaId;
		private EntityId _stereoTypeId;
		private bool _isQueryOnly;

		public NeedsLinkNeedsRshipViewModel()
		{
		}

		public string NeedsRshipName
		{
			get { return _needsRshipName; }
			set
			{
				if (_needsRshipName != value)
				{
					_needsRshipName = value;
					Validate();
					FirePropertyChanged(nameof(NeedsRshipName));
				}
			}
		}

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// This setter is only reachable inside the assembly and, unlike the other setters,
			// does not call Validate. The value is read from view data, but CopyToViewData does
			// not write it back.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		public EntityId RequirementId
		{
			get { return _requirementId; }
			// The field is always replaced and Validate always runs, but the change event fires
			// only when the id really differs. Going from null to null fires nothing. An id that
			// EqualsIgnoreVersion reports equal to the old one is stored without an event.
			set
			{
				var oldValue = _requirementId;
				_requirementId = value;
				Validate();
				if (oldValue == null && _requirementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId))
				{
					FirePropertyChanged(nameof(RequirementId));
				}
			}
		}

		public EntityId PersonaId
		{
			get { return _personaId; }
			set
			{
				var oldValue = _personaId;
				_personaId = value;
				Validate();
				if (oldValue == null && _personaId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_personaId))
				{
					FirePropertyChanged(nameof(PersonaId));
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		/// <summary>
		/// Runs all six per-property checks. Each passes a null message to SetValidationError, so
		/// one call clears any error held for every property.
		/// </summary>
		protected override void Validate()
		{
			ValidateNeedsRshipName();
			ValidateStereoTypeName();
			ValidateRequirementId();
			ValidatePersonaId();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateNeedsRshipName()
		{
			string errorMessage = null;
			SetValidationError(nameof(NeedsRshipName), errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeName), errorMessage);
		}

		private void ValidateRequirementId()
		{
			string errorMessage = null;
			SetValidationError(nameof(RequirementId), errorMessage);
		}

		private void ValidatePersonaId()
		{
			string errorMessage = null;
			SetValidationError(nameof(PersonaId), errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeId), errorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var explicitViewData = (NeedsLinkNeedsRshipViewData)viewData;
			NeedsRshipName = explicitViewData.NeedsRshipName;
			StereoTypeName = explicitViewData.StereoTypeName;
			PersonaId = explicitViewData.PersonaId;
			StereoTypeId = explicitViewData.StereoTypeId;
			IsQueryOnly = explicitViewData.IsQueryOnly;
			// Each assignment here goes through its setter, so Validate runs several times during
			// one copy. The id setters run it even when the id is unchanged, and events fire only
			// for values that changed.
			RequirementId = explicitViewData.RequirementId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var explicitViewData = (NeedsLinkNeedsRshipViewData)viewData;
			explicitViewData.NeedsRshipName = NeedsRshipName;
			explicitViewData.PersonaId = PersonaId;
			explicitViewData.StereoTypeId = StereoTypeId;
			explicitViewData.RequirementId = RequirementId;
			explicitViewData.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// Yields the model's own EntityId first, then the requirement, persona and stereotype ids,
		/// skipping any that are null. A link whose ids are not yet filled therefore observes fewer
		/// entities.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (RequirementId != null)
				yield return RequirementId;
			if (PersonaId != null)
				yield return PersonaId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		public bool IsQueryOnly
		{
			get { return _isQueryOnly; }
			set
			{
				if (_isQueryOnly != value)
				{
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged(nameof(IsQueryOnly));
				}
			}
		}
		private void ValidateIsQueryOnly()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsQueryOnly), errorMessage);
		}
	}
}
