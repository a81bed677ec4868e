/*
 * Holds the REST API configurations listed in a pane, as a child view collection of
 * RestApiConfigurationViewData. It declares no other member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiConfigurationsPaneData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RestApiConfigurationViewData> RestApiConfigurations { get; set; }

        #endregion Properties
    }
}
