/*
 * Lets an IElement be asked for its UserBoardTile wrappers: the domain elements that
 * GetReferencingDomainElements returns for the full UserBoardTile type name are each wrapped in a
 * new UserBoardTile bound to the caller's session.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection.Emit;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    // extensions for elements
    [EntityWrapperExtension(typeof(IElement))]
    public static class BackstageEntityWrappersElementExt
    {
		[ExtensionMethodWrapperType(typeof(UserBoardTile))]
		public static global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile> GetUserBoardTiles(this IElement iElement, RiaSession session)
		{
			global::System.Collections.Generic.IList<UserBoardTile> result = new global::System.Collections.Generic.List<UserBoardTile>();
			// The result is a fresh List. If the lookup yields nothing, the caller gets an empty
			// list rather than null, and every wrapper shares the session passed in.
			foreach (IDomainElement referencingDe in iElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile", session))
			{
				result.Add(new UserBoardTile(session, referencingDe));
			}
			return result;
		}
		
		
    }

	
}
