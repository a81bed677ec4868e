/*
 * Carries the state of a synchronization dialog: the configurations offered as child views, two
 * options for deleting and update-only behaviour, and flags that report import and export rights.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class AzureRestApiSynchronizationDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableRestApiConfigurationViewData> AvailableConfigurations { get; set; }

        /// <summary>
        /// Both options are independent booleans that default to false. This class enforces no
        /// combination between them.
        /// </summary>
        [DataMember] public bool DeleteRemovedItems { get; set; }

        [DataMember] public bool OnlyUpdateExistingItems { get; set; }
        [DataMember] public string Application { get; set; }
        [DataMember] public bool HasImportRights { get; set; }
        [DataMember] public bool HasExportRights { get; set; }

        #endregion Properties
    }
}
