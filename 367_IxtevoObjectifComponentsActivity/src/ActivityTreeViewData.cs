#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// One row of the activity tree, with state, ports, child rows and the cost and budget figures
    /// shown in the grid.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityTreeViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        /// <value>gets or sets name</value>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets StereoTypeName.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the icon of the current state..
        /// </summary>
        /// <value>gets or sets the icon of the current state.</value>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] CurrentStateIcon
        {
            // Raw image bytes sent with every row; null or empty means no icon, and large images
            // grow every tree payload.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the current state..
        /// </summary>
        /// <value>gets or sets the name of the current state.</value>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String CurrentStateName
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId
        {
            get;
            set;
        }

        /// <summary>
        /// Ports come eagerly with the row, unlike child activities, which are lazy.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityPortTreeViewData> ActivityPorts
        {
            get;
            set;
        }

        /// <summary>
        /// Lazy collection, so children may not be loaded yet; an empty or unloaded collection does
        /// not prove the activity has no children.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTreeViewData> ChildActivities
        {
            get;
            set;
        }

        /// <summary>
        /// Values are typed as object; each stored type must be serializable or the whole row fails
        /// to send.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, object> AdditionalValues
        {
            get;
            set;
        }

        /// <summary>
        /// Holds rows of any ViewData type beneath this activity, so code walking it must not
        /// assume they are activities.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Position.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Position
        {
            // Int64 ordering key among siblings; two rows with the same value have no defined
            // order here.
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeHierarchy
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind ActivityKind
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets TimeStamp.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime TimeStamp
        {
            // A DateTime member whose Kind is not fixed by this class; comparisons between values
            // of different Kind can be off.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets InternalPersonalPlannedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double InternalPersonalPlannedCosts
        {
            // All cost and budget figures are doubles, so sums may carry rounding error; compare
            // with a tolerance, not equality.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets InternalPersonalActualCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double InternalPersonalActualCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets InternalPersonalPlannedCumulatedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double InternalPersonalPlannedCumulatedCosts
        {
            // Cumulated figures sit beside their own-activity counterparts; both are sent, and
            // neither is computed in this class.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ExternalPersonalPlannedCumulatedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double ExternalPersonalPlannedCumulatedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ExternalPersonalActualCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double ExternalPersonalActualCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ExternalPersonalPlannedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double ExternalPersonalPlannedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets AdditionalPlannedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double AdditionalPlannedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets AdditionalPlannedCumulatedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double AdditionalPlannedCumulatedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets AdditionalActualCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double AdditionalActualCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets AdditionalActualCumulatedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double AdditionalActualCumulatedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets InternalPersonalActualCumulatedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double InternalPersonalActualCumulatedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ExternalPersonalActualCumulatedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double ExternalPersonalActualCumulatedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets CumulatedBudget.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double CumulatedBudget
        {
            // CumulatedBudget, DistributedBudget and FreeBudget are independent members; nothing
            // here keeps them consistent with each other.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets DistributedBudget.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double DistributedBudget
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets FreeBudget.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double FreeBudget
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets RemainingInternalPersonalPlannedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double RemainingInternalPersonalPlannedCosts
        {
            // Remaining figures are sent as given; nothing here bounds them, so negative values
            // can arrive.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets RemainingExternalPersonalPlannedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double RemainingExternalPersonalPlannedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets RemainingAdditionalPlannedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double RemainingAdditionalPlannedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets RemainingInternalPersonalCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double RemainingInternalPersonalCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets RemainingExternalPersonalCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double RemainingExternalPersonalCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets RemainingAdditionalPlannedCumulatedCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double RemainingAdditionalPlannedCumulatedCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets AdditionalPlannedRemainingCosts.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double AdditionalPlannedRemainingCosts
        {
            // Separate member from RemainingAdditionalPlannedCosts with its own DataMember name,
            // so both must be filled for the client.
            get;
            set;
        }
    }
}
