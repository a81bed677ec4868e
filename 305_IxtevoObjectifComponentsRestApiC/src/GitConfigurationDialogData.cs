/*
 * Holds the fields of a Git configuration dialog: Url, ClientID, Name, authorization kind and
 * Password, plus OperationStatus text and a flag for whether a configuration test succeeded.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class GitConfigurationDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Url { get; set; }

        [DataMember] public string ClientID { get; set; }

        [DataMember] public string Name { get; set; }

        /// <summary>
        /// Defaults to Basic, value 0, when not set.
        /// </summary>
        [DataMember] public GitAuthorizationKind AuthorizationKind { get; set; }

        [DataMember] public string Password { get; set; }

        [DataMember] public string OperationStatus { get; set; }

        /// <summary>
        /// False until set, so an untested configuration reads as not succeeded.
        /// </summary>
        [DataMember] public bool ConfigurationTestSucceeded { get; set; }

        #endregion Properties
    }
}
