/*
 * Unit tests of form layout loading, of the decision to renew default forms after an import, and
 * of how always-requested properties are collected. One further test uses the database to save
 * per-user list-view settings. The first class builds its inputs in memory and calls the services
 * directly, reaching one private static helper through reflection. The settings test writes a user
 * and a form in one session, saves settings as that user in a second, and reads them back in a
 * third.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices.PostImportServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.RenderService;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 151 FormsServices. Opening, querying and saving forms read elements, stereotypes and
    /// access rights from the database and wait for it.
    /// </summary>
    public class FormsServicesTests
    {
        [Fact]
        public void AFormsLayoutIsLoadedAtItsStoredSize_AFormWithoutLayoutIsRefused()
        {
            // The server has its reporting services loaded, whose WPF types Mono can't load.
            Assert.NotNull(typeof(ViewRenderService).Assembly);
            // The stored layout is 640 by 480 with empty control and button collections. The
            // loaded layout must bring this size back.
            var form = new Form { Name = "Review", FormLayout = FormToXmlSerializer.Serialize(new FormLayoutViewData { Width = 640, Height = 480, Controls = new ViewDataCollection<FormControlViewData>(), Buttons = new ViewDataCollection<FormLayoutButtonViewData>() }, false) };

            // Assert.IsType both checks the result's type and casts it, so the size checks below
            // can read the layout's properties.
            var layout = Assert.IsType<FormLayoutViewData>(new LayoutService().ExecuteCommand("LoadLayout", null, form, new ViewData[0], null));

            // The serialized Width and Height come back as DesignWidth and DesignHeight.
            Assert.Equal(640, layout.DesignWidth);
            Assert.Equal(480, layout.DesignHeight);
            // A form with no FormLayout is refused. The message is key-shaped: the marker, the
            // message key, then the form's name, so "Empty" ends the string.
            var refused = Assert.Throws<InvalidOperationException>(() => new LayoutService().ExecuteCommand("LoadLayout", null, new Form { Name = "Empty" }, new ViewData[0], null));
            Assert.Equal("_MESSAGE_|Forms_LoadLayout_LayoutEmpty|Empty", refused.Message);
        }

        [Fact]
        public void DefaultFormsAreNotRenewedAfterASystemImport_AfterAVariantImportOnlyInAProject()
        {
            // The one context keeps this configuration object, so each change below is seen by the
            // next call.
            var service = new PostImportFormUpdateService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.System };
            var context = new ImportContext { Configuration = configuration };

            // System import gives false. VariantInProject gives false until IsVariantInProject is
            // set, then true. SystemMerge gives true even with the flag cleared.
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.ImportType = ImportType.VariantInProject;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.ImportType = ImportType.SystemMerge;
            configuration.IsVariantInProject = false;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }

        // A property an extension always requests with a many-to-many relationship is asked for
        // as a collection.
        [Fact]
        public void AnAlwaysRequestedManyToManyPropertyIsRequestedAsACollection()
        {
            // The third argument is true for every property these tests pass in.
            var requested = AddAlwaysRequested(new RequestedProperty("Members", RelationshipType.ManyToMany, true));

            Assert.Equal(RelationshipPropertyKind.Multiple, requested.Single().RelationshipPropertyType);
        }

        // Deriving a use case from a goal or a test case from a requirement with a form asks for
        // the incoming or outgoing link list the template holds, as a collection.
        [Fact]
        public void TheLinksOfADerivedElementAreRequestedAsCollections()
        {
            // One incoming-role and one outgoing property. Both must become collections.
            var requested = AddAlwaysRequested(new RequestedProperty("GoalDerivedUseCaseRshps", RelationshipType.IncomingRole, true), new RequestedProperty("TestCaseVerifyReqRshps", RelationshipType.Outgoing, true));

            Assert.All(requested, property => Assert.Equal(RelationshipPropertyKind.Multiple, property.RelationshipPropertyType));
            // The count of 2 shows that neither property was dropped or added twice.
            Assert.Equal(2, requested.Count);
        }

        /// <summary>The properties 151's FormExtensionHelper requests for an extension's always requested ones.</summary>
        private static List<RequestedPropertyViewData> AddAlwaysRequested(params RequestedProperty[] always)
        {
            // The helper adds into this collection, so it must exist before the call.
            var requested = new RequestedPropertiesViewData { RequestedProperties = new ViewDataCollection<RequestedPropertyViewData>() };
            // The private static method is found by name. If it is renamed, GetMethod returns null
            // and Invoke throws. Exceptions it throws arrive wrapped in TargetInvocationException.
            // The argument order is the always-requested array, then the target view data.
            typeof(FormExtensionHelper).GetMethod("AddAlwaysRequestedProperties", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { always, requested });
            // Returns the list the helper filled.
            return requested.RequestedProperties.Items;
        }
    }

    /// <summary>151's per-user form settings, saved as a dialog closes.</summary>
    public class FormSettingsTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void ListViewSettingsAreSavedForADialogThatSentNoWindowSettings()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId userId, formId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // A user with an empty name, identified by the login "designer".
                var user = new DatabaseUser { Name = string.Empty, Login = "designer" };
                // The form needs a context stereotype; the project's global one serves.
                var form = new Form { Name = "Review", ContextStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                session.Save(user);
                session.Save(form);
                session.Commit();
                userId = EntityService.GetEntityId(session, user);
                formId = EntityService.GetEntityId(session, form);
            }

            // The session info carries the user's id. The update is expected to take the user from
            // it, since no user is passed.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = userId }))
            {
                session.BeginTransaction();
                // Only list-view settings are sent, with no window settings, and the last argument
                // is null.
                FormSettingServices.UpdateFormSettings(session, session.QueryEntity<Form>(formId), new FormDialogData { ListViewSettings = "<ListViews />" }, null);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // A plain session is used here, so the user is passed explicitly to the read. The
                // saved XML must come back unchanged.
                Assert.Equal("<ListViews />", FormSettingServices.GetFormListViewSettings(session, session.QueryEntity<DatabaseUser>(userId), session.QueryEntity<Form>(formId)));
            }
        }
    }
}
