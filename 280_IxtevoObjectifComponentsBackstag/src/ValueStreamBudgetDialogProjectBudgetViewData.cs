/*
 * Describes one budget entry as a serializable object: an amount, an optional validity range, a
 * selection flag and a status.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamBudgetDialogProjectBudgetViewData : ViewData
    {
        #region Properties

        [DataMember]
        public double Budget { get; set; }

        /// <summary>
        /// Both ends of the range are nullable, and nothing here requires ValidFrom to come before
        /// ValidTo.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> ValidFrom { get; set; }

        [DataMember]
        public Nullable<DateTime> ValidTo { get; set; }

        [DataMember]
        public bool IsBudgetSelected { get; set; }

        /// <summary>
        /// The status is a raw long that is not checked here.
        /// </summary>
        [DataMember]
        public long BudgetStatus { get; set; }
        #endregion Properties
    }
}
