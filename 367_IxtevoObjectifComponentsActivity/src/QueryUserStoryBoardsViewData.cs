/*
 * Holds a list of user story board records in one serializable collection. When no element is
 * sent, the collection stays null rather than empty, so readers should check for both.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class QueryUserStoryBoardsViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UserStoryBoardViewData> UserStoryBoardViews { get; set; }
    }
}
