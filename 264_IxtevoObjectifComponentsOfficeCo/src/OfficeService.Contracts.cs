/*
 * Declares the wire shapes and operations of a WCF remote service. Three data contracts carry
 * metadata about a document or element context, and one service contract lists the calls a client
 * can make. A client gets a DocumentContextInfo or an ElementContextInfo from the two context-info
 * operations. Their dictionaries map strings to strings or to PropertyOrCollectionInfo values. The
 * save, insert, select, lock, unlock and localize calls pass plain strings and an
 * OfficeDocumentInfo across the boundary. Nothing here holds state or enforces an order of calls,
 * so a caller must pair each lock with its unlock itself.
 */
namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// The Name and Namespace set here, not the CLR class name, identify this type on the wire.
    /// Changing either breaks clients built against the current contract, even when the C# still
    /// compiles. No member sets Order, so DataContractSerializer writes the members alphabetically
    /// rather than in declaration order.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentContextInfo", Namespace="http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class DocumentContextInfo {
        
        /// <summary>
        /// The auto-properties have no initializers, so every collection here can be null.
        /// DataMember leaves IsRequired false, so a message that omits a member deserializes with
        /// that property still null, and readers must check before enumerating.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, string> ChildCompositions {
            get;
            set;
        }

        /// <summary>
        /// Without IsReference on PropertyOrCollectionInfo, one instance stored under several keys
        /// is written once per key. It comes back as separate copies, so on the receiving side an
        /// edit to one entry does not show in the others.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices.PropertyOrCollectionInfo> PublicCollections {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices.PropertyOrCollectionInfo> PublicGetters {
            get;
            set;
        }

        /// <summary>
        /// This property is typed as IEnumerable&lt;string&gt;, so a deferred LINQ query assigned
        /// here does not run until the serializer enumerates it while writing the message. Any
        /// exception from that query surfaces during serialization, not at assignment.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.IEnumerable<string> DiagramViewDataTypes {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.IEnumerable<string> CommonPredicates {
            get;
            set;
        }

        /// <summary>
        /// The three Bookmark dictionaries share the same string-to-string shape but are
        /// independent members, so nothing in the contract keeps their key sets in step.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, string> BookmarkToTemplateGuidMapping {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<QueryInfo> QueryInfos {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, string> BookmarkToQueryInstanceIdMapping {
            get;
            set;
        }

        /// <summary>
        /// A bool cannot be null, so when the sender omits this member it reads as false, and the
        /// receiver cannot tell that apart from an explicit false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EntityOrStereotypeIsDiagram {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DashBoardInfo> DashBoards {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, string> BookmarkToDashBoardItemIdMapping {
            get;
            set;
        }
    }

    /// <summary>
    /// Like DocumentContextInfo, this type takes its wire identity from the Name and Namespace
    /// here. Its members have no initializers, so any of them can arrive null.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ElementContextInfo", Namespace="http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class ElementContextInfo {

        /// <summary>
        /// The contract carries this as an opaque string and does no format validation at this
        /// layer.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ElementTypeFullName {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, string> DocumentTemplates {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> TypedPredicates {
            get;
            set;
        }

        /// <summary>
        /// PublicPropertiesWithType and SortPropertiesWithType have identical types, so nothing at
        /// compile time stops an assignment from swapping them. Only the member name tells them
        /// apart.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices.PropertyOrCollectionInfo> PublicPropertiesWithType {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices.PropertyOrCollectionInfo> SortPropertiesWithType {
            get;
            set;
        }
    }

    /// <summary>
    /// This is the value type of four dictionaries across the two context types. Adding a member
    /// here changes the payload of both the GetDocumentContextInfo and GetContextElementInfo
    /// replies.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="PropertyOrCollectionInfo", Namespace="http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class PropertyOrCollectionInfo {

        /// <summary>
        /// Neither member sets Order, so on the wire LocalizedNavigationPath comes before
        /// TypeAsString, alphabetically.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TypeAsString {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LocalizedNavigationPath {
            get;
            set;
        }
    }
}

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// No Name or Namespace is given, so WCF uses the interface name and its default contract
    /// namespace, unlike the data contracts above, which set theirs explicitly. Renaming the
    /// interface changes the contract clients bind to. Each operation leaves IsOneWay at its
    /// default of false, so even void operations wait for a reply and can deliver a fault.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute()]
    public interface IOfficeService {

        /// <summary>
        /// Every operation except CheckConnection lists the same four fault types. A
        /// FaultException&lt;T&gt; thrown with one of these T values reaches the client as the
        /// matching typed fault, and exceptions without such a detail do not.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        EntityReference SelectElement(string entityId, OfficeDocumentInfo documentInfo);
        
        /// <summary>
        /// WCF serializes arguments, so changes the service makes to documentInfo never reach the
        /// caller's instance. Callers must use the returned OfficeDocumentInfo instead.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        OfficeDocumentInfo SaveDocumentTemplate(string documentPath, OfficeDocumentInfo documentInfo, bool overwriteChanges);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        OfficeDocumentInfo SaveDocument(string documentPath, OfficeDocumentInfo documentInfo, bool overwriteChanges);
        
        /// <summary>
        /// The insert pair mirrors the save pair but takes no overwriteChanges flag.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        OfficeDocumentInfo InsertDocument(string documentPath, OfficeDocumentInfo documentInfo);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        OfficeDocumentInfo InsertDocumentTemplate(string documentPath, OfficeDocumentInfo documentInfo);
        
        /// <summary>
        /// This operation returns List&lt;string&gt;, while DocumentContextInfo exposes
        /// DiagramViewDataTypes as IEnumerable&lt;string&gt;. On the wire, both are a sequence of
        /// strings.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        System.Collections.Generic.List<string> GetDiagramViewDataTypeNames();
        
        /// <summary>
        /// The whole DocumentContextInfo graph comes back in one reply, so message size grows with
        /// every dictionary and list it holds.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices.DocumentContextInfo GetDocumentContextInfo(string entityId, string contextStereotypeName);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices.ElementContextInfo GetContextElementInfo(string contextElementFullName);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        string Localize(string value);
        
        /// <summary>
        /// This operation declares only three fault types, without AggregateFault, so callers have
        /// no typed AggregateFault to catch here.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        bool CheckConnection();
        
        /// <summary>
        /// Lock operations report their outcome as a bool, and the unlock operations return
        /// nothing. A false result comes back as a normal reply, not as a fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        bool LockDocument(string documentId);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        bool LockDocumentTemplate(string documentTemplateId);
        
        /// <summary>
        /// Returning void does not make this call one-way, so the caller still waits for the reply
        /// and can receive any declared fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        void UnlockDocument(string documentId);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        void UnlockDocumentTemplate(string documentTemplateId);
        
        /// <summary>
        /// This operation returns nothing, so a caller learns of a failure only through one of the
        /// four declared faults.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        void EnsureSystemIsOpen(string systemId);
    }
}
