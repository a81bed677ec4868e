/*
 * Round-trips the view data of the glossary, link-dialog, use-case-dialog and element-group-item
 * windows through the real database. Each test first stores an entity graph with Save. It then
 * reads or writes view data through ModelServiceFactory or ViewDataServiceFactory in a new
 * RiaSession, and checks the outcome in a further session. Writes sit between BeginTransaction and
 * Commit, so a later session only sees what an earlier one committed. Entities cross sessions only
 * by their ids and are reloaded with Get, and sharing the "server database" collection keeps xUnit
 * from running these tests in parallel with others in it.
 */
namespace ViewDataServicesDatabase.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDatas;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Persistence.Tests;
    using Xunit;

    /// <summary>
    /// The view data the glossary, link connector and use case windows ask the server for, read
    /// from and written to the database by their view-data services.
    /// </summary>
    [Collection("server database")]
    public class ViewDataServicesDatabaseTests
    {
        /// <summary>
        /// Saves the given entities, in argument order, in one committed transaction and returns
        /// the Id of the first. The first argument must therefore be an IElement, and the callers
        /// pass the owning entity first (organization, project), so the returned id is the owner's.
        /// </summary>
        private static long Save(params object[] entities)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                // Nothing reaches the database unless Commit below runs. An exception from any
                // Save leaves the session to be disposed uncommitted.
                session.BeginTransaction();
                foreach (var entity in entities)
                {
                    session.Save(entity);
                }
                session.Commit();
            }
            // The Id is read after the commit has stored the entity. The cast throws if the first
            // argument is not an IElement, and an empty argument list fails on the index.
            return ((IElement)entities[0]).Id;
        }

        [DatabaseFact]
        public void AnOrganizationsGlossaryShowsItsEntriesAndAnEntrysSavedDescriptionReadsBack()
        {
            var organization = new Organization { Name = "Acme" };
            var glossary = new Glossary { Name = "Glossar", Organization = organization };
            var baseline = new GlossaryEntry { Name = "Baseline", Glossary = glossary };
            var variant = new GlossaryEntry { Name = "Variant", Glossary = glossary };
            // Returns the organization's id, because the organization is passed first.
            long organizationId = Save(organization, glossary, baseline, variant);

            // Declared outside the first session so the entry's id can be carried into the later
            // write and read sessions.
            EntityId baselineId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                // The organization's show-glossary command asks for 067's GetOrCreateGlossary by its ids.
                var window = Assert.IsType<GlossaryWindowData>(ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices.GlossaryService",
                    "GetOrCreateGlossary", session.Get<Organization>(organizationId), new ViewData[0]));
                Assert.Equal("Glossar", window.Name);
                // The window's owner is the organization, compared as the string form of its
                // numeric id.
                Assert.Equal(organizationId.ToString(), window.OwnerEntityId.Id);
                // Entry order in the window is not asserted, so names are sorted before comparing.
                Assert.Equal(new[] { "Baseline", "Variant" }, window.GlossaryEntries.Items.Select(e => e.Name).OrderBy(n => n));
                // Single throws unless exactly one entry has that name.
                baselineId = window.GlossaryEntries.Items.Single(e => e.Name == "Baseline").EntityId;
            }

            // The insert-or-update command of an entry's description: the server writes the
            // description it is sent (the factory's update, as RiaService's UpdateViewDatasAndQueryResult
            // calls it) and reads the list row back.
            using (var session = new RiaSession(new SessionInfo()))
            {
                // The update below writes within this transaction, and Commit makes it visible to
                // the next session.
                session.BeginTransaction();
                // A ViewDataId pairs the view-data type's full name with the entity id. The same
                // baselineId therefore selects a description view here and a list-row view below.
                var description = Assert.IsType<GlossaryEntryDescriptionViewData>(ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(GlossaryEntryDescriptionViewData).FullName, baselineId)));
                description.Name = "Baseline (frozen)";
                description.GlossaryEntryDescription = "A reviewed and frozen state of the requirements.";
                ViewDataServiceFactory.UpdateViewData(session, description);
                session.Commit();
            }
            // A separate session reads back what the previous one committed.
            using (var session = new RiaSession(new SessionInfo()))
            {
                var row = Assert.IsType<GlossaryEntryViewData>(ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(GlossaryEntryViewData).FullName, baselineId)));
                Assert.Equal("Baseline (frozen)", row.Name);
                // The description written through the description view shows up on the list row as
                // its plain-text form.
                Assert.Equal("A reviewed and frozen state of the requirements.", row.GlossaryEntryDescriptionAsPlainText);
            }
        }

        /// <summary>
        /// 168's LinkConnectorReaderService queries the dialog for the id the link names (a WPF
        /// client path): here the factory reads it as RiaService's QueryViewDatas does.
        /// </summary>
        [DatabaseFact]
        public void ALinksDialogNamesItsElementAndTellsADiagramFromAnElement()
        {
            var project = new Project { Name = "Apollo" };
            // The diagram is stored as IAbstractDiagram with a SubtypeName, yet queried below by
            // an EntityId typed as UseCaseDiagram.
            var diagram = new IAbstractDiagram { Name = "Landing", SubtypeName = typeof(UseCaseDiagram).FullName, Owner = project };
            var element = new FileProduct { Name = "Landing.docx", Owner = project };
            // Returns the project's id, which both dialogs report as their owner.
            long projectId = Save(project, diagram, element);

            using (var session = new RiaSession(new SessionInfo()))
            {
                // For the diagram id the dialog is marked as a diagram link and not as a
                // go-to-definition element.
                var ofDiagram = Assert.IsType<OpenLinkAsDialogData>(ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(OpenLinkAsDialogData).FullName, new EntityId(typeof(UseCaseDiagram), diagram.Id.ToString()))));
                Assert.Equal("Landing", ofDiagram.Name);
                Assert.True(ofDiagram.IsDiagramLink);
                Assert.False(ofDiagram.OpenAsGoToDefinitionElement);
                Assert.Equal(projectId.ToString(), ofDiagram.OwnerEntityId.Id);

                // The same query for a FileProduct id yields a dialog that is not a diagram link.
                var ofElement = Assert.IsType<OpenLinkAsDialogData>(ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(OpenLinkAsDialogData).FullName, new EntityId(typeof(FileProduct), element.Id.ToString()))));
                Assert.Equal("Landing.docx", ofElement.Name);
                Assert.False(ofElement.IsDiagramLink);
            }
        }

        /// <summary>
        /// A file attached in the use case's dialog and saved: 157's UseCaseDialogDataService writes
        /// the dialog back, its attachment row through the attachment's service. (Reading the dialog
        /// runs the stereotype query's SQL Server SQL, bracketed names, which PostgreSQL does not parse.)
        /// </summary>
        [DatabaseFact]
        public void AFileAttachedInAUseCasesDialogIsSavedAsItsAttachment()
        {
            var project = new Project { Name = "Apollo" };
            var useCase = new IUseCase { Name = "Land on the moon", Owner = project };
            var file = new FileProduct { Name = "Landing.docx", Owner = project };
            // The user whose id the dialog session below carries.
            var user = new DatabaseUser { Name = "analyst", Login = "analyst" };
            // The dialog's view type, which the component's view definitions register (not in the code base).
            var viewType = new ViewType { Name = "UseCaseDialog", FullyQualifiedName = typeof(UseCaseDialogData).FullName, ViewUuid = System.Guid.NewGuid() };
            // The returned project id is not needed, and the entity ids are read back from the
            // objects instead.
            Save(project, useCase, file, user, viewType);

            // The logged-on user's session, which the dialog's settings are saved for.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = new EntityId(typeof(DatabaseUser), user.Id.ToString()) }))
            {
                session.BeginTransaction();
                // The use case's EntityId is built from the instance loaded in this session and
                // used both as the dialog's id and as the attachment's client and owner.
                var useCaseId = EntityService.GetEntityId(session, session.Get<IUseCase>(useCase.Id));
                // Every collection except the attachments is sent empty. The single attachment row
                // links the use case to the file.
                ViewDataServiceFactory.UpdateViewData(session, new UseCaseDialogData
                {
                    EntityId = useCaseId,
                    Name = "Land on the moon",
                    DialogSettings = new DialogSettingsViewData(),
                    ExtensionPoints = new ViewDataCollection<UseCaseExtensionPointViewData>(new List<UseCaseExtensionPointViewData>()),
                    ChildGoalDerivedUseCaseRshps = new ViewDataCollection<DerivingGoalViewData>(new List<DerivingGoalViewData>()),
                    CommunicatingActors = new ViewDataCollection<CommunicatingActorViewData>(new List<CommunicatingActorViewData>()),
                    UseCaseStories = new ViewDataCollection<UseCaseStoryViewData>(new List<UseCaseStoryViewData>()),
                    ChildUseCaseAttachRships = new ViewDataCollection<UseCaseAttachRshipViewData>(new List<UseCaseAttachRshipViewData>
                    {
                        new UseCaseAttachRshipViewData { ClientUseCaseId = useCaseId, ServerFileProductId = new EntityId(typeof(FileProduct), file.Id.ToString()), OwnerEntityId = useCaseId }
                    })
                });
                // Commit stores the dialog's write, including the attachment row.
                session.Commit();
            }
            using (var session = new RiaSession(new SessionInfo()))
            {
                // Single asserts that exactly one attachment relationship now belongs to the use
                // case.
                var attached = Assert.Single(session.Get<IUseCase>(useCase.Id).ChildUseCaseAttachRships);
                Assert.Equal("Landing.docx", attached.FileProduct.Name);
                // The attachment points back to the use case it was added to.
                Assert.Equal(useCase.Id, attached.UseCase.Id);
            }
        }

        /// <summary>
        /// A group item pointed at another element in the group's dialog and saved: 130's
        /// ElementGroupItemViewDataService writes the row's stereotype onto the element it now
        /// targets and leaves the one it targeted before as it was.
        /// </summary>
        [DatabaseFact]
        public void AGroupItemPointedAtAnotherElementLeavesTheStereotypeOfTheElementItTargetedBefore()
        {
            var project = new Project { Name = "Apollo" };
            var specification = new IStereoType { Name = "Specification" };
            var plan = new IStereoType { Name = "Plan" };
            // Each file gets its own stereotype, so a stereotype written onto the wrong file would
            // show up in the checks below.
            var landing = new FileProduct { Name = "Landing.docx", Owner = project, StereoType = specification };
            var launch = new FileProduct { Name = "Launch.docx", Owner = project, StereoType = plan };
            var group = new ElementGroup { Name = "Review", Owner = project };
            // The item starts out targeting Landing.docx.
            var item = new ElementGroupItem { GroupItemTarget = landing, Group = group };
            Save(project, specification, plan, landing, launch, group, item);

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The row is queried by the item's EntityId, built from the item loaded in this
                // session.
                var row = Assert.IsType<ElementGroupItemViewData>(ViewDataServiceFactory.QueryViewData(session,
                    new ViewDataId(typeof(ElementGroupItemViewData).FullName, EntityService.GetEntityId(session, session.Get<ElementGroupItem>(item.Id)))));
                var newTarget = session.Get<FileProduct>(launch.Id);
                // Retargets the row to Launch.docx and, on the next line, gives it that file's own
                // stereotype (Plan).
                row.GroupItemTargetId = EntityService.GetEntityId(session, newTarget);
                row.StereoTypeId = EntityService.GetEntityId(session, newTarget.StereoType);
                ViewDataServiceFactory.UpdateViewData(session, row);
                session.Commit();
            }
            using (var session = new RiaSession(new SessionInfo()))
            {
                // The item now targets Launch.docx.
                Assert.Equal(launch.Id, session.Get<ElementGroupItem>(item.Id).GroupItemTarget.Id);
                // The previously targeted file still has Specification, and the new target still
                // has Plan.
                Assert.Equal("Specification", session.Get<FileProduct>(landing.Id).StereoType.Name);
                Assert.Equal("Plan", session.Get<FileProduct>(launch.Id).StereoType.Name);
            }
        }
    }
}
