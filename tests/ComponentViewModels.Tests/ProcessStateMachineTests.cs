/*
 * Covers two parts of the process state machine client. In the first, a state configuration with
 * one action type gets actions added through the type's commands, and each action must land in the
 * list for its phase. In the second, a state command is run on an element, and the single server
 * operation it starts is checked by name and by the event and entity ids it sends.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterClient;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ProcessStateMachineTests
    {
        public ProcessStateMachineTests() => Component.Start();

        [Fact]
        public void StateConfiguration_PutsEachAddedActionIntoTheListOfItsPhase()
        {
            // The state has one action type that allows multiple actions and starts with no
            // actions, so any action found later was added by the commands.
            var state = Component.Loaded<ProcessStateConfigurationModel>(new ProcessStateConfigurationData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.State", "3", 1) { ElementAccessKind = AccessKind.All },
                ActionTypes = new ViewDataCollection<ProcessConfigurationTypeData>(new List<ProcessConfigurationTypeData>
                {
                    new ProcessConfigurationTypeData { EntityId = new EntityId("ActionType", "8", 1) { ElementAccessKind = AccessKind.All }, FullTypeName = "SendMailAction", AllowMultiple = true },
                }),
                Actions = new ViewDataCollection<ProcessActionViewData>(new List<ProcessActionViewData>()),
            });
            // Assert.Single returns the only action type view model, and both add commands run
            // against it.
            var mail = Assert.Single(state.ActionTypes);

            Component.Command(mail, typeof(ProcessConfigurationTypeAddEntryActionCommand)).Execute(mail, null);
            // The exit command runs after the entry command on the same type, which AllowMultiple
            // permits.
            Component.Command(mail, typeof(ProcessConfigurationTypeAddExitActionCommand)).Execute(mail, null);

            Assert.Equal("SendMailAction", Assert.Single(state.EntryActions).FullTypeName);
            Assert.Equal("SendMailAction", Assert.Single(state.ExitActions).FullTypeName);
            // Adding entry and exit actions must leave the third phase list empty.
            Assert.Empty(state.StateActions);
        }

        [Fact]
        public void StateCommand_AsksTheServerToFireItsEventOnTheElement()
        {
            var elementId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", "6", 1);
            var eventId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.EventType", "4", 1);
            // These ids carry no ElementAccessKind, unlike the ones in the other test.
            var element = Component.Loaded<EntityContextViewModel>(new EntityContextViewData { EntityId = elementId });

            // The command is built directly rather than looked up through Component.Command, and
            // it runs on the loaded element.
            new StateMachineCommand<ViewModel> { Header = "Approve", EventId = eventId }.Execute(element, null);

            // Exactly one operation must reach the server, named as service path, then a slash,
            // then operation.
            Assert.Equal(new[] { "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService/TriggerStateChange" }, Component.Server.Operations);
            // The only operation input must be the change info, carrying the event id and the
            // element's id.
            var change = Assert.IsType<ChangeProcessStateInfoData>(Component.Server.OperationInputs.Single());
            Assert.Equal(eventId, change.EventId);
            Assert.Equal(elementId, change.EntityId);
        }
    }
}
