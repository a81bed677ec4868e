/*
 * Serializable view-data row that pairs an optional date with a cost amount and adds a free-form
 * value bag; it only carries data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// The data-contract namespace must match the other side's for members to bind on
    /// deserialization.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class EarnedValueActivityWorkingTimeDataViewData : ViewData
    {
        /// <summary>
        /// Nullable, so a row can carry a cost without any date.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Nullable<System.DateTime> DateValue { get; set; }

        [System.Runtime.Serialization.DataMember]
        public double Costs { get; set; }
		
        [System.Runtime.Serialization.DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
    }
}
