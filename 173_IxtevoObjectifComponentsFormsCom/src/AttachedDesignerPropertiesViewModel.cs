#region Header
//-------------------------------------------------------------------------------------------
//
// AttachedDesignerPropertiesViewModel.cs
//
//-------------------------------------------------------------------------------------------
#endregion

using System;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// Begin of generated code section
	// Name: AttachedDesignerPropertiesViewModel.cs
	/// <summary>
	/// Code behind for the AttachedDesignerPropertiesViewModel view model.</summary>
	[ViewModel(typeof(AttachedDesignerPropertiesViewData))]
	public partial class AttachedDesignerPropertiesViewModel : ValidatingViewModel
	{
		/// <summary>Names of the properties this view model raises changes for.</summary>
		public static class PropNames
		{
			public const string Uuid = "Uuid";
			public const string ShownTabPageUuid = "ShownTabPageUuid";
		}

		#region Properties
		private Guid? _uuid;
		/// <summary>
		/// Name of the property corresponding to the property Uuid.</summary>
		public Guid? Uuid
		{
			get { return _uuid; }
			set
			{
				// Nullable comparison: moving between null and a value counts as a change, so
				// clearing the identifier also validates and notifies.
				if (_uuid != value)
				{
					_uuid = value;
					Validate();
					FirePropertyChanged(PropNames.Uuid);
				}
			}
		}

		/// <summary>
		/// A second optional identifier that is validated and copied separately from Uuid; both may
		/// be null.
		/// </summary>
		private Guid? _shownTabPageUuid;
		/// <summary>
		/// Name of the property corresponding to the property ShownTabPageUuid.</summary>
		public Guid? ShownTabPageUuid
		{
			get { return _shownTabPageUuid; }
			set
			{
				if (_shownTabPageUuid != value)
				{
					_shownTabPageUuid = value;
					Validate();
					FirePropertyChanged(PropNames.ShownTabPageUuid);
				}
			}
		}
		#endregion
		#region General method(s)
		/// <summary>
		/// Validates the properties of this view model.</summary>
		protected override void Validate()
		{
			ValidateUuid();
			ValidateShownTabPageUuid();
		}
		
		/// <summary>
		/// Validates the property Uuid.</summary>
		private void ValidateUuid()
		{
			string error = null;
			SetValidationError("Uuid", error);
		}

		/// <summary>
		/// Validates the property ShownTabPageUuid.</summary>
		private void ValidateShownTabPageUuid()
		{
			string error = null;
			SetValidationError("ShownTabPageUuid", error);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			AttachedDesignerPropertiesViewData localViewData = 
				(AttachedDesignerPropertiesViewData) viewData;
				
			// Both identifiers go through their setters, so loading view data validates and
			// notifies only for the values that changed.
			Uuid = localViewData.Uuid;
			ShownTabPageUuid = localViewData.ShownTabPageUuid;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			AttachedDesignerPropertiesViewData localViewData = 
				(AttachedDesignerPropertiesViewData) viewData;
				
			// Both identifiers are written back as they are, null included.
			localViewData.Uuid = Uuid;
			localViewData.ShownTabPageUuid = ShownTabPageUuid;
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
	}
	// End of generated code section
}
