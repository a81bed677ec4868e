// auto generated

#region Model

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{	
	/// <summary>
	/// Container view model for all possible customized view types
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(AvailableCustomizedViewTypesData))]
	public class AvailableCustomizedViewTypesModel : ViewModel
	{
		

#region Members
		
		
		
		private string _contextElementName;

		private EntityId _contextElementId;
		
		/// <summary>
		/// Contains all child view models of type AvailableCustomizedViewTypeModel
		/// </summary>
		private readonly ViewModelCollection<AvailableCustomizedViewTypeModel> _availableCustomizedViewTypes = new ViewModelCollection<AvailableCustomizedViewTypeModel>();

		/// <summary>
		/// all available customized view types
		/// </summary>
		public ReadOnlyObservableCollection<AvailableCustomizedViewTypeModel> AvailableCustomizedViewTypes { get; private set; }

		/// <summary>
		/// Creates a new item and adds it to AvailableCustomizedViewTypes.
		/// </summary>
		/// <param name="localInitialization">True to initialize the item locally, false to initialize it through the view model service.</param>
		/// <returns>The new item.</returns>
		public AvailableCustomizedViewTypeModel CreateItemInAvailableCustomizedViewTypes(bool localInitialization)
		{
			// localInitialization true builds and initializes the item here, with this model's
			// EntityId as its id and this model as its parent; false leaves both to
			// ViewModelService with no conversation data.
			AvailableCustomizedViewTypeModel item;
			if (localInitialization)
			{
				item = new AvailableCustomizedViewTypeModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AvailableCustomizedViewTypeModel>(this, 0, null);
			}
			// The item is only registered here, after initialization on either path, so
			// AvailableCustomizedViewTypes never shows a half-initialized entry.
			_availableCustomizedViewTypes.Add(this, item);
			return item;
		}

		/// <summary>
		/// Removes the given item from AvailableCustomizedViewTypes.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		public void RemoveItemFromAvailableCustomizedViewTypes(AvailableCustomizedViewTypeModel item)
		{
			// Removes the item from the backing collection, so the read-only
			// AvailableCustomizedViewTypes and GetChildren no longer list it.
			_availableCustomizedViewTypes.Remove(item);
		}
		
		/// <summary>
		/// Contains all child view models of type AvailableQueryInstanceModel
		/// </summary>
		private readonly ViewModelCollection<AvailableQueryInstanceModel> _availableQueryInstances = new ViewModelCollection<AvailableQueryInstanceModel>();
		
#endregion
	
		
#region Constructors

		/// <summary>
		/// Creates a new ViewModel based on the underlying ViewData
		/// </summary>
		public AvailableCustomizedViewTypesModel() : base()
		{
			// Initialize the read only collections
			AvailableCustomizedViewTypes = new ReadOnlyObservableCollection<AvailableCustomizedViewTypeModel>(this._availableCustomizedViewTypes); 
			// Both read-only wrappers are bound to the private collections, so they reflect every
			// later Add and Remove without being rebuilt.
			AvailableQueryInstances = new ReadOnlyObservableCollection<AvailableQueryInstanceModel>(this._availableQueryInstances); 
		}


#endregion
		
#region IParentViewModel implementation

		/// <summary>
		/// Returns all child ViewModels of this instance.
		/// </summary>
		/// <returns>All child view models.</returns>
		protected override List<ViewModel> GetChildren()
		{
			// Children from the base class come first, then list types, then query instances;
			// callers walking the tree see them in that order.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_availableCustomizedViewTypes.Cast<ViewModel>());
			children.AddRange(_availableQueryInstances.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Adds a new child to the internal collection with the given property name.
		/// </summary>
		/// <param name="childViewModel">The child to be added.</param>
		/// <param name="propertyName">Name of the property in the parentModel that takes the actual childModel.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name must exactly match a collection property; any other name goes to
			// the base class unchanged.
			if (propertyName == "AvailableCustomizedViewTypes")
				_availableCustomizedViewTypes.Add((AvailableCustomizedViewTypeModel)childViewModel);
			else if (propertyName == "AvailableQueryInstances")
				_availableQueryInstances.Add((AvailableQueryInstanceModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			// The parent is set on every path, including the base fallback, so a child added under
			// an unknown name still points back here.
			childViewModel.SetParentViewModel(this);
		}
		
#endregion

#region IViewModelOperations implementation

		/// <summary>
		/// Copys the public properties from the given view data to the view models public properties.
		/// </summary>
		/// <param name="viewData">View data to get the properties from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if a different view data type is passed in, so the
			// ViewModelAttribute type and this cast must agree.
			AvailableCustomizedViewTypesData viewDataCasted = (AvailableCustomizedViewTypesData)viewData;
			this.ContextElementName = viewDataCasted.ContextElementName;
			this.ContextElementId = viewDataCasted.ContextElementId;
			// Both collections are refilled from the view data, with this model as their parent.
			this._availableCustomizedViewTypes.CopyFromViewDataCollection<AvailableCustomizedViewTypeData>(this, viewDataCasted.AvailableCustomizedViewTypes);
			this._availableQueryInstances.CopyFromViewDataCollection<AvailableQueryInstanceData>(this, viewDataCasted.AvailableQueryInstances);
		}

		/// <summary>
		/// Gets the entity ids of all entities the modelcontext has to observe. E.g. the model context adds the corresponding view model to the to observe queue.
		/// </summary>
		/// <returns>Entity ids of the entities the model context has to observe.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The context element id is observed as well, so changes to that entity also reach
			// this model; null ids are skipped.
			if (this.EntityId != null) yield return this.EntityId;
			if (this.ContextElementId != null) yield return this.ContextElementId;
		}

#endregion
	
		
#region Properties  

		/// <summary>
		/// all available query instances
		/// </summary>
		public ReadOnlyObservableCollection<AvailableQueryInstanceModel> AvailableQueryInstances  { get; private set; } 

		/// <summary>
		/// Creates a new item and adds it to AvailableQueryInstances.
		/// </summary>
		/// <param name="localInitialization">True to initialize the item locally, false to initialize it through the view model service.</param>
		/// <returns>The new item.</returns>
		public AvailableQueryInstanceModel CreateItemInAvailableQueryInstances(bool localInitialization)
		{
			// Same creation rule as CreateItemInAvailableCustomizedViewTypes: local init uses this
			// model's EntityId and parent, otherwise ViewModelService does the init.
			AvailableQueryInstanceModel item;
			if (localInitialization)
			{
				item = new AvailableQueryInstanceModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AvailableQueryInstanceModel>(this, 0, null);
			}
			// The item is added only after it is initialized, on either path.
			_availableQueryInstances.Add(this, item);
			return item;
		}

		/// <summary>
		/// Removes the given item from AvailableQueryInstances.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		public void RemoveItemFromAvailableQueryInstances(AvailableQueryInstanceModel item)
		{
			_availableQueryInstances.Remove(item);
		}
		
		public string ContextElementName 
		{ 
			get { return _contextElementName; }
			internal set
			{
				// Ordinal string comparison; setting the same text again raises no
				// PropertyChanged.
				if (_contextElementName != value) 
				{ 
					_contextElementName = value; 
					FirePropertyChanged("ContextElementName"); 
				} 
			}
		}
		
		public EntityId ContextElementId 
		{ 
			get { return _contextElementId; }
			internal set
			{
				// The field is always overwritten, but the event fires only when the id really
				// differs. Ids that differ only in version count as equal, so a version-only
				// change is stored silently.
				EntityId currentValue = _contextElementId; 
				_contextElementId = value; 
				// A change from non-null to null fires the event, because
				// EqualsIgnoreVersion(null) is false, and null to null does not. This assumes
				// EqualsIgnoreVersion returns false for null.
				if ((currentValue == null && _contextElementId != null) || (currentValue != null && !currentValue.EqualsIgnoreVersion( _contextElementId))) 
				{ 
					FirePropertyChanged("ContextElementId"); 
				} 
			}
		}
		
#endregion
	}
}

#endregion
