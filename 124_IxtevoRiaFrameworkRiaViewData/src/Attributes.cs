/*
 * Declares four marker attributes for properties, each allowed at most once per property; they
 * hold no data, so whatever they mean comes from code that checks a property for them by type.
 */
using System;

namespace Ixtevo.RiaFramework.RiaViewData
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ViewDataChildViewCollectionAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ViewDataChildViewExtensionCollectionAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class LazyViewDataChildViewCollectionAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class LazyViewDataChildViewExtensionCollectionAttribute : Attribute
    {
    }
}
