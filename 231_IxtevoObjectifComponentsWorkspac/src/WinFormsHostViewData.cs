/*
 * Data contract over ViewData whose only serialized member of its own is the Name string below.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class WinFormsHostViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
    }
}
