/*
 * Describes a project group tied to a kanban state group, with a name, three Guid identifiers and
 * whether it is the selected group. Both the dialog and the pane state group types hold
 * collections of it.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class StateGroupAssociatedProjectGroupData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public Guid Uuid { get; set; }

        [DataMember] public Guid Cuid { get; set; }

        [DataMember] public bool IsSelectedProjectGroup { get; set; }

        [DataMember] public Guid Ouid { get; set; }
    }
}
