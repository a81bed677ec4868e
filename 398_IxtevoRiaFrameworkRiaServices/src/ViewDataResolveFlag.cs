namespace Ixtevo.RiaFramework.RiaServices
{
    using System;

    /// <summary>
    /// How far a view data is read (see the ViewDataServiceFactory queries that take these flags):
    /// nothing but its identity; its own values (with or without the attributed ones, depth 0);
    /// its own collections one level deep (depth 1); or every level below it.
    /// </summary>
    [Flags]
    public enum ViewDataResolveFlag
    {
        ResolveNothing = 0,
        ResolveProperties = 0x1,
        ResolvePropertiesWithAttribute = 0x2,
        ResolveLocalCollections = 0x4,
        ResolveRecursive = 0x8,
    }
}
