/*
 * Defines two data contracts that DataContractSerializer can serialize. EntityReference pairs an
 * entity name with an id and can round-trip through a small XML fragment via ToXml and FromXml.
 * OfficeDocumentInfo carries the settings describing a document, its context and the application
 * it runs in. ToLog flattens those settings into readable text.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Linq;

using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices
{
    [DataContract(Namespace = "http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class EntityReference
    {
        [DataMember]
        public string EntityName { get; set; }

        /// <summary>
        /// The serialized member name is the property name as spelled here, so renaming it changes
        /// the data contract.
        /// </summary>
        [DataMember]
        public string EntidyId { get; set; }

        /// <summary>
        /// Builds the root element with the id child first and the name child second. A null
        /// property adds no content, so it gives an empty element that FromXml reads back as an
        /// empty string rather than null.
        /// </summary>
        public string ToXml()
        {
            XElement entityReference = new XElement(OFFICEDOCUMENT.XML_TAG_ENTITY_REFERENCE_ROOT,
                            new XElement(OFFICEDOCUMENT.XML_TAG_ENTITY_ID, this.EntidyId),
                            new XElement(OFFICEDOCUMENT.XML_TAG_ENTITY_NAME, this.EntityName));
            return entityReference.ToString();

        }

        /// <summary>
        /// XElement.Parse throws on malformed XML, so only well-formed input reaches the checks
        /// below. Structural mismatches return null instead of throwing.
        /// </summary>
        public static EntityReference FromXml(string entityReferenceXml)
        {
            XElement entityReferenceElement = XElement.Parse(entityReferenceXml);
            // A fragment whose root is anything other than the entity-reference tag is rejected
            // before any child is read.
            if (entityReferenceElement.Name != OFFICEDOCUMENT.XML_TAG_ENTITY_REFERENCE_ROOT)
            {
                return null;
            }
            // Children are looked up by name, so their order does not matter. The first match is
            // used, and any extra elements are ignored.
            XElement entityIDElement = entityReferenceElement.Element(OFFICEDOCUMENT.XML_TAG_ENTITY_ID);
            XElement entityNameElement = entityReferenceElement.Element(OFFICEDOCUMENT.XML_TAG_ENTITY_NAME);
            // Both children must be present. A fragment with only an id or only a name yields
            // null, not a half-filled reference.
            if ((entityIDElement == null) || (entityNameElement == null))
            {
                return null;
            }
            EntityReference entityReference = new EntityReference() { EntidyId = entityIDElement.Value, EntityName = entityNameElement.Value };
            return entityReference;
        }
    }

    /// <summary>
    /// Every property is a serialized member. Nothing here sets defaults, so unset strings and
    /// dictionaries stay null.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class OfficeDocumentInfo
    {
        [DataMember]
        public string EntityId { get; set; }

        [DataMember]
        public string OFPipeName { get; set; }

        [DataMember]
        public string SystemId { get; set; }

        [DataMember]
        public string SystemName { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public string ParentId { get; set; }

        [DataMember]
        public string ContextId { get; set; }

        [DataMember]
        public string ContextName { get; set; }

        [DataMember]
        public string DocumentKind { get; set; }

        [DataMember]
        public string StartupKind { get; set; }

        [DataMember]
        public string RevisedFilePath { get; set; }

        [DataMember]
        public string AppFullName { get; set; }

        [DataMember]
        public string AppFriendlyName { get; set; }

        [DataMember]
        public string AppBaseDirectory { get; set; }

        /// <summary>
        /// Maps of existing bookmarks, query instances and dashboard items travel with the
        /// contract. ToLog leaves these dictionaries out.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> ExistingBookmarks { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingQueryInstances { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingDashBoardItems { get; set; }

        [DataMember]
        public bool ShowBookmarkEditor { get; set; }

        [DataMember]
        public string CurrentCulture { get; set; }

        /// <summary>
        /// Writes one "Name: value" line per scalar property in declaration order. A null string
        /// leaves nothing after the colon, and the bool prints as True or False.
        /// </summary>
        public string ToLog()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("EntityId: " + this.EntityId);
            stringBuilder.AppendLine("OFPipeName: " + this.OFPipeName);
            stringBuilder.AppendLine("SystemId: " + this.SystemId);
            stringBuilder.AppendLine("SystemName: " + this.SystemName);
            stringBuilder.AppendLine("ContextStereoTypeName: " + this.ContextStereoTypeName);
            stringBuilder.AppendLine("ParentId: " + this.ParentId);
            stringBuilder.AppendLine("ContextId: " + this.ContextId);
            stringBuilder.AppendLine("ContextName: " + this.ContextName);
            stringBuilder.AppendLine("DocumentKind: " + this.DocumentKind);
            stringBuilder.AppendLine("StartupKind: " + this.StartupKind);
            stringBuilder.AppendLine("RevisedFilePath: " + this.RevisedFilePath);
            stringBuilder.AppendLine("AppFullName: " + this.AppFullName);
            stringBuilder.AppendLine("AppFriendlyName: " + this.AppFriendlyName);
            stringBuilder.AppendLine("AppBaseDirectory: " + this.AppBaseDirectory);
            stringBuilder.AppendLine("ShowBookmarkEditor: " + this.ShowBookmarkEditor);
            stringBuilder.AppendLine("CurrentCulture: " + this.CurrentCulture);
            return stringBuilder.ToString();
        }
    }
}
