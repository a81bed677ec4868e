/*
 * Holds one attribute value of a replication conflict entity in typed slots for a string, a
 * date-time, a boolean and a byte array, together with a PropertyTypeKind, and mirrors them to and
 * from ConflictEntityAttributeValueViewData. CopyFromViewData pushes each view-data field through
 * the property setters, so every changed value re-runs Validate and raises its change
 * notification. CopyToViewData writes the four value slots back and does not write
 * PropertyTypeKind. Validation reports through SetValidationError once per property, and the view
 * model observes only its own EntityId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    [ViewModel(typeof(ConflictEntityAttributeValueViewData))]
	public class ConflictEntityAttributeValueViewModel : ValidatingViewModel
	{
        private string _valueAsString;
        private DateTime _valueAsDateTime;
        private bool _valueAsBool;
        private Byte[] _valueAsByteArray;
        private PropertyTypeKind _propertyTypeKind;
        public string ValueAsString
        {
			get
            {
                return _valueAsString;
            }
			set
			{
				// Assigning an equal string is a no-op: no validation runs and no change
				// notification fires.
				if (_valueAsString != value)
				{
					var prev_valueAsString = _valueAsString;
					_valueAsString = value;
					Validate();
					FirePropertyChanged("ValueAsString");
				}
			}
        }
        public DateTime ValueAsDateTime
        {
			get
            {
                return _valueAsDateTime;
            }
			set
			{
				if (_valueAsDateTime != value)
				{
					var prev_valueAsDateTime = _valueAsDateTime;
					_valueAsDateTime = value;
					Validate();
					FirePropertyChanged("ValueAsDateTime");
				}
			}
        }
        public bool ValueAsBool
        {
			get
            {
                return _valueAsBool;
            }
			set
			{
				if (_valueAsBool != value)
				{
					var prev_valueAsBool = _valueAsBool;
					_valueAsBool = value;
					Validate();
					FirePropertyChanged("ValueAsBool");
				}
			}
        }
        public Byte[] ValueAsByteArray
        {
			get
            {
                return _valueAsByteArray;
            }
			set
			{
				// Arrays compare by reference here. A new array holding identical bytes still
				// counts as a change and revalidates and notifies, while changing the current
				// array in place does neither.
				if (_valueAsByteArray != value)
				{
					var prev_valueAsByteArray = _valueAsByteArray;
					_valueAsByteArray = value;
					Validate();
					FirePropertyChanged("ValueAsByteArray");
				}
			}
        }
        public PropertyTypeKind PropertyTypeKind
        {
			get
            {
                return _propertyTypeKind;
            }
			set
			{
				// Unlike the value slots, a change of kind raises notification without re-running
				// Validate.
				if (_propertyTypeKind != value)
				{
					_propertyTypeKind = value;
					FirePropertyChanged("PropertyTypeKind");
				}
			}
        }
		/// <summary>
		/// Runs each per-property check in turn; each one passes its result, null in all five, to
		/// SetValidationError under the property's name.
		/// </summary>
		protected override void Validate()
		{
			ValidateValueAsString();
			ValidateValueAsDateTime();
			ValidateValueAsBool();
			ValidateValueAsByteArray();
			ValidatePropertyTypeKind();
		}
		private void ValidateValueAsString()
		{
			String validationError = null;
			SetValidationError("ValueAsString", validationError);
		}
		private void ValidateValueAsDateTime()
		{
			String validationError = null;
			SetValidationError("ValueAsDateTime", validationError);
		}
		private void ValidateValueAsBool()
		{
			String validationError = null;
			SetValidationError("ValueAsBool", validationError);
		}
		private void ValidateValueAsByteArray()
		{
			String validationError = null;
			SetValidationError("ValueAsByteArray", validationError);
		}
        protected override void CopyFromViewData(ViewData viewData)
        {
			// The explicit cast throws InvalidCastException if this is handed view data of another
			// type.
			var conflictEntityAttributeValueViewData = (ConflictEntityAttributeValueViewData)viewData;
            ValueAsString = conflictEntityAttributeValueViewData.ValueAsString;
            ValueAsDateTime = conflictEntityAttributeValueViewData.ValueAsDateTime;
            ValueAsBool = conflictEntityAttributeValueViewData.ValueAsBool;
            ValueAsByteArray = conflictEntityAttributeValueViewData.ValueAsByteArray;
            PropertyTypeKind = conflictEntityAttributeValueViewData.PropertyTypeKind;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
			var conflictEntityAttributeValueViewData = (ConflictEntityAttributeValueViewData)viewData;
            conflictEntityAttributeValueViewData.ValueAsString = ValueAsString;
            conflictEntityAttributeValueViewData.ValueAsDateTime = ValueAsDateTime;
            conflictEntityAttributeValueViewData.ValueAsBool = ValueAsBool;
            conflictEntityAttributeValueViewData.ValueAsByteArray = ValueAsByteArray;
        }
		/// <summary>
		/// Yields nothing when EntityId is null, otherwise exactly that one id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		private void ValidatePropertyTypeKind()
		{
			String validationError = null;
			SetValidationError("PropertyTypeKind", validationError);
		}
    }
}
