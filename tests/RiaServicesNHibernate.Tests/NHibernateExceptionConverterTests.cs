using System.ServiceModel;
using Ixtevo.RiaFramework.RiaServiceFaults;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace RiaServicesNHibernate.Tests
{
    public class NHibernateExceptionConverterTests
    {
        // A write against a row another user changed meanwhile reaches the client as a multi-user
        // fault, the way the service hands persistence exceptions to the fault converter.
        [Fact]
        public void StaleWriteReachesTheClientAsMultiUserFault()
        {
            var converted = new NHibernateExceptionConverter().CreateException(new StaleObjectStateException("Requirement", 42L));

            var fault = Assert.IsType<FaultException<MultiUserFault>>(FaultExceptionConverter.CreateFaultException(converted));
            Assert.Equal(MultiUserFaultType.ElementLockByAnotherUser, fault.Detail.FaultType);
        }
    }
}
