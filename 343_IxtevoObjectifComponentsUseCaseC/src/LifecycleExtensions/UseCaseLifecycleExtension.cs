using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.LifecycleExtensions
{
	/// <summary>
	/// Life cycle extension for <see cref="IUseCase"/>.
	/// </summary>
	public class UseCaseLifecycleExtension : LifecycleExtensionBase<IUseCase>
	{
		/// <summary>
		/// Executes the pre create operation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="contextEntity">The context entity.</param>
		/// <param name="inputViewData">The InputView data.</param>
		public override void ExecutePreCreateOperation(RiaSession session, IUseCase contextEntity, ViewData inputViewData)
		{
			// An existing identifier is kept. A use case without a stereotype is created without
			// an identifier.
			if(contextEntity.Identifier != null || contextEntity.StereoType == null)
			{
				return;
			}

			contextEntity.Identifier = IdentifierGeneration.GenerateIdentifier(session, contextEntity.StereoType, contextEntity, true);
		}
	}
}
