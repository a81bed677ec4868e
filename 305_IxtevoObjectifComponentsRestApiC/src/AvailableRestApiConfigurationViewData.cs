/*
 * Lists one configuration that a synchronization dialog can offer, with its Name, the Application
 * it targets and whether it is picked for sync.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class AvailableRestApiConfigurationViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Defaults to false, so a configuration is unselected unless set.
        /// </summary>
        [DataMember] public bool IsSelectedForSync { get; set; }
        [DataMember] public string Application { get; set; }

        #endregion Properties
    }
}
