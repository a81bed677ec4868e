/*
 * Describes an activity on a road map. It holds start and end dates, name, stereotype, owning
 * project and parent organization with their ids and names, project kind and status, a value bag
 * and lazy additional rows. The activity's ports are a child ViewDataCollection of
 * RoadMapActivityPortViewData.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RoadMapActivityViewData : ViewData
    {
        /// <summary>
        /// Non-nullable, so an unset date is written as DateTime.MinValue; no ordering between
        /// StartDate and EndDate is enforced in this type.
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public String ProjectName { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId ProjectId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// A plain ViewDataCollection, unlike AdditionalChildRows, which is a
        /// LazyViewDataCollection.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RoadMapActivityPortViewData> ActivityPorts { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string ParentOrganizationName { get; set; }

        [DataMember]
        public EntityId ParentOrganizationId { get; set; }

        /// <summary>
        /// ProjectKind and ProjectStatus are enums; DataContractSerializer cannot write a value
        /// that matches no defined member of a non-flags enum.
        /// </summary>
        [DataMember]
        public ProjectKind ProjectKind { get; set; }

        [DataMember]
        public ProjectStatusKind ProjectStatus { get; set; }
    }
}
