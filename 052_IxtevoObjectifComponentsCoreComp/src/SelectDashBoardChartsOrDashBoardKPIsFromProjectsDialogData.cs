/*
 * Carries a dialog for choosing dashboard charts or KPIs from projects. It holds the element's
 * short and full names, its stereotype name, id and hierarchy, a nested
 * SelectElementOrActivityFromProjectsOrgViewData child view, and an entity id to preload.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData : ViewData
    {
        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public SelectElementOrActivityFromProjectsOrgViewData SelectElementOrActivityFromProjectsOrgView { get; set; }

        [DataMember]
        public EntityId PreloadedEntityId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
