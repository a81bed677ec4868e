/*
 * Edits one user-entered property value of a dialog, held in several typed slots: text, flag,
 * number, and a reference or enum value given by both name and entity id. Each setter stores the
 * value, reruns Validate over all seven slots and then raises a change notification. Listeners
 * therefore see validation state already updated. CopyFromViewData pulls all seven slots in
 * through these setters and CopyToViewData writes all seven back, so the round trip is symmetric.
 * Reference and enum value ids that are set are also reported as observed entities.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(DialogUserPropertyViewData))]
	public class DialogUserPropertyViewModel : ValidatingViewModel
	{
		private string _valueAsString;
		private bool? _valueAsBool;
		private long? _valueAsLong;
		private string _valueAsReferenceName;
		private string _valueAsEnumValueName;
		private EntityId _valueAsReferenceId;
		private EntityId _valueAsEnumValueId;

		public DialogUserPropertyViewModel() : base()
		{
		}

		public string ValueAsString
		{
			get
			{
				return _valueAsString;
			}
			set
			{
				if (_valueAsString != value)
				{
					var oldValue = _valueAsString;
					_valueAsString = value;
					// Validation runs before the notification, so a handler that reads validation
					// state sees the result for the new value.
					Validate();
					FirePropertyChanged("ValueAsString");
				}
			}
		}

		public bool? ValueAsBool
		{
			get
			{
				return _valueAsBool;
			}
			set
			{
				if (_valueAsBool != value)
				{
					var oldValue = _valueAsBool;
					_valueAsBool = value;
					Validate();
					FirePropertyChanged("ValueAsBool");
				}
			}
		}

		public long? ValueAsLong
		{
			get
			{
				return _valueAsLong;
			}
			set
			{
				if (_valueAsLong != value)
				{
					var oldValue = _valueAsLong;
					_valueAsLong = value;
					Validate();
					FirePropertyChanged("ValueAsLong");
				}
			}
		}

		public string ValueAsReferenceName
		{
			get
			{
				return _valueAsReferenceName;
			}
			set
			{
				if (_valueAsReferenceName != value)
				{
					var oldValue = _valueAsReferenceName;
					_valueAsReferenceName = value;
					Validate();
					FirePropertyChanged("ValueAsReferenceName");
				}
			}
		}

		public string ValueAsEnumValueName
		{
			get
			{
				return _valueAsEnumValueName;
			}
			set
			{
				if (_valueAsEnumValueName != value)
				{
					var oldValue = _valueAsEnumValueName;
					_valueAsEnumValueName = value;
					Validate();
					FirePropertyChanged("ValueAsEnumValueName");
				}
			}
		}

		public EntityId ValueAsReferenceId
		{
			get
			{
				return _valueAsReferenceId;
			}
			set
			{
				// Unlike the plain-value setters, this one stores and validates on every
				// assignment, even an equal one; only the notification is conditional.
				var oldValue = _valueAsReferenceId;
				_valueAsReferenceId = value;
				Validate();
				// Null to non-null fires and null to null does not. From a non-null id, the result
				// of EqualsIgnoreVersion decides, so an id that differs only in what that method
				// ignores raises no event.
				if ((oldValue == null && _valueAsReferenceId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_valueAsReferenceId)))
				{
					FirePropertyChanged("ValueAsReferenceId");
				}
			}
		}

		public EntityId ValueAsEnumValueId
		{
			get
			{
				return _valueAsEnumValueId;
			}
			set
			{
				var oldValue = _valueAsEnumValueId;
				_valueAsEnumValueId = value;
				Validate();
				// Same notification rule as ValueAsReferenceId: stored and validated always,
				// announced only on a null-to-value change or when EqualsIgnoreVersion reports a
				// difference.
				if ((oldValue == null && _valueAsEnumValueId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_valueAsEnumValueId)))
				{
					FirePropertyChanged("ValueAsEnumValueId");
				}
			}
		}

		/// <summary>
		/// Every per-slot check passes a null message to SetValidationError for its property name,
		/// so one call revalidates all seven slots regardless of which one changed.
		/// </summary>
		protected override void Validate()
		{
			ValidateValueAsString();
			ValidateValueAsBool();
			ValidateValueAsLong();
			ValidateValueAsReferenceName();
			ValidateValueAsEnumValueName();
			ValidateValueAsReferenceId();
			ValidateValueAsEnumValueId();
		}

		private void ValidateValueAsString()
		{
			var errorMsg = (string)null;
			SetValidationError("ValueAsString", errorMsg);
		}

		private void ValidateValueAsBool()
		{
			var errorMsg = (string)null;
			SetValidationError("ValueAsBool", errorMsg);
		}

		private void ValidateValueAsLong()
		{
			var errorMsg = (string)null;
			SetValidationError("ValueAsLong", errorMsg);
		}

		private void ValidateValueAsReferenceName()
		{
			var errorMsg = (string)null;
			SetValidationError("ValueAsReferenceName", errorMsg);
		}

		private void ValidateValueAsEnumValueName()
		{
			var errorMsg = (string)null;
			SetValidationError("ValueAsEnumValueName", errorMsg);
		}

		private void ValidateValueAsReferenceId()
		{
			var errorMsg = (string)null;
			SetValidationError("ValueAsReferenceId", errorMsg);
		}

		private void ValidateValueAsEnumValueId()
		{
			var errorMsg = (string)null;
			SetValidationError("ValueAsEnumValueId", errorMsg);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var dialogUserPropertyViewData = (DialogUserPropertyViewData)viewData;
			// Assigning through the properties means each copied slot may run Validate and raise
			// its notification. The two id slots always validate, so a single copy triggers two to
			// seven validation passes.
			ValueAsString = dialogUserPropertyViewData.ValueAsString;
			ValueAsBool = dialogUserPropertyViewData.ValueAsBool;
			ValueAsLong = dialogUserPropertyViewData.ValueAsLong;
			ValueAsReferenceName = dialogUserPropertyViewData.ValueAsReferenceName;
			ValueAsEnumValueName = dialogUserPropertyViewData.ValueAsEnumValueName;
			ValueAsReferenceId = dialogUserPropertyViewData.ValueAsReferenceId;
			ValueAsEnumValueId = dialogUserPropertyViewData.ValueAsEnumValueId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var dialogUserPropertyViewData = (DialogUserPropertyViewData)viewData;
			dialogUserPropertyViewData.ValueAsString = ValueAsString;
			dialogUserPropertyViewData.ValueAsBool = ValueAsBool;
			dialogUserPropertyViewData.ValueAsLong = ValueAsLong;
			dialogUserPropertyViewData.ValueAsReferenceName = ValueAsReferenceName;
			dialogUserPropertyViewData.ValueAsEnumValueName = ValueAsEnumValueName;
			dialogUserPropertyViewData.ValueAsReferenceId = ValueAsReferenceId;
			dialogUserPropertyViewData.ValueAsEnumValueId = ValueAsEnumValueId;
		}

		/// <summary>
		/// Yields the model's own id first, then the reference id, then the enum value id, skipping
		/// any that are null. For example, with only ValueAsEnumValueId set, it yields EntityId if
		/// present followed by that one id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (ValueAsReferenceId != null)
				yield return ValueAsReferenceId;
			if (ValueAsEnumValueId != null)
				yield return ValueAsEnumValueId;
		}
	}
}
