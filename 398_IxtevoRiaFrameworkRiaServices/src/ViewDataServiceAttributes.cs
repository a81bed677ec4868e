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
