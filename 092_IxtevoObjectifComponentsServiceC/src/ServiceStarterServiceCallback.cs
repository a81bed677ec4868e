/*
 * Receives notifications pushed by the service starter host and mirrors them in the service
 * manager view model. A started service is marked running, and a stopped one or one that raised an
 * exception is marked not running. Each update is queued on the WPF application dispatcher with
 * BeginInvoke, so the notifying thread returns at once and the view model changes only on the UI
 * thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
    public class ServiceStarterServiceCallback : IServiceStarterServiceCallback
    {
        private Dispatcher Dispatcher => Application.Current.Dispatcher;

        public void OnServiceStarted(string serviceIdentifier)
        {
            Dispatcher.BeginInvoke(new Action(() =>
                                   {
                                       ServiceManagerWindowModel.SetStatus(serviceIdentifier, true);
                                   }));
        }

        public void OnServiceStopped(string serviceIdentifier)
        {
            Dispatcher.BeginInvoke(new Action(() =>
                                   {
                                       ServiceManagerWindowModel.SetStatus(serviceIdentifier, false);
                                   }));
        }

        public void OnServiceException(string serviceIdentifier, string exceptionMessage)
        {
            Dispatcher.BeginInvoke(new Action(() =>
                                   {
                                       ServiceManagerWindowModel.SetStatus(serviceIdentifier, false);
                                   }));
        }
    }
}
