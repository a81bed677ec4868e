/*
 * Backs the semantic properties of a state node in a process state machine: state name, stereotype
 * name and id, and an icon held as raw bytes. StateName, StereoTypeId and Icon have public setters
 * that store the value, run Validate across all four properties and then notify. StereoTypeName is
 * internal and only notifies. CopyFromViewData loads all four, and CopyToViewData writes back
 * everything except StereoTypeName, so the stereotype choice round-trips by id while its display
 * name comes only from view data.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(ProcessStateMachineStateNodeSemanticViewData))]
	public class ProcessStateMachineStateNodeSemanticViewModel : ValidatingViewModel
	{
		private string _stateName;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private byte[] _icon;

		public string StateName
		{
			get
			{
				return _stateName;
			}
			set
			{
				if (_stateName != value)
				{
					var oldValue = _stateName;
					_stateName = value;
					Validate();
					FirePropertyChanged("StateName");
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
				// Stores and validates on every assignment; the notification follows the null and
				// EqualsIgnoreVersion rule used for the other id properties.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// ValidateIcon is declared after the Icon property further down; it is called here so any
		/// change revalidates all four properties.
		/// </summary>
		protected override void Validate()
		{
			ValidateStateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIcon();
		}

		private void ValidateStateName()
		{
			var errorMsg = (string)null;
			SetValidationError("StateName", errorMsg);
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
			var processStateMachineStateNodeSemanticViewData = (ProcessStateMachineStateNodeSemanticViewData)viewData;
			StateName = processStateMachineStateNodeSemanticViewData.StateName;
			StereoTypeName = processStateMachineStateNodeSemanticViewData.StereoTypeName;
			StereoTypeId = processStateMachineStateNodeSemanticViewData.StereoTypeId;
			Icon = processStateMachineStateNodeSemanticViewData.Icon;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var processStateMachineStateNodeSemanticViewData = (ProcessStateMachineStateNodeSemanticViewData)viewData;
			processStateMachineStateNodeSemanticViewData.StateName = StateName;
			// StereoTypeName is not copied back; only the id goes out.
			processStateMachineStateNodeSemanticViewData.StereoTypeId = StereoTypeId;
			processStateMachineStateNodeSemanticViewData.Icon = Icon;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		public ProcessStateMachineStateNodeSemanticViewModel() : base()
		{
		}

		public byte[] Icon
		{
			get
			{
				return _icon;
			}
			set
			{
				// Arrays compare by reference, so assigning a new array with identical bytes still
				// counts as a change and notifies, while changing the current array in place does
				// not.
				if (_icon != value)
				{
					var oldValue = _icon;
					_icon = value;
					Validate();
					FirePropertyChanged("Icon");
				}
			}
		}

		private void ValidateIcon()
		{
			var errorMsg = (string)null;
			SetValidationError("Icon", errorMsg);
		}
	}
}
