namespace Ixtevo.RiaFramework.RiaServices
{
    using System;

    /// <summary>
    /// Names, on a view-data service, the view data type it serves (and the entity types it reads)
    /// where its base class does not tell; the session type is the kind of session it runs in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ViewDataServiceAttribute : Attribute
    {
        public ViewDataServiceAttribute()
        {
        }

        public ViewDataServiceAttribute(Type sessionType)
        {
            this.SessionType = sessionType;
        }

        public Type SessionType { get; private set; }

        public Type ViewDataType { get; set; }

        public Type EntityType { get; set; }

        public Type EntityRevisionType { get; set; }
    }

    /// <summary>
    /// Names, on a view-data service, the view data type it serves and the entity type it reads,
    /// in that order.
    /// </summary>
    public class RiaViewDataServiceAttribute : ViewDataServiceAttribute
    {
        public RiaViewDataServiceAttribute(Type viewDataType, Type entityType)
        {
            this.ViewDataType = viewDataType;
            this.EntityType = entityType;
        }
    }

    /// <summary>
    /// Marks a view-data service's static LoadExtendingEntities method: the view data type its
    /// entities are shown as, and whether it loads entity revisions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class ViewDataServiceExtensionAttribute : Attribute
    {
        public ViewDataServiceExtensionAttribute(Type viewDataType, bool isRevision)
        {
            this.ViewDataType = viewDataType;
            this.IsRevision = isRevision;
        }

        public Type ViewDataType { get; private set; }

        public bool IsRevision { get; private set; }
    }

    /// <summary>
    /// Names, on a view-data service, the view data type it serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class AssociatedViewDataAttribute : Attribute
    {
        public AssociatedViewDataAttribute(Type viewDataType)
        {
            this.ViewDataType = viewDataType;
        }

        public Type ViewDataType { get; private set; }
    }

    /// <summary>
    /// Names, on a view-data service, the view data type it serves and the entity type it reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class EntityViewDataAttribute : Attribute
    {
        public Type ViewDataType { get; set; }

        public Type EntityType { get; set; }
    }
}

namespace Ixtevo.RiaFramework.RiaServices
{
    using System;

    /// <summary>
    /// A service that builds view data.
    /// </summary>
    public interface IViewDataService
    {
    }

    /// <summary>
    /// A service that builds view data of type TViewData.
    /// </summary>
    public interface IViewDataService<TViewData> : IViewDataService
    {
    }

    /// <summary>
    /// Names a service interface the marked class implements for the server; a class marked as
    /// IViewDataService of a view data type is the service of that type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ServiceAttribute : Attribute
    {
        public ServiceAttribute(Type serviceType)
        {
            this.ServiceType = serviceType;
        }

        public Type ServiceType { get; private set; }
    }

    /// <summary>
    /// Marks a service written by hand rather than generated from the model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CompiledRiaServiceAttribute : Attribute
    {
    }
}

namespace Ixtevo.RiaFramework.RiaServices
{
    using System;

    /// <summary>
    /// Marks a view-data service that reads the session's logged-in user: it serves only the
    /// sessions of a connected client (the RiaService's), never a session without a user.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class LoggedInServiceRequirementAttribute : Attribute
    {
    }
}
