/*
 * Holds the options and state of importing artefacts from a spreadsheet: the target package and
 * activity, whether to create or change artefacts, how to identify them, and the nested mapping
 * and error-log dialogs.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ArtefactsFromExcelDialogData : ViewData
    {
        [DataMember]
        public EntityId SelectedPackageId { get; set; }

        [DataMember]
        public bool CreateNewArtefacts { get; set; }

        [DataMember]
        public bool ChangeExistingArtefacts { get; set; }

        [DataMember]
        public bool IdentifiedByIdentifier { get; set; }

        [DataMember]
        public string SelectedPackageName { get; set; }

        [DataMember]
        public string ArtefactTypeFullName { get; set; }

        /// <summary>
        /// HasImportErrors and ArtefactsImportErrorDialog are separate members, and nothing here
        /// ties one to the other, so a caller sets each one.
        /// </summary>
        [DataMember]
        public bool HasImportErrors { get; set; }

        [DataMember, ViewDataChildView]
        public ImportLogDialogData ArtefactsImportErrorDialog { get; set; }

        [DataMember]
        public EntityId SelectedActivityId { get; set; }

        [DataMember]
        public string SelectedActivityName { get; set; }

        [DataMember]
        public string OwnerTypeFullName { get; set; }

        /// <summary>
        /// Nests the mapping dialog, whose Master and Detail views carry the column mappings.
        /// </summary>
        [DataMember, ViewDataChildView]
        public ArtefactsExcelMappingDialogData MappingDialog { get; set; }

        [DataMember]
        public bool HasIdentifier { get; set; }
    }
}
