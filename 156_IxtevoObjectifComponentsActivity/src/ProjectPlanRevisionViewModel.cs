/*
 * Presents one project plan revision point, its id and date, as a view model with no validation
 * that is filled only from its view data. The setters are internal, so code outside this assembly
 * can read the values but not change them. Each setter notifies only when the value actually
 * differs.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectPlanRevisionViewData))]
	public class ProjectPlanRevisionViewModel : ViewModel
	{
		#region Fields

		private DateTime _date;
		private long _revisionPointId;

		#endregion

		#region Properties

        public DateTime Date
        {
            get
            {
                return _date;
            }
            internal set
            {
               
                if (_date != value)
                {
					_date = value;
                    
                    FirePropertyChanged("Date");
				                    
            	}
            }
        }
        
        public long RevisionPointId
        {
            get
            {
                return _revisionPointId;
            }
            internal set
            {
               
                if (_revisionPointId != value)
                {
					_revisionPointId = value;
                    
                    FirePropertyChanged("RevisionPointId");
				                    
            	}
            }
        }

		#endregion

		#region CopyTo / CopyFrom
		/// <summary>
		/// The cast requires revision view data. RevisionPointId is set before Date, and each
		/// setter raises its own notification only on a real change.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
        {            
            var data = (ProjectPlanRevisionViewData)viewData;            
			RevisionPointId = data.RevisionPointId;
			Date = data.Date;
            }
        
        
		#endregion

		#region Entities used

        /// <summary>
        /// Yields the revision's EntityId when it is set, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

	}

}
