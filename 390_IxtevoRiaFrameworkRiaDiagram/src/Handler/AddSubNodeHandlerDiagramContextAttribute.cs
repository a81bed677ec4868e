/*
 * Marks a handler class with one or more diagram contexts, each giving a diagram view model type
 * and a parent node view model type by full type name, plus an owner collection name. GetFromType
 * reads these marks back from a class.
 */
using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// AllowMultiple lets one handler declare several contexts, and Inherited = false keeps them
    /// off derived classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class AddSubNodeHandlerDiagramContextAttribute : Attribute
    {
        private readonly string _diagramViewModelTypeFullName;
        public string DiagramViewModelTypeFullName => _diagramViewModelTypeFullName;
        private readonly string _parentNodeViewModelTypeFullName;
        public string OwnerCollectionName => _ownerCollectionName;
        public string ParentNodeViewModelTypeFullName => _parentNodeViewModelTypeFullName;
        private readonly string _ownerCollectionName;

        public AddSubNodeHandlerDiagramContextAttribute(string diagramViewModelTypeFullName, string parentNodeViewModelTypeFullName, string ownerCollectionName)
        {
            // All three arguments are required, and a null for any of them makes the constructor
            // throw.
            if (diagramViewModelTypeFullName == null)
                throw new ArgumentNullException(nameof(diagramViewModelTypeFullName));
            if (ownerCollectionName == null)
                throw new ArgumentNullException(nameof(ownerCollectionName));
            if (parentNodeViewModelTypeFullName == null)
                throw new ArgumentException(nameof(parentNodeViewModelTypeFullName));

            _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
            _parentNodeViewModelTypeFullName = parentNodeViewModelTypeFullName;
            _ownerCollectionName = ownerCollectionName;
        }

        public static AddSubNodeHandlerDiagramContextAttribute[] GetFromType(Type addHandlerType)
        {
            if (addHandlerType == null)
                throw new ArgumentNullException(nameof(addHandlerType));
            // Passing false for inherit matches the usage setting, so only attributes placed
            // directly on addHandlerType are returned.
            return addHandlerType.GetCustomAttributes(typeof(AddSubNodeHandlerDiagramContextAttribute), false) as AddSubNodeHandlerDiagramContextAttribute[];
        }
    }
}
