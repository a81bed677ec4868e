using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    /// <summary>
    /// Switches a date property between date-only and date-and-time display and applies the same
    /// setting to its same-named siblings.
    /// </summary>
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CustomizedViewTypePropertyViewToggleDateTimeFormatCommand : ViewModelCommand<CustomizedViewTypePropertyViewModel>
    {
        public override void Execute(CustomizedViewTypePropertyViewModel contextViewModel, object contextView)
        {
            // Without a parent dialog, neither the property nor its siblings change.
            var dialog = contextViewModel.TryFindParentDialog();
            if (dialog == null)
            {
                return;
            }

            contextViewModel.IsDateTimeFormatDefault = !contextViewModel.IsDateTimeFormatDefault;
            // The default format is Date, and the other format is DateTime.
            contextViewModel.DateTimeFormat = contextViewModel.IsDateTimeFormatDefault ? DateTimeFormat.Date : DateTimeFormat.DateTime;
            // Auch für alle Geschwisterknoten den Wert neu setzen
            var viewProps = dialog.GetAllProperties().Where(prop => prop.CanSetDateTimeFormat && prop.Name == contextViewModel.Name && prop.CustomizedAttributeUuid != contextViewModel.CustomizedAttributeUuid);
            foreach (var property in viewProps)
            {
                property.IsDateTimeFormatDefault = contextViewModel.IsDateTimeFormatDefault;
                property.DateTimeFormat = contextViewModel.DateTimeFormat;
            }
        }
    }
}
