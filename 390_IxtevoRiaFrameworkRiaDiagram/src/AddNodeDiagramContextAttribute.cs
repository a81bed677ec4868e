using System;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// To configure a certain <see cref="DiagramNodeDroppable{TargetNodeViewModelType}"/> extension
    /// for use with a specific <see cref="DiagramViewModel"/>, apply this attribute.
    /// You may apply the attribute multiple times for each supported <see cref="DiagramViewModel"/> subclass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class AddNodeDiagramContextAttribute : Attribute
    {
        /// <summary>
        /// The field is readonly and set only in the constructors, so the attribute never changes
        /// after it is created.
        /// </summary>
        private readonly string _diagramViewModelTypeFullName;
        /// <summary>
        /// The single-argument constructor leaves this field unset, so it reads null in that case.
        /// </summary>
        private readonly string _ownerCollectionName;

        /// <summary>
        /// The type derived from <see cref="DiagramViewModel"/> where the <see cref="DiagramNodeDroppable{TargetNodeViewModelType}"/>
        /// may accept drops.
        /// </summary>
        public string DiagramViewModelTypeFullName
        {
            get { return _diagramViewModelTypeFullName; }
        }

        /// <summary>
        /// In which collection the new node will be placed when accepting a drop.
        /// </summary>
        public string OwnerCollectionName
        {
            get { return _ownerCollectionName; }
        }

        /// <summary>
        /// Sets the <see cref="DiagramViewModelTypeFullName"/> and <see cref="OwnerCollectionName"/> arguments.
        /// </summary>
        /// <param name="diagramViewModelTypeFullName">Sets the <see cref="DiagramViewModelTypeFullName"/> property</param>
        /// <param name="ownerCollectionName">Sets the <see cref="OwnerCollectionName"/> property</param>
        public AddNodeDiagramContextAttribute(string diagramViewModelTypeFullName, string ownerCollectionName)
        {
            // Null is rejected, but an empty string is accepted and simply matches no diagram
            // type.
            if (diagramViewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(diagramViewModelTypeFullName));
            }
            if (ownerCollectionName == null)
            {
                throw new ArgumentNullException(nameof(ownerCollectionName));
            }

            // The name is stored as given and compared later by exact string equality with
            // Type.FullName, so a short or namespace-less name matches nothing.
            _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
            _ownerCollectionName = ownerCollectionName;
        }

        /// <summary>
        /// Sets the <see cref="DiagramViewModelTypeFullName"/> argument.
        /// </summary>
        /// <param name="diagramViewModelTypeFullName">Sets the <see cref="DiagramViewModelTypeFullName"/> property</param>
        public AddNodeDiagramContextAttribute(string diagramViewModelTypeFullName)
        {
            // This overload checks only the type name, and OwnerCollectionName stays null.
            if (diagramViewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(diagramViewModelTypeFullName));
            }

            _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
        }

        /// <summary>
        /// All attributes applied to a type.
        /// </summary>
        /// <param name="type">Type tp retrieve from</param>
        /// <returns>All attributes found with <see cref="DiagramNodeDroppable{TargetNodeViewModelType}"/> subclasses extensions.</returns>
        public static AddNodeDiagramContextAttribute[] GetFromType(Type type)
        {
            // A null type throws instead of returning an empty array.
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            // Attributes inherited from a base class are not included. The result is an empty
            // array when none are applied, never null.
            return type.GetCustomAttributes(typeof(AddNodeDiagramContextAttribute), false).Cast<AddNodeDiagramContextAttribute>().ToArray();
        }
    }

    /// <summary>
    /// To configure a certain <see cref="DiagramEdgeDroppable{TargetNodeViewModelType}"/> extension
    /// for use with a specific <see cref="DiagramViewModel"/>, apply this attribute.
    /// You may apply the attribute multiple times for each supported <see cref="DiagramViewModel"/> subclass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class AddEdgeDiagramContextAttribute : Attribute
    {
        /// <summary>
        /// This mirrors the node attribute, but it is read only by the edge lookups.
        /// </summary>
        private readonly string _diagramViewModelTypeFullName;
        private readonly string _ownerCollectionName;

        /// <summary>
        /// The type derived from <see cref="DiagramViewModel"/> where the <see cref="DiagramEdgeDroppable{TargetNodeViewModelType}"/>
        /// may accept drops.
        /// </summary>
        public string DiagramViewModelTypeFullName
        {
            get { return _diagramViewModelTypeFullName; }
        }

        /// <summary>
        /// In which collection the new Edge will be placed when accepting a drop.
        /// </summary>
        public string OwnerCollectionName
        {
            get { return _ownerCollectionName; }
        }

        /// <summary>
        /// Sets the <see cref="DiagramViewModelTypeFullName"/> and <see cref="OwnerCollectionName"/> arguments.
        /// </summary>
        /// <param name="diagramViewModelTypeFullName">Sets the <see cref="DiagramViewModelTypeFullName"/> property</param>
        /// <param name="ownerCollectionName">Sets the <see cref="OwnerCollectionName"/> property</param>
        public AddEdgeDiagramContextAttribute(string diagramViewModelTypeFullName, string ownerCollectionName)
        {
            // Both names are required to be non-null in this overload.
            if (diagramViewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(diagramViewModelTypeFullName));
            }
            if (ownerCollectionName == null)
            {
                throw new ArgumentNullException(nameof(ownerCollectionName));
            }

            _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
            _ownerCollectionName = ownerCollectionName;
        }

        /// <summary>
        /// Sets the <see cref="DiagramViewModelTypeFullName"/> argument.
        /// </summary>
        /// <param name="diagramViewModelTypeFullName">Sets the <see cref="DiagramViewModelTypeFullName"/> property</param>
        public AddEdgeDiagramContextAttribute(string diagramViewModelTypeFullName)
        {
            // With this overload OwnerCollectionName stays null.
            if (diagramViewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(diagramViewModelTypeFullName));
            }

            _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
        }

        /// <summary>
        /// All attributes applied to a type.
        /// </summary>
        /// <param name="type">Type tp retrieve from</param>
        /// <returns>All attributes found with <see cref="DiagramEdgeDroppable{TargetNodeViewModelType}"/> subclasses extensions.</returns>
        public static AddEdgeDiagramContextAttribute[] GetFromType(Type type)
        {
            // A null type throws ArgumentNullException.
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            // Inherited attributes are excluded, so every concrete extension class must declare
            // its own attributes.
            return type.GetCustomAttributes(typeof(AddEdgeDiagramContextAttribute), false).Cast<AddEdgeDiagramContextAttribute>().ToArray();
        }
    }
}
