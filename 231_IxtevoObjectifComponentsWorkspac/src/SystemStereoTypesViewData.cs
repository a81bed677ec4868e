using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
    #region Modelling/SystemStereoTypes
    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class SystemStereoTypesViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SystemStereoTypeViewData> StereoTypes { get; set; }
    }
	#endregion
}
