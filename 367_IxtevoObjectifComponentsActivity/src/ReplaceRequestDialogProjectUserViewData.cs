/*
 * Holds one entry of the ReplacingUsers list in ReplaceResourceRequestDialogData. It carries three
 * EntityId values, a name, a project user availability child view, and a working time amount with
 * its own unit member. Nothing here keeps the ids consistent or converts the amount; the code that
 * fills and reads the row handles both.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ReplaceRequestDialogProjectUserViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectUserAvailabilitiesViewData ProjectUserAvailabilities
        {
            get;
            set;
        }

        /// <summary>
        /// ProjectUserId, UserId and DatabaseUserId are separate ids. The class does not relate
        /// them, so none can be derived from another here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ProjectUserId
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

        /// <summary>
        /// An Int64 amount with no unit of its own. It has to be read together with
        /// ReplacedWorkingTimeUnit, because the class converts nothing and the same number stands
        /// for different amounts under different units.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ReplacedWorkingTime
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit ReplacedWorkingTimeUnit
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
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId DatabaseUserId
        {
            get;
            set;
        }
    }
}
