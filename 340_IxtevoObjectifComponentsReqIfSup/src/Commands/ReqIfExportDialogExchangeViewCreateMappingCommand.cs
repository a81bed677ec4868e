/*
 * Gives a newly created export mapping a name that no other mapping in the dialog already uses.
 * Execute creates the mapping through the exchange view model and names it from the names of every
 * mapping in ReqIfMappings. It then selects the new mapping.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
   public class ReqIfExportDialogExchangeViewCreateMappingCommand : ViewModelCommand<ReqIfExportDialogExchangeViewModel>
    {
        public override void Execute(ReqIfExportDialogExchangeViewModel contextViewModel, object contextView)
        {
            ReqIfMappingViewModel newMapping = contextViewModel.CreateItemInReqIfMappings(true);
            // The projection is lazy, so each Contains check inside GetUniqueMappingName reads
            // ReqIfMappings again.
            newMapping.Name = GetUniqueMappingName(contextViewModel.ReqIfMappings.Select((cur) => cur.Name));

            contextViewModel.SelectedMapping = newMapping;
        }

        /// <summary>
        /// The loop tries suffixes 1, 2, 3 and so on. If the localized text is N and the names N
        /// and "N (1)" exist, it returns "N (2)". It stops at the first free candidate.
        /// </summary>
        private string GetUniqueMappingName(IEnumerable<string> existingNames)
        {
            const string NewMappingDefaultName = "ReqIfDialog_NewMappingName";
            string newMappingName = LocalizationService.Localize(NewMappingDefaultName);

            if (!existingNames.Contains(newMappingName))
            {
                return newMappingName;
            }

            int suffix = 1;
            while (true)
            {
                string newNameCandidateWithSuffix = string.Format("{0} ({1})", newMappingName, suffix);

                if (!existingNames.Contains(newNameCandidateWithSuffix))
                {
                    return newNameCandidateWithSuffix;
                }

                ++suffix;
            }
        }
    }
}
