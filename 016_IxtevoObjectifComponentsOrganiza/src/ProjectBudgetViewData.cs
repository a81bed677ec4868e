/*
 * One budget amount with an optional validity range. Either bound may be null, and nothing here
 * checks that ValidFrom precedes ValidTo. ProjectDialogData.Budgets holds a list of these.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectBudgetViewData : ViewData
    {
        [DataMember]
        public double Budget { get; set; }

        [DataMember]
        public DateTime? ValidFrom { get; set; }

        [DataMember]
        public DateTime? ValidTo { get; set; }
    }
}
