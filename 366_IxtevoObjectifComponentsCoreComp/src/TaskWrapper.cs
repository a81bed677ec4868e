/*
 * Wraps Task.Factory.StartNew behind a static, settable Instance, which the static constructor
 * fills with this default. A subclass overriding StartNew can be installed in its place.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    public class TaskWrapper
    {
        public static TaskWrapper Instance { get; set; }

        static TaskWrapper()
        {
            Instance = new TaskWrapper();
        }

        public virtual Task StartNew(Action action, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(action, cancellationToken);
        }
    }
}
