using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Viewmodel for the ViewData <see cref="QueryRelationshipPropertiesViewData"/>.
	/// </summary>
	[ViewModel(typeof(QueryRelationshipPropertiesViewData))]
    public class QueryRelationshipPropertiesViewModel : ValidatingViewModel
    {
        #region ContextElementId Property

        private EntityId _contextElementId;

        /// <summary>
        /// Provides access to the context element id.
        /// </summary>
        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            set
            {
                EntityId oldValue = _contextElementId;
                _contextElementId = value;
                
                // Validate runs before the change check, so it also runs when the id is unchanged
                // or differs only in version.
                Validate();

                if ((oldValue == null && _contextElementId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        #endregion

        #region QueryProperties Collection

        /// <summary>
        /// Stores the created query properties items as a read only collection.
        /// </summary>
        public ReadOnlyObservableCollection<QueryPropertiesViewModel> QueryProperties { get; private set; }

		/// <summary>
		/// Creates a new item in <see cref="QueryProperties"/>.
		/// </summary>
		/// <param name="localInitialization">true, if initialization is done on client; false, if done on server.</param>
		/// <returns>The created &lt;see cref="Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.QueryPropertiesViewModel"/&gt; instance.</returns>
		public QueryPropertiesViewModel CreateItemInQueryProperties(bool localInitialization)
		{
			QueryPropertiesViewModel viewModel;
			// With local initialization the item is built and initialised with this view model's
			// EntityId. Otherwise ViewModelService creates it.
			if (localInitialization)
			{
				viewModel = new QueryPropertiesViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<QueryPropertiesViewModel>(this);
			}           
			// Added with this view model as owner, so the item is part of QueryProperties and of
			// GetChildren.
			_queryProperties.Add(this, viewModel);
			return viewModel;
        }

		/// <summary>
		/// Removes an item from <see cref="QueryProperties"/>.
		/// </summary>
		/// <param name="item">The to be removed &lt;see cref="Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.QueryPropertiesViewModel"/&gt; instance.</param>
		public void RemoveItemFromQueryProperties(QueryPropertiesViewModel item)
		{
			// The item is removed from the owned collection only. Nothing here notifies the
			// removed item.
			_queryProperties.Remove(item);
        }

        private readonly ViewModelCollection<QueryPropertiesViewModel> _queryProperties = new ViewModelCollection<QueryPropertiesViewModel>();

        #endregion



        /// <summary>
        /// Creates a new instance of the <see cref="Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.QueryRelationshipPropertiesViewModel"/> class.
        /// </summary>
        public QueryRelationshipPropertiesViewModel()
        {
            QueryProperties = new ReadOnlyObservableCollection<QueryPropertiesViewModel>(_queryProperties);
          
        }

        /// <summary>
        /// Performs a check for wellformedness of this viewmodel.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextElementId();
            ValidateQueryProperties();
        }

        private void ValidateContextElementId()
        {
            string error = null;
            SetValidationError("ContextElementId", error);
        }

        private void ValidateQueryProperties()
        {
            string error = null;
            SetValidationError("QueryProperties", error);
        }

        /// <summary>
        /// Gets all child view models of the current view model.
        /// </summary>
        /// <returns>A list of child view models, may be empty.</returns>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_queryProperties.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds a child by its property name.
        /// </summary>
        /// <param name="childViewModel">The child viewmodel to add.</param>
        /// <param name="propertyName">The property name where the child viewmodel belongs to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(QueryProperties))
            {
                // The cast throws if a child of another type is registered under QueryProperties.
                _queryProperties.Add((QueryPropertiesViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Fills the view model with the given ViewData.
        /// </summary>
        /// <param name="viewData">The ViewData create the view model with.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryRelationshipPropertiesViewData queryRelationshipPropertiesViewData = (QueryRelationshipPropertiesViewData)viewData;

            // The id is assigned before the collection is filled, so it is already set when the
            // items are copied.
            ContextElementId = queryRelationshipPropertiesViewData.ContextElementId;

            _queryProperties.CopyFromViewDataCollection(this, queryRelationshipPropertiesViewData.QueryProperties);
        }

        /// <summary>
        /// Fills the given ViewData with data from this ViewModel.
        /// </summary>
        /// <param name="viewData">The ViewData to copy data into.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryRelationshipPropertiesViewData queryRelationshipPropertiesViewData = (QueryRelationshipPropertiesViewData)viewData;

            queryRelationshipPropertiesViewData.ContextElementId = ContextElementId;
            
            // The collection is rebuilt from the current items, so items removed in the view model
            // are dropped from the ViewData.
            queryRelationshipPropertiesViewData.QueryProperties = _queryProperties.GetViewDataCollection<QueryPropertiesViewData>();
        }

        /// <summary>
        /// Determines all entity ids to observe.
        /// </summary>
        /// <returns>All entities to observe.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Yields this entity and the context element, skipping either when it is null.
            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }
    }
}
