/*
 * Holds the remote service authentication entries for a pane as a child view collection of
 * RemoteServiceAuthenticationViewData. It declares no other member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RemoteServiceAuthenticationsPaneData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RemoteServiceAuthenticationViewData> RemoteServiceAuthentications { get; set; }

        #endregion Properties
    }
}
