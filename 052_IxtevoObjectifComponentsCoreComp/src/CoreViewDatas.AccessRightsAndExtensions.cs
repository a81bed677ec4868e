/*
 * Defines the serializable data shapes passed between the application's services and its dialogs
 * and tree views. They cover picking a program activity through project references, element access
 * rights and upload limits, choosing project groups, project users and organization users,
 * exchanging an element's state, output messages, and editing extension schemas and extensions.
 * Most types derive from ViewData and nest through child-view properties, so dialog data holds
 * collections of row data, which may hold further rows. All of these types share one data-contract
 * namespace. The only behaviour is a single constructor; everything else is property storage.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Dialog data with a three-level tree: the project's own name fields, then ProjectReferences,
    /// then each reference's RootActivities. Every contract here uses the same namespace string.
    /// DataContractSerializer matches types on the wire by name and namespace, so changing the
    /// string on only one side stops the other side from recognizing the payload.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectProgramActivityFromProjectDialogData : ViewData
    {
        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectProgramActivityFromProjectReferencesViewData> ProjectReferences { get; set; }
    }

    /// <summary>
    /// One project reference in the activity picker. It repeats the stereotype name, id and
    /// hierarchy fields of its parent dialog and adds the activities found under that reference.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectProgramActivityFromProjectReferencesViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CoreActivityViewData> RootActivities { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

    /// <summary>
    /// Unlike the rest of the file, this class is marked [Serializable] rather than [DataContract]
    /// and does not derive from ViewData. It therefore takes part in field-based serialization, not
    /// in the view-data tree. The private setters mean its three values are fixed once the
    /// constructor has run.
    /// </summary>
    [Serializable]
    public class LocalizationKeyInfo
    {
        public string PropertyName { get; private set; }
        public string LocalizationKey { get; private set; }
        public string StereoType { get; private set; }

        /// <summary>
        /// The parameter order (localization key, then property name) differs from the order of the
        /// properties. Both are strings, so swapping them still compiles. stereoType is optional:
        /// new LocalizationKeyInfo("k", "Name") leaves StereoType null.
        /// </summary>
        public LocalizationKeyInfo(string localizationKey, string propertyName, string stereoType = null)
        {
            PropertyName = propertyName;
            LocalizationKey = localizationKey;
            StereoType = stereoType;
        }
    }

    /// <summary>
    /// HierarchicalSuperStereotypeId is a string here, while other stereotype ids in this file are
    /// EntityId. It cannot be assigned directly from those properties.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class BehaviourContextStereoTypeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string HierarchicalSuperStereotypeId { get; set; }
    }

    /// <summary>
    /// Wraps exactly one stereotype as a child view instead of a collection.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class StereoTypeBehaviourViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public BehaviourContextStereoTypeViewData StereoType { get; set; }
    }

    /// <summary>
    /// One access entry. It holds the AccessKind together with group, project-user and user
    /// identity fields, each as an id or a display name. The class sets no rule on which of these
    /// are filled, so readers should allow for unset ones.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementHierarchyAccessViewData : ViewData
    {
        [DataMember]
        public AccessKind ElementHierarchyAccessKind { get; set; }

        [DataMember]
        public string ProjectGroupName { get; set; }

        [DataMember]
        public EntityId ProjectGroupId { get; set; }

        [DataMember]
        public EntityId ProjectUserId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public string ProjectUserFullName { get; set; }

        [DataMember]
        public EntityId UserId { get; set; }

        [DataMember]
        public string UserFullName { get; set; }

        /// <summary>
        /// This flag is separate from which collection of ElementAccessRightDialogData holds the
        /// entry. Nothing in these types keeps the flag and the collection consistent.
        /// </summary>
        [DataMember]
        public bool IsInherited { get; set; }
    }

    /// <summary>
    /// Access-rights dialog data. Granted and inherited permissions use the same row type and
    /// differ only by the collection that holds them. Upload limits come in context/inherited
    /// pairs, each with a limit value and an optional maximum size.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementAccessRightDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementHierarchyAccessViewData> GrantedPermissions { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementHierarchyAccessViewData> InheritedPermissions { get; set; }

        [DataMember]
        public UploadFileSizeLimit ContextUploadFileSizeLimit { get; set; }

        [DataMember]
        public UploadFileSizeLimit InheritedUploadFileSizeLimit { get; set; }

        /// <summary>
        /// Nullable, so "no size given" (null) is a distinct value from 0 and is serialized as
        /// such. The unit is not stated in this code.
        /// </summary>
        [DataMember]
        public Nullable<double> ContextMaxFileSize { get; set; }

        [DataMember]
        public Nullable<double> InheritedMaxFileSize { get; set; }

        [DataMember]
        public bool IsUploadFileSizeEnabled { get; set; }

        /// <summary>
        /// A plain bool, so when a sender does not set it the receiver sees false.
        /// </summary>
        [DataMember]
        public bool IsInheritedRestrictionAllowed { get; set; }
    }

    /// <summary>
    /// A member link that holds only ids, one for a project group and one for a project user. It
    /// points to its targets instead of embedding them.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProjectGroupMemberViewData : ViewData
    {
        [DataMember]
        public EntityId MemberProjectGroupId { get; set; }

        [DataMember]
        public EntityId MemberProjectUserId { get; set; }
    }

    /// <summary>
    /// A project group row. Its members are listed as id links in ChildProjectGroupMembers rather
    /// than as nested group rows. Cuid, Uuid and Ouid are carried as Guid values alongside the
    /// EntityId fields.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectProjectGroupViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectGroupMemberViewData> ChildProjectGroupMembers { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public Guid Cuid { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public bool IsInPattern { get; set; }

        [DataMember]
        public Guid Ouid { get; set; }
    }

    /// <summary>
    /// Group-or-user picker. It holds two row collections plus two single child views.
    /// SelectProjectUserViewData and LoggedInUserViewData are not declared in this file.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectProjectGroupOrUsersDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectGroupViewData> ProjectGroups { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectUserViewData> ProjectUsers { get; set; }

        [DataMember]
        [ViewDataChildView]
        public DefaultAllUserViewData AllUsers { get; set; }

        [DataMember]
        [ViewDataChildView]
        public LoggedInUserViewData LoggedInUser { get; set; }
    }

    /// <summary>
    /// Used both by this picker and by SelectOrganizationUsersDialogData, so a change to its
    /// members affects both dialogs.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class DefaultAllUserViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

    /// <summary>
    /// An organization user row. Its identity is DatabaseUserId, not the project-level ids used by
    /// the project user and group rows.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectOrganizationUserViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId DatabaseUserId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

    /// <summary>
    /// Organization-user picker: the user rows plus the shared all-users entry.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectOrganizationUsersDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectOrganizationUserViewData> Users { get; set; }

        [DataMember]
        [ViewDataChildView]
        public DefaultAllUserViewData AllUsers { get; set; }
    }


    /// <summary>
    /// An element's state for exchange. The stereotype and the current state each appear both as a
    /// display name and as an EntityId. Property values and property types travel in two separate
    /// collections.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementStateExchangeViewData : ViewData
    {
        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UserPropertyViewData> AllProperties { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PropertyTypeViewData> PropertyTypes { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

    /// <summary>
    /// A single message and its OutputMessageType. OutputMessagesViewData groups such messages into
    /// one child collection.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class OutputMessageViewData : ViewData
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public OutputMessageType MessageType { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class OutputMessagesViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OutputMessageViewData> Messages { get; set; }
    }

    /// <summary>
    /// A relation to another entity. ExtensionSchemaEntityViewData in turn holds Relations of this
    /// type, so the two types are mutually recursive and can describe entity graphs of any depth.
    /// These contracts do not set IsReference. DataContractSerializer therefore writes them as a
    /// tree: an entity reached twice is written twice, and a cyclic graph is rejected.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaRelationViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ExtensionSchemaEntityViewData AssociatedEntity { get; set; }

        [DataMember]
        public bool IsMultiple { get; set; }

        [DataMember]
        public bool IsSubset { get; set; }
    }

    /// <summary>
    /// One attribute of a schema entity. Its flags pair current state (IsReadOnlyAttribute,
    /// IsRequiredAttribute) with what may be changed (CanBeEditableAttribute,
    /// CanBeRequiredAttribute).
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaAttributeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsChecked { get; set; }

        [DataMember]
        public string TypeAsString { get; set; }

        [DataMember]
        public bool IsReadOnlyAttribute { get; set; }

        [DataMember]
        public bool IsRequiredAttribute { get; set; }

        /// <summary>
        /// A plain List&lt;string&gt; rather than a view-data collection, so it travels as data
        /// only and is null unless assigned.
        /// </summary>
        [DataMember]
        public List<string> EnumValues { get; set; }

        [DataMember]
        public string LocalizationKey { get; set; }

        [DataMember]
        public bool CanBeEditableAttribute { get; set; }

        [DataMember]
        public bool CanBeRequiredAttribute { get; set; }

        [DataMember]
        public bool IsTempIdAttribute { get; set; }

        [DataMember]
        public bool IsTempRefIdAttribute { get; set; }
    }

    /// <summary>
    /// An entity node of an extension schema. Attributes and Relations use lazy collections, unlike
    /// the eager ViewDataCollection properties elsewhere in this file.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaEntityViewData : ViewData
    {
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ExtensionSchemaAttributeViewData> Attributes { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ExtensionSchemaRelationViewData> Relations { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// A nullable bool gives three states (true, false, null), whereas the attribute rows use a
        /// plain bool IsChecked.
        /// </summary>
        [DataMember]
        public Nullable<bool> IsChecked { get; set; }

        [DataMember]
        public string EntityOrWrapperType { get; set; }

        [DataMember]
        public string SourceArtifactPropertyName { get; set; }

        [DataMember]
        public string LocalizationKey { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string SubSchemaId { get; set; }

        /// <summary>
        /// Sub-schema links are plain strings. SubSchemaId names this node's sub-schema, and the
        /// other two list or name the sub-schemas it may reference or does reference.
        /// </summary>
        [DataMember]
        public List<string> ReferenceableSubSchemaIds { get; set; }

        [DataMember]
        public string ReferencedSubSchemaId { get; set; }

        [DataMember]
        public bool SupportsTempIdAttribute { get; set; }

        [DataMember]
        public bool SupportsTempRefIdAttribute { get; set; }

        [DataMember]
        public bool IsMultiple { get; set; }
    }

    /// <summary>
    /// Schema text with its name, both as plain strings.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaJsonSchemaViewData : ViewData
    {
        [DataMember]
        public string Schema { get; set; }

        [DataMember]
        public string Name { get; set; }
    }

    /// <summary>
    /// The attribute names its target type and property only as strings. The compiler does not
    /// check them against the named type, so renaming that type, its namespace or the property
    /// leaves these strings stale without any build error.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class ExtensionSchemaViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }
    }

    /// <summary>
    /// Schema dialog data. The schema and its validation errors are each a single string, and the
    /// entity structure is held in EntityView.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaDialogData : ViewData
    {
        [DataMember]
        public string EntityOrWrapperType { get; set; }

        [DataMember]
        public string Schema { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ExtensionSchemaEntityViewData EntityView { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember]
        public string SchemaValidationErrors { get; set; }
    }

    /// <summary>
    /// Attached to the same target by string as ExtensionSchemaViewData, and it also has its own
    /// AdditionalChildren.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class ExtensionViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// The element type is the ViewData base class, so rows of any subtype can appear here.
        /// When DataContractSerializer handles this collection, each concrete type stored in it
        /// must be known to the serializer.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }
    }

    /// <summary>
    /// Extension dialog data. The response schema, request schema and main script each appear as a
    /// name and an EntityId pair. The Generate…OnSave and UseRequestSchemaAsResponseSchema flags
    /// are independent booleans.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionDialogData : ViewData
    {
        [DataMember]
        public string EntityOrWrapperType { get; set; }

        [DataMember]
        public string ContextFilter { get; set; }

        [DataMember]
        public string ResponseSchemaName { get; set; }

        [DataMember]
        public string RequestSchemaName { get; set; }

        [DataMember]
        public string MainScriptName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ResponseSchemaId { get; set; }

        [DataMember]
        public EntityId RequestSchemaId { get; set; }

        [DataMember]
        public EntityId MainScriptId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ExtensionParameterViewData> ExtensionParameters { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ExtensionParameterViewData> AvailableBuiltInExtensionParameters { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        /// <summary>
        /// Uses the same AccessKind enumeration as the access-right entries above.
        /// </summary>
        [DataMember]
        public AccessKind RequiredAccessRights { get; set; }

        /// <summary>
        /// The three timeouts are nullable longs, so null and 0 are different values. This code
        /// does not give their unit.
        /// </summary>
        [DataMember]
        public Nullable<long> ExecutionTimeout { get; set; }

        [DataMember]
        public Nullable<long> FileProductUploadTimeout { get; set; }

        [DataMember]
        public Nullable<long> FileProductDownloadTimeout { get; set; }

        [DataMember]
        public string ImportFilePath { get; set; }

        [DataMember]
        public bool GenerateJavascriptEntryOnSave { get; set; }

        [DataMember]
        public bool GenerateRequestSchemaOnSave { get; set; }

        [DataMember]
        public bool GenerateResponseSchemaOnSave { get; set; }

        /// <summary>
        /// Nothing in this class clears ResponseSchemaName or ResponseSchemaId when this flag is
        /// true. Those fields keep whatever the sender wrote.
        /// </summary>
        [DataMember]
        public bool UseRequestSchemaAsResponseSchema { get; set; }
    }

    /// <summary>
    /// An extension offered for one element, identified by ContextElementId.
    /// AvailableExtensionsViewData gathers these rows into a single child collection.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class AvailableExtensionViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ContextElementId { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class AvailableExtensionsViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableExtensionViewData> AvailableExtensions { get; set; }
    }
}
