using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// One cost entry of an activity. Name holds the cost category name, and CostCategoryId refers
    /// to that same category. Planned and actual costs are plain doubles. RegistrationDate is
    /// nullable and may be unset.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityCostViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets the name, which is the cost category
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the planned costs
        /// </summary>
        [DataMember]
        public double PlannedCosts { get; set; }

        /// <summary>
        /// Gets or sets the actual costs
        /// </summary>
        [DataMember]
        public double ActualCosts { get; set; }

        /// <summary>
        /// Gets or sets the registration date of actual costs
        /// </summary>
        [DataMember]
        public DateTime? RegistrationDate { get; set; }

        /// <summary>
        /// Gets or sets the payment due kind
        /// </summary>
        [DataMember]
        public PaymentDueKind PaymentDue { get; set; }

        /// <summary>
        /// Gets or sets the cost category id
        /// </summary>
        [DataMember]
        public EntityId CostCategoryId { get; set; }

        #endregion
    }
}
