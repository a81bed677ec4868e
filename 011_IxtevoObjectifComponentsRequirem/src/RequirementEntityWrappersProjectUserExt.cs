/*
 * Extends ProjectUser with a lookup of the dependencies that point at it as a server. It keeps
 * only those stamped with the AssociatedProjectUser subtype and wraps each one in the given
 * session.
 */
#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers 
{
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;
	    
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser))]
	public static class RequirementEntityWrappersProjectUserExt
	{
		#region AssociatedToScheduledRequirements
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperTypeAttribute(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser))]
		[RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Clients")]
		public static IList<AssociatedProjectUser> GetAssociatedToScheduledRequirements(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser projectUser, RiaSession session)
		{
			// A new list is built on every call and comes back empty when nothing matches; the
			// wrappers are new objects each time.
			var result = new List<AssociatedProjectUser>();
			// The subtype string must match the one set by the AssociatedProjectUser session-only
			// constructor.
			foreach (var domainDepend in projectUser.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"))
			{
				result.Add(new AssociatedProjectUser(session, domainDepend));
			}			
			return result;
        }
		#endregion AssociatedToScheduledRequirements
    }

}
#pragma warning restore 1591
