/*
 * Describes a relationship query: a context entity id plus a list of
 * QueryRelationshipInformationItemModel children, mirrored to and from
 * QueryRelationshipInformationData. CopyFromViewData sets the context id through its property,
 * which validates and may raise a change, then fills the item collection; CopyToViewData writes
 * both back. Items can also be created one at a time or attached by property name through
 * AddChild. RelationshipBrowserViewModel sends an instance of this model to the relationship
 * browser service when it refreshes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(QueryRelationshipInformationData))]
    public class QueryRelationshipInformationModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for ContextEntityId; it is changed only through the property setter, so
        /// every assignment is validated.
        /// </summary>
        private EntityId _contextEntityId;

        /// <summary>
        /// Backing store for the query items; the public wrapper and the tree methods read from it.
        /// </summary>
        private readonly ViewModelCollection<QueryRelationshipInformationItemModel> _queryRelationshipInformationItems = 
            new ViewModelCollection<QueryRelationshipInformationItemModel>();
        #endregion Fields

        #region Constructors

        public QueryRelationshipInformationModel()
        {
            // The read-only wrapper is a live view, so items added to the private collection later
            // appear through it.
            QueryRelationshipInformationItems = 
                new ReadOnlyObservableCollection<QueryRelationshipInformationItemModel>(_queryRelationshipInformationItems);
        }
        #endregion Constructors

        #region Validation

        protected override void Validate()
        {

            // The context id is validated before the items, and each step sets a null error for
            // its own key.
            ValidateContextEntityId();

            ValidateQueryRelationshipInformationItems();
        }
        #endregion Validation

        #region CopyFromViewData
        protected override void CopyFromViewData(ViewData viewData)
        {
            var queryRelationshipInformationData = (QueryRelationshipInformationData)viewData;
            // Assigning through the property rather than the field runs Validate and the
            // version-insensitive change check. This happens before the items are copied.
            ContextEntityId = queryRelationshipInformationData.ContextEntityId;
            _queryRelationshipInformationItems.CopyFromViewDataCollection(this, queryRelationshipInformationData.QueryRelationshipInformationItems);
        }

        #endregion CopyFromViewData

        #region CopyToViewData
        protected override void CopyToViewData(ViewData viewData)
        {
            var queryRelationshipInformationData = (QueryRelationshipInformationData)viewData;
        queryRelationshipInformationData.ContextEntityId =ContextEntityId;
      // Replaces the view data's item collection with one built from the current items.
      queryRelationshipInformationData.QueryRelationshipInformationItems =_queryRelationshipInformationItems.GetViewDataCollection<QueryRelationshipInformationItemData>();
        }
        #endregion CopyToViewData

        #region GetObservedEntityIds
        /// <summary>
        /// Yields EntityId first and then ContextEntityId, skipping any that is null. There is no
        /// deduplication: with both set, two ids are yielded even if they are equal; with only
        /// ContextEntityId set, just that one is yielded.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextEntityId != null)
            {
                yield return ContextEntityId;
            }
        }
        #endregion GetObservedEntityIds
                
        
        public EntityId ContextEntityId
        {
            get => _contextEntityId;
            set
            {
                // The old value is kept so the comparison below can still run after the field and
                // the validation state have been updated.
                EntityId valueId = _contextEntityId;

                _contextEntityId = value;
                // Validate runs on every assignment, including one that repeats the current id.
                Validate();

                // The change is raised when the id goes from null to a value, or when the old id
                // differs from the new one ignoring version. Replacing an id with the same entity
                // at another version raises nothing, and null to null raises nothing.
                if (valueId == null && _contextEntityId != null || (valueId != null && !valueId.EqualsIgnoreVersion(_contextEntityId)))
                {
                    FirePropertyChanged("ContextEntityId");
                }
            }
        }

        #region ContextEntityIdValidation

        private void ValidateContextEntityId()
        {
            string validationError = null;
            SetValidationError("ContextEntityId", validationError);
        }

        #endregion ContextEntityIdValidation
        
                #region ViewModelTree
        
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
// Base children first, then the query items in collection order.
children.AddRange(_queryRelationshipInformationItems.Cast<ViewModel>());
return children;
        }
        
        /// <summary>
        /// Only "QueryRelationshipInformationItems" stores the child here, and the cast throws for
        /// any other child type. Other names go to the base. The parent link is set after the
        /// switch in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                              case "QueryRelationshipInformationItems":
                    _queryRelationshipInformationItems.Add((QueryRelationshipInformationItemModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion ViewModelTree
        
        #region QueryRelationshipInformationItems
        
        private void ValidateQueryRelationshipInformationItems()
        {
            string validationError = null;
            SetValidationError("QueryRelationshipInformationItems", validationError);
        }

        public ReadOnlyObservableCollection<QueryRelationshipInformationItemModel> QueryRelationshipInformationItems { get; private set; }

        /// <summary>
        /// Creates an item in the related element and adds it to the QueryRelationshipInformationItems collection.
        /// </summary>
        /// <param name="localInitialization">true, if the initialization of the Relationship component items should not call a server method; otherwise, false.</param>
        /// <returns>
        /// The created and added item.
        /// </returns>
                        
        public QueryRelationshipInformationItemModel CreateItemInQueryRelationshipInformationItems(bool localInitialization = true)
        {
            // localInitialization defaults to true, so a call with no argument builds the item on
            // the client through InitNew with this model's EntityId. Passing false delegates
            // creation to ViewModelService.
            QueryRelationshipInformationItemModel queryRelationshipInformationItem;

            if (localInitialization)
            {
                queryRelationshipInformationItem = new QueryRelationshipInformationItemModel();
                queryRelationshipInformationItem.InitNew(EntityId, this);
            }
            else
            {
                queryRelationshipInformationItem = ViewModelService.InitViewModel<QueryRelationshipInformationItemModel>(this, 0);
            }

            // The item is added only after initialization, and this model is passed along with it.
            _queryRelationshipInformationItems.Add(this, queryRelationshipInformationItem);

            return queryRelationshipInformationItem;
        }

        /// <summary>
        /// Removes the passed item from the QueryRelationshipInformationItems collection.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void RemoveItemFromQueryRelationshipInformationItems(QueryRelationshipInformationItemModel item)
        {
            // Only removes the item from the local collection.
            _queryRelationshipInformationItems.Remove(item);
        }
        #endregion QueryRelationshipInformationItems
    }
}
