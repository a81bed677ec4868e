/*
 * Maps the mouse's extra buttons to glossary history: XButton1 runs the backward command and
 * XButton2 the forward command on the window model, each only if CanExecute allows it. View models
 * that are not a GlossaryWindowModel return Unhandled at once.
 */
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Handlers
{
	public class GlossaryWindowNavigateStateMachine : MouseStateMachine
	{
		[SemanticEventHandler(SemanticEvents.PreviewMouseDown)]
		public override HandlerResponse PreviewMouseDown(BaseSemanticEventParams semanticEventParams)
		{
			var mouseEventParams = semanticEventParams as PreviewMouseDownEventParams;

			var glossaryWindowModel = semanticEventParams.ViewModel as GlossaryWindowModel;
			if (glossaryWindowModel == null)
				return HandlerResponse.Unhandled;

			if (mouseEventParams.MouseButton == SemanticMouseButton.XButton1)
			{
				var cmd = new GlossaryWindowNavigateBackwardCommand();

				if (cmd.CanExecute(glossaryWindowModel))
				{
					cmd.Execute(glossaryWindowModel, null);
				}
			}
			else if (mouseEventParams.MouseButton == SemanticMouseButton.XButton2)
			{
				var cmd = new GlossaryWindowNavigateForwardCommand();

				if (cmd.CanExecute(glossaryWindowModel))
				{
					cmd.Execute(glossaryWindowModel, null);
				}
			}

			// Runs for every press on a window model, after any navigation.
			return base.PreviewMouseDown(semanticEventParams);
		}
	}
}
