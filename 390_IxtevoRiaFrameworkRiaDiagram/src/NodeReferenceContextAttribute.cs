using System;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// To configure a certain <see cref="DiagramNodeTreeViewAddHandler{TargetNodeViewModelType}"/> extension
    /// for use with a specific <see cref="DiagramViewModel"/>, apply this attribute.
    /// You may apply the attribute multiple times for each supported <see cref="DiagramViewModel"/> subclass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class NodeReferenceContextAttribute : Attribute
    {
        /// <summary>
        /// Both fields are readonly and, unlike the diagram attributes, both are always set by the
        /// only constructor.
        /// </summary>
        private readonly string _collectionViewModelTypeFullName;
        /// <summary>
        /// There is no single-argument constructor, so OwnerPropertyName is never null.
        /// </summary>
        private readonly string _ownerPropertyName;

        /// <summary>
        /// The type derived from <see cref="ViewModel"/> where the <see cref="DiagramNodeTreeViewAddHandler{TargetNodeViewModelType}"/>
        /// may accept add operation to the tree view.
        /// </summary>
        public string CollectionViewModelTypeFullName
        {
            get { return _collectionViewModelTypeFullName; }
        }

        /// <summary>
        /// In which collection  property of the <see cref="ViewModel"/> the new Object (<see cref="DataAccessNodeReferenceViewModel"/>) might be attached to.
        /// </summary>
        public string OwnerPropertyName
        {
            get { return _ownerPropertyName; }
        }

        /// <summary>
        /// Sets the <see cref="CollectionViewModelTypeFullName"/> and <see cref="OwnerPropertyName"/> arguments.
        /// </summary>
        /// <param name="collectionViewModelTypeFullName">Sets the <see cref="CollectionViewModelTypeFullName"/> property</param>
        /// <param name="ownerPropertyName">Sets the <see cref="OwnerPropertyName"/> property</param>
        public NodeReferenceContextAttribute(string collectionViewModelTypeFullName, string ownerPropertyName)
        {
            // Null values are rejected. Empty strings are accepted.
            if (collectionViewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(collectionViewModelTypeFullName));
            }
            if (ownerPropertyName == null)
            {
                throw new ArgumentNullException(nameof(ownerPropertyName));
            }

            // The names are kept as given. Any comparison against type full names will therefore
            // need the exact full name.
            _collectionViewModelTypeFullName = collectionViewModelTypeFullName;
            _ownerPropertyName = ownerPropertyName;
        }

        /// <summary>
        /// All attributes applied to a type.
        /// </summary>
        /// <param name="addHandlerType">Instance subclass of <see cref="DiagramNodeTreeViewAddHandler{TargetNodeViewModelType}"/></param>
        /// <returns>All attributes found with <see cref="DiagramNodeTreeViewAddHandler{TargetNodeViewModelType}"/> subclasses extensions.</returns>
        public static NodeReferenceContextAttribute[] GetFromType(Type addHandlerType)
        {
            // A null type throws instead of returning an empty result.
            if (addHandlerType == null)
            {
                throw new ArgumentNullException(nameof(addHandlerType));
            }
            // Inherited attributes are excluded. The result is empty when none are declared.
            return addHandlerType.GetCustomAttributes(typeof(NodeReferenceContextAttribute), false).Cast<NodeReferenceContextAttribute>().ToArray();
        }
    }
}
