/*
 * Backs the semantic properties of an initial node in a process state machine: an editable
 * pseudo-state name plus a stereotype identified by name and id. PseudoStateName is publicly
 * settable and revalidates before it notifies. StereoTypeName and StereoTypeId have internal
 * setters and only notify. CopyFromViewData fills all three, but CopyToViewData sends back just
 * PseudoStateName, so the stereotype is read-only from this model's side.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(ProcessStateMachineInitialNodeSemanticViewData))]
	public class ProcessStateMachineInitialNodeSemanticViewModel : ValidatingViewModel
	{
		private string _pseudoStateName;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;

		public string PseudoStateName
		{
			get
			{
				return _pseudoStateName;
			}
			set
			{
				// Ordinal string comparison with !=, so a value differing only in case still
				// counts as a change and revalidates.
				if (_pseudoStateName != value)
				{
					var oldValue = _pseudoStateName;
					_pseudoStateName = value;
					Validate();
					FirePropertyChanged("PseudoStateName");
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
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Notifies on null to non-null, or when the old non-null id fails
				// EqualsIgnoreVersion against the new one; null to null stays silent.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Runs all three checks, each of which passes a null message to SetValidationError for its
		/// property.
		/// </summary>
		protected override void Validate()
		{
			ValidatePseudoStateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
		}

		private void ValidatePseudoStateName()
		{
			var errorMsg = (string)null;
			SetValidationError("PseudoStateName", errorMsg);
		}

		private void ValidateStereoTypeName()
		{
			var errorMsg = (string)null;
			SetValidationError("StereoTypeName", errorMsg);
		}

		private void ValidateStereoTypeId()
		{
			var errorMsg = (string)null;
			SetValidationError("StereoTypeId", errorMsg);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var processStateMachineInitialNodeSemanticViewData = (ProcessStateMachineInitialNodeSemanticViewData)viewData;
			PseudoStateName = processStateMachineInitialNodeSemanticViewData.PseudoStateName;
			StereoTypeName = processStateMachineInitialNodeSemanticViewData.StereoTypeName;
			StereoTypeId = processStateMachineInitialNodeSemanticViewData.StereoTypeId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var processStateMachineInitialNodeSemanticViewData = (ProcessStateMachineInitialNodeSemanticViewData)viewData;
			processStateMachineInitialNodeSemanticViewData.PseudoStateName = PseudoStateName;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Reports the node's id and, when present, its stereotype id, so changes to either
			// entity can reach this model.
			if (EntityId != null)
				yield return EntityId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		public ProcessStateMachineInitialNodeSemanticViewModel() : base()
		{
		}
	}
}
