using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Represents a cost request for an activity to treat the activity as EarnedValue activity.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class EarnedValueActivityCostDataViewData : ViewData
    {
        /// <summary>
        /// Planned costs of the activity for the corresponding registration date of the earned value activity cost data. 
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double PlannedCosts { get; set; }

        /// <summary>
        /// The actual incurred costs of the activity for the corresponding registration date of the earned value activity cost data.  
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double ActualCosts { get; set; }

        /// <summary>
        /// Date on which the costs have been registered (usually today). The time part is ignored when the EVA values are calculated.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.DateTime? RegistrationDate { get; set; }
		
        /// <summary>
        /// Free-form extra values keyed by name. Because the values are typed as object, every
        /// runtime type placed here must be known to the DataContract serializer, or serialization
        /// fails.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
    }
}
