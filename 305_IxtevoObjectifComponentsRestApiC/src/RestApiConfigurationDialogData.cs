/*
 * Holds every field of the REST API configuration dialog. These are the connection data and
 * credentials, the authorization kind and an attachment sync flag. There are also the target
 * package, a query instance, a hierarchical query and a directory product, each given as a name
 * plus an EntityId.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiConfigurationDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        /// <summary>
        /// Not validated here. Note that RestApiApplicationConstants.IsJiraConfiguration treats a
        /// blank value as Jira.
        /// </summary>
        [DataMember] public string Application { get; set; }

        [DataMember] public string Login { get; set; }

        [DataMember] public string Url { get; set; }

        [DataMember] public string AdditionalConfiguration { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public string TargetPackageName { get; set; }

        [DataMember] public string Password { get; set; }

        /// <summary>
        /// Nothing here keeps this id in step with TargetPackageName; the same holds for the query
        /// and directory product pairs below.
        /// </summary>
        [DataMember] public EntityId TargetPackageId { get; set; }
        [DataMember] public string QueryInstanceName { get; set; }
        [DataMember] public string HierarchicalQueryName { get; set; }
        [DataMember] public EntityId QueryInstanceId { get; set; }
        [DataMember] public EntityId HierarchicalQueryId { get; set; }
        [DataMember] public string DirectoryProductName { get; set; }
        [DataMember] public EntityId DirectoryProductId { get; set; }
        [DataMember] public bool IsAttachmentSynchronizationEnabled { get; set; }
        /// <summary>
        /// Defaults to Basic, value 0, when not set.
        /// </summary>
        [DataMember] public RestApiAuthorizationKind AuthorizationKind { get; set; }

        #endregion Properties
    }
}
