namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Collections.ObjectModel;
	using System.Collections;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
	
	/// <summary>View model for accessing the view data CustomizedViewTypePathViewData.</summary>
	[ViewModel(typeof(CustomizedViewTypePathViewData))]	
	public class CustomizedViewTypePathViewModel : ValidatingViewModel
	{
		private Guid _pathUuid;
		private Guid _customizedPathUuid;
		private readonly ViewModelCollection<CustomizedViewTypePathViewModel> _customizedViewTypePaths = new ViewModelCollection<CustomizedViewTypePathViewModel>();
		
		///<summary>Constructor initializes all properties.</summary>
		public CustomizedViewTypePathViewModel()
		{
			// The read-only wrapper lets bindings observe the list while only the Create and
			// Remove methods below can change it.
			CustomizedViewTypePaths = new ReadOnlyObservableCollection<CustomizedViewTypePathViewModel>(_customizedViewTypePaths);
			// Registers the child collection so changes in nested paths reach this view model as
			// well.
			ObserveChildren(_customizedViewTypePaths);
		}
				
		/// <summary>The property PathUuid provides PathUuid.</summary>
		public Guid PathUuid
		{
			get { return _pathUuid; }
			set 
			{ 
				// The equality check keeps an unchanged value from re-running validation and
				// raising a change notification.
				if (_pathUuid != value)
				{
					_pathUuid = value;
					Validate();
					FirePropertyChanged("PathUuid");
				}
			}
		}
		
		/// <summary>The property CustomizedPathUuid provides CustomizedPathUuid.</summary>
		public Guid CustomizedPathUuid
		{
			get { return _customizedPathUuid; }
			set 
			{ 
				if (_customizedPathUuid != value)
				{
					_customizedPathUuid = value;
					Validate();
					FirePropertyChanged("CustomizedPathUuid");
				}
			}
		}
		
		/// <summary>The property CustomizedViewTypePaths provides the model data for the CustomizedViewTypePath containment.</summary>
		public ReadOnlyObservableCollection<CustomizedViewTypePathViewModel> CustomizedViewTypePaths { get; private set; }
		
		/// <summary>Invoke this method to create and initialize a new item.</summary>
		/// <param name="localInitialization">Determines the initialization depth.</param>
		/// <returns>The new item.</returns>
		public CustomizedViewTypePathViewModel CreateItemInCustomizedViewTypePaths(bool localInitialization)
		{
			CustomizedViewTypePathViewModel item;
			
			// True builds the item here under this view model's EntityId; false leaves creation
			// and initialization to the view model service.
			if (localInitialization)
			{
				item = new CustomizedViewTypePathViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<CustomizedViewTypePathViewModel>(this);
			}
			// The item is added with this view model passed as owner, unlike AddChild, which sets
			// the parent itself after adding.
			_customizedViewTypePaths.Add(this, item);
			return item;
		}
		
		/// <summary>Invoke this method to remove an item from the collection.</summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromCustomizedViewTypePaths(CustomizedViewTypePathViewModel item)
		{
			_customizedViewTypePaths.Remove(item);
		}
		
		/// <summary>Validates the whole view model object and its children.</summary>
		protected override void Validate()
		{
			// Each Validate method sets a null message, so this only clears earlier errors for
			// these properties.
			ValidatePathUuid();
			ValidateCustomizedPathUuid();
			ValidateCustomizedViewTypePaths();
		}
		
		/// <summary>Validate the value of the PathUuid property.</summary>
		private void ValidatePathUuid()
		{
			string message = null;
			SetValidationError("PathUuid", message);
		}
		
		/// <summary>Validate the value of the CustomizedPathUuid property.</summary>
		private void ValidateCustomizedPathUuid()
		{
			string message = null;
			SetValidationError("CustomizedPathUuid", message);
		}
		
		/// <summary>Returns a list of all active children. Any child will be validated and accepted.</summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// Nested paths are returned as children, so validation and acceptance reach every
			// level of the tree.
			children.AddRange(_customizedViewTypePaths.Cast<ViewModel>());
			return children;
		}
		
		/// <summary>This method is called in <see cref="InitializeFromViewData">InitFromViewData</see> 
		/// as a hook for derived implementations to add a new child to the view model.</summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "CustomizedViewTypePaths")
			{
				_customizedViewTypePaths.Add((CustomizedViewTypePathViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent is set for every child, including those handed on to the base class.
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>Transfers the provided view data object into the live model data.</summary>		
		protected override void CopyFromViewData(ViewData viewData)
		{
			CustomizedViewTypePathViewData customizedViewTypePathViewData = (CustomizedViewTypePathViewData)viewData;
			PathUuid = customizedViewTypePathViewData.PathUuid;
			CustomizedPathUuid = customizedViewTypePathViewData.CustomizedPathUuid;
			// The nested collection is copied last, after the two identifiers have been set.
			_customizedViewTypePaths.CopyFromViewDataCollection(this, customizedViewTypePathViewData.CustomizedViewTypePaths);
		}
		
		/// <summary>Transfers the live model data into the provided view data object.</summary>		
		protected override void CopyToViewData(ViewData viewData)
		{
			CustomizedViewTypePathViewData customizedViewTypePathViewData = (CustomizedViewTypePathViewData)viewData;
			customizedViewTypePathViewData.PathUuid = PathUuid;
			customizedViewTypePathViewData.CustomizedPathUuid = CustomizedPathUuid;
			customizedViewTypePathViewData.CustomizedViewTypePaths = _customizedViewTypePaths.GetViewDataCollection<CustomizedViewTypePathViewData>();
		}
		
		/// <summary>Called in order to determine which entities will be observed. EntityChanges inside and outside the ViewModel are then also propagated into the ViewModel.</summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A new view model without an entity yields nothing, so nothing is observed.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		/// <summary>Validates the child collection.</summary>
		private void ValidateCustomizedViewTypePaths()
		{
			string message = null;
			SetValidationError("CustomizedViewTypePaths", message);
		}
	}
}
