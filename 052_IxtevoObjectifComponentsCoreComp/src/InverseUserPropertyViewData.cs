using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Sent with the elements that point at this property type: each child in ReferencingElements
    /// names an entity whose inverse user property was set to the type identified here.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class InverseUserPropertyViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// references the elements for which the property type is not the inverse user property element
        /// but rather another entity (element or user property base type) for which the property type of the inverse
        /// user property element was set
        /// example:
        /// Use Case 3.1.1 has an UP of type Derived, but its Property Type of the Inverse User Property is Login.
        /// So Login would be represented by an inverse user property with a collection
        /// of Use Case 3.1.1 as ReferencingElements.
        /// In form of a view this could be something like this:
        /// Login
        /// |
        /// |-UC 3.1.1
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<InverseUserPropertyElementViewData> ReferencingElements { get; set; }
        /// <summary>
        /// Names the property type that the ReferencingElements point at, not a property of the
        /// elements themselves.
        /// </summary>
        [DataMember]
        public EntityId PropertyTypeId { get; set; }
        /// <summary>
        /// The enum kind of that property type. Only the name and id are sent with it, so the
        /// client reads the kind from this field.
        /// </summary>
        [DataMember]
        public PropertyTypeType PropertyTypeType { get; set; }
        [DataMember]
        public string PropertyTypeName { get; set; }
        #endregion
    }
}
