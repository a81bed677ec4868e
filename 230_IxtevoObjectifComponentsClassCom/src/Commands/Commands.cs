/*
 * Defines the diagram commands of the class component: two delete commands, two show-links
 * commands and one show-context command. The delete commands only build the confirmation caption
 * and question: they localize a key and fall back to built-in English text when the result starts
 * with "@". The show commands produce information view models that list the semantic elements and
 * the available node and edge context builders. They then turn dialog entries into edges, or into
 * node and edge pairs, through the base-class extension helpers. Each show command also overrides
 * base properties with fixed service and operation identifiers.
 */
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Delete command for generalisation links. Its only additions to DeleteViewCmd are the
	/// confirmation texts, because CanExecute and Execute just call the base implementations.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(1800)]
	public class ClassGeneralisationLinkViewDeleteSymbolCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.DeleteViewCmd<Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassGeneralisationLinkViewModel>
	{
		protected override string GetConfirmCaption(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassGeneralisationLinkViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ClassGeneralisationLinkViewDeleteSymbolCommand_ConfirmCaption");
			// The prefix test runs on the localized text itself, so a null result would throw here
			// rather than fall back.
			if (text.StartsWith("@"))
			{
				text = "Remove element";
			}
			return text;
		}
		/// <summary>
		/// Builds the confirmation question by inserting the generalisation's name into the
		/// localized or fallback template.
		/// </summary>
		protected override string GetConfirmQuestion(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassGeneralisationLinkViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ClassGeneralisationLinkViewDeleteSymbolCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to remove {0}?";
			}
			// With the fallback template and a generalisation named "Vehicle", this yields "Are
			// you sure you want to remove Vehicle?". A localized template may use only the {0}
			// placeholder, because a {1} would make string.Format throw a FormatException.
			return string.Format(text, contextViewModel.Generalisation.Name);
		}
		/// <summary>
		/// Adds no condition of its own, so availability is decided entirely by DeleteViewCmd.
		/// </summary>
		public override bool CanExecute(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassGeneralisationLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}
		/// <summary>
		/// Deletion itself is left entirely to DeleteViewCmd; this override adds nothing before or
		/// after it.
		/// </summary>
		public override void Execute(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassGeneralisationLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
	/// <summary>
	/// Delete command for requirement class diagram nodes. It follows the same pattern as the
	/// generalisation link command, with its own localization keys.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(1000)]
	public class RequirementClassDiagramNodeViewDeleteSymbolCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.DeleteViewCmd<Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel>
	{
		protected override string GetConfirmCaption(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel, object contextView)
		{
			// Uses a key of its own, but the same "@" fallback rule and the same English caption
			// as the link delete command.
			string text = (string)(object)Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("RequirementClassDiagramNodeViewDeleteSymbolCommand_ConfirmCaption");
			if (text.StartsWith("@"))
			{
				text = "Remove element";
			}
			return text;
		}
		protected override string GetConfirmQuestion(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("RequirementClassDiagramNodeViewDeleteSymbolCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to remove {0}?";
			}
			// The node is named in the question by the diagram's ClassDiagramName, so a diagram
			// called "Domain" gives "Are you sure you want to remove Domain?" with the fallback
			// template.
			return string.Format(text, contextViewModel.ClassDiagram.ClassDiagramName);
		}
		/// <summary>
		/// Availability is decided entirely by DeleteViewCmd; nothing is added here.
		/// </summary>
		public override bool CanExecute(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}
		/// <summary>
		/// Passes straight through to DeleteViewCmd.
		/// </summary>
		public override void Execute(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
	/// <summary>
	/// Show-links command that works on a whole class diagram window rather than on one node. It
	/// gathers every node's semantic element and builds links for each dialog entry on every
	/// matching node.
	/// </summary>
	public class ClassDiagramWindowShowLinksCommand : Ixtevo.RiaFramework.RiaDiagram.Commands.ShowDiagramNodesContextLinksCommand<Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel>
	{
		/// <summary>
		/// Lazily yields one information model per node returned by GetNodes, each carrying only
		/// that node's SemanticElementId. Because this is an iterator, the nodes are read when the
		/// caller enumerates, not when the method is called.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetNodesSemanticElementInformation(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel contextViewModel)
		{
			System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel> nodes = contextViewModel.GetNodes();
			foreach (Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel node in nodes)
			{
				Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
				// InitNew(null) runs before SemanticElementId is assigned, so the id is set on an
				// initialized model.
				information.InitNew(null);
				information.SemanticElementId = node.SemanticElementId;
				yield return information;
			}
		}
		/// <summary>
		/// First yields one element entry per node context builder, then one relationship entry per
		/// edge builder, in that order. This window-level version yields every edge builder, with
		/// no name filter.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetAvailableBuilderInformation(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel contextViewModel)
		{
			System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.IDiagramNodeContextBuilder> nodeBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);
			System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder> edgesBuilders;
			foreach (Ixtevo.RiaFramework.RiaDiagram.IDiagramNodeContextBuilder nodeBuilder in nodeBuilders)
			{
				Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel();
				information.InitNew(null);
				information.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
				yield return information;
			}
			// The edge builders are fetched only after all node builder entries have been
			// enumerated, because the iterator resumes here on demand.
			edgesBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
			foreach (Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder edgeBuilder in edgesBuilders)
			{
				Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel();
				information.InitNew(null);
				information.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
				yield return information;
			}
		}
		/// <summary>
		/// The context view model must be a ShowNodeContextDialogModel; any other type makes the
		/// cast throw InvalidCastException. All entries are processed here, with no IsSelected
		/// filter.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel> BuildLinks(Ixtevo.RiaFramework.RiaViewModel.ViewModel nodeContextViewModel, Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel contextViewModel)
		{
			Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel model = (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)(object)nodeContextViewModel;
			using (System.Collections.Generic.IEnumerator<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextEntryViewModel> enumerator = model.Entries.GetEnumerator())
			{
				System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel> links;
				System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder> builders;
				System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel> foundNodes;
				while (enumerator.MoveNext())
				{
                    Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextEntryViewModel entry = enumerator.Current;
					// The edge builders are fetched again for each entry rather than once before
					// the loop.
					builders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
					// First throws InvalidOperationException if no edge builder accepts the
					// entry's relationship view data name. That exception surfaces during
					// enumeration of the returned links.
					Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder contextBuilder = builders.First((c) => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));
					// Every diagram node whose SemanticElementId equals the entry's context
					// element id receives links. If the same element is shown twice, links are
					// built twice, once per node.
					foundNodes = contextViewModel.Nodes.Where((n) => n.SemanticElementId == entry.ContextElementId);
					foreach (Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel node in foundNodes)
					{
						// Each link is built with the matching node as its context node, together
						// with the entry's direction, relationship id and other element id.
						links = BuildLinksByExtension(contextBuilder, contextViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, node);
						foreach (Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel link in links)
						{
							yield return link;
						}
					}
				}
			}
		}
		/// <summary>
		/// Fixed identifier naming the insert operation, identical to the one used by the node
		/// commands below.
		/// </summary>
		protected override string InsertOperationId
		{
			get
			{
				return "InsertIntermediaryNodesAndEdges";
			}
		}
		/// <summary>
		/// Fixed identifier naming the diagram service.
		/// </summary>
		protected override string DiagramServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
			}
		}
		/// <summary>
		/// Differs from the node commands, which use "GetContextRelationships"; this window-level
		/// command uses "GetDiagramContextRelationships".
		/// </summary>
		protected override string GetContextRelationshipsOperationId
		{
			get
			{
				return "GetDiagramContextRelationships";
			}
		}
		/// <summary>
		/// Fixed identifier naming the diagram context commands service.
		/// </summary>
		protected override string DiagramContextCommandsServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
			}
		}
	}
	/// <summary>
	/// Show-links command for a single requirement class diagram node. Links start from that node
	/// and are built only for the dialog entries the user selected.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(200)]
	public class RequirementClassDiagramNodeViewShowLinksCommand : Ixtevo.RiaFramework.RiaDiagram.Commands.ShowNodeContextLinksCommand<Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel>
	{
		/// <summary>
		/// Appends to the caller's linksToInsert list rather than returning a new sequence. When no
		/// entry is selected, the list is left unchanged.
		/// </summary>
		protected override void BuildContextLinks(Ixtevo.RiaFramework.RiaViewModel.ViewModel nodeContextViewModel, Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel, Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel, System.Collections.Generic.List<Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel> linksToInsert)
		{
			// The cast requires a ShowNodeContextDialogModel, and only entries with IsSelected set
			// are processed.
			foreach (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextEntryViewModel entry in ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)(object)nodeContextViewModel).Entries.Where((c) => c.IsSelected))
			{
				System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel> links;
				// The edge builder is resolved through the base GetEdgeContextBuilder, not by the
				// First lookup used in the window command.
				Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder contextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
				// The context node itself is the origin of every link, so no search for matching
				// diagram nodes is needed.
				links = BuildLinksByExtension(contextBuilder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
				linksToInsert.AddRange(links);
			}
		}
		/// <summary>
		/// Yields node builder entries first and then relationship entries, like the window
		/// command, but leaves out one edge builder.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetAvailableBuilderInformation(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel)
		{
			System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.IDiagramNodeContextBuilder> nodeBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder> edgesBuilders;
			foreach (Ixtevo.RiaFramework.RiaDiagram.IDiagramNodeContextBuilder nodeBuilder in nodeBuilders)
			{
				Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel();
				information.InitNew(null);
				information.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
				yield return information;
			}
			edgesBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach (Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder edgeBuilder in edgesBuilders)
			{
				string viewDataName = edgeBuilder.GetRelationshipViewDataFullName();
				// The comparison is an exact, case-sensitive string match, so only a builder named
				// exactly "ChildPackagesRelationship" is dropped from the list.
				if (viewDataName != "ChildPackagesRelationship")
				{
					Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel();
					information.InitNew(null);
					information.ViewDataFullName = viewDataName;
					yield return information;
				}
			}
		}
		/// <summary>
		/// Wraps this node's SemanticElementId in a freshly initialized information model, which is
		/// the single-node counterpart of the window command's per-node iterator.
		/// </summary>
		protected override Ixtevo.RiaFramework.RiaViewModel.ViewModel GetNodeSemanticElementInformation(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel)
		{
			Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
			information.InitNew(null);
			Ixtevo.RiaFramework.RiaViewData.EntityId entityId = contextViewModel.SemanticElementId;
			information.SemanticElementId = entityId;
			return information;
		}
		/// <summary>
		/// Same service identifier as the window command.
		/// </summary>
		protected override string DiagramContextCommandsServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
			}
		}
		/// <summary>
		/// The node-level operation id, as opposed to the diagram-level one used by the window
		/// command.
		/// </summary>
		protected override string GetContextRelationshipsOperationId
		{
			get
			{
				return "GetContextRelationships";
			}
		}
		/// <summary>
		/// Same diagram service identifier as the other show commands.
		/// </summary>
		protected override string DiagramServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
			}
		}
		/// <summary>
		/// Shared insert operation identifier.
		/// </summary>
		protected override string InsertOperationId
		{
			get
			{
				return "InsertIntermediaryNodesAndEdges";
			}
		}
	}
	/// <summary>
	/// Show-context command for a requirement class diagram node. For each selected entry it
	/// creates the other element's node and an edge joining it to this node.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(300)]
	public class RequirementClassDiagramNodeViewShowContextCommand : Ixtevo.RiaFramework.RiaDiagram.Commands.ShowNodeContextCommand<Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel>
	{
		/// <summary>
		/// Fills both caller-owned lists in step: each selected entry adds exactly one
		/// node-direction pair and one edge, so index i in both lists refers to the same entry.
		/// </summary>
		protected override void BuildContext(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel, Ixtevo.RiaFramework.RiaViewModel.ViewModel nodeContextViewModel, Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel, Ixtevo.RiaFramework.RiaDiagram.Direction>> nodesToInsert, System.Collections.Generic.List<Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel> linksToInsert)
		{
            // dir is passed out and set by BuildNodeByExtension, so each node is paired with
            // the direction computed for its own entry.
            Ixtevo.RiaFramework.RiaDiagram.Direction dir = default(Ixtevo.RiaFramework.RiaDiagram.Direction);
			foreach (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextEntryViewModel entry in ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)(object)nodeContextViewModel).Entries.Where((c) => c.IsSelected))
			{
                // Builds the node for the other end of the relationship from that element's view
                // data name and id.
                Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel node = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.DirectionName, out dir);
                nodesToInsert.Add(new System.Collections.Generic.KeyValuePair<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel, Ixtevo.RiaFramework.RiaDiagram.Direction>(node, dir));

                // The edge is built after the node because it needs the new node as its second
                // endpoint.
                Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel edge = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
				linksToInsert.Add(edge);
			}
		}
		/// <summary>
		/// Lists the available builders in the same way as the show-links command, with the same
		/// exclusion of "ChildPackagesRelationship".
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetAvailableBuilderInformation(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel)
		{
			System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.IDiagramNodeContextBuilder> nodeBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
			System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder> edgesBuilders;
			foreach (Ixtevo.RiaFramework.RiaDiagram.IDiagramNodeContextBuilder nodeBuilder in nodeBuilders)
			{
				Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel();
				information.InitNew(null);
				information.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
				yield return information;
			}
			edgesBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
			foreach (Ixtevo.RiaFramework.RiaDiagram.IDiagramEdgeContextBuilder edgeBuilder in edgesBuilders)
			{
				string viewDataName = edgeBuilder.GetRelationshipViewDataFullName();
				// Exact match, so relationship builders with any other name, including different
				// casing, are still offered.
				if (viewDataName != "ChildPackagesRelationship")
				{
					Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel();
					information.InitNew(null);
					information.ViewDataFullName = viewDataName;
					yield return information;
				}
			}
		}
		/// <summary>
		/// Gives the base command this node's semantic element id, wrapped in an initialized
		/// information model.
		/// </summary>
		protected override Ixtevo.RiaFramework.RiaViewModel.ViewModel GetNodeSemanticElementInformation(Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel contextViewModel)
		{
			Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel information = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
			information.InitNew(null);
			Ixtevo.RiaFramework.RiaViewData.EntityId entityId = contextViewModel.SemanticElementId;
			information.SemanticElementId = entityId;
			return information;
		}
		/// <summary>
		/// Same context commands service as the show-links commands.
		/// </summary>
		protected override string DiagramContextCommandsServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
			}
		}
		/// <summary>
		/// Uses the node-level relationships operation, matching the node show-links command.
		/// </summary>
		protected override string GetContextRelationshipsOperationId
		{
			get
			{
				return "GetContextRelationships";
			}
		}
		/// <summary>
		/// Shared diagram service identifier.
		/// </summary>
		protected override string DiagramServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
			}
		}
		/// <summary>
		/// Shared insert operation identifier, the same for all three show commands.
		/// </summary>
		protected override string InsertOperationId
		{
			get
			{
				return "InsertIntermediaryNodesAndEdges";
			}
		}
	}
}
