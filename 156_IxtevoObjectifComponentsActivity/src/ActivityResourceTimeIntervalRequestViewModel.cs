/*
 * Holds a requested date interval and a list of project user ids for an activity resource request,
 * and mirrors them to and from ActivityResourceTimeIntervalRequestViewData through
 * CopyFromViewData and CopyToViewData. When a setter gets a new value it calls Validate and then
 * raises a change notice. Every per-property check leaves its error null, so the model never
 * reports itself invalid. Only the model's own EntityId is observed for entity updates.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    
    [ViewModelAttribute(typeof(ActivityResourceTimeIntervalRequestViewData))]
    public class ActivityResourceTimeIntervalRequestViewModel : ValidatingViewModel
    {

        private System.DateTime _fromDate;

        private System.DateTime _toDate;

        private List<EntityId> _projectUserIds;

        public ActivityResourceTimeIntervalRequestViewModel()
        {}
        
        /// <summary>
        /// Property for property FromDate
        /// </summary>
        public System.DateTime FromDate
        {
            get
            {
                return this._fromDate;
            }

            set
            {
                // An equal date returns early, so assigning the current value neither revalidates
                // nor notifies. OnPropertyChanging comes before the write, and FirePropertyChanged
                // follows Validate so listeners see the updated error state.
                if (_fromDate != value)
                {
                    this.OnPropertyChanging("FromDate");
                    this._fromDate = value;
                    this.Validate();
                    this.FirePropertyChanged("FromDate");
                }

            }
        }
        
        /// <summary>
        /// Property for property ToDate
        /// </summary>
        public System.DateTime ToDate
        {
            get
            {
                return this._toDate;
            }

            set
            {
                if (_toDate != value)
                {
                    this.OnPropertyChanging("ToDate");
                    this._toDate = value;
                    this.Validate();
                    this.FirePropertyChanged("ToDate");
                }

            }
        }
        
        /// <summary>
        /// Property for property ProjectUserIds
        /// </summary>
        public List<EntityId> ProjectUserIds
        {
            get
            {
                return this._projectUserIds;
            }

            set
            {
                // Compares list references, not contents. Adding or removing ids on the list
                // already held raises no notice, while assigning a different list with the same
                // ids does.
                if (this._projectUserIds != value)
                {
                    this.OnPropertyChanging("ProjectUserIds");
                    this._projectUserIds = value;
                    this.Validate();
                    this.FirePropertyChanged("ProjectUserIds");
                }

            }
        }
        
        /// <summary>
        /// Reruns all three checks on every applied change, and each clears its entry because none
        /// assigns a message.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateFromDate();
            this.ValidateToDate();
            this.ValidateProjectUserIds();
        }
        
        private void ValidateFromDate()
        {
            string validationError = null;

            this.SetValidationError("FromDate", validationError);
        }
        
        private void ValidateToDate()
        {
            string validationError = null;

            this.SetValidationError("ToDate", validationError);
        }
        
        private void ValidateProjectUserIds()
        {
            string validationError = null;

			this.SetValidationError("ProjectUserIds", validationError);
        }
        
        /// <summary>
        /// Each value goes through its setter, so only values that differ from the current ones
        /// trigger validation and a change notice.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ActivityResourceTimeIntervalRequestViewData)viewData;
            FromDate = data.FromDate;
            ToDate = data.ToDate;
            ProjectUserIds = data.ProjectUserIds;
        }
        
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ActivityResourceTimeIntervalRequestViewData)viewData;
            data.FromDate = FromDate;
            data.ToDate = ToDate;
            data.ProjectUserIds = ProjectUserIds;
        }
        
        /// <summary>
        /// Yields nothing when EntityId is null and otherwise exactly that id; the dates and the
        /// user id list are not observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if ( EntityId != null )
            {
                yield return EntityId;
            }
        }

    }
}
