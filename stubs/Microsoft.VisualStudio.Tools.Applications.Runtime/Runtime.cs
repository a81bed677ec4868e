// Stand-in for Microsoft.VisualStudio.Tools.Applications.Runtime, part of the Visual Studio Tools for Office
// runtime, which runs only inside Office: the attribute that marks a document's startup class and the data
// cache the host hands to it. Plain: only the VSTO runtime supplies a cache.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Marks the class the host starts first in a customization (its order among the startup objects).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }

    /// <summary>The host's cache of a document's data members.</summary>
    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }
}
