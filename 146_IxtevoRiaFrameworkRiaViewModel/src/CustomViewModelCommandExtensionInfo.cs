using System;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Explains a special extension element to use with custom viewmodelcommands.
    /// </summary>
    public class CustomViewModelCommandExtensionInfo
    {
        /// <summary>
        /// Resolved once in the constructor, so creating instances later needs no type lookup.
        /// </summary>
        private readonly ConstructorInfo _defaultConstructor;
        private readonly string _componentRelativePath;
        private readonly string _componentVersion;

        /// <summary>
        /// Gets the default constructor for the concrete extension element.
        /// </summary>
        public ConstructorInfo DefaultConstructor
        {
            get { return _defaultConstructor; }
        }

        /// <summary>
        /// Gets the client relative component path for the new extension.
        /// </summary>
        public string ComponentRelativePath
        {
            get { return _componentRelativePath; }
        }

        /// <summary>
        /// Gets the used component (framework data version) version for the new extension.
        /// </summary>
        public string ComponentVersion
        {
            get { return _componentVersion; }
        }


        /// <summary>
        /// Creates an extension info instance for the specified extension type info.
        /// </summary>
        /// <param name="customViewModelCommandExtensionTypeInfo">Type info for the extension.</param>
        public CustomViewModelCommandExtensionInfo(Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo customViewModelCommandExtensionTypeInfo)
        {
            if (customViewModelCommandExtensionTypeInfo == null)
            {
                throw new ArgumentNullException("customViewModelCommandExtensionTypeInfo");
            }

            // Only a public parameterless constructor qualifies; without one the info cannot be
            // built.
            _defaultConstructor = customViewModelCommandExtensionTypeInfo.Type.GetConstructor(Type.EmptyTypes);
            if (_defaultConstructor == null)
            {
                throw new Exception("No default constructor found.");
            }

            _componentRelativePath = customViewModelCommandExtensionTypeInfo.ComponentRelativePath;
            _componentVersion = customViewModelCommandExtensionTypeInfo.ComponentVersion;
        }

        /// <summary>
        /// Create a new standard dynamic extension element instance for the command.
        /// </summary>
        public IDynamicViewModelCommandExtension GetNewDynamicViewModelCommandExtensionInstance()
        {
            // The cast throws InvalidCastException if the registered type does not implement this
            // interface.
            return (IDynamicViewModelCommandExtension)_defaultConstructor.Invoke(null);
        }

        /// <summary>
        /// Create a new generic dynamic extension element instance for the command.
        /// </summary>
        public IGenericDynamicViewModelCommandExtension GetNewGenericDynamicViewModelCommandExtensionInstance()
        {
            // Uses the same constructor as the non-generic factory method; the type must implement
            // this interface or the cast throws.
            return (IGenericDynamicViewModelCommandExtension)_defaultConstructor.Invoke(null);
        }
    }
}
