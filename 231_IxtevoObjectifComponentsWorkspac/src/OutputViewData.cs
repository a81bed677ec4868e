/*
 * Declares an empty data contract over ViewData, so only what the base type itself serializes
 * travels.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class OutputViewData : ViewData
    {
    }
}
