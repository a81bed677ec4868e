/*
 * Declares no members of its own, so only what ViewData contributes is serialized under this
 * contract.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class OwnsRelationshipViewData : ViewData
    {
    }
}
