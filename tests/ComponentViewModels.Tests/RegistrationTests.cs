/*
 * Tests the registration flow shown in the backstage. The constructor makes the application
 * service return an application whose backstage is a recorder. Each command that switches screens
 * sets the backstage content, and Shown reads the last value set. Validation is read through the
 * IDataErrorInfo indexer. The pending-registration flag is set through StartupConfigurationWriter
 * before a command runs and read back through StartupConfigurationReader afterwards.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// Created again for each test instance, so recorded calls never carry over between tests.
        /// </summary>
        private readonly Recorder<IBackstage> _backstage = new Recorder<IBackstage>();

        public RegistrationTests()
        {
            Component.Start();
            // Reading Backstage on the application gives the recorder's object, so content changes
            // are recorded.
            var application = new Recorder<IApplication>().On("get_Backstage", a => _backstage.Object).Object;
            ApplicationService.SetApplicationServiceInstance(new Recorder<IApplicationService>().On("get_Application", a => application).Object);
        }

        /// <summary>
        /// The last value given to the BackstageContent setter; LINQ's Last throws if nothing was
        /// set yet.
        /// </summary>
        private object Shown => _backstage.CallsOf("set_BackstageContent").Last()[0];

        /// <summary>
        /// Reads the validation message for one property through IDataErrorInfo.
        /// </summary>
        private static string Error(object form, string property) => ((IDataErrorInfo)form)[property];

        private static T Form<T>() where T : ViewModel, new()
        {
            var form = new T();
            // Initialised as new, with no loaded data.
            form.InitNew(null);
            return form;
        }

        [Fact]
        public void Choice_LeadsToTheTrialOrTheCustomerFormAndBack()
        {
            var choice = Form<RegistrationSelectionViewModel>();

            Component.Command(choice, typeof(RegistrationSelectionViewRegisterForTrialCommand)).Execute(choice, null);
            var trial = Assert.IsType<TrialRegistrationViewModel>(Shown);
            // Going back from the trial form shows the choice view again.
            Component.Command(trial, typeof(TrialRegistrationViewGoBackCommand)).Execute(trial, null);
            Assert.IsType<RegistrationSelectionViewModel>(Shown);

            // The second command runs on the same choice view model after the round trip.
            Component.Command(choice, typeof(RegistrationSelectionViewRegisterAsCustomerCommand)).Execute(choice, null);
            var customer = Assert.IsType<CustomerRegistrationViewModel>(Shown);
            Component.Command(customer, typeof(CustomerRegistrationViewGoBackCommand)).Execute(customer, null);
            Assert.IsType<RegistrationSelectionViewModel>(Shown);
        }

        [Fact]
        public void CustomerForm_AsksForNamesAndAValidAddress()
        {
            // A last name of only a space counts as missing, and an address that ends at the @ is
            // invalid.
            var customer = Component.Loaded<CustomerRegistrationViewModel>(new CustomerRegistrationViewData { FirstName = "Ada", LastName = " ", Email = "ada@" });

            Assert.Equal("@RegistrationViewModel_Validation_LastNameMustNotBeNull@", Error(customer, "LastName"));
            Assert.Equal("@RegistrationViewModel_Validation_EmailMustBeValid@", Error(customer, "Email"));

            customer.LastName = "Lovelace";
            customer.Email = "ada@example.org";

            // With the first name already set, fixing the last name and the address makes the
            // whole form valid.
            Assert.True(customer.IsValid);
        }

        [Fact]
        public void TrialForm_AsksForANameAndAnAddress()
        {
            // Name is never set and Email is empty, so both report their must-not-be-null
            // messages.
            var trial = Component.Loaded<TrialRegistrationViewModel>(new TrialRegistrationViewData { Email = "" });

            Assert.Equal("@RegistrationViewModel_Validation_NameMustNotBeNull@", Error(trial, "Name"));
            Assert.Equal("@RegistrationViewModel_Validation_EmailMustNotBeNull@", Error(trial, "Email"));
        }

        [Fact]
        public void Skipping_EndsThePendingRegistrationAndOffersTheServers()
        {
            // Set first so the check below shows that skipping cleared the flag.
            StartupConfigurationWriter.SetIsRegistrationPending(true);
            var customer = Form<CustomerRegistrationViewModel>();

            Component.Command(customer, typeof(CustomerRegistrationViewSkipRegistrationCommand)).Execute(customer, null);

            Assert.False(StartupConfigurationReader.GetIsRegistrationPending());
            // After skipping, the backstage shows the endpoint selection.
            Assert.IsType<EndpointSelectionViewModel>(Shown);
        }

        [Fact]
        public void Registering_WithoutTheRegistrationService_LeavesTheRegistrationPending()
        {
            // Set first so the check below shows the failure left the flag untouched.
            StartupConfigurationWriter.SetIsRegistrationPending(true);
            var customer = Form<CustomerRegistrationViewModel>();

            // The registration service's client finds no endpoint in the client's configuration.
            Assert.Throws<InvalidOperationException>(() => Component.Command(customer, typeof(CustomerRegistrationViewRegisterCommand)).Execute(customer, null));

            Assert.True(StartupConfigurationReader.GetIsRegistrationPending());
            // Nothing was ever shown in the backstage, so the failed register changed no screen.
            Assert.Empty(_backstage.CallsOf("set_BackstageContent"));
        }
    }
}
