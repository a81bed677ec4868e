/*
 * Backs the semantic properties of a final node in a process state machine: an editable
 * pseudo-state name plus a stereotype shown by name and id. Only PseudoStateName has a public
 * setter, and it runs Validate before notifying. The stereotype properties have internal setters
 * that notify without validating. CopyFromViewData loads all three, while CopyToViewData writes
 * back only the pseudo-state name, so stereotype values flow one way, from view data into the
 * model.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(ProcessStateMachineFinalNodeSemanticViewData))]
	public class ProcessStateMachineFinalNodeSemanticViewModel : ValidatingViewModel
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
			// The internal setter limits changes to this assembly, typically through
			// CopyFromViewData; no validation runs here.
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
				// The id is stored on every assignment. The event fires for null to non-null, or
				// when a non-null previous id is not EqualsIgnoreVersion to the new one.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Each check passes a null message to SetValidationError for its property name.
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
			var processStateMachineFinalNodeSemanticViewData = (ProcessStateMachineFinalNodeSemanticViewData)viewData;
			PseudoStateName = processStateMachineFinalNodeSemanticViewData.PseudoStateName;
			StereoTypeName = processStateMachineFinalNodeSemanticViewData.StereoTypeName;
			StereoTypeId = processStateMachineFinalNodeSemanticViewData.StereoTypeId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var processStateMachineFinalNodeSemanticViewData = (ProcessStateMachineFinalNodeSemanticViewData)viewData;
			processStateMachineFinalNodeSemanticViewData.PseudoStateName = PseudoStateName;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the node's own id and, when set, the stereotype id; if both are null the
			// sequence is empty.
			if (EntityId != null)
				yield return EntityId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		public ProcessStateMachineFinalNodeSemanticViewModel() : base()
		{
		}
	}
}
