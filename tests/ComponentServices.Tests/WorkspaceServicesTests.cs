/*
 * Tests for workspace services. Two need no database: the positions given to unpositioned
 * view-group children, and when enum value positions are checked after an import. Two use the
 * database: the default settings a user gets for a project, and where a navigation-bar item lands
 * when it is dragged above a later item. Each database test writes its data in one session, acts
 * in a second, and reads the result back in a third.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.Extensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.PostImportServices;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// Shares the database fixture, though the first two tests never touch it.
    /// </summary>
    public class WorkspaceServicesTests : IClassFixture<PostgreSqlDatabase>
    {
        [Fact]
        public void UnpositionedViewGroupItemsFollowTheLastPositionByStereotypeThenName()
        {
            // Stereotype names set the order of unpositioned items: "Command" sorts before "Link".
            var command = new IStereoType { Name = "Command" };
            var link = new IStereoType { Name = "Link" };
            var second = new IElement { Name = "Second", StereoType = link };
            var fifth = new IElement { Name = "Fifth", StereoType = link };
            // Only Second and Fifth have positions, and the highest is 5.
            second.SetPosition(2);
            fifth.SetPosition(5);
            var zed = new IElement { Name = "Zed", StereoType = command };
            var beta = new IElement { Name = "Beta", StereoType = link };
            var alpha = new IElement { Name = "Alpha", StereoType = link };

            // The input list is deliberately out of order; the result must not depend on it.
            new ViewGroup().EnsureChildrenHavePositions(new List<IElement> { second, beta, fifth, alpha, zed });

            // Worked case: after 5 come Zed (Command) at 6, then the Link items by name: Alpha at
            // 7 and Beta at 8.
            Assert.Equal(6, zed.ElementPosition.Position);
            Assert.Equal(7, alpha.ElementPosition.Position);
            Assert.Equal(8, beta.ElementPosition.Position);
            // Items that already had positions keep them.
            Assert.Equal(2, second.ElementPosition.Position);
            Assert.Equal(5, fifth.ElementPosition.Position);
        }

        [Fact]
        public void EnumValuePositionsAreCheckedAfterAMergeButNotAfterAPaste()
        {
            var service = new EnumPropertyTypeValuePositionPostImportUpdateService();
            // The same context is reused, and only its import type changes between the two checks.
            var context = new ImportContext { Configuration = new ImportConfiguration(false) { ImportType = ImportType.Paste } };

            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            context.Configuration.ImportType = ImportType.Merge;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }

        // The entity service registers every entity extension it finds when it starts (304's
        // NHibernateEntityService); a user's settings for a project are first saved as the user
        // board saves a tile's colour (270's UserBoardService) and read as a project opens.
        [DatabaseFact]
        public void AUsersFirstSettingsForAProjectShowTheNavigationBar()
        {
            // A random project id, so no settings can exist for it before this test.
            var project = Guid.NewGuid();
            EntityId userId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var user = new DatabaseUser { Name = string.Empty, Login = "pilot" };
                session.Save(user);
                // Stores only the settings row with its name, user and project; the navigation-bar
                // flag is left at its default.
                session.SaveOrUpdate(new ProjectSettings(session) { Name = string.Empty, DatabaseUser = user, ProjectUuid = project.ToString() });
                session.Commit();
                userId = EntityService.GetEntityId(session, user);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // A fresh session reads the settings back, and the flag must be on.
                Assert.True(session.QueryEntity<DatabaseUser>(userId).GetProjectSettings(session, project).ShowNavigationBarWhenOpeningProject);
            }
        }

        // A navigation bar item dragged down onto a later item of its group lands right above it
        // (as 040's ViewGroupItemDropExtension asks 109's NavigationBarDragDropService).
        [DatabaseFact]
        public void AnItemDraggedDownAboveAnotherLandsRightAboveIt()
        {
            // Creates the stereotype definitions needed for the project, group and item lookups.
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId projectId, userId, groupId;
            var itemIds = new List<EntityId>();
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var user = new DatabaseUser { Name = string.Empty, Login = "navigator" };
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var group = new ViewGroup { Name = "Favourites", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(ViewGroup)) };
                session.Save(user);
                session.Save(project);
                session.Save(group);
                // Four separator items A to D in the group, at positions 0 to 3 in creation order.
                foreach (var name in new[] { "A", "B", "C", "D" })
                {
                    var item = new ViewGroupSeparatorItem(session) { Name = name, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(ViewGroupSeparatorItem)) };
                    item.Instance.Owner = group;
                    session.Save(item);
                    // The position is set after the item is saved, then its position entity is
                    // saved separately.
                    item.Instance.SetPosition(itemIds.Count);
                    session.Save(item.Instance.ElementPosition);
                    itemIds.Add(EntityService.GetEntityId(session, item));
                }
                session.Commit();
                projectId = EntityService.GetEntityId(session, project);
                userId = EntityService.GetEntityId(session, user);
                groupId = EntityService.GetEntityId(session, group);
            }

            // The session carries the project as context and the user's id.
            using (var session = new RiaSession(new ObjectifSessionInfo { ContextEntityId = projectId, DatabaseUserEntityId = userId }))
            {
                session.BeginTransaction();
                // B (at 1), described by its row, is dropped above D (itemIds[3], at 3).
                new NavigationBarDragDropService().InsertItemAbove(session, session.QueryEntity<ViewGroupSeparatorItem>(itemIds[3]),
                    new List<ViewData> { new ViewGroupSeparatorItemViewData { EntityId = itemIds[1], OwnerEntityId = groupId, Position = 1 } }, null);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                var order = itemIds.Select(id => session.QueryEntity<ViewGroupSeparatorItem>(id)).OrderBy(item => item.Instance.ElementPosition.Position).Select(item => item.Name + item.Instance.ElementPosition.Position);
                // Worked result: C moves up to 1, and B takes 2, right above D, which stays at 3.
                // A is untouched at 0.
                Assert.Equal(new[] { "A0", "C1", "B2", "D3" }, order);
            }
        }
    }
}
