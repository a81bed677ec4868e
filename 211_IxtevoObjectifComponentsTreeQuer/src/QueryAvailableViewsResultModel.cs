// auto generated

#region Model

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{	
	/// <summary>
	/// Die ViewModel für das Laden von Editoren für eine bzw. mehrere Entities
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(QueryAvailableViewsResultData))]
	public class QueryAvailableViewsResultModel : ValidatingViewModel
	{
		

#region Members
		
		
		/// <summary>
		/// Contains all child view models of type AvailableCustomizedViewTypesModel
		/// </summary>
		private readonly ViewModelCollection<AvailableCustomizedViewTypesModel> _entitiesWithViews = new ViewModelCollection<AvailableCustomizedViewTypesModel>();

		/// <summary>
		/// Enthält alle auf übergebenen Entities verfügbaren Sichten
		/// </summary>
		public ReadOnlyObservableCollection<AvailableCustomizedViewTypesModel> EntitiesWithViews { get; private set; }

		/// <summary>
		/// Creates a new item and adds it to EntitiesWithViews.
		/// </summary>
		/// <param name="localInitialization">True to initialize the item locally, false to initialize it through the view model service.</param>
		/// <returns>The new item.</returns>
		public AvailableCustomizedViewTypesModel CreateItemInEntitiesWithViews(bool localInitialization)
		{
			// localInitialization true builds the child here with this model's EntityId and
			// parent; false leaves both to ViewModelService with no conversation data.
			AvailableCustomizedViewTypesModel item;
			if (localInitialization)
			{
				item = new AvailableCustomizedViewTypesModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AvailableCustomizedViewTypesModel>(this, 0, null);
			}
			// The child is added only after it is initialized, so EntitiesWithViews never lists a
			// half-built item.
			_entitiesWithViews.Add(this, item);
			return item;
		}

		/// <summary>
		/// Removes the given item from EntitiesWithViews.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		public void RemoveItemFromEntitiesWithViews(AvailableCustomizedViewTypesModel item)
		{
			// Removing the child also takes it out of GetChildren.
			_entitiesWithViews.Remove(item);
		}
		
#endregion
	
		
#region Constructors

		/// <summary>
		/// Creates a new ViewModel based on the underlying ViewData
		/// </summary>
		public QueryAvailableViewsResultModel() : base()
		{
			// Initialize the read only collections
			EntitiesWithViews = new ReadOnlyObservableCollection<AvailableCustomizedViewTypesModel>(this._entitiesWithViews); 
		}


#endregion
	
#region Validation

		/// <summary>
		/// Validates this ViewModel and all public properties. The
		/// result will be stored in the validationResults member.
		/// </summary>
		protected override void Validate()
		{
			ValidateEntitiesWithViews();
		}


		private void ValidateEntitiesWithViews()
		{
			
			string validationMessage = null;

			// Validation für EntitiesWithViews abschließen.
			SetValidationError("EntitiesWithViews", validationMessage);
		}

#endregion
	
#region IParentViewModel implementation

		/// <summary>
		/// Returns all child ViewModels of this instance.
		/// </summary>
		/// <returns>All child view models.</returns>
		protected override List<ViewModel> GetChildren()
		{
			// Base children come first, then the per-entity containers.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_entitiesWithViews.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Adds a new child to the internal collection with the given property name.
		/// </summary>
		/// <param name="childViewModel">The child to be added.</param>
		/// <param name="propertyName">Name of the property in the parentModel that takes the actual childModel.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the exact name "EntitiesWithViews" goes to the local collection; other names go
			// to the base class.
			if (propertyName == "EntitiesWithViews")
				_entitiesWithViews.Add((AvailableCustomizedViewTypesModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			// The parent is set on both paths.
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
			// The cast throws for a different view data type. Each container is rebuilt with this
			// model as its parent.
			QueryAvailableViewsResultData viewDataCasted = (QueryAvailableViewsResultData)viewData;
			this._entitiesWithViews.CopyFromViewDataCollection<AvailableCustomizedViewTypesData>(this, viewDataCasted.EntitiesWithViews);
		}

		/// <summary>
		/// Copys the public properties from the view model to the given view datas public properties.
		/// </summary>
		/// <param name="viewData">View data to set the properties to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			// Nothing is written back; the result is load-only, and only the cast checks the type.
			QueryAvailableViewsResultData viewDataCasted = (QueryAvailableViewsResultData)viewData;
		}

		/// <summary>
		/// Gets the entity ids of all entities the modelcontext has to observe. E.g. the model context adds the corresponding view model to the to observe queue.
		/// </summary>
		/// <returns>Entity ids of the entities the model context has to observe.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this model's own id is observed; each child reports its own ids.
			if (this.EntityId != null) yield return this.EntityId;
		}

#endregion
	}
}

#endregion
