/*
 * Adapts the generic show-context-links diagram command to the goal diagram window. Through these
 * overrides the base command gets one information view model per diagram node and one per
 * available node or edge context builder. It later passes a ShowNodeContextDialogModel to
 * BuildLinks, which turns each entry into graph edges. ClearTempLinksAndParts removes temporary
 * AND and OR goal links and parts, and four string properties name the services and operations the
 * base uses. The enumerating methods are iterators, so their work runs only as the result is
 * enumerated, and each pass creates new view models.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    public class GoalDiagramWindowShowLinksCommand : ShowDiagramNodesContextLinksCommand<GoalDiagramWindowModel>
    {
	/// <summary>
	/// Yields one NodeContextInformationViewModel per node from GetNodes, with InitNew called
	/// before SemanticElementId is set. Two nodes that share a semantic element give two entries,
	/// and an empty diagram gives none.
	/// </summary>
	protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation( GoalDiagramWindowModel contextViewModel )
	{
		IEnumerable<GraphNodeViewModel> nodes = contextViewModel.GetNodes();
		foreach ( GraphNodeViewModel node in nodes )
		{
			NodeContextInformationViewModel informationViewModel = new NodeContextInformationViewModel();
			informationViewModel.InitNew();
			informationViewModel.SemanticElementId = node.SemanticElementId;
			yield return informationViewModel;
		}
	}

	/// <summary>
	/// Node builders come first, each as an element information model, then edge builders, each as
	/// a relationship information model. Both carry only the view data full name that the builder
	/// reports.
	/// </summary>
	protected override IEnumerable<ViewModel> GetAvailableBuilderInformation( GoalDiagramWindowModel contextViewModel )
	{
		IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders( contextViewModel );
		foreach ( IDiagramNodeContextBuilder nodeBuilder in nodeBuilders )
		{
			NodeContextElementInformationViewModel informationViewModel = new NodeContextElementInformationViewModel();
			informationViewModel.InitNew();
			informationViewModel.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
			yield return informationViewModel;
		}

		IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders( contextViewModel );
		foreach ( IDiagramEdgeContextBuilder edgeBuilder in edgeBuilders )
		{
			NodeContextRelationshipInformationViewModel informationViewModel = new NodeContextRelationshipInformationViewModel();
			informationViewModel.InitNew();
			informationViewModel.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
			yield return informationViewModel;
		}
	}

	protected override IEnumerable<GraphEdgeViewModel> BuildLinks( ViewModel nodeContextViewModel, GoalDiagramWindowModel contextViewModel )
	{
		// The cast throws InvalidCastException if the base passes any other view model type.
		ShowNodeContextDialogModel nodeContextDialog = ( ShowNodeContextDialogModel ) nodeContextViewModel;
		using ( IEnumerator<ShowNodeContextEntryViewModel> enumerator = nodeContextDialog.Entries.GetEnumerator() )
		{
			while ( enumerator.MoveNext() )
			{
				ShowNodeContextEntryViewModel entry = enumerator.Current;
				// Edge builders are fetched again for every entry. First takes the first builder
				// that accepts the entry's relationship view data name, and throws
				// InvalidOperationException if none does.
				IEnumerable<IDiagramEdgeContextBuilder> edgeContextBuilders = DiagramContextService.GetDiagramEdgeBuilders( contextViewModel );
				IDiagramEdgeContextBuilder contextBuilder = edgeContextBuilders.First( c => c.CanBuildContextEdge( entry.RelationshipViewDataFullName ) );
				// Matches against contextViewModel.Nodes, not GetNodes, and every node that shows
				// the entry's context element gets links. If element X appears in two nodes,
				// BuildLinksByExtension runs twice; if it appears in none, the entry yields
				// nothing.
				IEnumerable<GraphNodeViewModel> graphNodesWithSemEl = contextViewModel.Nodes.Where( n => n.SemanticElementId == entry.ContextElementId );
				foreach ( GraphNodeViewModel graphNode in graphNodesWithSemEl )
				{
					IEnumerable<GraphEdgeViewModel> links = BuildLinksByExtension( contextBuilder, contextViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, graphNode );
					foreach ( GraphEdgeViewModel link in links )
					{
						yield return link;
					}
				}
			}
		}
	}

	protected override void ClearTempLinksAndParts( DiagramViewModel diagramViewModel )
	{
		// Only a GoalDiagramWindowModel is cleaned; any other diagram is left as it is.
		if ( diagramViewModel is GoalDiagramWindowModel goalDiagramViewModel )
		{
			// Items are collected first and removed afterwards, because removing them while a
			// foreach walks the same collection would invalidate the enumeration. A temporary link
			// is removed whole, and a kept link with a shared part loses only its temporary unique
			// parts.
			List<GoalAndLinkViewModel> tempGoalAndLinks = new List<GoalAndLinkViewModel>();
			foreach ( GoalAndLinkViewModel goalAndLink in goalDiagramViewModel.GoalAndLinks )
			{
				if ( goalAndLink.IsTemporary )
				{
					tempGoalAndLinks.Add( goalAndLink );
				}
				else if ( goalAndLink.TopmostGoalAndSharedPart != null )
				{
					List<GoalAndUniquePartViewModel> tempGoalAndParts = new List<GoalAndUniquePartViewModel>();
					foreach ( GoalAndUniquePartViewModel goalAndPart in goalAndLink.TopmostGoalAndSharedPart.UniqueGoalAndParts )
					{
						if ( goalAndPart.IsTemporary )
						{
							tempGoalAndParts.Add( goalAndPart );
						}
					}
					foreach ( GoalAndUniquePartViewModel tempGoalAndPart in tempGoalAndParts )
					{
						goalAndLink.TopmostGoalAndSharedPart.RemoveItemFromUniqueGoalAndParts( tempGoalAndPart );
					}
				}
			}
			foreach ( GoalAndLinkViewModel tempGoalAndLink in tempGoalAndLinks )
			{
				goalDiagramViewModel.RemoveItemFromGoalAndLinks( tempGoalAndLink );
			}

			// The same two-phase cleanup is applied to OR links and their unique parts.
			List<GoalOrLinkViewModel> tempGoalOrLinks = new List<GoalOrLinkViewModel>();
			foreach ( GoalOrLinkViewModel goalOrLink in goalDiagramViewModel.GoalOrLinks )
			{
				if ( goalOrLink.IsTemporary )
				{
					tempGoalOrLinks.Add( goalOrLink );
				}
				else if ( goalOrLink.TopmostGoalOrSharedPart != null )
				{
					List<GoalOrUniquePartViewModel> tempGoalOrParts = new List<GoalOrUniquePartViewModel>();
					foreach ( GoalOrUniquePartViewModel goalOrPart in goalOrLink.TopmostGoalOrSharedPart.UniqueGoalOrParts )
					{
						if ( goalOrPart.IsTemporary )
						{
							tempGoalOrParts.Add( goalOrPart );
						}
					}
					foreach ( GoalOrUniquePartViewModel tempGoalOrPart in tempGoalOrParts )
					{
						goalOrLink.TopmostGoalOrSharedPart.RemoveItemFromUniqueGoalOrParts( tempGoalOrPart );
					}
				}
			}
			foreach ( GoalOrLinkViewModel tempGoalOrLink in tempGoalOrLinks )
			{
				goalDiagramViewModel.RemoveItemFromGoalOrLinks( tempGoalOrLink );
			}
		}
	}

	/// <summary>
	/// These constant identifiers are read by the base command; changing a string changes which
	/// operation or service it refers to.
	/// </summary>
	protected override string InsertOperationId
        {
            get
            {
                return "InsertIntermediaryNodesAndEdges";
            }
        }

        protected override string DiagramServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
            }
        }

        protected override string GetContextRelationshipsOperationId
        {
            get
            {
                return "GetDiagramContextRelationships";
            }
        }

        protected override string DiagramContextCommandsServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
            }
        }
    }
}
