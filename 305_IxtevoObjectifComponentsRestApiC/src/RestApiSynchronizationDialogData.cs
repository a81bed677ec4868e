/*
 * Holds the options of a synchronization dialog: the configurations offered as child views, and
 * flags for deleting removed issues and for updating only existing requirements, both false unless
 * set.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiSynchronizationDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableRestApiConfigurationViewData> AvailableConfigurations { get; set; }

        [DataMember] public bool DeleteRemovedIssuesOnSync { get; set; }

        [DataMember] public bool OnlyUpdateExistingRequirements { get; set; }

        #endregion Properties
    }
}
