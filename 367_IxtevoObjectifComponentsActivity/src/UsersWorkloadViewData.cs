/*
 * Wraps a list of UserWorkloadViewData entries so that the workload of several users travels as
 * one ViewData object.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class UsersWorkloadViewData : ViewData
    {
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<UserWorkloadViewData> Users { get; set; }
    }
}
