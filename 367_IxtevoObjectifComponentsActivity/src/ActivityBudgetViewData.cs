/*
 * Carries one budget amount with an optional validity window as a data-contract view object;
 * either date may be null, which leaves that end of the range open.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// The contract namespace is part of each serialized member's identity, so changing it stops
    /// exchange with peers that still use the old namespace.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityBudgetViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets/sets the ValidFrom
        /// </summary>
        [DataMember]
        public DateTime? ValidFrom { get; set; }

        /// <summary>
        /// Gets/sets the ValidTo
        /// </summary>
        [DataMember]
        public DateTime? ValidTo { get; set; }

        /// <summary>
        /// Gets/sets the budget
        /// </summary>
        [DataMember]
        public double Budget { get; set; }

        #endregion
    }
}
