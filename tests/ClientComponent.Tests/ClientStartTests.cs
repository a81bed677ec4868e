using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace ClientComponent.Tests
{
    /// <summary>
    /// The client's start installs CoreErrorProvider (App.InitializeClientServices) and reports
    /// through it what goes wrong while it starts, e.g. the speech library that can't be loaded.
    /// These reports reach the client's log because the client's configuration (077's App.config,
    /// this test assembly's configuration) turns LogServiceExceptions on.
    /// </summary>
    public class ClientStartTests
    {
        [Fact]
        public void AnErrorOfTheStartIsWrittenToTheClientLog()
        {
            var log = new MemoryAppender();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(ErrorProvider).Assembly), log);
            ErrorProvider.Instance = new CoreErrorProvider();
            var missingLibrary = new FileNotFoundException("Could not load file.", "Microsoft.CognitiveServices.Speech.csharp.dll");

            ErrorProvider.Instance.LogError("Speech recognition service is not available.", missingLibrary);

            Assert.Same(missingLibrary, Assert.Single(log.GetEvents()).ExceptionObject);
        }
    }
}
