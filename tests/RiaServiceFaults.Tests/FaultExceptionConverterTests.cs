using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Ixtevo.RiaFramework.RiaServiceFaults;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaWebServiceClient;
using Xunit;

namespace RiaServiceFaults.Tests
{
    public class FaultExceptionConverterTests
    {
        // The server's web service (044) throws what the converter makes of an operation's
        // exception, WCF carries the fault's detail in the fault message, and the client's RIA
        // service (057) turns the fault it receives back into the exception its caller catches.
        // The wire between the two processes is left out: the client's channel needs the server's
        // WS-HTTP security, which Mono's WCF lacks, so the client's instance never connects.
        [Fact]
        public void AVersionConflictOnTheServerReachesTheClientAsTheSameConflict()
        {
            var thrown = new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, "changed", new InvalidOperationException("row version 2"));

            FaultException sent = FaultExceptionConverter.CreateFaultException(thrown);
            MessageFault message = sent.CreateMessageFault();
            FaultException received = new FaultException<MultiUserFault>(message.GetDetail<MultiUserFault>(), message.Reason, message.Code);
            object client = FormatterServices.GetUninitializedObject(typeof(RiaService));
            object caught = typeof(RiaService).GetMethod("GetRiaException", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(client, new object[] { received });

            var conflict = Assert.IsType<MultiUserException>(caught);
            Assert.Equal(MultiUserExceptionKind.EntityVersionConflict, conflict.Kind);
            Assert.Equal("changed", conflict.Message);
            Assert.Equal("row version 2", conflict.InnerException.Message);
        }
    }
}
