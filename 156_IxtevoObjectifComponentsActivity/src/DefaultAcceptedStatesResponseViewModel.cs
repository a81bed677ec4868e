/*
 * Carries a response made of an input flag and an owned list of child
 * DefaultAcceptedStatesViewModel items. The children live in a private ViewModelCollection and are
 * exposed only through a read-only wrapper, so they can only be added through
 * CreateItemInDefaultAcceptedStates or AddChild and removed through
 * RemoveItemFromDefaultAcceptedStates. On copy from view data, the collection rebuilds its
 * children from the child view data, and on copy to view data it produces a new list. GetChildren
 * adds these children to the base list so framework walks over the tree reach them.
 */
using System;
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
	#region Generated class ViewModel ActivityReport.DefaultAcceptedStatesResponse

	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( DefaultAcceptedStatesResponseViewData ) )]
	public class DefaultAcceptedStatesResponseViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region Variables

		// Variables for this viewmodel's properties
		private Boolean _isInput;

		// Variables for this viewmodel's child objects
		private readonly ViewModelCollection<DefaultAcceptedStatesViewModel> _defaultAcceptedStates = new ViewModelCollection<DefaultAcceptedStatesViewModel>();
		#endregion

		#region Constructor

		public DefaultAcceptedStatesResponseViewModel()
		{
			// The wrapper tracks the private collection live, so bindings see adds and removes
			// made through the methods below.
			DefaultAcceptedStates = new ReadOnlyObservableCollection<DefaultAcceptedStatesViewModel>( _defaultAcceptedStates );
		}

		#endregion

		#region Public properties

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

		#region Child ViewModels

		#region DefaultAcceptedStates

		/// <summary>
		/// The list of DefaultAcceptedStatesViewModels that belong exclusively to this ViewModel.
		/// </summary>
		public ReadOnlyObservableCollection<DefaultAcceptedStatesViewModel> DefaultAcceptedStates
		{ get; private set; }

		/// <summary>
		/// Creates a new DefaultAcceptedStatesViewModel and adds it to the DefaultAcceptedStates list automatically.
		/// </summary>
		public DefaultAcceptedStatesViewModel CreateItemInDefaultAcceptedStates( bool localInitialization)
		{
			DefaultAcceptedStatesViewModel viewModel;
			// A local child gets its entity id from this model's EntityId and this model as
			// parent. A remote child is built by ViewModelService with this model as context.
			if( localInitialization )
			{
				// Create model locally
				viewModel = new DefaultAcceptedStatesViewModel();
				viewModel.InitNew( EntityId, this );
			}
			else
			{
				// Create model remotely
				viewModel = ViewModelService.InitViewModel<DefaultAcceptedStatesViewModel>( this );
			}
				
			// The two-argument Add receives the parent along with the child, unlike the
			// one-argument Add used in AddChild.
			_defaultAcceptedStates.Add( this, viewModel );
			return viewModel;
		}

		/// <summary>
		/// Removes a DefaultAcceptedStatesViewModel from the DefaultAcceptedStates list.
		/// </summary>
		public void RemoveItemFromDefaultAcceptedStates( DefaultAcceptedStatesViewModel item )
		{
			_defaultAcceptedStates.Remove( item );
		}
		
		#endregion
		#endregion

		protected override void Validate()
		{
			ValidateIsInput();
			ValidateDefaultAcceptedStates();
		}
		
		private void ValidateIsInput()
		{
			string error = null;
			SetValidationError( "IsInput", error );
		}
		
		/// <summary>
		/// The base list comes first and the owned children follow it in collection order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange( _defaultAcceptedStates.Cast<ViewModel>() );
			return children;
		}
		
		/// <summary>
		/// Only the "DefaultAcceptedStates" name is routed to the owned collection, and the cast
		/// throws if the child is of another type. In both branches the parent link is set
		/// afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if( propertyName == "DefaultAcceptedStates" )
			{
				_defaultAcceptedStates.Add( ( DefaultAcceptedStatesViewModel )childViewModel );
			}
			else
			{
				base.AddChild( childViewModel, propertyName );
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			DefaultAcceptedStatesResponseViewData data = (DefaultAcceptedStatesResponseViewData)viewData;
			IsInput = data.IsInput;
			// IsInput is set before the children are rebuilt, so its validation and change event
			// run first.
			_defaultAcceptedStates.CopyFromViewDataCollection( this, data.DefaultAcceptedStates );
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			DefaultAcceptedStatesResponseViewData data = (DefaultAcceptedStatesResponseViewData)viewData;
			data.IsInput = IsInput;
			
			// Create new list and copy viewdata from children
			data.DefaultAcceptedStates = _defaultAcceptedStates.GetViewDataCollection<DefaultAcceptedStatesViewData>();
			
		}

		/// <summary>
		/// Child ids are not reported here. Children are reached through GetChildren.
		/// </summary>
		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
			
		}
		
		private void ValidateDefaultAcceptedStates()
		{
			string error = null;
			SetValidationError( "DefaultAcceptedStates", error );
		}
	}
	#endregion
}
