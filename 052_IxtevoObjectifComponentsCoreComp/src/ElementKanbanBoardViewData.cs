/*
 * Names a kanban board and the stereotype it uses, given by name, id and hierarchy string.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",
        "AdditionalChildren")]
    public class ElementKanbanBoardViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public string StereoTypeName { get; set; }

        [DataMember] public EntityId StereoTypeId { get; set; }

        [DataMember] public string StereoTypeHierarchy { get; set; }
    }
}
