/*
 * Holds one entry of AvailableResourcePoolUsers in ReplaceResourceRequestDialogData: a name, two
 * EntityId values, a UserAvailabilitiesViewData child and two Int64 figures. It computes nothing;
 * both figures arrive already set by whoever builds the row.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ReplaceRequestDialogResourcePoolUserViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// A plain Int64 with no range check, so any value, negative included, passes through
        /// serialization unchanged.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 RelativeAvailability
        {
            get;
            set;
        }

        /// <summary>
        /// This row uses UserAvailabilitiesViewData, while the other two dialog rows use
        /// ProjectUserAvailabilitiesViewData.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.UserAvailabilitiesViewData UserAvailabilities
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId UserId
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId DatabaseUserId
        {
            get;
            set;
        }

        /// <summary>
        /// This figure is not derived from the availability child here, so the two can disagree if
        /// the producer fills them from different data.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 MaxRemainingAvailableWorkingTime
        {
            get;
            set;
        }
    }
}
