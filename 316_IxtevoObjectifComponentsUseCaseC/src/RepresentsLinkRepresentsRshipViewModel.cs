/*
 * Holds the editable state of one relationship joining a persona, an actor and a stereotype, and
 * moves it to and from RepresentsLinkRepresentsRshipViewData. CopyFromViewData fills the
 * properties through their setters, so each assignment reruns Validate and can raise a change
 * event. CopyToViewData writes them back. Validate clears the error of every property, since each
 * check passes a null message. GetObservedEntityIds reports the non-null entity ids the base class
 * should watch.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(RepresentsLinkRepresentsRshipViewData))]
	public class RepresentsLinkRepresentsRshipViewModel : ValidatingViewModel
	{
		private string _representsRshipName;
		private string _stereoTypeName;
		private EntityId _personaId;
		private EntityId _actorId;
		private EntityId _stereoTypeId;
		private bool _isQueryOnly;

		public RepresentsLinkRepresentsRshipViewModel()
		{
		}

		public string RepresentsRshipName
		{
			get { return _representsRshipName; }
			set
			{
				if (_representsRshipName != value)
				{
					_representsRshipName = value;
					Validate();
					FirePropertyChanged(nameof(RepresentsRshipName));
				}
			}
		}

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// This internal setter skips Validate. The value comes from view data but is not
			// written back by CopyToViewData.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		public EntityId PersonaId
		{
			get { return _personaId; }
			set
			{
				// The field is always replaced and Validate always runs, but the event fires only
				// on a real change. Going from null to null raises nothing. An id that
				// EqualsIgnoreVersion reports equal to the old one is stored without an event.
				var oldValue = _personaId;
				_personaId = value;
				Validate();
				if (oldValue == null && _personaId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_personaId))
				{
					FirePropertyChanged(nameof(PersonaId));
				}
			}
		}

		public EntityId ActorId
		{
			get { return _actorId; }
			set
			{
				var oldValue = _actorId;
				_actorId = value;
				Validate();
				if (oldValue == null && _actorId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_actorId))
				{
					FirePropertyChanged(nameof(ActorId));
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
		/// Each check passes a null message, so one call clears any stored error for all six
		/// properties.
		/// </summary>
		protected override void Validate()
		{
			ValidateRepresentsRshipName();
			ValidateStereoTypeName();
			ValidatePersonaId();
			ValidateActorId();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateRepresentsRshipName()
		{
			string errorMessage = null;
			SetValidationError(nameof(RepresentsRshipName), errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeName), errorMessage);
		}

		private void ValidatePersonaId()
		{
			string errorMessage = null;
			SetValidationError(nameof(PersonaId), errorMessage);
		}

		private void ValidateActorId()
		{
			string errorMessage = null;
			SetValidationError(nameof(ActorId), errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeId), errorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var explicitViewData = (RepresentsLinkRepresentsRshipViewData)viewData;
			RepresentsRshipName = explicitViewData.RepresentsRshipName;
			StereoTypeName = explicitViewData.StereoTypeName;
			PersonaId = explicitViewData.PersonaId;
			ActorId = explicitViewData.ActorId;
			StereoTypeId = explicitViewData.StereoTypeId;
			// Each assignment goes through its setter, so Validate runs several times during one
			// copy. The id setters run it even when the id is unchanged.
			IsQueryOnly = explicitViewData.IsQueryOnly;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var explicitViewData = (RepresentsLinkRepresentsRshipViewData)viewData;
			explicitViewData.RepresentsRshipName = RepresentsRshipName;
			explicitViewData.PersonaId = PersonaId;
			explicitViewData.ActorId = ActorId;
			explicitViewData.StereoTypeId = StereoTypeId;
			explicitViewData.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// Yields the model's own EntityId first, then the persona, actor and stereotype ids,
		/// leaving out any that are null.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (PersonaId != null)
				yield return PersonaId;
			if (ActorId != null)
				yield return ActorId;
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
