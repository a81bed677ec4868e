/*
 * Wraps the result of a kanban board query as a collection of kanban board views, marked as a
 * child view collection.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class QueryKanbanBoardsViewData
	: ViewData
{
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<KanbanBoardViewData>
		KanbanBoardViews
	{ get; set; }
}
