/*
 * Holds one row of the initial-values dialog: an editable InitialValue string plus read-only
 * context about the value property and block value type the row belongs to. CopyFromViewData fills
 * every property from the view data through the setters, so each differing value raises a change
 * notification, while CopyToViewData writes back InitialValue alone, the only value with a public
 * setter. Only the InitialValue setter runs Validate, which calls one per-property check in turn.
 * GetObservedEntityIds lists the row's own id and the two referenced ids so that changes to those
 * entities can reach this row.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// The ViewModel attribute pairs this type with
	/// InitialValuesDialogInitialValuePropertyViewData, the type that both copy methods cast to.
	/// </summary>
	[ViewModel(typeof(InitialValuesDialogInitialValuePropertyViewData))]
	public class InitialValuesDialogInitialValuePropertyViewModel : ValidatingViewModel
	{
		private string _initialValue;
		private string _valuePropertyDefaultValue;
		private string _blockValueTypeName;
		private string _valuePropertyName;
		private EntityId _valuePropertyId;
		private EntityId _blockValueTypeId;

		public InitialValuesDialogInitialValuePropertyViewModel()
		{
		}

		public string InitialValue
		{
			get 
			{
				return this._initialValue;
			}
			set
			{
				// An equal string returns early, so a repeated value triggers neither validation
				// nor a notification; string comparison is by value, so a different instance with
				// the same text counts as equal.
				if (_initialValue != value) 
				{
					this._initialValue = value;
					// Validate runs before FirePropertyChanged, so listeners reacting to the
					// notification already see the refreshed error state.
					Validate ();
					FirePropertyChanged(nameof(InitialValue));
				}
			}
		}
				protected override void Validate ()
		{
			
			ValidateInitialValue ();
ValidateValuePropertyDefaultValue ();
ValidateBlockValueTypeName ();
ValidateValuePropertyName ();
ValidateValuePropertyId ();
ValidateBlockValueTypeId ();
		}
		private void ValidateInitialValue()
		{
			string validationError = null;
			// The error is always null here, so this call clears any error recorded for
			// InitialValue.
			SetValidationError (nameof(InitialValue), validationError);
		}
		

		protected override void CopyFromViewData (ViewData viewData)
		{
			var rviewData = (InitialValuesDialogInitialValuePropertyViewData)viewData;
			// Assigning through the setters rather than the fields makes each changed value raise
			// its notification; InitialValue comes first, and its setter also calls Validate.
			this.InitialValue = rviewData.InitialValue;
			this.ValuePropertyDefaultValue = rviewData.ValuePropertyDefaultValue;
			this.BlockValueTypeName = rviewData.BlockValueTypeName;
			this.ValuePropertyName = rviewData.ValuePropertyName;
			this.ValuePropertyId = rviewData.ValuePropertyId;
			this.BlockValueTypeId = rviewData.BlockValueTypeId;
		}

		protected override void CopyToViewData (ViewData viewData)
		{
			var rviewData = (InitialValuesDialogInitialValuePropertyViewData)viewData;
			rviewData.InitialValue = this.InitialValue;
		}

		/// <summary>
		/// Null ids are skipped, so the sequence holds zero to three ids, in the order own id,
		/// value property id, block value type id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ValuePropertyId != null)
			{
				yield return ValuePropertyId;
			}
			if (BlockValueTypeId != null)
			{
				yield return BlockValueTypeId;
			}
		}
		
		public string ValuePropertyDefaultValue
		{
			get 
			{
				return this._valuePropertyDefaultValue;
			}
			// Unlike InitialValue, this internal setter does not call Validate; it only notifies
			// when the text differs.
			internal set
			{
				if (_valuePropertyDefaultValue != value) 
				{
					this._valuePropertyDefaultValue = value;
					FirePropertyChanged(nameof(ValuePropertyDefaultValue));
				}
			}
		}
		
		public string BlockValueTypeName
		{
			get 
			{
				return this._blockValueTypeName;
			}
			internal set
			{
				if (_blockValueTypeName != value) 
				{
					this._blockValueTypeName = value;
					FirePropertyChanged(nameof(BlockValueTypeName));
				}
			}
		}
		
		public string ValuePropertyName
		{
			get 
			{
				return this._valuePropertyName;
			}
			internal set
			{
				if (_valuePropertyName != value) 
				{
					this._valuePropertyName = value;
					FirePropertyChanged(nameof(ValuePropertyName));
				}
			}
		}
		
		public EntityId ValuePropertyId
		{
		  get 
		  {
		    return _valuePropertyId;
		  }
		  internal set
		  {
		    var originalValue = _valuePropertyId;
		    _valuePropertyId = value;
		    // The field is always assigned first, but a notification is raised only for a
		    // null-to-id change or a change to a different entity. For example, replacing an id
		    // with a newer version of the same entity updates _valuePropertyId but fires nothing.
		    if ((originalValue == null && _valuePropertyId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_valuePropertyId)))
		    {
		      FirePropertyChanged(nameof(ValuePropertyId));
		    }
		  }
		}
		
		public EntityId BlockValueTypeId
		{
		  get 
		  {
		    return _blockValueTypeId;
		  }
		  internal set
		  {
		    var originalValue = _blockValueTypeId;
		    _blockValueTypeId = value;
		    if ((originalValue == null && _blockValueTypeId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_blockValueTypeId)))
		    {
		      FirePropertyChanged(nameof(BlockValueTypeId));
		    }
		  }
		}
  	private void ValidateValuePropertyDefaultValue()
  {
      string validationError = null;
      SetValidationError(nameof(ValuePropertyDefaultValue), validationError);
  }
  	private void ValidateBlockValueTypeName()
  {
      string validationError = null;
      SetValidationError(nameof(BlockValueTypeName), validationError);
  }
  	private void ValidateValuePropertyName()
  {
      string validationError = null;
      SetValidationError(nameof(ValuePropertyName), validationError);
  }
  	private void ValidateValuePropertyId()
  {
      string validationError = null;
      SetValidationError(nameof(ValuePropertyId), validationError);
  }
  	private void ValidateBlockValueTypeId()
  {
      string validationError = null;
      SetValidationError(nameof(BlockValueTypeId), validationError);
  }
}
}
