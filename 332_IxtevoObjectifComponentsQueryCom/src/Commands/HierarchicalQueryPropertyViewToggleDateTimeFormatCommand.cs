/*
 * Flips whether a query property uses the default date/time format and sets DateTimeFormat to
 * match; CanExecute requires an editable dialog model.
 */
using Ixtevo.Objectif.Components.EntityComponent;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for switching date/time format configuration for the selected property in query configuration.
    /// </summary>
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryPropertyViewToggleDateTimeFormatCommand : ViewModelCommand<HierarchicalQueryPropertyViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryPropertyViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.DialogModel != null && !contextViewModel.DialogModel.IsReadOnly;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryPropertyViewModel contextViewModel, object contextView)
        {
            // The flag is flipped first, so the format below is derived from its new value.
            contextViewModel.IsDateTimeFormatDefault = !contextViewModel.IsDateTimeFormatDefault;
            // True gives Date and false gives DateTime, so two runs starting from Date go to
            // DateTime and back to Date.
            contextViewModel.DateTimeFormat = contextViewModel.IsDateTimeFormatDefault ? EntityEnums.DateTimeFormat.Date : EntityEnums.DateTimeFormat.DateTime;
        }
    }
}
