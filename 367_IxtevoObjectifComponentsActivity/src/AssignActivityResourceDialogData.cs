/*
 * Declares an empty contract that adds no members, so it transfers only what its ViewData base
 * serializes.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class AssignActivityResourceDialogData : ViewData
    {
    }
}
