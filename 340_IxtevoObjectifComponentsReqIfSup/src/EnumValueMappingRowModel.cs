/*
 * Represents one row that maps a DatatypeDefinitionEnumerationValueModel (ReqIfObject) to a
 * ReqIfEnumValueViewModel (EnumValue). Both setters ignore equal references and raise
 * PropertyChanged without calling Validate, so assigning either member does not re-run validation.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	[ViewModel(typeof(EnumValueMappingRowData))]
	public class EnumValueMappingRowModel : ValidatingViewModel
	{
		DatatypeDefinitionEnumerationValueModel _reqifObject;
		public DatatypeDefinitionEnumerationValueModel ReqIfObject
		{
			get
			{
				return _reqifObject;
			}
			set
			{
				if (_reqifObject != value)
				{
					_reqifObject = value;
					FirePropertyChanged(nameof(ReqIfObject));
				}
			}
		}

		ReqIfEnumValueViewModel _enumValue;
		public ReqIfEnumValueViewModel EnumValue
		{
			get
			{
				return _enumValue;
			}
			set
			{
				if (_enumValue != value)
				{
					_enumValue = value;
					FirePropertyChanged(nameof(EnumValue));
				}
			}
		}
		public EnumValueMappingRowModel()
		{
		}
		/// <summary>
		/// Checks ReqIfObject first, then EnumValue.
		/// </summary>
		protected override void Validate()
		{
			ValidateReqIfObject();
			ValidateEnumValue();
		}
		/// <summary>
		/// Neither member is read from or written to the view data. The cast only checks the type
		/// and throws InvalidCastException if it differs; CopyToViewData does the same.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var _ = (EnumValueMappingRowData)viewData;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var _ = (EnumValueMappingRowData)viewData;
		}

		/// <summary>
		/// Yields its own EntityId only when one is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		void ValidateReqIfObject()
		{
			const string message = null;
			SetValidationError(nameof(ReqIfObject), message);
		}

		void ValidateEnumValue()
		{
			const string message = null;
			SetValidationError(nameof(EnumValue), message);
		}
		
	}
}
