/*
 * One Git configuration row with Url, Password and Name. Unlike GitConfigurationDialogData, it
 * carries no client id, authorization kind or test status.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class GitConfigurationViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Url { get; set; }

        [DataMember] public string Password { get; set; }

        [DataMember] public string Name { get; set; }

        #endregion Properties
    }
}
