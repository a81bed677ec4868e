/*
 * Reports the outcome of a synchronization run: a Success flag, an import log dialog nested as a
 * child view, and a list of exception messages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class AzureRestApiSynchronizationResultViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] [ViewDataChildView] public ImportLogDialogData ImportLogDialog { get; set; }

        [DataMember] public bool Success { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null unless the sender assigns a list. Check it for null
        /// as well as for empty.
        /// </summary>
        [DataMember] public List<string> ExceptionMessages { get; set; }

        #endregion Properties
    }
}
