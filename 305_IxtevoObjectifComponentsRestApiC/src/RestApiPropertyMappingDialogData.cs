/*
 * Holds the property mapping dialog data. It carries the current artifact mappings and the
 * stereotypes available as targets, both as child view collections, plus the process, project and
 * application names that go with them.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiPropertyMappingDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RestApiArtifactMappingViewData> ArtifactMappings { get; set; }

        /// <summary>
        /// Each stereotype nests its sub-stereotypes and property types, so the whole target tree
        /// arrives with this dialog data.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableStereoTypeViewData> AvailableStereoTypes { get; set; }

        [DataMember] public string ProcessName { get; set; }

        [DataMember] public string ProjectName { get; set; }
        [DataMember] public string Application { get; set; }

        #endregion Properties
    }
}
