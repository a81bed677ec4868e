namespace BackstageServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.PostImportServices;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
    using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// The server reaches each operation by the service id and operation id the client sends
    /// (ModelServiceFactory). The operations run here up to where they would read the database.
    /// </summary>
    public class BackstageServicesTests
    {
        private const string Services = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.";

        private static ViewData Execute(string serviceId, string operation, object contextEntity, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(new RiaSession(new SessionInfo()), serviceId, operation, contextEntity, inputs.ToList());
        }

        [Fact]
        public void LogonOperation_AsksForTheLoggedOnDatabaseUser()
        {
            var e = Assert.Throws<Exception>(() => Execute(Services + "BackstageService", "InitUserBoard", null));
            Assert.Equal("Current user could not be found.", e.Message);
        }

        [Fact]
        public void CopyingDroppedMembers_TakesOnlyTheAvailabilitiesDialog()
        {
            var e = Assert.Throws<ArgumentException>(() => Execute(UserService.ModelServiceId, "DropMembersOnGroupForCopy", null, new ProjectGroupContextViewData()));
            Assert.StartsWith("inputViewData must be of type 'ProjectGroupMemberAvailabilitiesDialogData'", e.Message);
        }

        [Fact]
        public void CreatingAnAccessToken_TakesOnlyADatabaseUserAsContext()
        {
            var e = Assert.Throws<ArgumentException>(() => Execute(DatabaseUserService.ModelServiceId, "CreateAccessToken", new User(), new ResultViewData()));
            Assert.StartsWith("Context must be database user", e.Message);
        }

        [Fact]
        public void ActivatingWithACodeOfTheNewSecret_MakesItTheUsersSecret()
        {
            var user = new DatabaseUser();
            byte[] secret = TwoFactorAuthenticationSecretUtils.GenerateSecret();
            var request = new TwoFactorAuthenticationConfigurationSecretRequestViewData
            {
                Secret = secret,
                IsSecretTemporary = true,
                ActivationCode = secret.GetCurrentAuthenticationCodes(TimeSpan.Zero).First()
            };

            var result = (TwoFactorAuthenticationAuthenticationResultData)Execute(Services + "TwoFactorAuthenticationService", "ActivateTwoFactorAuthenticationCode", user, request);

            Assert.Equal(TwoFactorAuthenticationAuthenticationStatus.Activated, result.Status);
            Assert.Equal(secret, user.TwoFactorAuthenticationSecret);
            Assert.True(user.IsTwoFactorAuthenticationConfigured);
        }

        [Fact]
        public void APinOfTheTemporarySecret_AuthenticatesButTheAuthenticatorMustBeSetUpAgain()
        {
            byte[] temporarySecret = TwoFactorAuthenticationSecretUtils.GenerateSecret();
            var user = new DatabaseUser
            {
                IsTwoFactorAuthenticationConfigured = true,
                TemporaryTwoFactorAuthenticationSecret = temporarySecret,
                TemporaryTwoFactorAuthenticationSecretExpirationDateTime = DateTime.UtcNow.AddMinutes(30)
            };
            var pin = new ResultViewData { StringResult = temporarySecret.GetCurrentAuthenticationCodes(TimeSpan.Zero).First() };

            var result = (TwoFactorAuthenticationAuthenticationResultData)Execute(Services + "TwoFactorAuthenticationService", "AuthenticateWithPin", user, pin);

            Assert.Equal(TwoFactorAuthenticationAuthenticationStatus.AuthenticatedWithTemporarySecret, result.Status);
            Assert.Null(user.TemporaryTwoFactorAuthenticationSecret);
            Assert.NotNull(user.TwoFactorAuthenticationSecret);
            Assert.False(user.IsTwoFactorAuthenticationConfigured);
        }

        [Fact]
        public void ConfiguredProperties_AreSetOnProjectsCreatedFromATemplateOnly()
        {
            var settings = new CreateOrgOrProjectImportSettings(false);
            settings.Properties["Budget"] = new CreateOrgOrProjectConfigurationPropertySetting("Budget", XmiConfigurationPropertyType.Double, new List<Guid>());
            var creation = new ImportContext { Configuration = new ImportConfiguration(false) { ImportType = ImportType.Import, CreateOrgOrProjectImportSettings = settings } };
            var restore = new ImportContext { Configuration = new ImportConfiguration(false) { ImportType = ImportType.Restore, CreateOrgOrProjectImportSettings = settings } };
            var service = new PostImportProjectConfigurationPropertyUpdateService();

            Assert.True(service.CanExecutePostSystemCreationOperation(null, creation));
            Assert.False(service.CanExecutePostSystemCreationOperation(null, restore));
        }
    }
}
