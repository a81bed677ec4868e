/*
 * Carries an editable request for a dynamic hierarchical query: a context query id and a
 * stereotype name. Its public setters feed a two-way copy between this view model and its view
 * data. Each setter stores the value, reruns Validate over both properties and only then notifies
 * on a real change, so validation state is refreshed before listeners hear of the change.
 * CopyToViewData writes both values back into view data of the matching type.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    
    using QueryViewDatas = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

    [ViewModel(typeof( QueryViewDatas::DynamicHierarchicalQueryRequestViewData) )]
    public class DynamicHierarchicalQueryRequestViewModel : ValidatingViewModel
    {
        private EntityId _contextHierarchicalQueryId;

        private string _contextHierarchicalQueryStereoTypeName;

        public EntityId ContextHierarchicalQueryId
        {
            get { return this._contextHierarchicalQueryId; }
            set
            {
                var oldValue = this._contextHierarchicalQueryId;
                this._contextHierarchicalQueryId = value;
                // Validate sits before the change test, so it runs on every assignment, even when
                // the id is unchanged.
                Validate();

                if ((oldValue == null && this._contextHierarchicalQueryId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextHierarchicalQueryId)))
                {
                    FirePropertyChanged("ContextHierarchicalQueryId");
                }
            }
         }

        public string ContextHierarchicalQueryStereoTypeName
        {
            get { return this._contextHierarchicalQueryStereoTypeName; }
            set {
                // Unlike the id setter, this setter runs validation only when the string value
                // actually changes.
                if (this._contextHierarchicalQueryStereoTypeName != value)
                {
                    this._contextHierarchicalQueryStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("ContextHierarchicalQueryStereoTypeName"); 
                 }
            }
         }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (QueryViewDatas::DynamicHierarchicalQueryRequestViewData)viewData;

            // Each assignment goes through its setter, so copying in also revalidates and
            // notifies.
            this.ContextHierarchicalQueryId = source.ContextHierarchicalQueryId;
            this.ContextHierarchicalQueryStereoTypeName = source.ContextHierarchicalQueryStereoTypeName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (QueryViewDatas::DynamicHierarchicalQueryRequestViewData)viewData;

            target.ContextHierarchicalQueryId = this.ContextHierarchicalQueryId;
            target.ContextHierarchicalQueryStereoTypeName = this.ContextHierarchicalQueryStereoTypeName;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
            if (ContextHierarchicalQueryId != null) { yield return ContextHierarchicalQueryId; }
        }
		
		/// <summary>
		/// Both checks run on every call, so a change to one property also refreshes the recorded
		/// error of the other.
		/// </summary>
		protected override void Validate()
		{
			ValidateContextHierarchicalQueryId();
			ValidateContextHierarchicalQueryStereoTypeName();
		}

		private void ValidateContextHierarchicalQueryId()
		{
			// The message passed is null whatever the id holds, so this check records no error for
			// ContextHierarchicalQueryId.
			string errorMessage = null;
			SetValidationError("ContextHierarchicalQueryId", errorMessage) ;		}

		private void ValidateContextHierarchicalQueryStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError("ContextHierarchicalQueryStereoTypeName", errorMessage) ;		}
    }
}

#pragma warning restore 1591
