/*
 * Has the same members as SelectElementDialogData. The Attribute suffix on the Packages marker
 * names the same attribute class, since C# accepts either spelling.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectElementsDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewExtensionCollectionAttribute]
        public ViewDataCollection<ViewData> Packages { get; set; }

        [DataMember]
        public EntityId PreloadedEntityId { get; set; }
    }
}
