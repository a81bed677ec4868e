/*
 * Wraps a generic domain element so it can be handled as a typed entity: plain properties read and
 * write straight through to the wrapped element, and extra values live as named property records
 * in its DomainElementProperties collection. The lifecycle hooks (validate, updated, saved,
 * deleted, lifecycle updated) dispatch to static delegate chains that every instance of this
 * wrapper shares, and handlers join or leave those chains through matching Add/Remove methods. The
 * stored-property setters find or create the named record, then raise EntityUpdated and Touch the
 * element when the record is new or its value changed. Both constructors require a session; one
 * builds a fresh element tagged with this wrapper's subtype name, the other wraps an existing
 * element after unproxying it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.Move, false)]
    public class OrganizationRoadMapChartInstance : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Handler chains are static, so a handler registered once runs for every instance in every
        /// session. Null means no handler is registered. Each Add or Remove builds a new chain and
        /// swaps it in whole.
        /// </summary>
        private static Func<RiaSession, OrganizationRoadMapChartInstance, string> _validationMethod = null;
        private static Action<RiaSession, OrganizationRoadMapChartInstance, string> _updatedMethod = null;
        private static Action<RiaSession, OrganizationRoadMapChartInstance> _savedMethod = null;
        private static Action<RiaSession, OrganizationRoadMapChartInstance> _deletedMethod = null;
        /// <summary>
        /// Passed as the first argument to every handler call; only the constructors set it.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainElement Instance { get; private set; }
        public override object GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// These state flags come straight from the wrapped element and keep no state of their own.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
        /// <summary>
        /// Id and Version fall back to 0 when no element is wrapped, so 0 stands for both "unsaved"
        /// and "no instance".
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }
        /// <summary>
        /// Each validation handler is called on its own so every message is kept; invoking the
        /// combined delegate directly would return only the last handler's string. For handlers
        /// returning "A" and "B" the result is "A", a newline, then "B". A newline is added only
        /// when the text gathered so far is non-empty, so "" then "B" gives "B", while "A" then ""
        /// gives "A" followed by a trailing newline. A null return adds nothing to the text.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = String.Empty;
                foreach (Func<RiaSession, OrganizationRoadMapChartInstance, string> vm in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, OrganizationRoadMapChartInstance, string>>())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + vm(RiaSession, this);
                }
                return result;
            }
            return String.Empty;
        }
        /// <summary>
        /// The private setter means the chain changes only through Add/Remove. Interlocked.Exchange
        /// stores the new chain atomically, so readers see either the old chain or the new one.
        /// </summary>
        public static Func<RiaSession, OrganizationRoadMapChartInstance, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        /// <summary>
        /// Delegate.Combine with a null chain returns the new handler alone. Adding the same
        /// handler twice registers it twice, and it then runs twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, OrganizationRoadMapChartInstance, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, OrganizationRoadMapChartInstance, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Delegate.Remove drops the last occurrence of the handler. Removing the only one leaves
        /// null, which Validate treats as "no handlers" and answers with an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, OrganizationRoadMapChartInstance, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, OrganizationRoadMapChartInstance, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Called by the stored-property setters below after a value changes. The property name is
        /// passed so a handler can react to one field only.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        public static Action<RiaSession, OrganizationRoadMapChartInstance, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        public static void AddUpdatedMethod(Action<RiaSession, OrganizationRoadMapChartInstance, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, OrganizationRoadMapChartInstance, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Saved, deleted and lifecycle notifications follow the same pattern as EntityUpdated, but
        /// without a property name.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }
        public static Action<RiaSession, OrganizationRoadMapChartInstance> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        public static void AddSavedMethod(Action<RiaSession, OrganizationRoadMapChartInstance> savedMethod)
        {
            SavedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance>)Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<RiaSession, OrganizationRoadMapChartInstance> savedMethod)
        {
            SavedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance>)Delegate.Remove(SavedMethod, savedMethod);
        }
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }
        public static Action<RiaSession, OrganizationRoadMapChartInstance> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        public static void AddDeletedMethod(Action<RiaSession, OrganizationRoadMapChartInstance> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<RiaSession, OrganizationRoadMapChartInstance> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Name writes straight through to the element and raises no EntityUpdated, unlike the
        /// stored properties further down.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        /// <summary>
        /// Both methods pass straight through to the element's own collection methods, so
        /// AllProperties shows the change on its next read.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        /// <summary>
        /// A new element gets this wrapper's full type name as its SubtypeName. This is the same
        /// kind of tag that ViewGroupReferenceItems uses to pick out its dependencies.
        /// </summary>
        public OrganizationRoadMapChartInstance(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance";
        }
        /// <summary>
        /// The element is unproxied before it is stored, so the wrapper holds the entity returned
        /// by EntityService. SubtypeName is not set here, so the existing element keeps its own
        /// tag.
        /// </summary>
        public OrganizationRoadMapChartInstance(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        /// <summary>
        /// Package maps onto the element's Parent. The getter returns null when the parent is not
        /// available as an IPackage. Like Name, this setter raises no EntityUpdated.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                return Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = null;
                    return; 
                }
                // The assignment happens only when the parent really changes, so setting the same
                // package again causes no write.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        /// <summary>
        /// The value lives in a property record matched by name; FirstOrDefault means only the
        /// first record with that name is used. The getter returns "" both when the record is
        /// missing and when its value is null, so callers cannot tell "unset" apart from "empty".
        /// </summary>
        [DomainElementProperty]
        public string ActivityStereoTypeName 
        {
            get 
            { 
                string result = "";
                var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ActivityStereoTypeName");
                if (propertyItem != null && propertyItem.ValueAsString != null)
                {
                    result = propertyItem.ValueAsString;
                }
                return result;
            }
            set 
            {
              var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ActivityStereoTypeName");
              if (propertyItem == null)
              {
                  // The new record is attached only through its DomainElement reference; this
                  // setter does not add it to DomainElementProperties itself. Creating a record
                  // always raises EntityUpdated, even when the value is null or the same as what
                  // the getter already returned.
                  propertyItem = new IDomainElementProperty();
                  propertyItem.PropertyName = "ActivityStereoTypeName";
                  propertyItem.DomainElement = Instance;
                  propertyItem.ValueAsString = value;
                  // The value is stored before EntityUpdated runs, so handlers read the new value.
                  // Touch comes last.
                  EntityUpdated("ActivityStereoTypeName");
                  Instance.Touch();
              }
              else if (propertyItem.ValueAsString != value)
              {
                  propertyItem.ValueAsString = value;
                  EntityUpdated("ActivityStereoTypeName");
                  Instance.Touch();
              }
            }
        }
        /// <summary>
        /// A new list is built on every read, so adding to or removing from it does not change the
        /// model. When the element or its Clients collection is null, an empty list is returned.
        /// </summary>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                var items = new System.Collections.Generic.List<IDomainEntityWrapper>();
                var clients = Instance?.Clients;
                if (clients == null)
                {
                    return items;
                }
                // Only dependency clients whose SubtypeName equals the view-group item's type name
                // pass. EntityService then wraps each one under that type name.
                foreach (IDomainDependency d in clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                        items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", d));
                }
                return items;
            }
        }
        /// <summary>
        /// The getter returns null when the record is missing or holds no date.
        /// </summary>
        [DomainElementProperty]
        public DateTime? ReportMinDate
        {
            get
            {
                DateTime? result = null;
                var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
                if (propertyItem != null)
                {
                    if (propertyItem.ValueAsDateTime.HasValue)
                    {
                        result = propertyItem.ValueAsDateTime.Value;
                    }
                }
                return result;
            }
            set
            {
              var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
              if (propertyItem == null)
              {
                  propertyItem = new IDomainElementProperty();
                  propertyItem.PropertyName = "ReportMinDate";
                  propertyItem.DomainElement = Instance;
                  propertyItem.ValueAsDateTime = value;
                  EntityUpdated("ReportMinDate");
                  Instance.Touch();
              }
              else if (propertyItem.ValueAsDateTime != value)
              {
                  propertyItem.ValueAsDateTime = value;
                  EntityUpdated("ReportMinDate");
                  Instance.Touch();
              }
            }
        }
        /// <summary>
        /// ReportMaxDate is stored the same way as ReportMinDate. Neither setter checks the max
        /// date against the min date.
        /// </summary>
        [DomainElementProperty]
        public DateTime? ReportMaxDate
        {
            get
            {
                DateTime? result = null;
                var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
                if (propertyItem != null)
                {
                    if (propertyItem.ValueAsDateTime.HasValue)
                    {
                        result = propertyItem.ValueAsDateTime.Value;
                    }
                }
                return result;
            }
            set
            {
              var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
              if (propertyItem == null)
              {
                  propertyItem = new IDomainElementProperty();
                  propertyItem.PropertyName = "ReportMaxDate";
                  propertyItem.DomainElement = Instance;
                  propertyItem.ValueAsDateTime = value;
                  EntityUpdated("ReportMaxDate");
                  Instance.Touch();
              }
              else if (propertyItem.ValueAsDateTime != value)
              {
                  propertyItem.ValueAsDateTime = value;
                  EntityUpdated("ReportMaxDate");
                  Instance.Touch();
              }
            }
        }
        /// <summary>
        /// A missing record or an empty value both read as 0, so 0 cannot be told apart from "never
        /// set".
        /// </summary>
        [DomainElementProperty]
        public long ReportMaxDateRelativeIntervalTimeUnit 
        {
            get 
            { 
                long result = 0;
                var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
                if (propertyItem != null)
                {
                    if (propertyItem.ValueAsLong.HasValue)
                    {
                        result = propertyItem.ValueAsLong.Value;
                    }
                }
                return result;
            }
            set 
            {
              var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
              if (propertyItem == null)
              {
                  propertyItem = new IDomainElementProperty();
                  propertyItem.PropertyName = "ReportMaxDateRelativeIntervalTimeUnit";
                  propertyItem.DomainElement = Instance;
                  // Setting 0 when no record exists still creates the record and raises
                  // EntityUpdated, although the getter returned 0 before and after.
                  propertyItem.ValueAsLong = value;
                  EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
                  Instance.Touch();
              }
              else if (propertyItem.ValueAsLong != value)
              {
                  propertyItem.ValueAsLong = value;
                  EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
                  Instance.Touch();
              }
            }
        }
        /// <summary>
        /// Stored and compared exactly like ReportMaxDateRelativeIntervalTimeUnit, under its own
        /// record name.
        /// </summary>
        [DomainElementProperty]
        public long ReportMaxDateRelativeIntervalCount 
        {
            get 
            { 
                long result = 0;
                var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
                if (propertyItem != null)
                {
                    if (propertyItem.ValueAsLong.HasValue)
                    {
                        result = propertyItem.ValueAsLong.Value;
                    }
                }
                return result;
            }
            set 
            {
              var propertyItem = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
              if (propertyItem == null)
              {
                  propertyItem = new IDomainElementProperty();
                  propertyItem.PropertyName = "ReportMaxDateRelativeIntervalCount";
                  propertyItem.DomainElement = Instance;
                  propertyItem.ValueAsLong = value;
                  EntityUpdated("ReportMaxDateRelativeIntervalCount");
                  Instance.Touch();
              }
              else if (propertyItem.ValueAsLong != value)
              {
                  propertyItem.ValueAsLong = value;
                  EntityUpdated("ReportMaxDateRelativeIntervalCount");
                  Instance.Touch();
              }
            }
        }

        /// <summary>
        /// A fifth shared chain with the same static, swap-on-change pattern as the four above.
        /// </summary>
        private static Action<RiaSession, OrganizationRoadMapChartInstance> _entityLifecycleUpdatedMethod = null;

        public static Action<RiaSession, OrganizationRoadMapChartInstance> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, OrganizationRoadMapChartInstance> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, OrganizationRoadMapChartInstance> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, OrganizationRoadMapChartInstance>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Runs the whole lifecycle chain. No property name is passed, so handlers get only the
        /// session and the wrapper.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        /// <summary>
        /// Runs the same updated chain as EntityUpdated. The null-conditional call reads the chain
        /// once and calls it only when a handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
