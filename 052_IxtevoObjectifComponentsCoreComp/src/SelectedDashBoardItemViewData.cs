/*
 * One dashboard item, a chart or a KPI as set by IsKPI, identified by a Guid and described by its
 * name and its stereotype name, id and hierarchy. It is used in notification settings and in the
 * selected-items lists.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectedDashBoardItemViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public bool IsKPI { get; set; }
    }
}
