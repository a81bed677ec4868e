/*
 * Wraps the lane node references held in a ModelActivityGroupElementReference's DiagramElements as
 * ActivityLaneNodeReference objects bound to the caller's session.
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
	[EntityWrapperExtension(typeof(ModelActivityGroupElementReference))]
	public static class ModelActivityEntityWrappersModelActivityGroupElementReferenceExt
	{
		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityLaneNodeReference))]
		public static IList<ActivityLaneNodeReference> GetActivityLaneNodeReference(this ModelActivityGroupElementReference modelActivityGroupElementReference, RiaSession session)
		{
			IList<ActivityLaneNodeReference> result = new List<ActivityLaneNodeReference>();
			// Only IAbstractDiagramLaneNodeReference entries whose SubtypeName exactly equals the
			// wrapper's full type name are kept. The method name is singular, but the result can
			// hold any number of entries.
			foreach (IAbstractDiagramLaneNodeReference enumerator in modelActivityGroupElementReference.DiagramElements.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == typeof(ActivityLaneNodeReference).FullName))
			{
				result.Add(new ActivityLaneNodeReference(session, enumerator));
			}
			return result;
		}
	}
}
