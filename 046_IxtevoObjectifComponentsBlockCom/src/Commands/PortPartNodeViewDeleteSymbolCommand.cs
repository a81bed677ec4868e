/*
 * Deletes a port part symbol through the generic DeleteViewCmd and customises only the
 * confirmation caption and question. GetExecuteAsync, CanExecute and Execute pass straight to the
 * base.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Position 1000 sorts this command before the port part commands here at 1100 and 1200.
    /// </summary>
    [CommandPosition(1000)]
    public class PortPartNodeViewDeleteSymbolCommand : DeleteViewCmd<PortPartNodeViewModel>
    {
        protected override bool GetExecuteAsync(PortPartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(PortPartNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(PortPartNodeViewModel contextViewModel, object contextView)
        {
            var captionText = LocalizationService.Localize("PortPartNodeViewDeleteSymbolCommand_ConfirmCaption");            
            // A localized result beginning with "@" is treated as untranslated and replaced by the
            // English default.
            if (captionText.StartsWith("@"))
            {
                captionText = "Remove element";
            }
            return captionText;            
        }

        protected override string GetConfirmQuestion(PortPartNodeViewModel contextViewModel, object contextView)
        {
            var questionText = LocalizationService.Localize("PortPartNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (questionText.StartsWith("@"))
            {
                questionText = "Are you sure you want to remove {0}?";
            }
            // Example: with the default text and a PortName of "in1", the result is "Are you sure
            // you want to remove in1?". A localized text may use only placeholder {0}, because a
            // higher index makes string.Format throw FormatException.
            return string.Format(questionText, contextViewModel.PortPart.PortName);
        }
        
        public override void Execute(PortPartNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
