using System;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaAssemblyService
{


    /// <summary>
    /// Represents a class or an interface within a RIA framework component.
    /// </summary>
    public class TypeInfo
    {
        private readonly Type _type;
        // The ComponentRelativePath may be omitted in early stages of TypeInfos creation.
        private readonly string _componentRelativePath;
        // The ComponentVersion may be omitted in early stages of TypeInfos creation.
        private readonly string _componentVersion;

        // Lazy loaded object.
        private ConstructorInfo _defaultConstructorInfo;

        public Type Type => _type;

        public string ComponentRelativePath => _componentRelativePath;

        public string ComponentVersion => _componentVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeInfo" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <exception cref="System.ArgumentNullException">type</exception>
        public TypeInfo(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            _type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeInfo" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="componentRelativePath">The component relative path.</param>
        /// <param name="componentVersion">The component version.</param>
        /// <exception cref="System.ArgumentNullException">type</exception>
        public TypeInfo(Type type, string componentRelativePath, string componentVersion)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            _type = type;
            _componentRelativePath = componentRelativePath;
            _componentVersion = componentVersion;
        }

        /// <summary>
        /// Invokes the default constructor.
        /// </summary>
        public object InvokeDefaultConstructor()
        {
            // The looked-up constructor is cached on first use, so repeated calls skip reflection;
            // a failed lookup is not cached and is retried each call.
            if (_defaultConstructorInfo == null)
            {
                // Type.EmptyTypes asks for a public parameterless constructor only; a type with
                // only non-public or parameterized constructors yields null.
                _defaultConstructorInfo = Type.GetConstructor(Type.EmptyTypes);
            }
            if (_defaultConstructorInfo == null)
            {
                throw new Exception($"No default constructor found on type {_type.FullName}.");
            }
            // Exceptions thrown by the constructor itself come back wrapped in
            // TargetInvocationException.
            return _defaultConstructorInfo.Invoke(null);
        }       
    }
}
