/*
 * Normalizes a class's technical name both before and after creation, falling back to the class
 * name when the technical name is empty.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.LifecycleExtensions
{

	public class ClassLifecycleExtension : LifecycleExtensionBase<IClass>
	{

		public override void ExecutePreCreateOperation(RiaSession session, IClass contextEntity, ViewData inputViewData)
		{
			EnsureTechnicalNameIsValid(contextEntity);
		}

		public override void ExecutePostCreateOperation(RiaSession session, IClass contextEntity, ViewData inputViewData)
		{
			EnsureTechnicalNameIsValid(contextEntity);
		}

		/// <summary>
		/// A null Name yields an empty string before normalization, and an existing technical name
		/// is normalized again rather than kept as typed.
		/// </summary>
		private static void EnsureTechnicalNameIsValid(IClass contextEntity)
		{
			if (string.IsNullOrEmpty(contextEntity.TechnicalName))
			{
				contextEntity.TechnicalName = contextEntity.Name ?? string.Empty;
			}
			contextEntity.TechnicalName = RenameElementService.CreateTechnicalName(contextEntity.TechnicalName);
		}
	}
}
