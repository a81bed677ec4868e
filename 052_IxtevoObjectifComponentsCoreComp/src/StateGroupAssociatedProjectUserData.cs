/*
 * Holds a project user tied to a kanban state group, given by name and login; both the dialog and
 * the pane state group types collect these.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class StateGroupAssociatedProjectUserData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public string UserLogIn { get; set; }
    }
}
