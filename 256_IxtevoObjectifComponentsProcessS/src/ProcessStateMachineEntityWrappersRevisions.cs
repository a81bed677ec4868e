/*
 * Turns untyped revision records of process state machine elements into typed revision wrappers,
 * in two groups. The first group extends the live wrappers (state node, final node, transition
 * link, diagram reference). Each of these methods checks its arguments and asks the wrapped
 * Instance for revisions, either by revision point or by time range. It keeps only records whose
 * SubtypeName equals the wrapper class's full type name and wraps each kept record with the
 * caller's session. The second group extends the revision types of states, pseudo-states, packages
 * and state machines, filtering one of their element collections with the same subtype test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
	#region ExtensionPoints -- StateMachine

	/// <summary>
	/// Typed revision lookups for a state node wrapper. The final node, transition link and diagram
	/// reference classes below repeat the same two methods with only the types swapped, so a change
	/// to validation or filtering here usually has to be made in all four.
	/// </summary>
	public static class ProcessStateMachineStateNodeRevisionExtension
	{
		/// <summary>
		/// Returns the revision based on revision point
		/// </summary>
		public static ProcessStateMachineStateNodeRevision GetRevisionByRevisionPointId(this ProcessStateMachineStateNode wrapper, RiaSession session, long
			revisionPointId)
		{
			// These checks run before any work, so a null wrapper or session throws
			// ArgumentException naming that parameter rather than failing deeper inside the
			// revision query.
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Zero counts as an unset revision point id and is rejected; any other value, negative
			// ones included, is passed on to the instance lookup.
			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

			// The wrapped Instance answers for whatever subtype was stored. The returned record is
			// untyped, so its subtype still has to be checked before it is wrapped.
			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			// The subtype test compares with the namespace-qualified name of the wrapper class
			// using ordinal string equality. Renaming or moving ProcessStateMachineStateNode
			// therefore changes that name, and records stored under the old name stop matching.
			if (revision != null && revision.SubtypeName == typeof(ProcessStateMachineStateNode).FullName)
			{
				return new ProcessStateMachineStateNodeRevision(session, revision);
			}
			else
			{
				// A missing revision and a revision of another subtype both end here, so callers
				// cannot tell the two cases apart from the null result.
				return null;
			}
		}
		
		/// <summary>
		/// Returns list of revisions which are revised between defined times.
		/// </summary>
		public static IList<ProcessStateMachineStateNodeRevision> GetRevisionsByRevisionTime(this ProcessStateMachineStateNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Equal start and end times pass this check; only a window whose start is later than
			// its end is rejected.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			
			IList<ProcessStateMachineStateNodeRevision> list = new List<ProcessStateMachineStateNodeRevision>();

			// A wrapper without an instance has no history to query, so it yields the empty list
			// rather than null.
			if (wrapper.Instance == null)
				return list;

			// The instance returns revisions of every node subtype in the window; narrowing them
			// to state nodes happens in the loop below.
			IList<IAbstractDiagramNodeRevision> revisionIList = wrapper.Instance.GetRevisionsByRevisionTime(session,
			startRevisionTime, endRevisionTime);

			// Kept records are wrapped in the order the instance returned them, each bound to the
			// caller's session. For example, three revisions of which one carries a different
			// subtype name give a list of two.
			foreach (var el in revisionIList.Where(el => el.SubtypeName == typeof(ProcessStateMachineStateNode).FullName))
			{
				list.Add(new ProcessStateMachineStateNodeRevision(session, el));
			}

			return list;
		}

	}

	/// <summary>
	/// Same pattern as the state node extension, with ProcessStateMachineFinalNode as both the
	/// extended wrapper and the subtype name that is matched.
	/// </summary>
	public static class ProcessStateMachineFinalNodeRevisionExtension
	{
		/// <summary>
		/// Returns the revision based on revision point
		/// </summary>
		public static ProcessStateMachineFinalNodeRevision GetRevisionByRevisionPointId(this ProcessStateMachineFinalNode wrapper, RiaSession session, long
			revisionPointId)
		{
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			if (revision != null && revision.SubtypeName == typeof(ProcessStateMachineFinalNode).FullName)
			{
				return new ProcessStateMachineFinalNodeRevision(session, revision);
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns list of revisions which are revised between defined times.
		/// </summary>
		public static IList<ProcessStateMachineFinalNodeRevision> GetRevisionsByRevisionTime(this ProcessStateMachineFinalNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			
			IList<ProcessStateMachineFinalNodeRevision> list = new List<ProcessStateMachineFinalNodeRevision>();

			if (wrapper.Instance == null)
				return list;

			IList<IAbstractDiagramNodeRevision> revisionIList = wrapper.Instance.GetRevisionsByRevisionTime(session,
			startRevisionTime, endRevisionTime);

			foreach (var el in revisionIList.Where(el => el.SubtypeName == typeof(ProcessStateMachineFinalNode).FullName))
			{
				list.Add(new ProcessStateMachineFinalNodeRevision(session, el));
			}

			return list;
		}

	}

	/// <summary>
	/// Transition links are edges, so their instance returns edge revisions rather than node
	/// revisions. Validation and subtype filtering are otherwise the same as in the node
	/// extensions.
	/// </summary>
	public static class ProcessStateMachineTransitionLinkRevisionExtension
	{
		/// <summary>
		/// Returns the revision based on revision point
		/// </summary>
		public static ProcessStateMachineTransitionLinkRevision GetRevisionByRevisionPointId(this ProcessStateMachineTransitionLink wrapper, RiaSession session, long
			revisionPointId)
		{
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			if (revision != null && revision.SubtypeName == typeof(ProcessStateMachineTransitionLink).FullName)
			{
				return new ProcessStateMachineTransitionLinkRevision(session, revision);
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns list of revisions which are revised between defined times.
		/// </summary>
		public static IList<ProcessStateMachineTransitionLinkRevision> GetRevisionsByRevisionTime(this ProcessStateMachineTransitionLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			
			IList<ProcessStateMachineTransitionLinkRevision> list = new List<ProcessStateMachineTransitionLinkRevision>();

			if (wrapper.Instance == null)
				return list;

			// Edge revision records are filtered the same way as node records, by comparing
			// SubtypeName with the full name of the transition link class.
			IList<IAbstractDiagramEdgeRevision> revisionIList = wrapper.Instance.GetRevisionsByRevisionTime(session,
			startRevisionTime, endRevisionTime);

			foreach (var el in revisionIList.Where(el => el.SubtypeName == typeof(ProcessStateMachineTransitionLink).FullName))
			{
				list.Add(new ProcessStateMachineTransitionLinkRevision(session, el));
			}

			return list;
		}

	}

	#endregion ExtensionPoints

	#region ExtensionPoints -- DiagramReferenceRevision


	/// <summary>
	/// Diagram references are dependencies, so the time-range query on their instance returns
	/// dependency revisions. These are then filtered and wrapped just like the node and edge cases.
	/// </summary>
	public static class ProcessStateMachineDiagramReferenceRevisionExtension
	{
		/// <summary>
		/// Returns the revision based on revision point
		/// </summary>
		public static ProcessStateMachineDiagramReferenceRevision GetRevisionByRevisionPointId(this ProcessStateMachineDiagramReference wrapper, RiaSession session, long
			revisionPointId)
		{
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			if (revision != null && revision.SubtypeName == typeof(ProcessStateMachineDiagramReference).FullName)
			{
				return new ProcessStateMachineDiagramReferenceRevision(session, revision);
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns list of revisions which are revised between defined times.
		/// </summary>
		public static IList<ProcessStateMachineDiagramReferenceRevision> GetRevisionsByRevisionTime(this ProcessStateMachineDiagramReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			
			IList<ProcessStateMachineDiagramReferenceRevision> list = new List<ProcessStateMachineDiagramReferenceRevision>();

			if (wrapper.Instance == null)
				return list;

			IList<IDomainDependencyRevision> revisionIList = wrapper.Instance.GetRevisionsByRevisionTime(session,
			startRevisionTime, endRevisionTime);

			foreach (var el in revisionIList.Where(el => el.SubtypeName == typeof(ProcessStateMachineDiagramReference).FullName))
			{
				list.Add(new ProcessStateMachineDiagramReferenceRevision(session, el));
			}

			return list;
		}
	}
	
	#endregion ExtensionPoints

	#region WrapperInstances -- StateMachineRevision


	/// <summary>
	/// The class attribute ties these methods to IStateMachineRevision. On the method, the
	/// attributes give the wrapper type it produces and the IElementRevision collection it takes a
	/// subset of. Here that collection matches the ChildDiagramElements property the method reads,
	/// so the two must change together.
	/// </summary>
	[EntityWrapperExtension(typeof(IStateMachineRevision))]
	public static class ProcessStateMachineEntityWrappersRevisionsStateMachineExt
	{	
		[ExtensionMethodWrapperType(typeof(ProcessStateMachineDiagramRevision))]
		[Subsets(typeof(IElementRevision), "ChildDiagramElements")]
		public static IList<ProcessStateMachineDiagramRevision> GetStateMachineDiagrams(this IStateMachineRevision iStateMachineRevision,
			RiaSession session)
		{
			IList<ProcessStateMachineDiagramRevision> list = new List<ProcessStateMachineDiagramRevision>();

			// OfType keeps only children that are diagram revisions and skips null entries, so
			// other kinds of child element are excluded before the subtype test runs.
			var revisionsIList = from p in iStateMachineRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>() // IList to IEnumerable
				where p.SubtypeName == typeof(ProcessStateMachineDiagram).FullName
				select p;

			// The query is lazy and runs once, here. A state machine with no matching children
			// returns an empty list, which the caller owns.
			foreach (var s in revisionsIList)
			{
				list.Add(new ProcessStateMachineDiagramRevision(session, s));
			}
			return list;
		}
	}

	#endregion WrapperInstances

	#region WrapperInstances -- PackageRevision


	/// <summary>
	/// The two package lookups read different collections, Dependencies and Servers, but apply the
	/// same diagram reference subtype filter and produce the same wrapper type.
	/// </summary>
	[EntityWrapperExtension(typeof(IPackageRevision))]
	public static class ProcessStateMachineEntityWrappersRevisionsPackageExt
	{	
		/// <summary>
		/// Each Subsets name must keep matching the collection that the method body reads:
		/// Dependencies here, and Servers in the method after it.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ProcessStateMachineDiagramReferenceRevision))]
		[Subsets(typeof(IElementRevision), "Dependencies")]
		public static IList<ProcessStateMachineDiagramReferenceRevision> GetChildProcessStateMachineDiagramReferences(this IPackageRevision iPackageRevision,
			RiaSession session)
		{
			IList<ProcessStateMachineDiagramReferenceRevision> list = new List<ProcessStateMachineDiagramReferenceRevision>();

			var revisionsIList = from p in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>() // IList to IEnumerable
				where p.SubtypeName == typeof(ProcessStateMachineDiagramReference).FullName
				select p;

			foreach (var s in revisionsIList)
			{
				list.Add(new ProcessStateMachineDiagramReferenceRevision(session, s));
			}
			return list;
		}
		/// <summary>
		/// Mirrors the method above but reads Servers, so a reference shows up in both results only
		/// if the package holds it in both collections.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ProcessStateMachineDiagramReferenceRevision))]
		[Subsets(typeof(IElementRevision), "Servers")]
		public static IList<ProcessStateMachineDiagramReferenceRevision> GetProcessStateMachineDiagramReferences(this IPackageRevision iPackageRevision,
			RiaSession session)
		{
			IList<ProcessStateMachineDiagramReferenceRevision> list = new List<ProcessStateMachineDiagramReferenceRevision>();

			var revisionsIList = from p in iPackageRevision.Servers.OfType<IDomainDependencyRevision>() // IList to IEnumerable
				where p.SubtypeName == typeof(ProcessStateMachineDiagramReference).FullName
				select p;

			foreach (var s in revisionsIList)
			{
				list.Add(new ProcessStateMachineDiagramReferenceRevision(session, s));
			}
			return list;
		}
	}

	#endregion WrapperInstances

	#region WrapperInstances -- PseudoStateRevision


	/// <summary>
	/// All three methods filter the same DiagramElements collection. Because each compares
	/// SubtypeName with a different class name, an element lands in at most one of the three lists.
	/// </summary>
	[EntityWrapperExtension(typeof(PseudoStateRevision))]
	public static class ProcessStateMachineEntityWrappersRevisionsPseudoStateExt
	{	
		[ExtensionMethodWrapperType(typeof(ProcessStateMachineInitialNodeRevision))]
		[Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<ProcessStateMachineInitialNodeRevision> GetStateMachineInitialNodes(this PseudoStateRevision pseudoStateRevision,
			RiaSession session)
		{
			IList<ProcessStateMachineInitialNodeRevision> list = new List<ProcessStateMachineInitialNodeRevision>();

			// Node revisions whose SubtypeName names any class other than
			// ProcessStateMachineInitialNode are skipped. This includes final and any-state nodes,
			// which the two methods below collect.
			var revisionsIList = from p in pseudoStateRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>() // IList to IEnumerable
				where p.SubtypeName == typeof(ProcessStateMachineInitialNode).FullName
				select p;

			foreach (var s in revisionsIList)
			{
				list.Add(new ProcessStateMachineInitialNodeRevision(session, s));
			}
			return list;
		}
		[ExtensionMethodWrapperType(typeof(ProcessStateMachineFinalNodeRevision))]
		[Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<ProcessStateMachineFinalNodeRevision> GetStateMachineFinalNodes(this PseudoStateRevision pseudoStateRevision,
			RiaSession session)
		{
			IList<ProcessStateMachineFinalNodeRevision> list = new List<ProcessStateMachineFinalNodeRevision>();

			// Same collection as the initial node query; only the subtype name compared differs,
			// so final nodes are picked and initial or any-state nodes are left out.
			var revisionsIList = from p in pseudoStateRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>() // IList to IEnumerable
				where p.SubtypeName == typeof(ProcessStateMachineFinalNode).FullName
				select p;

			foreach (var s in revisionsIList)
			{
				list.Add(new ProcessStateMachineFinalNodeRevision(session, s));
			}
			return list;
		}
		[ExtensionMethodWrapperType(typeof(ProcessStateMachineAnyStateNodeRevision))]
		[Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<ProcessStateMachineAnyStateNodeRevision> GetStateMachineAnyStateNodes(this PseudoStateRevision pseudoStateRevision,
			RiaSession session)
		{
			IList<ProcessStateMachineAnyStateNodeRevision> list = new List<ProcessStateMachineAnyStateNodeRevision>();

			// Any-state nodes come from the same DiagramElements collection and are filtered by
			// their own class name; an empty collection gives an empty list.
			var revisionsIList = from p in pseudoStateRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>() // IList to IEnumerable
				where p.SubtypeName == typeof(ProcessStateMachineAnyStateNode).FullName
				select p;

			foreach (var s in revisionsIList)
			{
				list.Add(new ProcessStateMachineAnyStateNodeRevision(session, s));
			}
			return list;
		}
	}

	#endregion WrapperInstances

	#region WrapperInstances -- StateRevision

	/// <summary>
	/// Only state nodes are picked out of a state's DiagramElements. Other node subtypes in the
	/// same collection are left out.
	/// </summary>
	[EntityWrapperExtension(typeof(IStateRevision))]
	public static class ProcessStateMachineEntityWrappersRevisionsStateExt
	{	
		[ExtensionMethodWrapperType(typeof(ProcessStateMachineStateNodeRevision))]
		[Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<ProcessStateMachineStateNodeRevision> GetStateMachineStateNodes(this IStateRevision iStateRevision,
			RiaSession session)
		{
			IList<ProcessStateMachineStateNodeRevision> list = new List<ProcessStateMachineStateNodeRevision>();

			// OfType removes elements that are not node revisions before the name test. A state
			// whose DiagramElements collection is empty returns an empty list.
			var revisionsIList = from p in iStateRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>() // IList to IEnumerable
				where p.SubtypeName == typeof(ProcessStateMachineStateNode).FullName
				select p;

			foreach (var s in revisionsIList)
			{
				list.Add(new ProcessStateMachineStateNodeRevision(session, s));
			}
			return list;
		}
	}

	#endregion WrapperInstances

}
