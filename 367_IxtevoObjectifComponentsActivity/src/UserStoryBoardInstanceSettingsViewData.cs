/*
 * Stores per-view settings for a story board: two display flags, a view uuid, and column and
 * pinned-state settings as strings.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserStoryBoardInstanceSettingsViewData : ViewData
    {
        [DataMember]
        public bool GridHeadersExpanded { get; set; }
        
        [DataMember]
        public bool OnlyShowAssociatedRequirements { get; set; }

        /// <summary>
        /// Kept as a string rather than a Guid, so the serializer never checks its format.
        /// </summary>
        [DataMember]
        public string ViewUuid { get; set; }

		[DataMember]
		public string UserStoryBoardColumnSettings { get; set; }

		[DataMember]
		public string PinnedStateSettings { get; set; }
    }
}
