/*
 * Wraps a discovered extension type: the constructor checks its type info, caches its
 * parameterless constructor with component path and version, and builds one instance at once;
 * GetNewViewModelExtensionInstance then reuses the cached constructor to make fresh instances.
 */
using System;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public class ViewModelExtensionInfo
    {
        private readonly IViewModelExtension _instance;
        private readonly string _componentRelativePath;
        private readonly string _componentVersion;
        private readonly ConstructorInfo _defaultConstructor;

        public ConstructorInfo DefaultConstructor
        {
            get { return _defaultConstructor; }
        }

        public string ComponentRelativePath
        {
            get { return _componentRelativePath; }
        }
        public string ComponentVersion
        {
            get { return _componentVersion; }
        }

        public ViewModelExtensionInfo(Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo viewModelHandlerTypeInfo)
        {
            if (viewModelHandlerTypeInfo == null)
            {
                throw new ArgumentNullException("viewModelHandlerTypeInfo");
            }

            // Only a public parameterless constructor matches; without one, construction throws
            // instead of leaving a half-filled object.
            _defaultConstructor = viewModelHandlerTypeInfo.Type.GetConstructor(Type.EmptyTypes);
            if (_defaultConstructor == null)
            {
                throw new Exception("No default constructor found.");
            }

            _componentRelativePath = viewModelHandlerTypeInfo.ComponentRelativePath;
            _componentVersion = viewModelHandlerTypeInfo.ComponentVersion;
            // A type that does not implement IViewModelExtension fails with InvalidCastException
            // here, not later.
            _instance = (IViewModelExtension)_defaultConstructor.Invoke(null);
        }

        /// <summary>
        /// Each call returns a separate new object.
        /// </summary>
        public IViewModelExtension GetNewViewModelExtensionInstance()
        {
            return (IViewModelExtension)_defaultConstructor.Invoke(null);
        }
    }
}
