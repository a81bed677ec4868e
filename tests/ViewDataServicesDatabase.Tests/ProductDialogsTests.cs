/*
 * Opens the file upload dialog's view data for a freshly saved database user, through the
 * view-data service factory. Save commits the given entities and the user in one transaction and
 * returns the user, so its Id is known afterwards. LoggedOn then builds a session whose info names
 * that user. The collection attribute puts these tests with others that share the server database,
 * so they do not run in parallel with them.
 */
namespace ViewDataServicesDatabase.Tests
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Persistence.Tests;
    using Xunit;

    /// <summary>
    /// 063's upload dialog as a logged-on user opens it: its data is what 036's upload service makes.
    /// </summary>
    [Collection("server database")]
    public class ProductDialogsTests
    {
        /// <summary>
        /// The entities are saved before the user in the same transaction, and the committed user's
        /// Id is read afterwards by LoggedOn.
        /// </summary>
        private static DatabaseUser Save(string login, params object[] entities)
        {
            var user = new DatabaseUser { Name = login, Login = login };
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                foreach (var entity in entities)
                {
                    session.Save(entity);
                }
                session.Save(user);
                session.Commit();
            }
            return user;
        }

        private static RiaSession LoggedOn(DatabaseUser user)
        {
            // The session info carries the user only as an entity id built from the type and the
            // Id text.
            return new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = new EntityId(typeof(DatabaseUser), user.Id.ToString()) });
        }

        [DatabaseFact]
        public void TheUploadDialogGetsTheListsTheUploadServiceMakes()
        {
            var user = Save("uploader");

            using (var session = LoggedOn(user))
            {
                var dialog = ViewDataServiceFactory.InitViewData<UploadFileProductsDialogData>(session);
                // A new user has no files, so Files must be an empty collection, not null.
                Assert.NotNull(dialog.Files);
                Assert.Empty(dialog.Files.Items);
                Assert.NotNull(dialog.OrganizationsOrProjects);
            }
        }
    }
}
