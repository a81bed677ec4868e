/*
 * Adds a class-wide lifecycle callback chain to the package-merge link wrapper. It is registered
 * through Add/Remove methods like the other callbacks and is run by EntityLifecycleUpdated with
 * the session and this wrapper.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Threading;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
    // Lifecycle
    public partial class PackageMergeLink
    {
        static private Action<RiaSession, PackageMergeLink> _entityLifecycleUpdatedMethod = null;

        static public Action<RiaSession, PackageMergeLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);}
        }

        /// <summary>
        /// Handlers combine with +=, so adding one twice makes it run twice per lifecycle update.
        /// </summary>
        static public void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageMergeLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        static public void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageMergeLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }
        /// <summary>
        /// Runs the same UpdatedMethod chain as EntityUpdated. The null-conditional call makes it
        /// do nothing when no update handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
