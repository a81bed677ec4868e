/*
 * Reconfigures the services for the window model's web service URL and, on success, marks the URL
 * as configured when it is non-empty; an exception becomes the model's error message and yields
 * false.
 */
using log4net;
using System;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ViewModels.Commands
{
    public class ServiceInitializerWindowModelUpdateServicesCommand
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceInitializerWindowModelUpdateServicesCommand));

        public bool Execute(ServiceInitializerWindowModel contextViewModel)
        {
            try
            {
                if (!InitService.UpdateServices(contextViewModel.WebServiceUrl)) return false;

                contextViewModel.WebServiceUrlConfigured = !string.IsNullOrEmpty(contextViewModel.WebServiceUrl);
                return true;
            }
            catch (Exception e)
            {
                contextViewModel.ErrorMessage = e.Message;
                return false;
            }
        }
    }
}
