#pragma warning disable

using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Defines the detail data of an extension parameter.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionParameterViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the extension parameter.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this extension parameter is managed by Objectif itself.
        /// </summary>
        [DataMember]
        public bool IsBuiltIn { get; set; }
        
        /// <summary>
        /// Gets or sets the current value of the parameter as a string.
        /// </summary>
        [DataMember]
        public string ValueAsString { get; set; }
        
        /// <summary>
        /// Gets or sets the current value of the parameter as a bool.<br />
        /// Set to null if the parameter is not of type bool.
        /// </summary>
        [DataMember]
        public bool? ValueAsBool { get; set; }
        
        /// <summary>
        /// Gets or sets the current value of the parameter as a double.<br />
        /// Set to null if the parameter is not of type double.
        /// </summary>
        [DataMember]
        public double? ValueAsDouble { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the parameters value.
        /// </summary>
        [DataMember]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExtensionParameterType Type { get; set; }
        
        /// <summary>
        /// Gets or sets the optional name of the semantic of this parameter that was provided by the extension developer.
        /// </summary>
        [DataMember]
        public string SemanticName { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this parameter is just a dynamic parameter. <br />
        /// The dynamic flag is an indicator for parameters, that are not defined in the extension but are defined in the Json schema.
        /// </summary>
        [DataMember]
        public bool IsDynamic { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this parameter is required by the extension settings.
        /// </summary>
        [DataMember]
        public bool IsRequired { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this parameter has valueed changed from the empty value.
        /// </summary>
        [DataMember]
        public bool HasValueAsSecretChanged { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this parameter has a value set.
        /// </summary>
        [DataMember]
        public bool HasValueAsSecret { get; set; }
    }
    
    /// <summary>
    /// Defines the detail data of a command of an extension
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionCommandDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the command.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this has to be set when creating a command.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the ID of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this value is only used to provide the navigation to the stereotype.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
        
        /// <summary>
        /// Gets or sets the value indicating whether the extension will appear directly in the context menu of the element instance.<br />
        /// If the value is false, the extension will appear in a drop down menu with the ContextMenuGroupName value as a headline.
        /// </summary>
        [DataMember]
        public bool IsTopLevelCommandInContextMenu { get; set; }
        
        /// <summary>
        /// Gets or sets the group name of the command. The name of the dropdown menu is defined by this property.
        /// </summary>
        [DataMember]
        public string ContextMenuGroupName { get; set; }
        
        /// <summary>
        /// Gets or sets the the icon of the command.
        /// </summary>
        [DataMember]
        public byte[] Icon { get; set; }
        
        /// <summary>
        /// Gets or sets the context type of the extension of the command.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionContextTypeViewData Extension { get; set; }
        
        /// <summary>
        /// Gets or sets the string containing the localisations of the name.
        /// </summary>
        [DataMember]
        public string Localizations { get; set; }
        
        /// <summary>
        /// Gets or sets the optional property for ordering commands in the context menu.
        /// </summary>
        [DataMember]
        public long Weight { get; set; }
    }
    
    /// <summary>
    /// Defines the data of extension of an extension command (not configurable).
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionCommandViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the command.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this has to be set when creating a command.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the ID of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this value is only used to provide the navigation to the stereotype.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
        
        /// <summary>
        /// Gets or sets the context type of the extension of the command.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionContextTypeViewData Extension { get; set; }
        
        /// <summary>
        /// Gets or sets the string containing the stereotype hierarchy of the target entity.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
    
    /// <summary>
    /// Defines the content of the extension configurable commands/master data pane.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ConfigurableCommandsPaneData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the extension commands.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionCommandViewData> ExtensionCommands { get; set; }
        
        /// <summary>
        /// Gets or sets the additional children of the entity context collection.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildren { get; set; }
    }
    
    /// <summary>
    /// Defines an entity context with its name and stereotype.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class EntityContextWithNameViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the entity context.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the parent stereotype of the referenced stereotype.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the EntityId of the referenced stereotype.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    }
    
    /// <summary>
    /// Defines the content of the context type filter of a command extension.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionContextTypeViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the target type of the extesion.
        /// </summary>
        [DataMember]
        public string EntityOrWrapperType { get; set; }
        
        /// <summary>
        /// Gets or sets the root stereotype name of the extension.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this has to be set when creating a command.
        /// </summary>
        [DataMember]
        public string ContextStereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the ID of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this value is only used to provide the navigation to the stereotype.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId { get; set; }
        
        /// <summary>
        /// Gets or sets the string hierarchy of the context stereotype.
        /// </summary>
        [DataMember]
        public string ContextStereoTypeHierarchy { get; set; }
    }
    
    /// <summary>
    /// Defines a collection of EntityContext view datas.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class EntityContextCollectionViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the entity contexts.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.EntityContextWithNameViewData> EntityContexts { get; set; }
    }
    
    /// <summary>
    /// Defines the arguments to request the specialized query form for the given query tag.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class QueryFormViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the stereotype type ID from which to create context new query objects.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId { get; set; }
        
        /// <summary>
        /// Gets or sets the tag of the query form to display.
        /// </summary>
        [DataMember]
        public string Tag { get; set; }
    }
    
    /// <summary>
    /// Defines a command in a context menu configuration.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ContextMenuConfigurationCommandViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the command to show in the context menu.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the fullname of the command.
        /// </summary>
        [DataMember]
        public string CommandTypeFullName { get; set; }
    }
    
    /// <summary>
    /// Defines a group in the context menu configuration.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ContextMenuConfigurationGroupViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the sub-groups of this group.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ContextMenuConfigurationGroupViewData> ChildContextMenuGroups { get; set; }
        
        /// <summary>
        /// Gets or sets the commands to show in this group.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ContextMenuConfigurationCommandViewData> ContextMenuCommands { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the group to show in the context menu configuration.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the unique key for this group.
        /// </summary>
        [DataMember]
        public string Key { get; set; }
        
        /// <summary>
        /// Gets or sets dynamic commands available in this group.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ContextMenuConfigurationDynamicCommandViewData> ContextMenuDynamicCommands { get; set; }
        
        /// <summary>
        /// Gets or sets the user defined comands available in this group.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ContextMenuConfigurationUserDefinedCommandViewData> ContextMenuUserDefinedCommands { get; set; }
    }
    
    /// <summary>
    /// Defines the context menu configuration for a context type.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ContextMenuConfigurationViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the groups in the context menu.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ContextMenuConfigurationGroupViewData> ContextMenuGroups { get; set; }
        
        /// <summary>
        /// Gets or sets the parameter of the context menu configuration.
        /// </summary>
        [DataMember]
        public string ContextMenuFilterKind { get; set; }
    }
    
    /// <summary>
    /// Defines a user defined command that is available in the context menu configuration.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ContextMenuConfigurationUserDefinedCommandViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the user defined command.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
    
    /// <summary>
    /// Defines a dynamic command that is available in the context menu configuration.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ContextMenuConfigurationDynamicCommandViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the dynamic command.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
    
    /// <summary>
    /// Defines a HourlyRateViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ProjectDialogData", "HourlyRates")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogData", "HourlyRates")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectUserDialogData", "HourlyRates")]
    [ViewDataExtension("Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourcePoolDialogData", "HourlyRates")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.UserDialogData", "HourlyRates")]
    public class HourlyRateViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the ValidFromDate of HourlyRateViewData.
        /// </summary>
        [DataMember]
        public System.Nullable<System.DateTime> ValidFromDate { get; set; }
        
        /// <summary>
        /// Gets or sets the ValidToDate of HourlyRateViewData.
        /// </summary>
        [DataMember]
        public System.Nullable<System.DateTime> ValidToDate { get; set; }
        
        /// <summary>
        /// Gets or sets the InternalHourlyRate of HourlyRateViewData.
        /// </summary>
        [DataMember]
        public double InternalHourlyRate { get; set; }
        
        /// <summary>
        /// Gets or sets the ExternalHourlyRate of HourlyRateViewData.
        /// </summary>
        [DataMember]
        public double ExternalHourlyRate { get; set; }
        
        /// <summary>
        /// Gets or sets the Note of HourlyRateViewData.
        /// </summary>
        [DataMember]
        public string Note { get; set; }
    }
    
    /// <summary>
    /// Defines the dialog data of an extension execution.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionExecutionDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the extension execution parameters.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionExecutionParameterViewData> ExtensionParameters { get; set; }
        
        /// <summary>
        /// Gets or sets the description of the extension.
        /// </summary>
        [DataMember]
        public string Description { get; set; }
        
        /// <summary>
        /// Gets or sets the data for a debugging plugin.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionExecutionDebuggingViewData DebuggingView { get; set; }
    }
    
    /// <summary>
    /// Defines the detail data of an extension parameter.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionExecutionParameterViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the extension parameter.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this extension parameter is managed by Objectif itself.
        /// </summary>
        [DataMember]
        public bool IsBuiltIn { get; set; }
        
        /// <summary>
        /// Gets or sets the current value of the parameter as a string.
        /// </summary>
        [DataMember]
        public string ValueAsString { get; set; }
        
        /// <summary>
        /// Gets or sets the current value of the parameter as a bool.<br />
        /// Set to null if the parameter is not of type bool.
        /// </summary>
        [DataMember]
        public bool? ValueAsBool { get; set; }
        
        /// <summary>
        /// Gets or sets the current value of the parameter as a double.<br />
        /// Set to null if the parameter is not of type double.
        /// </summary>
        [DataMember]
        public double? ValueAsDouble { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the parameters value.
        /// </summary>
        [DataMember]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExtensionParameterType Type { get; set; }
        
        /// <summary>
        /// Gets or sets the optional name of the semantic of this parameter that was provided by the extension developer.
        /// </summary>
        [DataMember]
        public string SemanticName { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this parameter is just a dynamic parameter. <br />
        /// The dynamic flag is an indicator for parameters, that are not defined in the extension but are defined in the Json schema.
        /// </summary>
        [DataMember]
        public bool IsDynamic { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this parameter is required by the extension settings.
        /// </summary>
        [DataMember]
        public bool IsRequired { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this parameter has a value set.
        /// </summary>
        [DataMember]
        public bool HasValueAsSecret { get; set; }
    }
    
    /// <summary>
    /// Defines the structure of a schema import including the potential import settings.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaJsonSchemaImportViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the Json schema definition.
        /// </summary>
        [DataMember]
        public string Schema { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the schema import should allowed the reassignment of the context stereotype type.
        /// </summary>
        [DataMember]
        public global::System.Nullable<bool> AllowReassigningContextStereoType { get; set; }
    }
    
    /// <summary>
    /// Defines the result of a schema import.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaJsonSchemaImportResultViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets a value indicating whether the defined context stereo type is in conflict with the context stereotype which the extension already uses.
        /// </summary>
        [DataMember]
        public bool IsContextStereoTypeIncompatible { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the context stereotype to assign.
        /// </summary>
        [DataMember]
        public string ContextStereoTypeNameToAssign { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the current context stereotype.
        /// </summary>
        [DataMember]
        public string CurrentContextStereoTypeName { get; set; }
    }
    
    /// <summary>
    /// Defines the data of the debugger of an extension execution.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionExecutionDebuggingViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the url of the extension service.
        /// </summary>
        [DataMember]
        public string ExtensionServiceUrl { get; set; }
        
        /// <summary>
        /// Gets or sets the local ip address.
        /// </summary>
        [DataMember]
        public string LocalIpAddress { get; set; }
        
        /// <summary>
        /// Gets or sets the port of the extension service.
        /// </summary>
        [DataMember]
        public long ExtensionServicePort { get; set; }
        
        /// <summary>
        /// Gets or sets the debug port of the extension service.
        /// </summary>
        [DataMember]
        public long ExtensionServiceDebugPort { get; set; }
    }
    
    /// <summary>
    /// Defines entity information of a conflict.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ConflictEntityInfoViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the EntityId of the source entity of a version link.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId SourceEntityId { get; set; }
        
        /// <summary>
        /// Gets or sets the name for a source entity if available.
        /// </summary>
        [DataMember]
        public string SourceName { get; set; }
        
        /// <summary>
        /// Gets or sets the RevisionPoint for a source entity if available.
        /// </summary>
        [DataMember]
        public long SourceRevisionPoint { get; set; }
        
        /// <summary>
        /// Gets or sets the RevisionTime for a source entity if available.
        /// </summary>
        [DataMember]
        public global::System.DateTime SourceRevisionTime { get; set; }
        
        /// <summary>
        /// Gets or sets the EntityId of the target entity of a version link.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId TargetEntityId { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the target entity of a version link.
        /// </summary>
        [DataMember]
        public string TargetName { get; set; }
        
        /// <summary>
        /// Gets or sets the revision point of the target entity of a version link.
        /// </summary>
        [DataMember]
        public long TargetRevisionPoint { get; set; }
        
        /// <summary>
        /// Gets or sets the revision time of the target entity of a version link.
        /// </summary>
        [DataMember]
        public global::System.DateTime TargetRevisionTime { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the conflict results of a merge process or a revision comparison.
        /// </summary>
        [DataMember]
        public bool IsRevisionCompare { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the conflict was resolved for master data to project data.
        /// </summary>
        [DataMember]
        public bool IsOriginalToVariant { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the conflict was resolved for project data to master data.
        /// </summary>
        [DataMember]
        public bool IsVariantToOriginal { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the conflict was resolved for template to project.
        /// </summary>
        [DataMember]
        public bool IsTemplateToProject { get; set; }
    }
    
    /// <summary>
    /// Defines arguments to execute a graphql query.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class JsonSchemaApiViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the variables of the Query.
        /// </summary>
        [DataMember]
        public string Variables { get; set; }
        
        /// <summary>
        /// Gets or sets the Query to execute.
        /// </summary>
        [DataMember]
        public string Query { get; set; }
        
        /// <summary>
        /// Gets or sets the operation type of the query.
        /// </summary>
        [DataMember]
        public string OperationType { get; set; }
        
        /// <summary>
        /// Gets or sets the path relative to the root query type.
        /// This then asserts to form the autocompletion and navigation.
        /// </summary>
        [DataMember]
        public string QueryPath { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the current query position.
        /// </summary>
        [DataMember]
        public string QueryType { get; set; }
    }
    
    /// <summary>
    /// Defines the value of an extension being offered in a cloud storage.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionFromCloudStorageViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the extension name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the extension base url to download the extension's files.
        /// </summary>
        [DataMember]
        public string BaseUrl { get; set; }
    }
    
    /// <summary>
    /// Defines the dialog data of an extension import.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionImportDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the extensions defined in the cloud storage.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionFromCloudStorageViewData> AvailableExtensionsFromCloudStorage { get; set; }
        
        /// <summary>
        /// Gets or sets the import file path.
        /// </summary>
        [DataMember]
        public string ImportFilePath { get; set; }
        
        /// <summary>
        /// Gets or sets the package id that the user has currently selected.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId TargetPackageId { get; set; }
        
        /// <summary>
        /// Gets or sets the package name that the user has currently selected.
        /// </summary>
        [DataMember]
        public string TargetPackageName { get; set; }
    }
    
    /// <summary>
    /// Defines a ExtensionImportConflictViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionImportConflictViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the Message of ExtensionImportConflictViewData.
        /// </summary>
        [DataMember]
        public string Message { get; set; }
        
        /// <summary>
        /// Gets or sets the ContextStereoTypeName of ExtensionImportConflictViewData.
        /// </summary>
        [DataMember]
        public string ContextStereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the ContextStereoTypeHierarchy of ExtensionImportConflictViewData.
        /// </summary>
        [DataMember]
        public string ContextStereoTypeHierarchy { get; set; }
        
        /// <summary>
        /// Gets or sets the PropertyName of ExtensionImportConflictViewData.
        /// </summary>
        [DataMember]
        public string PropertyName { get; set; }
    }
    
    /// <summary>
    /// Defines a ExtensionImportConflictDialogData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionImportConflictDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the ConflictMessages of ExtensionImportConflictDialogData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionImportConflictViewData> ConflictMessages { get; set; }
    }
    
    /// <summary>
    /// Defines an extension context type in the import extension dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ExtensionSchemaContextTypeViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the target type of the extesion.
        /// </summary>
        [DataMember]
        public string EntityOrWrapperType { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this has to be set when creating a command.
        /// </summary>
        [DataMember]
        public string ContextStereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the ID of the assigned stereotype.
        /// As the application of an extension to an entity is done by the name of the stereotype this value is only used to provide the navigation to the stereotype.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId { get; set; }
        
        /// <summary>
        /// Gets or sets the root stereotype name of the extension.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
    
    /// <summary>
    /// Defines an element state of a project.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementStateFromProjectViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the name of the element state.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
    
    /// <summary>
    /// Defines the dialog data to select element states of a project.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectElementStatesFromProjectDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the element states.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateFromProjectViewData> States { get; set; }
    }
    
    /// <summary>
    /// Defines a ElementKanbanBoardPaneElementProjectUserViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardPaneElementProjectUserViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the FullName of ElementKanbanBoardPaneElementProjectUserViewData.
        /// </summary>
        [DataMember]
        public string FullName { get; set; }
        
        /// <summary>
        /// Gets or sets the IsCurrentUser of ElementKanbanBoardPaneElementProjectUserViewData.
        /// </summary>
        [DataMember]
        public bool IsCurrentUser { get; set; }
        
        /// <summary>
        /// Gets or sets the ProjectUserEntityId of ElementKanbanBoardPaneElementProjectUserViewData.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ProjectUserEntityId { get; set; }
        
        /// <summary>
        /// Gets or sets the Login of ElementKanbanBoardPaneElementProjectUserViewData.
        /// </summary>
        [DataMember]
        public string Login { get; set; }
        
        /// <summary>
        /// Gets or sets the MemberProjectGroupUuids of ElementKanbanBoardPaneElementProjectUserViewData.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.List<System.Guid> MemberProjectGroupUuids { get; set; }
        
        /// <summary>
        /// Gets or sets the Initials of ElementKanbanBoardPaneElementProjectUserViewData.
        /// </summary>
        [DataMember]
        public string Initials { get; set; }
    }
    
    /// <summary>
    /// Defines a ElementKanbanBoardPaneElementViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardPaneElementViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the Name of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the StereoTypeName of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the CurrentStateIcon of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }
        
        /// <summary>
        /// Gets or sets the CurrentStatePosition of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public long CurrentStatePosition { get; set; }
        
        /// <summary>
        /// Gets or sets the CurrentStateName of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string CurrentStateName { get; set; }
        
        /// <summary>
        /// Gets or sets the StereoTypeId of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
        
        /// <summary>
        /// Gets or sets the CurrentStateId of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId { get; set; }
        
        /// <summary>
        /// Gets or sets the ElementUsers of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementKanbanBoardPaneElementProjectUserViewData> ElementUsers { get; set; }
        
        /// <summary>
        /// Gets or sets the ElementAccessKind of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind ElementAccessKind { get; set; }
        
        /// <summary>
        /// Gets or sets the TileToolTipPropertyValue of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string TileToolTipPropertyValue { get; set; }
        
        /// <summary>
        /// Gets or sets the TileShortInfoPropertyValue of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string TileShortInfoPropertyValue { get; set; }
        
        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        
        /// <summary>
        /// Gets or sets the TileToolTipPropertyRelatedUnitType of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string TileToolTipPropertyRelatedUnitType { get; set; }
        
        /// <summary>
        /// Gets or sets the TileShortInfoPropertyRelatedUnitType of ElementKanbanBoardPaneElementViewData.
        /// </summary>
        [DataMember]
        public string TileShortInfoPropertyRelatedUnitType { get; set; }
    }
    
    /// <summary>
    /// Defines a ElementKanbanBoardInstanceSettingViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardInstanceSettingViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Gets or sets the SortingKind of ElementKanbanBoardInstanceSettingViewData.
        /// </summary>
        [DataMember]
        public long SortingKind { get; set; }
        
        /// <summary>
        /// Gets or sets the ElementKanbanBoardId of ElementKanbanBoardInstanceSettingViewData.
        /// </summary>
        [DataMember]
        public string ElementKanbanBoardId { get; set; }
        
        /// <summary>
        /// Gets or sets the OnlyShowAssociatedElements of ElementKanbanBoardInstanceSettingViewData.
        /// </summary>
        [DataMember]
        public bool OnlyShowAssociatedElements { get; set; }
    }
}
