/*
 * Holds the input of a conference dialog: a name and two child view collections of selectable
 * database users and project groups, using the selection view data types from the core component.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ConferenceDialogData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SelectDatabaseUserViewData> DatabaseUsers { get; set; }
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectGroupViewData> ProjectGroups { get; set; }
        [DataMember]
        public String Name { get; set; }
    }
}
