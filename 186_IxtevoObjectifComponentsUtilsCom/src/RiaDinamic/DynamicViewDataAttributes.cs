using System;

namespace Ixtevo.Objectif.Components.UtilsComponent.Constants.RiaDinamic
{
    /// <summary>
    /// Names, on a view-data service, the view data type it serves (by full name) and the entity
    /// it reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DynamicViewdataAttribute : Attribute
    {
        public string ViewDataTypeName { get; set; }

        public string EntityName { get; set; }
    }

    /// <summary>
    /// Names, on a view-data service, the entity it reads and writes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DynamicEntityRuleAttribute : Attribute
    {
        public string EntityName { get; set; }
    }

    /// <summary>
    /// Marks a service's LoadExtendingEntities as adding children to the extension point of the
    /// view data type with the given full name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ExtendingViewDataAttribute : Attribute
    {
        public ExtendingViewDataAttribute(string parentViewDataTypeId, string extensionPointName)
        {
            this.ParentViewDataTypeId = parentViewDataTypeId;
            this.ExtensionPointName = extensionPointName;
        }

        public string ParentViewDataTypeId { get; private set; }

        public string ExtensionPointName { get; private set; }
    }
}
