/*
 * Represents one package node of the requirements hierarchy: its name, stereotype id, name and
 * hierarchy string, a value bag and a timestamp. Requirements, nested packages and additional rows
 * are LazyViewDataCollection members.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RequirementsHierarchyPackageViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsHierarchyRequirementViewData> Requirements { get; set; }

        /// <summary>
        /// Typed with this same class, so packages can nest to any depth the data holds, and
        /// recursive walks must not assume a limit.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsHierarchyPackageViewData> Packages { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        /// <summary>
        /// Typed as the base ViewData, so derived row types must be known to
        /// DataContractSerializer.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Non-nullable: written as DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
