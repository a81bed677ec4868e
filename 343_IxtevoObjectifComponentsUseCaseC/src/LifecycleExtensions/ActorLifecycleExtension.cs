using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.LifecycleExtensions
{
	/// <summary>
	/// Life cycle extension for <see cref="IActor"/>.
	/// </summary>
	public class ActorLifecycleExtension : LifecycleExtensionBase<IActor>
	{
		/// <summary>
		/// Executes the pre create operation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="contextEntity">The context entity.</param>
		/// <param name="inputViewData">The inputView data.</param>
		public override void ExecutePreCreateOperation(RiaSession session, IActor contextEntity, ViewData inputViewData)
		{
			// An existing identifier is never overwritten. Without a stereotype no identifier can
			// be generated, so the actor keeps a null identifier.
			if (contextEntity.Identifier != null || contextEntity.StereoType == null)
			{
				return;
			}

			contextEntity.Identifier = IdentifierGeneration.GenerateIdentifier(session, contextEntity.StereoType, contextEntity, true);
		}
	}
}
