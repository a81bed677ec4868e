using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
/// <summary>
/// Extension class to get history versions of domain entity
/// </summary>
public static class ClassDiagramRevisionHistoryExtension
{
/// <summary>
/// Gets ClassDiagramRevisions that transitive closure contains changes between given revision times.
/// </summary>
/// <remarks>Returns empty list if the wrapped instance is null.</remarks>
/// <param name="wrapper">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that is used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <param name="startRevisionTime">Entity revision creation time from which the intervall begins.</param>
/// <param name="endRevisionTime">Entity revision creation time on which the intervall ends.</param>
/// <exception cref="ArgumentException">If startRevisionTime is bigger than endRevisionTime.</exception>
/// <returns>IList of entities of the type ClassDiagramRevision. Can be empty but never null.</returns>
	public static IList<ClassDiagramRevision> GetRevisionsByRevisionTime(this ClassDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	{
		// A null wrapper is rejected outright; the remarks' empty-list case applies only to a null
		// wrapped Instance.
		if (wrapper == null)
		{
			throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
		}
		
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		
		// Equal times are allowed, giving a one-instant range; only start after end is refused.
		if (startRevisionTime > endRevisionTime)
		{
			throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
		}
		
		var revisions = new List<ClassDiagramRevision>();
		// An existing wrapper with no underlying instance returns an empty list instead of
		// throwing.
		if (wrapper.Instance == null)
		{
			return revisions;
		}
		
		// The time-range lookup is delegated to the IAbstractDiagramRevision extension; this
		// method only narrows and wraps its result.
		IEnumerable<IAbstractDiagramRevision> entityRevisions = IAbstractDiagramRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime);
		// The lookup can return other diagram kinds, so only revisions whose SubtypeName is
		// exactly ClassDiagram are kept.
		foreach (var instance in entityRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
		{
			// Wrappers are bound to the passed session, which should match the one used to fetch
			// the diagram.
			revisions.Add(new ClassDiagramRevision(session, instance));
		}
		
		return revisions;
	}
}
}
