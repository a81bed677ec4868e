/*
 * Appends a new reference property type to the stereotype detail view. It follows the plain add
 * command but creates the item through the reference-specific factory and sets no type or
 * text-format defaults. It copies the stereotype's global flag onto the new item before attaching
 * enum and default-value child view models.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	using System;

	#region Command Attribute

	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(3300)]
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class StereoTypeDetailViewAddReferencePropertyTypeCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<StereoTypeDetailViewModel>
	{
		#region Execute commands

		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			// Positions are computed over the same PropertyTypes collection the plain add command
			// uses: maximum plus one, or 1 when it is empty.
			long newPosition = contextViewModel.PropertyTypes.Any()
				? contextViewModel.PropertyTypes.Max(pt => pt.Position) + 1
				: 1;
		    StereoTypePropertyTypeViewModel propertyType = contextViewModel.CreateReferenceItemInPropertyTypes(true);
		    propertyType.Position = newPosition;
            // The new property type takes its global flag from the stereotype being edited.
            propertyType.IsGlobalPropertyType = contextViewModel.IsGlobal;
            propertyType.EnumPropertyTypeView = new EnumPropertyTypeViewModel();
		    propertyType.EnumPropertyTypeView.InitNew(contextViewModel.EntityId, propertyType);
		    propertyType.EnumPropertyTypeView.ExtendEnumValueCollection();

		    propertyType.DefaultValue = new PropertyTypeDefaultPropertyViewModel();
		    // The default value is initialized with the property type's entity id, not the
		    // stereotype's.
		    propertyType.DefaultValue.InitNew(propertyType.EntityId, propertyType);
		}

		#endregion
	}

	#endregion
}
