namespace ComponentServices.Tests
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 041 ProcessStateMachineServices. Changing, deleting and triggering states, the events and
    /// stereotype browsers, and the actions and guards at work read the database and wait for it;
    /// so does the interpreter's lookup of the actions and guards (their assembly's types derive
    /// from 304's entity extension base, which this project keeps out of its output).
    /// </summary>
    public class ProcessStateMachineServicesTests
    {
        private const string ServiceId = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService";

        [Fact]
        public void AStateTheClientNamesIsLookedUpInTheStateMachineOfTheElementsState()
        {
            var machine = new IStateMachine { Name = "Review process" };
            var draft = new IState { Name = "Draft", StateMachine = machine };
            new IState { Name = "Reviewed", StateMachine = machine };
            var element = new IElement { Name = "Login", CurrentState = draft };

            Assert.Null(ModelServiceFactory.ExecuteCommand(null, ServiceId, "FindStateAndTriggerStateChange", element, new ViewData[] { new FindStateViewData { StateName = "Draft" } }));
            Assert.Same(draft, element.CurrentState);
            Assert.Throws<MultiUserException>(() => ModelServiceFactory.ExecuteCommand(null, ServiceId, "FindStateAndTriggerStateChange", element, new ViewData[] { new FindStateViewData { StateName = "Approved" } }));
        }
    }
}
