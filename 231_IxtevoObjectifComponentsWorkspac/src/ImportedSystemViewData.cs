using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
    // -----------------------------------------------------------------
    // Common/ImportedSystem
    // -----------------------------------------------------------------
    #region ImportedSystem ViewData

    /// <summary>
    /// Serializable Wrapper for the ImportedSystem's View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class ImportedSystemViewData : ViewData
    {
    }
    #endregion
}
