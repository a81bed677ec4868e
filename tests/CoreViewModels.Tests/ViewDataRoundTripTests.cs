/*
 * Checks that view models loaded from view data hand the same values back through GetViewData,
 * with the user's changes applied. Each test starts the client host and creates a model with
 * ViewModelFactory from prepared data. It may change the model, then inspects the data the model
 * returns.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// What a model loaded from its data and saved again hands back: the stored values must survive
    /// the round trip unless the user changed them.
    /// </summary>
    public class ViewDataRoundTripTests
    {
        [Fact]
        public void TheMailboxPasswordIsKeptWhenTheConfigurationIsSavedWithoutRetypingIt()
        {
            Client.Start();
            // Set before the dialog is created, so any localization done while loading goes to the
            // recorder.
            LocalizationService.SetLocalizationServiceInstance(new Recorder<ILocalizationService>().Object);
            var stored = new MailboxConfigurationSettings
            {
                EmailReceiveClientKind = EmailReceiveClientKind.IMAP,
                ServerAddress = "imap.example.org",
                ServerPort = 993,
                UserName = "projectmail",
                UseSsl = true,
                Password = "s3cret",
            };
            // The settings reach the dialog only as their serialized string, in the form they are
            // stored.
            var dialog = ViewModelFactory.GetOrCreate<ProjectMailboxConfigurationDialogModel>(null, new ProjectMailboxConfigurationDialogData
            {
                EntityId = new EntityId("Project", "1", 1),
                MailboxConfiguration = stored.Serialize(),
            });

            // The returned string is parsed with the same settings class; the password was never
            // retyped, so its presence shows the dialog passes the stored one through.
            var saved = MailboxConfigurationSettings.CreateFromSerializedString(
                dialog.GetViewData<ProjectMailboxConfigurationDialogData>().MailboxConfiguration);

            Assert.Equal("imap.example.org", saved.ServerAddress);
            Assert.Equal("s3cret", saved.Password);
        }

        [Fact]
        public void TheObservedFlagsAreWrittenBackToTheData()
        {
            Client.Start();
            var model = ViewModelFactory.GetOrCreate<CurrentElementNotificationViewModel>(null, new CurrentElementNotificationViewData
            {
                EntityId = new EntityId("Element", "1", 1),
                StateNotifications = new ViewDataCollection<StateNotificationViewData>(new List<StateNotificationViewData>
                {
                    new StateNotificationViewData { EntityId = new EntityId("State", "2", 1), Name = "Done" },
                }),
            });

            // The second flag is set on an item of the nested collection, so the check covers the
            // collection as well as the model.
            model.IsElementObserved = true;
            model.StateNotifications[0].IsStateObserved = true;

            // GetViewData builds the data from the model's current state, so both changes must
            // appear there.
            var data = model.GetViewData<CurrentElementNotificationViewData>();
            Assert.True(data.IsElementObserved);
            Assert.True(Assert.Single(data.StateNotifications.Items).IsStateObserved);
        }

        [Fact]
        public void TheSnapshotBinaryInfoIsWrittenBackToTheData()
        {
            Client.Start();
            var model = ViewModelFactory.GetOrCreate<ProductionSnapshotInfoModel>(null, new ProductionSnapshotInfoData
            {
                EntityId = new EntityId("ProductionSnapshot", "1", 1),
                ProductVersion = "1.0",
                ProductionSnapshotBinaryInfo = new ProductionSnapshotBinaryInfoData
                {
                    EntityId = new EntityId("ProductionSnapshotBinary", "2", 1),
                    ProductImageId = "image-7",
                },
            });

            // Nothing was changed, so the nested binary info must come back non-null with its
            // image id.
            var binaryInfo = model.GetViewData<ProductionSnapshotInfoData>().ProductionSnapshotBinaryInfo;
            Assert.NotNull(binaryInfo);
            Assert.Equal("image-7", binaryInfo.ProductImageId);
        }
    }
}
