using System;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaServiceFaults;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Xunit;

namespace RiaServiceFaults.Tests
{
    public class FaultExceptionConverterTests
    {
        [Fact]
        public void MultiUserExceptionBecomesMultiUserFaultOfItsKind()
        {
            var fault = FaultExceptionConverter.CreateFaultException(
                new MultiUserException(MultiUserExceptionKind.ParentEntityDeleted, "parent gone"));

            var typed = Assert.IsType<FaultException<MultiUserFault>>(fault);
            Assert.Equal(MultiUserFaultType.ParentDeleted, typed.Detail.FaultType);
            Assert.Equal("parent gone", typed.Detail.Message);
        }

        [Fact]
        public void AggregateExceptionKeepsOneTypedFaultPerInnerException()
        {
            var fault = FaultExceptionConverter.CreateFault(new AggregateException(
                new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, "changed"),
                new InvalidOperationException("other")));

            var aggregate = Assert.IsType<AggregateFault>(fault);
            Assert.Equal(2, aggregate.InnerFaults.Count);
            Assert.Equal(MultiUserFaultType.EntityVersionConflict, Assert.IsType<MultiUserFault>(aggregate.InnerFaults[0]).FaultType);
            Assert.Equal("other", Assert.IsType<GeneralFault>(aggregate.InnerFaults[1]).Message);
        }
    }
}
