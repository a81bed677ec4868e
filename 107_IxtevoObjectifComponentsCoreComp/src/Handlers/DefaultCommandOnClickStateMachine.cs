/*
 * Runs a view model's default client command on a left mouse button release or on Enter/Return. A
 * 400 ms guard window suppresses a second run that follows too soon. Both handlers share
 * _lastExecution, so a click and a key press within the window suppress each other. After a click
 * runs a command, the source element can be focused and can release mouse capture, depending on
 * the two configurable properties.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class DefaultCommandOnClickStateMachine : SelectStateMachine
    {
        /// <summary>
        /// Window measured from the last handled or ignored event, not only from the last command
        /// that actually ran.
        /// </summary>
        private static readonly TimeSpan _executionDelta = TimeSpan.FromMilliseconds(400);
        /// <summary>
        /// Starts at DateTime.MinValue, so the first event after construction always passes the
        /// guard.
        /// </summary>
        private DateTime _lastExecution;
        /// <summary>
        /// Compared by Contains against the bound view model's full type name, so entries must be
        /// strings equal to that full name; null disables releasing capture.
        /// </summary>
        public ArrayList ReleaseMouseCaptureForViewModelType { get; set; }

        public bool FocusEventSourceAfterExecution { get; set; }

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonUp)]
        public override HandlerResponse PreviewLeftButtonUp(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // A suppressed event also resets the timestamp, so steady rapid input keeps extending
            // the window. With events at 0, 300 and 600 ms, the first runs, the second is dropped
            // and resets to 300, and the third (300 ms later) is also dropped.
            if (DateTime.Now - _lastExecution < _executionDelta)
            {
                _lastExecution = DateTime.Now;
                return HandlerResponse.Unhandled;
            }

            var args = semanticEventParams as PreviewLeftButtonUpEventParams;

            if (args.ViewModel != null)
            {
                IViewModelCommand command = GetDefaultCommandForViewModel(args.ViewModel);
                if (command != null)
                {
                    // Both the click path and the Enter path check CanExecute. A command that
                    // refuses still restarts the guard window below.
                    if (command.CanExecute(args.ViewModel))
                    {
                        // The click path hands the container view model to Execute, while the key
                        // path hands the sender view model.
                        command.Execute(args.ViewModel,args.ContainerViewModel);

                        // Runs only after a successful Execute, so focus and capture are left
                        // alone when no command ran.
                        ExecuteActionsForOrignialSource(args.OriginalSource, args.ViewModel);

                        _lastExecution = DateTime.Now;
                        return HandlerResponse.Handled;
                    }
                }
            }

            _lastExecution = DateTime.Now;
            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Focusing does not depend on the type list; releasing mouse capture needs both a non-null
        /// list and the bound view model's type name in it.
        /// </summary>
        private void ExecuteActionsForOrignialSource(object originalSource, ViewModel boundViewModel)
        {
            UIElement uiElement = originalSource as UIElement;
            if (uiElement == null)
            {
                return;
            }

            if (FocusEventSourceAfterExecution)
            {
                uiElement.Focus();
            }

            if (ReleaseMouseCaptureForViewModelType == null)
            {
                return;
            }

            if (boundViewModel == null)
            {
                return;
            }

            if (!ReleaseMouseCaptureForViewModelType.Contains(boundViewModel.GetType().FullName))
            {
                return;
            }

            uiElement.ReleaseMouseCapture();
        }

        [SemanticEventHandler(SemanticEvents.KeyDown)]
        public override HandlerResponse KeyDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // The guard runs before the key check, so any key pressed within the window, not only
            // Enter, resets the timestamp. For example, after Enter at 0 ms, a letter key at 200
            // ms and Enter at 500 ms both fall in the window.
            if (DateTime.Now - _lastExecution < _executionDelta)
            {
                _lastExecution = DateTime.Now;
                return HandlerResponse.Unhandled;
            }

            var args = semanticEventParams as KeyDownEventParams;

            if (args.Key != Key.Enter && args.Key != Key.Return)
            {
                // A non-Enter key that got past the guard returns without updating _lastExecution.
                return HandlerResponse.Unhandled;
            }

            if (args.ViewModel != null)
            {
                IViewModelCommand command = GetDefaultCommandForViewModel(args.ViewModel);
                if (command != null && command.CanExecute(args.ViewModel))
                {
                    command.Execute(args.ViewModel, args.SenderViewModel);

                    _lastExecution = DateTime.Now;
                    return HandlerResponse.Handled;
                }
            }

            _lastExecution = DateTime.Now;
            return HandlerResponse.Unhandled;
        }

        private static IViewModelCommand GetDefaultCommandForViewModel(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                return null;
            }

            // Always requests the default command for ClientKind.Client; a null result means
            // nothing runs and the event stays Unhandled.
            return viewModel.GetDefaultCommand(ClientKind.Client);
        }
    }
}
