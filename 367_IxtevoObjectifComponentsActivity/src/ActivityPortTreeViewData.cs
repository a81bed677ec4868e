#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The XML namespace is part of the serialized contract, so both ends must use the same string;
    /// changing it breaks exchange with code built against the current one.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityPortTreeViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// With no Name or Order given, each member serializes under its property name. Renaming a
        /// property changes the wire format. A bool missing from incoming data stays false, because
        /// data-contract deserialization runs no constructor.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsInput
        {
            get;
            set;
        }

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
            // DataContractSerializer writes a byte array as base64 text; a null array stays null
            // after a round trip.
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

        /// <summary>
        /// ElementId, StereoTypeId and CurrentStateId are independent values; nothing here checks
        /// them against the names and icon held beside them.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ElementId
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
        /// Values are typed as object, so each one must be a type the serializer can resolve, such
        /// as a primitive or a registered known type; otherwise serializing the whole row fails.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, object> AdditionalValues
        {
            get;
            set;
        }

        /// <summary>
        /// The element type is the ViewData base, so rows of any derived view-data type can be
        /// added, provided the serializer can resolve them.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeHierarchy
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
            // These DateTime members are not nullable: an unset value goes out as
            // DateTime.MinValue rather than being absent, and its Kind travels with it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ElementTimeStamp.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ElementTimeStamp
        {
            get;
            set;
        }
    }
}
