/*
 * Holds the data for a dialog that selects elements or activities from projects. It carries the
 * short name, name and stereotype fields of the current entity. It also holds a
 * SelectElementOrActivityFromProjectsOrgView child view and the id of an entity to preload.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectElementsOrActivitiesFromProjectsDialogData : ViewData
    {
        [DataMember]
        public string ShortName { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember, ViewDataChildView]
        public SelectElementOrActivityFromProjectsOrgViewData SelectElementOrActivityFromProjectsOrgView { get; set; }
        /// <summary>
        /// The same PreloadedEntityId member name appears on SelectProjectUserDialogData.
        /// </summary>
        [DataMember]
        public EntityId PreloadedEntityId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
