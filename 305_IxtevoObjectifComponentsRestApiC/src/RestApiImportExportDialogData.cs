/*
 * Holds the options of an import or export dialog: the Application, the configuration Name,
 * IsImport to choose the direction, and the delete-removed and update-only flags.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiImportExportDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Application { get; set; }

        [DataMember] public bool DeleteRemovedItems { get; set; }

        [DataMember] public bool OnlyUpdateExistingItems { get; set; }
        [DataMember] public bool IsImport { get; set; }
        [DataMember] public string Name { get; set; }

        #endregion Properties
    }
}
