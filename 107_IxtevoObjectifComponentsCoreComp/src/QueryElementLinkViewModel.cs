/*
 * Holds the EntityId of a parent view model for an element-link query and moves it to and from
 * QueryElementLinkViewData. Its setter validates on every assignment and notifies only when the
 * referenced entity changes, ignoring version. Both the model's own EntityId and the parent id are
 * reported as observed entities.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;

    [ViewModel(typeof(QueryElementLinkViewData))]
    public class QueryElementLinkViewModel : ValidatingViewModel
    {
        #region Field definitions
        private EntityId _parentViewModelEntityId;
        #endregion
        #region Public Properties

        /// <summary><para>
        /// EntityId of the parent view model.
        /// </para></summary>
        public EntityId ParentViewModelEntityId
        {
            get { return _parentViewModelEntityId; }
            set
            {
                EntityId oldValue = _parentViewModelEntityId;
                _parentViewModelEntityId = value;
                Validate();
                // Example: replacing an id with one for the same entity at a newer version raises
                // no ParentViewModelEntityId notification, while going from null to any id does.
                if (oldValue == null && _parentViewModelEntityId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_parentViewModelEntityId))
                {
                    FirePropertyChanged("ParentViewModelEntityId");
                }
            }
        }

        #endregion

        #region Constructor

        public QueryElementLinkViewModel()
        {}
        #endregion

        #region ValidatingViewModel members

        protected override void Validate()
        {
            ValidateParentViewModelEntityId();
        }


        /// <summary>
        /// The value is not inspected; the property's validation entry is set with a null result.
        /// </summary>
        private void ValidateParentViewModelEntityId()
        {
            string validationResult = null;
            SetValidationError("ParentViewModelEntityId", validationResult);
        }

        #endregion

        #region ViewModel members

        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryElementLinkViewData viewDataTyped = (QueryElementLinkViewData) viewData;
            // Goes through the property setter, so loading triggers Validate and a possible change
            // notification.
            ParentViewModelEntityId = viewDataTyped.ParentViewModelEntityId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            QueryElementLinkViewData viewDataTyped = (QueryElementLinkViewData) viewData;
            viewDataTyped.ParentViewModelEntityId = ParentViewModelEntityId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Each id is yielded only when it is set.
            if (EntityId != null) yield return EntityId;
            if (ParentViewModelEntityId != null) yield return ParentViewModelEntityId;
        }

        #endregion

    }
}
