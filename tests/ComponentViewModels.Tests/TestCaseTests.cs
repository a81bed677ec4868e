/*
 * Checks that undoing a checkout in the test case dialog calls the lock service's Unlock operation
 * and leaves the dialog read-only. The constructor starts Component and installs a recorded cursor
 * service before each test.
 */
using System.Linq;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class TestCaseTests
    {
        public TestCaseTests()
        {
            Component.Start();
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
        }

        [Fact]
        public void TestCaseDialog_UndoCheckOut_UnlocksTheTestCaseAndLeavesTheDialogReadOnly()
        {
            // The dialog is loaded with nothing but the id of test case "7".
            var dialog = Component.Loaded<TestCaseDialogModel>(new TestCaseDialogData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", "7", 1)
            });

            // The undo command is taken from the commands Component finds for this dialog.
            var command = Component.Command(dialog, typeof(TestCaseDialogUndoCheckOutCommand));
            command.Execute(dialog, null);

            // The lock service releases the checkout; the edits are then no longer possible.
            Assert.Equal("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService/Unlock", Component.Server.Operations.Single());
            Assert.True(dialog.IsReadOnly);
        }
    }
}
