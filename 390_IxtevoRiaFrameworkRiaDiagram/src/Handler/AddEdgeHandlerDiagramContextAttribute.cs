using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Attribute which marks the existing handler to use for add edge function which is implemented in diagram.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class AddEdgeHandlerDiagramContextAttribute : Attribute
    {
        private readonly string _diagramViewModelTypeFullName;
        private readonly string _ownerCollectionName;

        /// <summary>
        /// Gets parent diagram viewmodel type of the add edge handler.
        /// </summary>
        public string DiagramViewModelTypeFullName => _diagramViewModelTypeFullName;

        /// <summary>
        /// Gets owner collection name is where the edge is added on diagram viewmodel.
        /// </summary>
        public string OwnerCollectionName => _ownerCollectionName;

        /// <summary>
        /// Initializes a new instance of <see cref="AddEdgeHandlerDiagramContextAttribute"/> class.
        /// </summary>
        /// <param name="diagramViewModelTypeFullName">diagram viewmodel type where the edge is added.</param>
        /// <param name="ownerCollectionName">owner collection name of the edge on diagram viewmodel.</param>
        public AddEdgeHandlerDiagramContextAttribute(string diagramViewModelTypeFullName, string ownerCollectionName)
        {
            // Both values are required, because lookups compare the full type name and then add to
            // the named collection.
            if (diagramViewModelTypeFullName == null)
                throw new ArgumentNullException(nameof(diagramViewModelTypeFullName));

            if (ownerCollectionName == null)
                throw new ArgumentNullException(nameof(ownerCollectionName));

            _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
            _ownerCollectionName = ownerCollectionName;
        }

        /// <summary>
        /// Get all type's attributes.
        /// </summary>
        /// <param name="addHandlerType">The type to reflect.</param>
        /// <returns>all type's attributes.</returns>
        public static AddEdgeHandlerDiagramContextAttribute[] GetFromType(Type addHandlerType)
        {
            if (addHandlerType == null)
                throw new ArgumentNullException(nameof(addHandlerType));

            // inherit is false, so only attributes declared directly on addHandlerType are
            // returned. The result is an empty array when there are none.
            return ((AddEdgeHandlerDiagramContextAttribute[]) addHandlerType.GetCustomAttributes(typeof (AddEdgeHandlerDiagramContextAttribute), inherit: false));
        }
    }
}
