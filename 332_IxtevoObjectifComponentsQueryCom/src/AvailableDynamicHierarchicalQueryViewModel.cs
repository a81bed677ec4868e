/*
 * Holds a read-only description of one dynamic hierarchical query that is available in a context:
 * the query's id and name, plus a stereotype id and name. Values arrive only through
 * CopyFromViewData. It casts the incoming view data and sends each field through its internal
 * setter, so each real change raises a property-changed notification. GetObservedEntityIds then
 * yields the ids that are set, with this object's own EntityId first.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    
    using QueryViewDatas = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

    [ViewModel(typeof( QueryViewDatas::AvailableDynamicHierarchicalQueryViewData) )]
    public class AvailableDynamicHierarchicalQueryViewModel : ViewModel
    {
        
        private EntityId _contextHierarchicalQueryId;

        private string _contextHierarchicalQueryName;

        private EntityId _contextStereoTypeId;

        private string _contextStereoTypeName;

        public EntityId ContextHierarchicalQueryId
        {
            get { return this._contextHierarchicalQueryId; }
            internal set
            {
                // The new id is stored whether or not it differs; only the notification depends on
                // identity. Example: if the old id is X at one version and the new id is X at a
                // later version, EqualsIgnoreVersion returns true, so no event fires, but the
                // field still holds the newer version.
                var oldValue = this._contextHierarchicalQueryId;
                this._contextHierarchicalQueryId = value;
                // A null-to-null assignment raises nothing, and a null-to-id assignment always
                // notifies.
                if ((oldValue == null && this._contextHierarchicalQueryId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextHierarchicalQueryId)))
                {
                    FirePropertyChanged("ContextHierarchicalQueryId");
                }
            }
         }

        public string ContextHierarchicalQueryName
        {
            get { return this._contextHierarchicalQueryName; }
            internal set { 
                // C# compares strings by value here, so assigning an equal string, or null over
                // null, fires nothing.
                if (this._contextHierarchicalQueryName != value)
                {
                    this._contextHierarchicalQueryName = value; 
                    FirePropertyChanged("ContextHierarchicalQueryName"); 
                 }
            }
         }

        public EntityId ContextStereoTypeId
        {
            get { return this._contextStereoTypeId; }
            internal set
            {
                var oldValue = this._contextStereoTypeId;
                this._contextStereoTypeId = value;
                if ((oldValue == null && this._contextStereoTypeId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextStereoTypeId)))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
         }

        public string ContextStereoTypeName
        {
            get { return this._contextStereoTypeName; }
            internal set { 
                if (this._contextStereoTypeName != value)
                {
                    this._contextStereoTypeName = value; 
                    FirePropertyChanged("ContextStereoTypeName"); 
                 }
            }
         }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // View data of any other type makes this cast throw InvalidCastException.
            var source = (QueryViewDatas::AvailableDynamicHierarchicalQueryViewData)viewData;

            this.ContextHierarchicalQueryName = source.ContextHierarchicalQueryName;
            this.ContextHierarchicalQueryId = source.ContextHierarchicalQueryId;
            this.ContextStereoTypeName = source.ContextStereoTypeName;
            this.ContextStereoTypeId = source.ContextStereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only non-null ids are yielded, so the sequence has zero to three items, and equal
            // ids are not filtered out.
            if (EntityId != null) { yield return EntityId; }
            if (ContextHierarchicalQueryId != null) { yield return ContextHierarchicalQueryId; }
            if (ContextStereoTypeId != null) { yield return ContextStereoTypeId; }
        }
    }
}

#pragma warning restore 1591
