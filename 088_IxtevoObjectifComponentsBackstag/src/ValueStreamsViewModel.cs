/*
 * Holds a named list of value stream child view models and the detail view choice that drives what
 * each child loads. Children enter the list through CreateItemInContainedValueStreams, AddChild or
 * the collection copy in CopyFromViewData, and ContainedValueStreams exposes the same items
 * read-only. CopyFromViewData fills the children first, then picks or reapplies a detail view
 * selection, which refreshes each child's content and sets InitialContentLoaded.
 */
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// Represents a container for <see cref="ValueStreamsViewValueStreamViewModel"/> elements
	/// </summary>
	[ViewModel( typeof( BackstageViewDatas::ValueStreamsViewData ) )]
	public partial class ValueStreamsViewModel : ValidatingViewModel
	{
		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ( _name != value )
				{
					_name = value;
					Validate();
                    FirePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Set by RefreshDetailItems; children read it in their own CopyFromViewData to decide
		/// whether to load content right away.
		/// </summary>
		internal bool InitialContentLoaded { get; set; }

		public ReadOnlyObservableCollection<ValueStreamsViewValueStreamViewModel> ContainedValueStreams { get; private set; }

		public ValueStreamsViewValueStreamViewModel CreateItemInContainedValueStreams( bool localInitialization )
		{
			// With localInitialization, the child is built here with this view model's EntityId
			// and this as its parent; otherwise ViewModelService creates it. Either way it lands
			// in the shared collection, so ContainedValueStreams shows it at once.
			ValueStreamsViewValueStreamViewModel newItem;
			if ( localInitialization )
			{
				newItem = new ValueStreamsViewValueStreamViewModel();
				newItem.InitNew( this.EntityId, this );
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ValueStreamsViewValueStreamViewModel>( this );
			}
			_containedValueStreams.Add( this, newItem );
			return newItem;
		}

		private readonly ViewModelCollection<ValueStreamsViewValueStreamViewModel> _containedValueStreams = new ViewModelCollection<ValueStreamsViewValueStreamViewModel>();
		
		public ValueStreamsViewModel()
		{
			// The wrapper is built over the private collection, so the public view follows every
			// Add and Remove.
			this.ContainedValueStreams = new ReadOnlyObservableCollection<ValueStreamsViewValueStreamViewModel>( _containedValueStreams );
			ObserveChildren( _containedValueStreams );
		}

		/// <summary>
		/// Validates the property values.
		/// </summary>
		protected override void Validate()
		{
			// Checks from both partial files run; none of them sets a message, so each call clears
			// the errors of these properties.
			ValidateName();
			ValidateContainedValueStreams();
			ValidateAvailableDetailViewItemNames();
			ValidateInitialContentLoaded();
			ValidateSelectedDetailViewItemName();
		}

		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError( "Name", errorMessage );
		}

		private void ValidateContainedValueStreams()
		{
			string errorMessage = null;
			SetValidationError( "ContainedValueStreams", errorMessage );
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange( from child in _containedValueStreams select (ViewModel)child );
			return children;
		}

		/// <summary>
		/// Children under ContainedValueStreams go into the item collection, and any other property
		/// name goes to the base class; the parent link is set in both cases.
		/// </summary>
		protected override void AddChild( ViewModel childViewModel, string propertyName )
		{
			if ( propertyName == "ContainedValueStreams" )
			{
				_containedValueStreams.Add( (ValueStreamsViewValueStreamViewModel)childViewModel );
			}
			else
			{
				base.AddChild( childViewModel, propertyName );
			}
			childViewModel.SetParentViewModel( this );
		}

		protected override void CopyFromViewData( ViewData viewData )
		{
			BackstageViewDatas::ValueStreamsViewData data = (BackstageViewDatas::ValueStreamsViewData)viewData;

			this.Name = data.Name;
            this.AvailableDetailViewItemNames = data.AvailableDetailViewItemNames;
			// Children are copied before the selection below, because changing
			// SelectedDetailViewItemName refreshes every contained item, and the list must be
			// complete by then.
			_containedValueStreams.CopyFromViewDataCollection<BackstageViewDatas::ValueStreamsViewValueStreamViewData>( this, data.ContainedValueStreams );

			// With no selection yet, the default detail item wins if it is offered, else the first
			// name in the list; an empty list leaves the selection null and loads nothing. When a
			// selection already exists, the setter would see no change, so the refresh is called
			// directly.
			if ( SelectedDetailViewItemName == null )
            {
                if (this.AvailableDetailViewItemNames.Contains(DefaultDetailItem_FullTypeName))
                {
                    this.SelectedDetailViewItemName = DefaultDetailItem_FullTypeName;
                }
                else if (this.AvailableDetailViewItemNames.Any())
                {                    
                    this.SelectedDetailViewItemName = this.AvailableDetailViewItemNames.FirstOrDefault();
                }
			}
            else
            {
                this.RefreshDetailItems();
            }
            FirePropertyChanged( nameof(Color) );
		}

		protected override void CopyToViewData( ViewData viewData )
		{
			BackstageViewDatas::ValueStreamsViewData data = (BackstageViewDatas::ValueStreamsViewData)viewData;
			data.Name = this.Name;
			// Only the name and the items go back into the view data; the available names and the
			// selection stay on the view model.
			data.ContainedValueStreams = _containedValueStreams.GetViewDataCollection<BackstageViewDatas::ValueStreamsViewValueStreamViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ( this.EntityId != null )
			{
				yield return this.EntityId;
			}
		}

		/// <summary>
		/// Removing from the private collection also removes the item from ContainedValueStreams.
		/// </summary>
		public void RemoveItemFromContainedValueStreams( ValueStreamsViewValueStreamViewModel item )
		{
			this._containedValueStreams.Remove( item );
		}
	}
}
