/*
 * Pairs a user's EntityId with a ProjectUserAvailabilitiesViewData child;
 * ReplaceResourceRequestDialogData carries a list of these in AssignedProjectUsers.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ReplaceRequestDialogAssignedProjectUserViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// A child view from the Backstage component; it is null until set, since no constructor
        /// creates it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectUserAvailabilitiesViewData ProjectUserAvailabilities
        {
            get;
            set;
        }

        /// <summary>
        /// This is the only identifier on the row; unlike the other two user rows, it has no Name
        /// or DatabaseUserId.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId UserId
        {
            get;
            set;
        }
    }
}
