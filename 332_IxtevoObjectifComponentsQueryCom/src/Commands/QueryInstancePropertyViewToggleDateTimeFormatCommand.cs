/*
 * Switches a query instance property between its default date format and a date-and-time format.
 * The command needs write rights.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class QueryInstancePropertyViewToggleDateTimeFormatCommand : ViewModelCommand<QueryInstancePropertyViewModel>
    {
        public override void Execute(QueryInstancePropertyViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsDateTimeFormatDefault = !contextViewModel.IsDateTimeFormatDefault;
            // The format is derived from the flag just flipped, so the two stay in step: true
            // gives Date, false gives DateTime.
            contextViewModel.DateTimeFormat = contextViewModel.IsDateTimeFormatDefault
                ? DateTimeFormat.Date
                : DateTimeFormat.DateTime;
        }
    }
}
