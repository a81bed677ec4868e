/*
 * One REST API configuration entry for selection, with its Name and the name, EntityId and
 * hierarchy string of a stereotype.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    [ViewDataExtension( "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementProjectViewData", "RestApiConfigurations" )]
    public class SelectRestApiConfigurationViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Name { get; set; }

        [DataMember] public string StereoTypeName { get; set; }
        [DataMember] public EntityId StereoTypeId { get; set; }
        [DataMember] public string StereoTypeHierarchy { get; set; }

        #endregion Properties
    }
}
