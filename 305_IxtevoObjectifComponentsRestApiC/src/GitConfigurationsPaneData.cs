/*
 * Holds the Git configurations for a pane, each entry a GitConfigurationViewData in a collection
 * marked as child views. It declares nothing else.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class GitConfigurationsPaneData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GitConfigurationViewData> GitConfigurations { get; set; }

        #endregion Properties
    }
}
