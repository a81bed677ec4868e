#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The viewdata for a delete conflict of a conflict entity.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class DeleteConflictEntityViewData : ViewData
    {
    }
}
