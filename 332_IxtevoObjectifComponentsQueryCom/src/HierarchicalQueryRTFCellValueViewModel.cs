/*
 * Holds one cell value of a hierarchical query: a row entity id, a column entity id, a source
 * entity id and an RTFValue string. Values move both ways between this view model and its view
 * data. Every setter reruns Validate over all four properties before it notifies listeners.
 * GetObservedEntityIds yields this object's id and whichever of the three address ids are set.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    
    using QueryViewDatas = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

    [ViewModel(typeof( QueryViewDatas::HierarchicalQueryRTFCellValueViewData) )]
    public class HierarchicalQueryRTFCellValueViewModel : ValidatingViewModel
    {
        private EntityId _rowEntityId;

        private EntityId _columnEntityId;

        private EntityId _sourceEntityId;

        private string _rTFValue;

        public EntityId RowEntityId
        {
            get { return this._rowEntityId; }
            set
            {
                var oldValue = this._rowEntityId;
                this._rowEntityId = value;
                // Validate comes before the change test, so it runs on every assignment, even when
                // the new id equals the old one ignoring version.
                Validate();

                // Example: if row X is replaced by row Y, EqualsIgnoreVersion is false, so
                // RowEntityId is notified. If X is replaced by X at a newer version, the field
                // updates with no event.
                if ((oldValue == null && this._rowEntityId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._rowEntityId)))
                {
                    FirePropertyChanged("RowEntityId");
                }
            }
         }

        public EntityId ColumnEntityId
        {
            get { return this._columnEntityId; }
            set
            {
                var oldValue = this._columnEntityId;
                this._columnEntityId = value;
                Validate();

                if ((oldValue == null && this._columnEntityId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._columnEntityId)))
                {
                    FirePropertyChanged("ColumnEntityId");
                }
            }
         }

        public EntityId SourceEntityId
        {
            get { return this._sourceEntityId; }
            set
            {
                var oldValue = this._sourceEntityId;
                this._sourceEntityId = value;
                Validate();

                if ((oldValue == null && this._sourceEntityId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._sourceEntityId)))
                {
                    FirePropertyChanged("SourceEntityId");
                }
            }
         }

        public string RTFValue
        {
            get { return this._rTFValue; }
            set {
                // The strings are compared by value, so validation and notification both run only
                // on a real change.
                if (this._rTFValue != value)
                {
                    this._rTFValue = value;
                    Validate();
                    FirePropertyChanged("RTFValue"); 
                 }
            }
         }
		
		/// <summary>
		/// Each call checks all four properties, so any one setter refreshes the recorded errors of
		/// all of them.
		/// </summary>
		protected override void Validate()
		{
			ValidateRowEntityId();
			ValidateColumnEntityId();
			ValidateSourceEntityId();
			ValidateRTFValue();
		}

		private void ValidateRowEntityId()
		{
			// Null is passed as the message for any value, so no error is recorded for this
			// property; the other three checks do the same.
			string errorMessage = null;
			SetValidationError("RowEntityId", errorMessage) ;		}

		private void ValidateColumnEntityId()
		{
			string errorMessage = null;
			SetValidationError("ColumnEntityId", errorMessage) ;		}

		private void ValidateSourceEntityId()
		{
			string errorMessage = null;
			SetValidationError("SourceEntityId", errorMessage) ;		}

		private void ValidateRTFValue()
		{
			string errorMessage = null;
			SetValidationError("RTFValue", errorMessage) ;		}
		
		protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (QueryViewDatas::HierarchicalQueryRTFCellValueViewData)viewData;

            // Copying in goes through the setters, so Validate runs at least three times here,
            // once for each id, plus once more if RTFValue differs.
            this.RowEntityId = source.RowEntityId;
            this.ColumnEntityId = source.ColumnEntityId;
            this.SourceEntityId = source.SourceEntityId;
            this.RTFValue = source.RTFValue;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (QueryViewDatas::HierarchicalQueryRTFCellValueViewData)viewData;

            // The fields are written straight to the target, with no validation step on this side.
            target.RowEntityId = this.RowEntityId;
            target.ColumnEntityId = this.ColumnEntityId;
            target.SourceEntityId = this.SourceEntityId;
            target.RTFValue = this.RTFValue;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
            // This yields up to four ids with the object's own id first; null ids are skipped and
            // duplicates are kept.
            if (RowEntityId != null) { yield return RowEntityId; }
            if (ColumnEntityId != null) { yield return ColumnEntityId; }
            if (SourceEntityId != null) { yield return SourceEntityId; }
        }
    }
}

#pragma warning restore 1591
