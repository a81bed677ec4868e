/*
 * Checks that the project user picker validates its selection against AcceptedStereotypeHierarchy.
 * The dialog is loaded with two users whose hierarchies end in Developer and in Tester, and the
 * accepted hierarchy is set to Developer. SelectionIsValid is then read after each change of
 * SelectedElements.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// The project user picker confirms a selection only when every selected user has the accepted
    /// stereotype.
    /// </summary>
    public class SelectProjectUsersDialogModelTests
    {
        [Fact]
        public void ASelectionIsRefusedWhenAnyUserLacksTheAcceptedStereotype()
        {
            Client.Start();
            var dialog = ViewModelFactory.GetOrCreate<SelectProjectUsersDialogModel>(null, new SelectProjectUsersDialogData
            {
                EntityId = new EntityId("Project", "1", 1),
                ProjectUsers = new ViewDataCollection<SelectProjectUserViewData>(new List<SelectProjectUserViewData>
                {
                    new SelectProjectUserViewData { EntityId = new EntityId("ProjectUser", "2", 1), Name = "Ada", StereoTypeHierarchy = "Person|Developer" },
                    new SelectProjectUserViewData { EntityId = new EntityId("ProjectUser", "3", 1), Name = "Bob", StereoTypeHierarchy = "Person|Tester" },
                }),
            });
            dialog.AcceptedStereotypeHierarchy = "Developer";

            // Only Ada, whose hierarchy Person|Developer includes Developer, is selected, so the
            // selection is valid.
            dialog.SelectedElements = dialog.ProjectUsers.Take(1).ToList<ViewModel>();
            Assert.True(dialog.SelectionIsValid);

            // Adding Bob, a Person|Tester, makes the whole selection invalid although Ada still
            // qualifies.
            dialog.SelectedElements = dialog.ProjectUsers.ToList<ViewModel>();
            Assert.False(dialog.SelectionIsValid);
        }
    }
}
