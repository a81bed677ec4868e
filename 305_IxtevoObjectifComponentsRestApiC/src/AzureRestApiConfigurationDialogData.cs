/*
 * Holds the fields of a configuration dialog: connection data (Application, Url, Login, Password),
 * target package and directory product references, a project id and a flag for attachment sync.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class AzureRestApiConfigurationDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Application { get; set; }

        [DataMember] public string Login { get; set; }

        [DataMember] public string Url { get; set; }

        [DataMember] public string AdditionalConfiguration { get; set; }

        [DataMember] public string TargetPackageName { get; set; }
        /// <summary>
        /// Each reference is a name string paired with an EntityId
        /// (TargetPackageName/TargetPackageId, DirectoryProductName/DirectoryProductId). Nothing in
        /// this class keeps a pair in step.
        /// </summary>
        [DataMember] public EntityId ProjectId { get; set; }

        [DataMember] public EntityId TargetPackageId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Password { get; set; }

        [DataMember] public bool IsAttachmentSynchronizationEnabled { get; set; }
        [DataMember] public string DirectoryProductName { get; set; }
        [DataMember] public EntityId DirectoryProductId { get; set; }

        #endregion Properties
    }
}
