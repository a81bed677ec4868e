/*
 * Carries dialog input: a Packages collection typed on the base ViewData, so it can hold any
 * derived view data, and an entity id to preload.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectElementDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> Packages { get; set; }

        [DataMember]
        public EntityId PreloadedEntityId { get; set; }
    }
}
