/*
 * Lists a ModelActivityPartition's lanes by wrapping the matching DiagramElements as ActivityLane
 * objects tied to the given RiaSession.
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
	[EntityWrapperExtension(typeof(ModelActivityPartition))]
	public static class ModelActivityEntityWrappersModelActivityPartitionExt
	{
		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityLane))]
		public static IList<ActivityLane> GetActivityLanes(this ModelActivityPartition modelActivityPartition, RiaSession session)
		{
			IList<ActivityLane> result = new List<ActivityLane>();
			// Entries must both implement IAbstractDiagramLane and carry ActivityLane's full type
			// name as SubtypeName. Anything else is skipped.
			foreach (IAbstractDiagramLane enumerator in modelActivityPartition.DiagramElements.OfType<IAbstractDiagramLane>().Where(p => p.SubtypeName == typeof(ActivityLane).FullName))
			{
				result.Add(new ActivityLane(session, enumerator));
			}
			return result;
		}
	}
}
