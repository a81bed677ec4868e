/*
 * A small data contract for one chart instance entry, holding a name and stereotype data. It is
 * attached to another view-data type through ViewDataExtensionAttribute.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The target type and the member name are plain strings, so the compiler does not check them.
    /// Renaming the named type, or whatever the second string refers to, is not caught at build
    /// time.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [global::Ixtevo.RiaFramework.RiaViewData.ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData"
        , "AdditionalChildren"
        )]
    public class OrganizationRoadMapChartInstanceViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeName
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

        /// <summary>
        /// StereoTypeName, StereoTypeId and StereoTypeHierarchy are separate values; nothing here
        /// derives one from another.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeHierarchy
        {
            get;
            set;
        }
    }
}
