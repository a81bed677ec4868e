/*
 * Handles key presses in a grid cell holding assigned resources as JSON. On Return or F2 it reads
 * the active cell's value from either of two grid types, fills a new AssignedResourcesProperty
 * from that JSON and opens the assigned-resources dialog with it. Any other key, an empty cell, an
 * unknown container or JSON that fails to parse leaves the event unhandled for other handlers.
 */
using Infragistics.Controls.Grids;
using Infragistics.Windows.DataPresenter;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Newtonsoft.Json;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Handlers
{
    public class AssignedResourcesCellStateMachine : Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.KeyDown)]
        public override HandlerResponse KeyDown(BaseSemanticEventParams semanticEventParams)
        {
            var keyDownEventParams = semanticEventParams as KeyDownEventParams;
            // Only Return and F2 get past this check.
            if (keyDownEventParams.Key != Key.Return && keyDownEventParams.Key != Key.Return && keyDownEventParams.Key != Key.F2)
            {
                return HandlerResponse.Unhandled;
            }

            string assignedResourcesString = null;

            // XamDataGrid is tried first and XamGrid second; any other container leaves the string
            // null and ends as unhandled below.
            XamDataGrid? xamDataGrid = semanticEventParams.ContainerElement as XamDataGrid;
            if (xamDataGrid != null)
            {
                assignedResourcesString = xamDataGrid.ActiveCell?.Value?.ToString();
            }
            else
            {
                XamGrid? xamGrid = semanticEventParams.ContainerElement as XamGrid;
                if (xamGrid != null)
                {
                    assignedResourcesString = xamGrid.ActiveCell?.Value?.ToString();
                }
            }

            if (string.IsNullOrEmpty(assignedResourcesString))
            {
                return HandlerResponse.Unhandled;
            }

            IAssignedResourcesProperty assignedResourcesPropery = new AssignedResourcesProperty();
            try
            {
                // PopulateObject fills the existing instance rather than creating a new one; any
                // exception, such as malformed JSON, is swallowed and reported as unhandled.
                JsonConvert.PopulateObject(assignedResourcesString, assignedResourcesPropery);
            }
            catch
            {
                return HandlerResponse.Unhandled;
            }

            if (assignedResourcesPropery is null)
            {
                return HandlerResponse.Unhandled;
            }

            // The populated object goes to the dialog helper; Handled is returned whatever the
            // dialog does, so the key press does not reach other handlers.
            AssignedResourcesPropertyExtension.OpenAndSaveAssignedResourcesDialog(assignedResourcesPropery);

            return HandlerResponse.Handled;
        }
    }
}
