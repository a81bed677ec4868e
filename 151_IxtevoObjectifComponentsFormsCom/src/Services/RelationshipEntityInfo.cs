using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    /// <summary>
    /// Represents either a given IElement or a given AbstractDomainEntityWrapper.
    /// If a AbstractDomainEntityWrapper instance is given, it also has a reference to the corresponding IElement instance.
    /// </summary>
    internal class RelationshipEntityInfo
    {
        /// <summary>
        /// Initializes a new instance of the RelationshipEntityInfo class by setting the corresponding fields
        /// using the given IElement and AbstractDomainEntityWrapper instances.
        /// </summary>
        public RelationshipEntityInfo(IElement elementInstance, IDomainEntityWrapper domainElementInstance = null)
        {
            ElementInstance = elementInstance;
            ElementInstanceType = elementInstance.GetType();

            DomainElementInstance = domainElementInstance;
            // This stays null when no wrapper is given, which lets InstanceType fall back to the
            // element's type.
            DomainElementInstanceType = domainElementInstance?.GetType();
        }

        /// <summary>
        /// An instance of the IElement interface.
        /// </summary>
        public IElement ElementInstance { get; }

        /// <summary>
        /// An instance of the AbstractDomainEntityWrapper class,
        /// which is an abstract class defining the structure of every domain wrapper.
        /// </summary>
        public IDomainEntityWrapper DomainElementInstance { get; }

        /// <summary>
        /// The type corresponding to the elementInstance.
        /// </summary>
        public Type ElementInstanceType { get; }

        /// <summary>
        /// The type corresponding to the domainElementInstance.
        /// </summary>
        public Type DomainElementInstanceType { get; }

        /// <summary>
        /// If the domainElementInstance is given, this property returns its type.
        /// Otherwise returns the instance type of the elementInstance class.
        /// </summary>
        public Type InstanceType => DomainElementInstanceType ?? ElementInstanceType;
    }
}
