/*
 * Carries a request made of a list of stereotype ids and an input flag, copied both ways between
 * the view model and its view data. Setters that change a value revalidate and then raise change
 * events. The only observed entity is the model's own id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	#region Generated class ViewModel ActivityReport.DefaultAcceptedStatesRequest

	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( DefaultAcceptedStatesRequestViewData ) )]
	public class DefaultAcceptedStatesRequestViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region Variables

		// Variables for this viewmodel's properties
		private List<Ixtevo.RiaFramework.RiaViewData.EntityId> _stereotypeIds;

		private Boolean _isInput;


		#endregion

		#region Constructor

		public DefaultAcceptedStatesRequestViewModel()
		{
		}

		#endregion

		#region Public properties

		public List<Ixtevo.RiaFramework.RiaViewData.EntityId> StereotypeIds
		{
			get
			{
				return _stereotypeIds;
			}
			set
			{
				// The comparison is by reference, so adding to or removing from the current list
				// raises no event. Only a different list instance, or null, does.
				if( _stereotypeIds != value )
				{
					_stereotypeIds = value;
					Validate();					FirePropertyChanged( "StereotypeIds" );
				}
			}
		}

		public bool IsInput
		{
			get
			{
				return _isInput;
			}
			set
			{
				if( _isInput != value )
				{
					_isInput = value;
					Validate();					FirePropertyChanged( "IsInput" );
				}
			}
		}



		#endregion

		/// <summary>
		/// Both validators set a null error, so a full pass clears the errors for both property
		/// names.
		/// </summary>
		protected override void Validate()
		{
			ValidateStereotypeIds();
			ValidateIsInput();
		}
		
		private void ValidateStereotypeIds()
		{
			string error = null;
			SetValidationError( "StereotypeIds", error );
		}
		
		private void ValidateIsInput()
		{
			string error = null;
			SetValidationError( "IsInput", error );
		}
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			DefaultAcceptedStatesRequestViewData data = (DefaultAcceptedStatesRequestViewData)viewData;
			// The list reference is taken from the view data, so the model and the view data then
			// share one list, and later edits to it show up on both sides.
			StereotypeIds = data.StereotypeIds;
			IsInput = data.IsInput;
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			DefaultAcceptedStatesRequestViewData data = (DefaultAcceptedStatesRequestViewData)viewData;
			data.StereotypeIds = StereotypeIds;
			data.IsInput = IsInput;
		}

		/// <summary>
		/// The stereotype ids in the list are not reported here, only the model's own EntityId.
		/// </summary>
		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
			
		}
	}
	#endregion
}
