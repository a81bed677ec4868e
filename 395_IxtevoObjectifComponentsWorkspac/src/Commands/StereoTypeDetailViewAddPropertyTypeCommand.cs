/*
 * Appends a new non-reference property type to the stereotype detail view. The new item takes the
 * next position after the current maximum and gets two defaults: a boolean type and the plain-text
 * large-text format. It also gets new enum and default-value child view models, each initialized
 * against an owning entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	using System;
using System.Linq;


	[CommandPosition(1700)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class StereoTypeDetailViewAddPropertyTypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
	{
	    public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
	    {
	        // The next position is one past the highest existing position, not the count.
	        // Positions 1, 2 and 5 give 6, and an empty list gives 1.
	        long newPosition = contextViewModel.PropertyTypes.Any() ? contextViewModel.PropertyTypes.Max(pt => pt.Position) + 1 : 1;

	        StereoTypePropertyTypeViewModel propertyType = contextViewModel.CreateItemInPropertyTypes(true);
            propertyType.Type = global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PropertyTypeType.PTT_BOOLEANPROPERTY;
	        propertyType.LargeTextFormat = global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.PlainText;
            propertyType.Position = newPosition;
	        
	        propertyType.EnumPropertyTypeView = new EnumPropertyTypeViewModel();
	        // The enum view is initialized with the stereotype's entity id, while the default
	        // value further down uses the property type's own entity id.
	        propertyType.EnumPropertyTypeView.InitNew(contextViewModel.EntityId, propertyType);
            // The enum value collection is extended right after InitNew, so the new enum view has
            // been initialized before it grows.
            propertyType.EnumPropertyTypeView.ExtendEnumValueCollection();

	        propertyType.DefaultValue = new PropertyTypeDefaultPropertyViewModel();
	        propertyType.DefaultValue.InitNew(propertyType.EntityId, propertyType);
	    }
	}
}
