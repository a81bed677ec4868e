/*
 * Exposes typed views over a ModelActivityElement's DiagramElements. Each extension method walks
 * that collection, keeps only entries of one diagram interface whose SubtypeName equals the full
 * type name of one wrapper class, and wraps each match together with the caller's RiaSession.
 * Every call builds a new list, so later changes to DiagramElements show up only on the next call.
 * The attributes on the class and its methods carry the mapping between entity, wrapper type and
 * source collection as metadata.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
	/// <summary>
	/// Declares ModelActivityElement as the entity type these extension methods attach to.
	/// </summary>
	[EntityWrapperExtension(typeof(ModelActivityElement))]
	public static class ModelActivityEntityWrappersModelActivityElementExt
	{
		/// <summary>
		/// Marks the result as a subset of the DiagramElements collection of IElement and names the
		/// wrapper type it yields.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityActionNode))]
		public static IList<ActivityActionNode> GetActivityActionNodes(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			// The list is filled from scratch on each call, so it is empty rather than null when
			// nothing matches.
			IList<ActivityActionNode> result = new List<ActivityActionNode>();
			// The check is an exact string comparison on the type's FullName, so renaming or
			// moving a wrapper class drops all its matches. For example, three nodes whose subtype
			// names are ActivityActionNode, ActivityDecisionNode and ActivityActionNode yield two
			// wrappers, in that order. OfType skips null entries, and it throws
			// ArgumentNullException if DiagramElements itself is null.
			foreach (IAbstractDiagramNode enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == typeof(ActivityActionNode).FullName))
			{
				// Each wrapper gets the same session the caller passed in, paired with its matched
				// node.
				result.Add(new ActivityActionNode(session, enumerator));
			}
			return result;
		}

		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityForkJoinNode))]
		public static IList<ActivityForkJoinNode> GetActivityForkJoinNodes(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			IList<ActivityForkJoinNode> result = new List<ActivityForkJoinNode>();
			// This uses the same filter-and-wrap pattern as the other node getters, so a node is
			// returned by exactly one of them, according to its SubtypeName.
			foreach (IAbstractDiagramNode enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == typeof(ActivityForkJoinNode).FullName))
			{
				result.Add(new ActivityForkJoinNode(session, enumerator));
			}
			return result;
		}

		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityDecisionNode))]
		public static IList<ActivityDecisionNode> GetActivityDecisionNodes(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			IList<ActivityDecisionNode> result = new List<ActivityDecisionNode>();
			foreach (IAbstractDiagramNode enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == typeof(ActivityDecisionNode).FullName))
			{
				result.Add(new ActivityDecisionNode(session, enumerator));
			}
			return result;
		}

		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityInitialNode))]
		public static IList<ActivityInitialNode> GetActivityInitialNodes(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			IList<ActivityInitialNode> result = new List<ActivityInitialNode>();
			foreach (IAbstractDiagramNode enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == typeof(ActivityInitialNode).FullName))
			{
				result.Add(new ActivityInitialNode(session, enumerator));
			}
			return result;
		}

		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityFinalNode))]
		public static IList<ActivityFinalNode> GetActivityFinalNodes(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			IList<ActivityFinalNode> result = new List<ActivityFinalNode>();
			foreach (IAbstractDiagramNode enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == typeof(ActivityFinalNode).FullName))
			{
				result.Add(new ActivityFinalNode(session, enumerator));
			}
			return result;
		}

		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityFlowFinalNode))]
		public static IList<ActivityFlowFinalNode> GetActivityFlowFinalNodes(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			IList<ActivityFlowFinalNode> result = new List<ActivityFlowFinalNode>();
			foreach (IAbstractDiagramNode enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == typeof(ActivityFlowFinalNode).FullName))
			{
				result.Add(new ActivityFlowFinalNode(session, enumerator));
			}
			return result;
		}

		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityObjectNode))]
		public static IList<ActivityObjectNode> GetActivityObjectNodes(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			IList<ActivityObjectNode> result = new List<ActivityObjectNode>();
			foreach (IAbstractDiagramNode enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == typeof(ActivityObjectNode).FullName))
			{
				result.Add(new ActivityObjectNode(session, enumerator));
			}
			return result;
		}

		/// <summary>
		/// Despite the singular name, this returns a list, which may be empty or hold several
		/// diagrams.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityDiagram))]
		public static IList<ActivityDiagram> GetRefiningActivityDiagram(this ModelActivityElement modelActivityElement, RiaSession session)
		{
			IList<ActivityDiagram> result = new List<ActivityDiagram>();
			// The filter is on IAbstractDiagram rather than IAbstractDiagramNode, so the entries
			// it picks are disjoint from those the node getters return.
			foreach (IAbstractDiagram enumerator in modelActivityElement.DiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == typeof(ActivityDiagram).FullName))
			{
				result.Add(new ActivityDiagram(session, enumerator));
			}
			return result;
		}
	}
}
