/*
 * Adds the dashboard view's stored attributes and its links to other elements.
 * DashBoardItemTypeName, Position and GroupId are kept as name-keyed records in the wrapped
 * element's DomainElementProperties. Their getters return the first record with a matching
 * PropertyName, or a default. Their setters create or update that record, call EntityUpdated and
 * then Touch the element. ContextElement maps onto the element's ReferencedElement, and DashBoard
 * onto its Parent, filtered by the parent's subtype name.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Linq;

    public partial class DashBoardView
    {
        /// <summary>
        /// Runs the shared update handlers for a property name, the same dispatch that
        /// EntityUpdated performs.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        #region DomainElementProperties

        [DomainElementProperty]
        public String DashBoardItemTypeName
        {
            get
            {
                // Gives an empty string both when no DashBoardItemTypeName record exists and when
                // its ValueAsString is null, so this getter never returns null.
                var result = "";

                // Only the first record with this name is used; any later duplicates are ignored
                // by both the getter and the setter.
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");


                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // A missing record is created and linked to this element through its DomainElement
                // reference; an existing one is rewritten only when the value differs.
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");


                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "DashBoardItemTypeName";
                    property.DomainElement = this.Instance;
                    property.ValueAsString = value;
                    // Creating the record always raises the update and touches the element, even
                    // for an empty value; EntityUpdated runs before Touch.
                    this.EntityUpdated("DashBoardItemTypeName");
                    ((IElement)this.Instance).Touch();
                }
                else
                {
                    // Assigning the value already stored raises nothing, so repeated writes do not
                    // notify handlers.
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        this.EntityUpdated("DashBoardItemTypeName");
                        ((IElement)this.Instance).Touch();
                    }
                }
            }
        }
        
        [DomainElementProperty]
        public Int64 Position
        {
            get
            {
                // Position defaults to 0 when the record is missing or its ValueAsLong has no
                // value.
                var result = Convert.ToInt64(0);

                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");


                if (property != null)
                {
                    if (property.ValueAsLong.HasValue == true)
                    {
                        result = property.ValueAsLong.Value;
                    }
                }

                return result;
            }
            set
            {
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");


                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "Position";
                    property.DomainElement = this.Instance;
                    // Example: setting Position to 0 on an element with no Position record still
                    // creates one holding 0 and notifies handlers, although the getter already
                    // returned 0.
                    property.ValueAsLong = value;
                    this.EntityUpdated("Position");
                    ((IElement)this.Instance).Touch();
                }
                else
                {
                    // ValueAsLong is a nullable long, so a record holding no value compares
                    // unequal to any number and gets overwritten.
                    if (property.ValueAsLong != value)
                    {
                        property.ValueAsLong = value;
                        this.EntityUpdated("Position");
                        ((IElement)this.Instance).Touch();
                    }
                }
            }
        }
        
        [DomainElementProperty]
        public String GroupId
        {
            get
            {
                // GroupId follows the same string pattern as DashBoardItemTypeName, under its own
                // record name.
                var result = "";

                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");


                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");


                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "GroupId";
                    property.DomainElement = this.Instance;
                    property.ValueAsString = value;
                    this.EntityUpdated("GroupId");
                    ((IElement)this.Instance).Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        this.EntityUpdated("GroupId");
                        ((IElement)this.Instance).Touch();
                    }
                }
            }
        }
        
        #endregion

        #region Subsets

        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual IElement ContextElement
        {
            get
            {
                // Returns the referenced element through GetReferencedElementAs, or null when no
                // element is wrapped.
                if (this.Instance == null) return null;

                return this.Instance.GetReferencedElementAs<IElement>();
            }
            set
            {
                if (this.Instance == null) return;
                // Null clears the reference; any other value is assigned only when it does not
                // equal the current reference, so setting the same element again writes nothing;
                // no update handler is raised either way.
                if (value == null) this.Instance.ReferencedElement = null;
                else if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value)) this.Instance.ReferencedElement = value;
            }
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
        public virtual DashBoard DashBoard
        {
            get
            {
                if (this.Instance == null) return null;

                // Builds a new DashBoard wrapper around the parent on every read, but only when
                // the parent's SubtypeName marks it as a dashboard; a parent of any other subtype
                // gives null.
                var parent = this.Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard") return new DashBoard(this.RiaSession, parent);
                return null;
            }
            set
            {
                if (this.Instance == null) return;
                // Stores the dashboard's wrapped element, not the wrapper, as Parent, and skips
                // the write when that element is already the parent; null detaches the view.
                if (value == null) this.Instance.Parent = null;
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance)) this.Instance.Parent = value.Instance;
            }
        }
        #endregion
    }
}
