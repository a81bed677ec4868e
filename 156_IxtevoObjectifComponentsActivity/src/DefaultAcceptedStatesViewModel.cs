/*
 * Carries one stereotype id and the accepted port states for it, which are held as owned child
 * view models. The children sit in a private ViewModelCollection exposed through a read-only
 * wrapper, and change only through CreateItemInAcceptedStates, RemoveItemFromAcceptedStates or
 * AddChild. Copying from view data sets the stereotype id and rebuilds the children. Copying to
 * view data writes the id and a freshly built child list. Observed entities are the model's own id
 * and the stereotype id when they are set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	#region Generated class ViewModel ActivityReport.DefaultAcceptedStates

	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( DefaultAcceptedStatesViewData ) )]
	public class DefaultAcceptedStatesViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region Variables

		// Variables for this viewmodel's properties
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereotypeId;

		// Variables for this viewmodel's child objects
		private readonly ViewModelCollection<AcceptedActivityPortStateViewModel> _acceptedStates = new ViewModelCollection<AcceptedActivityPortStateViewModel>();
		#endregion

		#region Constructor

		public DefaultAcceptedStatesViewModel()
		{
			// The wrapper reflects the readonly private collection live, so bindings see every add
			// and remove.
			AcceptedStates = new ReadOnlyObservableCollection<AcceptedActivityPortStateViewModel>( _acceptedStates );
		}

		#endregion

		#region Public properties

		public Ixtevo.RiaFramework.RiaViewData.EntityId StereotypeId
		{
			get
			{
				return _stereotypeId;
			}
			set
			{
				// The value is always stored and revalidated. "StereotypeId" fires only when the
				// id differs while ignoring version, so an id that changes only in version is
				// replaced without an event.
				Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _stereotypeId;
				_stereotypeId = value;
				Validate();
				if( (oldValue == null && _stereotypeId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereotypeId)) )
				{
					FirePropertyChanged( "StereotypeId" );
				}
			}
		}

		#endregion

		#region Child ViewModels

		#region AcceptedStates

		/// <summary>
		/// The list of AcceptedActivityPortStateViewModels that belong exclusively to this ViewModel.
		/// </summary>
		public ReadOnlyObservableCollection<AcceptedActivityPortStateViewModel> AcceptedStates
		{ get; private set; }

		/// <summary>
		/// Creates a new AcceptedActivityPortStateViewModel and adds it to the AcceptedStates list automatically.
		/// </summary>
		public AcceptedActivityPortStateViewModel CreateItemInAcceptedStates( bool localInitialization)
		{
			AcceptedActivityPortStateViewModel viewModel;
			// When local is chosen, the child is built here with this model's EntityId and this
			// model as parent. Otherwise ViewModelService creates it with this model as context.
			if( localInitialization )
			{
				// Create model locally
				viewModel = new AcceptedActivityPortStateViewModel();
				viewModel.InitNew( EntityId, this );
			}
			else
			{
				// Create model remotely
				viewModel = ViewModelService.InitViewModel<AcceptedActivityPortStateViewModel>( this );
			}
				
			// Both paths end here, so the returned child is already in AcceptedStates.
			_acceptedStates.Add( this, viewModel );
			return viewModel;
		}

		/// <summary>
		/// Removes a AcceptedActivityPortStateViewModel from the AcceptedStates list.
		/// </summary>
		public void RemoveItemFromAcceptedStates( AcceptedActivityPortStateViewModel item )
		{
			_acceptedStates.Remove( item );
		}
		
		#endregion
		#endregion

		protected override void Validate()
		{
			ValidateStereotypeId();
			ValidateAcceptedStates();
		}
		
		private void ValidateStereotypeId()
		{
			string error = null;
			SetValidationError( "StereotypeId", error );
		}
		
		/// <summary>
		/// The owned children are appended after whatever the base class returns.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange( _acceptedStates.Cast<ViewModel>() );
			return children;
		}
		
		/// <summary>
		/// Any property name other than "AcceptedStates" is handed to the base class. The parent
		/// link is set in both cases, after the child is stored.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if( propertyName == "AcceptedStates" )
			{
				_acceptedStates.Add( ( AcceptedActivityPortStateViewModel )childViewModel );
			}
			else
			{
				base.AddChild( childViewModel, propertyName );
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			DefaultAcceptedStatesViewData data = (DefaultAcceptedStatesViewData)viewData;
			StereotypeId = data.StereotypeId;
			// The stereotype id is assigned first, so its validation and change event run before
			// the children are rebuilt.
			_acceptedStates.CopyFromViewDataCollection( this, data.AcceptedStates );
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			DefaultAcceptedStatesViewData data = (DefaultAcceptedStatesViewData)viewData;
			data.StereotypeId = StereotypeId;
			
			// Create new list and copy viewdata from children
			data.AcceptedStates = _acceptedStates.GetViewDataCollection<AcceptedActivityPortStateViewData>();
			
		}

		/// <summary>
		/// For example, with both ids set this yields EntityId and then StereotypeId. The ids of
		/// the children are not included.
		/// </summary>
		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
			if( StereotypeId != null )
				yield return StereotypeId;
			
		}
		
		private void ValidateAcceptedStates()
		{
			string error = null;
			SetValidationError( "AcceptedStates", error );
		}
	}
	#endregion
}
