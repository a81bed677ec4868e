/*
 * A context menu command that, when run, asks StateHandler to fire its EventId transition on the
 * context view model's own entity.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterClient
{
    public class StateMachineCommand<ContextViewModelType> : ViewModelCommand<ContextViewModelType>
       where ContextViewModelType : ViewModel
    {
        public string Header { get; set; }
        public EntityId EventId { get; set; }
        /// <summary>
        /// Name returns Header, so StateContextMenu matches configuration entries and access keys
        /// against the header text.
        /// </summary>
        public override string Name
        {
            get { return Header; }
        }

        public override void Execute(ContextViewModelType contextViewModel, object contextView)
        {
            StateHandler.ChangeState(contextViewModel, EventId);
        }
    }
}
