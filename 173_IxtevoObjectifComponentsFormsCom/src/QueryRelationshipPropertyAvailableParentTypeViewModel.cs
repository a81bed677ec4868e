/*
 * A read-only view model holding a full type name and two string lists, all filled from
 * QueryRelationshipPropertyAvailableParentTypeViewData. The setters are internal, and
 * CopyFromViewData is the only place shown that assigns them. No data is written back. The object
 * observes only its own entity id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(QueryRelationshipPropertyAvailableParentTypeViewData))]
    public class QueryRelationshipPropertyAvailableParentTypeViewModel : ViewModel
    {
        #region Properties
        #region FullTypeName
        private string _fullTypeName;
        public string FullTypeName
        {
            get { return _fullTypeName; }
            internal set
            {
                // Strings compare by value, so assigning an equal name raises no notification.
                if (_fullTypeName != value)
                {
                    _fullTypeName = value;
                    FirePropertyChanged("FullTypeName");
                }
            }
        }
        #endregion

        #region ContextHierarchies
        private List<string> _contextStereoTypeHierarchies;
        public List<string> ContextStereoTypeHierarchies
        {
            get { return _contextStereoTypeHierarchies; }
            internal set
            {
                // A reference check: changing the contents of the current list raises nothing;
                // only assigning a different list object does.
                if (!ReferenceEquals(_contextStereoTypeHierarchies, value))
                {
                    _contextStereoTypeHierarchies = value;
                    FirePropertyChanged("ContextStereoTypeHierarchies");
                }
            }
        }
        #endregion

        #region ContextHierarchicalSuperStereotypeIds
        private List<string> _contextHierarchicalSuperStereotypeIds = null;
        /// <summary>
        /// Gets or sets the 'ContextHierarchicalSuperStereotypeIds' property value.
        /// </summary>
        public List<string> ContextHierarchicalSuperStereotypeIds
        {
            get { return _contextHierarchicalSuperStereotypeIds; }
            internal set
            {
                // List<string> has no == overload, so this is also a reference comparison, as for
                // ContextStereoTypeHierarchies.
                if (_contextHierarchicalSuperStereotypeIds != value)
                {
                    _contextHierarchicalSuperStereotypeIds = value;

                    FirePropertyChanged("ContextHierarchicalSuperStereotypeIds");
                }
            }
        }
        #endregion
        #endregion

        public QueryRelationshipPropertyAvailableParentTypeViewModel()
        {

        }

        /// <summary>
        /// The lists are taken by reference from the view data, not copied, so this view model and
        /// the view data share the same list objects.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (QueryRelationshipPropertyAvailableParentTypeViewData)viewData;
            FullTypeName = data.FullTypeName;
            ContextStereoTypeHierarchies = data.ContextStereoTypeHierarchies;
            ContextHierarchicalSuperStereotypeIds = data.ContextHierarchicalSuperStereotypeIds;

        }

        /// <summary>
        /// Only this object's own id is observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
