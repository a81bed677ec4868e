namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers {
    using System;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /*
     * The full class is defined on DirectoryProductDownloadSettings.generated.cs
     */
    
    public partial class DirectoryProductDownloadSettings {
        #region Entity Lifecycle Updated
        /// <summary>
        /// Called whenever the instance LifeCycle type is updated to allow performing additional tasks.
        /// </summary>
        public override void EntityLifecycleUpdated() {
            // The delegate is read once into a local, so a concurrent Remove cannot make it null
            // between the check and the call.
            var entityLifecycleUpdatedMethod = EntityLifecycleUpdatedMethod;
            if (entityLifecycleUpdatedMethod != null) {
                entityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, DirectoryProductDownloadSettings> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, DirectoryProductDownloadSettings> EntityLifecycleUpdatedMethod {
            get { return _entityLifecycleUpdatedMethod; }
            // The setter is private so handlers change only through Add and Remove, which combine
            // with the current chain rather than replacing it.
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adding the same handler twice makes it run twice; Remove takes off one occurrence at a
        /// time.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DirectoryProductDownloadSettings> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, DirectoryProductDownloadSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DirectoryProductDownloadSettings> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, DirectoryProductDownloadSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        #endregion //Entity Lifecycle Updated
        
        #region Method to expose EntityUpdated to invoke the events
        /// <summary>
        /// Calls only UpdatedMethod and not EntityUpdated, giving outside code a way to raise the
        /// update handlers for a property name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        #endregion
    }
}
