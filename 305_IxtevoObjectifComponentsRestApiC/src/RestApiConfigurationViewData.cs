/*
 * One REST API configuration row. It has the same connection, package, query and directory product
 * fields as RestApiConfigurationDialogData, but no Password or AuthorizationKind.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiConfigurationViewData : ViewData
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

        [DataMember] public string Name { get; set; }

        [DataMember] public string TargetPackageName { get; set; }

        /// <summary>
        /// Each name travels beside its EntityId, and this class does not check that the two refer
        /// to the same entity.
        /// </summary>
        [DataMember] public EntityId TargetPackageId { get; set; }
        [DataMember] public string QueryInstanceName { get; set; }
        [DataMember] public string HierarchicalQueryName { get; set; }
        [DataMember] public string DirectoryProductName { get; set; }
        [DataMember] public EntityId QueryInstanceId { get; set; }
        [DataMember] public EntityId HierarchicalQueryId { get; set; }
        [DataMember] public EntityId DirectoryProductId { get; set; }
        [DataMember] public bool IsAttachmentSynchronizationEnabled { get; set; }

        #endregion Properties
    }
}
