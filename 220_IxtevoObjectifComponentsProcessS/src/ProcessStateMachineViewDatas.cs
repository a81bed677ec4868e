/*
 * Defines the serializable view data for process state machine diagrams and their dialogs: diagram
 * nodes and transition links with their layout values, diagram references, guard and action
 * configuration, state access rights and history entries. Every class derives from ViewData and
 * exposes only auto-properties marked as data members, so these types hold state but carry no
 * behavior; filling, validating and reading them happens in code that uses them. Several types
 * nest: a transition or state configuration holds collections of configuration types, each
 * configuration type holds static parameter lists, and each list value can hold further lists and
 * input parameters, forming a tree of any depth. None of the collection or list properties has an
 * initializer, so each is null until something assigns it, and readers must allow for that.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    /// <summary>
    /// Layout and endpoints of one transition edge. The endpoints are held twice, as EntityId
    /// values and as plain strings, and nothing in this class keeps the two pairs in step, so code
    /// that changes one pair should also check what reads the other.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineTransitionLinkViewData : ViewData
    {
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }
        [DataMember]
        public string WaypointsAsString { get; set; }
        [DataMember]
        public double EdgeLabelX { get; set; }
        [DataMember]
        public double EdgeLabelY { get; set; }
        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor { get; set; }
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
        [DataMember]
        public EntityId SourceNodeId { get; set; }
        [DataMember]
        public EntityId TargetNodeId { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ProcessStateMachineTransitionLinkSemanticViewData TransitionType { get; set; }
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }
		
    }

    /// <summary>
    /// The extension attribute names its host type and member as strings, so renaming that type or
    /// member is not caught at compile time.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class ProcessStateMachineDiagramReferenceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId StateMachineId { get; set; }
        [DataMember]
        public EntityId ProcessStateMachineDiagramId { get; set; }
        [DataMember]
        public string ProcessStateMachineDiagramName { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ContextStereoTypeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessTransitionTypeViewData : ViewData
    {
        [DataMember]
        public string EventTypeName { get; set; }
        [DataMember]
        public EntityId EventTypeId { get; set; }
		
    }

    /// <summary>
    /// One selectable guard or action type. The same class serves both roles:
    /// ProcessTransitionConfigurationData lists it under GuardTypes and ActionTypes, and
    /// ProcessStateConfigurationData lists it under ActionTypes.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessConfigurationTypeData : ViewData
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StaticParameterListData> StaticParameterList { get; set; }
        [DataMember]
        public string FullTypeName { get; set; }
        [DataMember]
        public bool IsUsed { get; set; }
        /// <summary>
        /// A plain List rather than a view data collection, and null until it is assigned.
        /// </summary>
        [DataMember]
        public List<InvokeType> SupportedInvokeTypes { get; set; }
        [DataMember]
        public bool AllowMultiple { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<InputParameterData> InputParameter { get; set; }
		
    }

    /// <summary>
    /// Bit flags, so kinds are combined with | and tested with &amp;. Each single kind is a
    /// distinct power of two from 1 to 16384, so any combination of them stays unambiguous.
    /// </summary>
    [Flags]
    public enum ConfigurationParameterValueKind
    {
        Text = 1,
        Number = 2,
        Double = 4,
        Boolean = 8,
        Date = 16,
        DateTime = 32,
        Enum = 64,
        UserDefinedEnum = 128,
        UserDefinedReference = 256,
        /// <summary>
        /// AllSimpleTypes is 1+2+4+8+16+32+64 = 127. It leaves out UserDefinedEnum (128),
        /// UserDefinedReference (256) and every kind from RawEnum (512) upward, so a test such as
        /// (kind &amp; AllSimpleTypes) != 0 is false for UserDefinedReference alone.
        /// </summary>
        AllSimpleTypes = ((((((Text | Number) | Double) | Boolean) | Date) | DateTime) | Enum),
        /// <summary>
        /// All is -1, which has every bit set in two's complement. It therefore matches every kind,
        /// including any added later with a higher bit, rather than being a sum of the named
        /// members.
        /// </summary>
        All = -1,
        RawEnum = 512,
        /// <summary>
        /// The date kinds a context element's delay is measured from.
        /// </summary>
        ContextElement = Date | DateTime,
        CollectionSetMethod = 1024,
        OffsetDateTime = 2048,
        ObjectTypeEnumeration = 4096,
        ObjectStateEnumeration = 8192,
        Type = 16384
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class StaticParameterListData : ViewData
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public bool AllowsMultipleSelection { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ParameterListValueData> StaticParameterListValues { get; set; }
		
    }

    /// <summary>
    /// One entry of a static parameter list. Its SubParameter lists and SubInputParameter entries
    /// are where the parameter tree nests deeper. Every level uses the same pair of classes, so
    /// walking the whole tree needs recursion or an explicit stack.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ParameterListValueData : ViewData
    {
        [DataMember]
        public string DisplayName { get; set; }
        /// <summary>
        /// Typed as object, so the data contract serializer must be able to resolve whatever
        /// runtime type is stored here. Primitives resolve directly; other types must be made known
        /// to the serializer.
        /// </summary>
        [DataMember]
        public object Value { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StaticParameterListData> SubParameter { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<InputParameterData> SubInputParameter { get; set; }
        [DataMember]
        public List<LocalizationKeyInfo> LocalizationKeyInfos { get; set; }
        /// <summary>
        /// As a flags value this may hold a combination, such as ContextElement (Date | DateTime =
        /// 48), so compare with &amp; rather than ==.
        /// </summary>
        [DataMember]
        public ConfigurationParameterValueKind ValueKind { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessActionViewData : ViewData
    {
        [DataMember]
        public InvokeType InvokeType { get; set; }
        [DataMember]
        public long Position { get; set; }
        /// <summary>
        /// The configuration is kept as an XML string next to the type name; this class neither
        /// parses nor checks either of them.
        /// </summary>
        [DataMember]
        public string XmlConfiguration { get; set; }
        [DataMember]
        public string FullTypeName { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessGuardViewData : ViewData
    {
        [DataMember]
        public string XmlConfiguration { get; set; }
        [DataMember]
        public string FullTypeName { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessTransitionConfigurationData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessConfigurationTypeData> GuardTypes { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessConfigurationTypeData> ActionTypes { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessActionViewData> Actions { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessGuardViewData> Guards { get; set; }
        /// <summary>
        /// The initializer equals the bool default, so an instance created by deserialization
        /// without this member also reads false.
        /// </summary>
        [DataMember]
        public bool AreActionsAndGuardsLoaded { get; set; } = false;
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateConfigurationData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessConfigurationTypeData> ActionTypes { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessActionViewData> Actions { get; set; }
        /// <summary>
        /// Behaves the same as the transition flag above; this state variant carries actions only,
        /// with no guard types or guards.
        /// </summary>
        [DataMember]
        public bool AreActionsLoaded { get; set; } = false;
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class TransitionGuardViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class TransitionActionViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineHistoryEntryData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineHistoryDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessStateMachineHistoryEntryData> HistoryEntries { get; set; }
		
    }

    /// <summary>
    /// A plain enum, not flags: its four members take the values 0 to 3, so an unset Type reads as
    /// Text.
    /// </summary>
    public enum InputParameterType
    {
        Text,
        CDataText,
        Number,
        StaticList
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class InputParameterData : ViewData
    {
        [DataMember]
        public string Id { get; set; }
        /// <summary>
        /// Like ParameterListValueData.Value, the runtime type stored here must be one the
        /// serializer can resolve.
        /// </summary>
        [DataMember]
        public object Value { get; set; }
        [DataMember]
        public InputParameterType Type { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineDialogStateViewData : ViewData
    {
        /// <summary>
        /// Serialized as base64 by the data contract serializer. It may be null, and nothing here
        /// limits its size.
        /// </summary>
        [DataMember]
        public byte[] Icon { get; set; }
        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public string Name { get; set; }
		
    }

    /// <summary>
    /// Carries both group fields and user fields; nothing here requires exactly one set to be
    /// filled, so readers should decide which one applies.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class StateAccessViewData : ViewData
    {
        [DataMember]
        public AccessKind StateAccessKind { get; set; }
        [DataMember]
        public string ProjectGroupName { get; set; }
        [DataMember]
        public EntityId ProjectGroupId { get; set; }
        [DataMember]
        public EntityId ProjectUserId { get; set; }
        [DataMember]
        public string ProjectUserFullName { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class StateAccessRightDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StateAccessViewData> GrantedPermissions { get; set; }
		
    }

    /// <summary>
    /// Wraps the access right dialog data as a single child view named SemanticElement.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class StateNodeAccessRightDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public StateAccessRightDialogData SemanticElement { get; set; }
		
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineAnyStateNodeSemanticViewData : ViewData
    {
        [DataMember]
        public string PseudoStateName { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
		
    }

    /// <summary>
    /// Position and size are unchecked doubles, and ZIndex is a long; nothing here rejects negative
    /// or zero sizes.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineAnyStateNodeViewData : ViewData
    {
        [DataMember]
        public long ZIndex { get; set; }
        [DataMember]
        public double Width { get; set; }
        [DataMember]
        public double X { get; set; }
        [DataMember]
        public double Y { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ProcessStateMachineAnyStateNodeSemanticViewData SemanticElement { get; set; }
        [DataMember]
        public string IntermediaryId { get; set; }
		
    }

    /// <summary>
    /// Also attaches to another view data type through a string-named type and member, so a rename
    /// there is not caught by the compiler.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedSystemProcessStateMachineViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
		
    }
}
