namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    using System;
    using System.Xml;

    /// <summary>
    /// Contains the export instance methods for the entity 
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision"/>.
    /// </summary>
    public class ICommunicatesRelationshipRevisionExport : EntityRevisionExportBase<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision, RevisionExportContext>
    {
/// <summary>
   /// Contains the XMI value attributes of the entity to the specified writer.
   /// </summary>       
   /// <param name="entity">The entity which should be exported.</param>        
   /// <param name="writer">The XML writer the value attributes should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The inherited element attributes are written first, through the shared element
            // exporter. Only then are the relationship's own attributes appended to the same start
            // tag.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        // Each property is written only when the context allows it and the value is not null. A
        // missing attribute in the output therefore means either that the property was excluded or
        // that it was null, not that it was empty.
        if (this.ExportProperty("ActorCardinality", context))
              {
            if (entity.ActorCardinality != null)
            {
                // The value is written with ToString, so its textual form depends on the
                // property's runtime type.
                writer.WriteAttributeString("ActorCardinality", (entity.ActorCardinality).ToString());
            }                   
    }
    
        if (this.ExportProperty("ActorConstraints", context))
              {
            if (entity.ActorConstraints != null)
            {
                writer.WriteAttributeString("ActorConstraints", (entity.ActorConstraints).ToString());
            }                   
    }
    
        if (this.ExportProperty("UseCaseCardinality", context))
              {
            if (entity.UseCaseCardinality != null)
            {
                writer.WriteAttributeString("UseCaseCardinality", (entity.UseCaseCardinality).ToString());
            }                   
    }
    
        if (this.ExportProperty("UseCaseConstraints", context))
              {
            if (entity.UseCaseConstraints != null)
            {
                writer.WriteAttributeString("UseCaseConstraints", (entity.UseCaseConstraints).ToString());
            }                   
    }
    
        if (this.ExportProperty("Note", context))
              {
            if (entity.Note != null)
            {
                writer.WriteAttributeString("Note", (entity.Note).ToString());
            }                   
    }
    }
    
/// <summary>
   /// Contains the XMI reference attributes of the entity to the specified writer.
   /// </summary>       
   /// <param name="entity">The entity which should be exported.</param> 
   /// <param name="writer">The XML writer the reference attributes should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The base element references are written before the relationship's own reference, all
            // on the same start tag.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The UseCase reference uses the use case exporter's XMI id. It matches the id written
            // on the use case element, which MarkDependencies queues for export.
            IUseCaseRevision useCase = entity.GetUseCase(context.RevisionExportCache);
            if (useCase != null)
            {
                writer.WriteAttributeString("UseCase", context.IUseCaseRevisionExportInstance.GetXmiId(useCase, context));
            }
        }
    
/// <summary>
   /// Contains the references to image export streams
   /// in the XMI value attributes of the entity to the specified writer.
   /// </summary>  
   /// <param name="entity">The entity which should be exported.</param>         
   /// <param name="entityIdentifier">The entity should be exported.</param> 
   /// <param name="writer">The XML writer the data stream references to the images 
   ///    should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The relationship has no file streams of its own, so only the element-level
            // references are written.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
    
/// <summary>
   /// Contains the inline element image export streams to the specified writer.
   /// </summary>  
   /// <param name="entity">The entity which should be exported.</param>         
   /// <param name="entityIdentifier">The entity should be exported.</param> 
   /// <param name="writer">The XML writer the file streams to the images  
   ///    should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The relationship has no file streams of its own, so only the element-level streams
            // are written.
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
    
/// <summary>
   /// Contains the XMI objects elements  of the entity to the specified writer.
   /// This method is usable for entities like an ElementId, 
   /// which should be mapped to xml child element.
   /// </summary>        
   /// <param name="entity">The entity which should be exported.</param>         
   /// <param name="writer">The XML writer the value attributes should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child object elements come only from the element level, because the relationship
            // adds none.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }           
    
/// <summary>
   /// Marks dependencies which are not explicitly contained in the model.
   /// </summary>        
   /// <param name="entity">The entity which should be exported.</param>  
   /// <param name="entityIdentifier">The dependent entity identifier.</param> 
   /// <param name="context">Context holding infos relevant to the export process.</param>         
    public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base element's dependencies are marked first. The use case marked next is added
            // on top of them, not in their place.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // The identifier can be null when GetUseCase returns null, so the use case is only
            // marked when the identifier is set.
            EntityIdentifier associatedUseCaseIdentifier = GetAssociatedUseCaseIdentifier(entity, context);
        // The referenced use case is not a child of this relationship, so it is marked as a
        // dependency. Without this step the saved version could carry a UseCase reference to an
        // element that was never written.
        if (associatedUseCaseIdentifier != null)
            context.GetExporterInstance(associatedUseCaseIdentifier.Type).MarkForExport(associatedUseCaseIdentifier, context);
        }
        
/// <summary>
   /// Marks children of the specified entity which should be exported.
   /// </summary>        
   /// <param name="entity">The entity which should be exported.</param>        
   /// <param name="entityIdentifier">The parent entity identifier.</param> 
   /// <param name="context">Context holding infos relevant to the export process.</param>         
    public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The relationship contributes no children of its own, so only the element-level
            // children are marked.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
    
/// <summary>
   /// Returns the unique id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>            
   /// <returns>Returns the unique id of the specified entity.</returns> 
    public override System.String GetUuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, RevisionExportContext context)
        {
            // The UUID is taken from the element level, so relationships and other elements share
            // one id scheme.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
    
/// <summary>
   /// Returns the own unique id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>            
   /// <returns>Returns the own unique id of the specified entity.</returns> 
    public override System.String GetOuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, RevisionExportContext context)
        {
            // The OUID is taken from the element level, so it follows the same scheme as every
            // element.
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
    
/// <summary>
   /// Returns the common unique id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>            
   /// <returns>Returns the common unique id of the specified entity.</returns> 
    public override System.String GetCuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, RevisionExportContext context)
        {
            // The CUID is taken from the element level, so it follows the same scheme as every
            // element.
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        
/// <summary>
   /// Returns the main identifier of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>            
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <returns>Returns the main identifier of the specified entity.</returns> 
    public override System.Object GetEntityIdentifier(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, RevisionExportContext context)
        {
            // This identifier is the suffix of the XMI id that GetXmiId builds.
            return entity.ICommunicatesRelationshipId;
        }   
        
/// <summary>
   /// Returns the xmi id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>            
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <returns>Returns the xmi id of the specified entity.</returns> 
    public override System.String GetXmiId(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, RevisionExportContext context)
        {
            // The attribute is read from the runtime type. GetFromType is expected to find a
            // RevisionedEntityTypeAttribute on every revision class passed in.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The XMI id has the form "{entity type name}_{identifier}". For example, an entity
            // type named CommunicatesRelationship with identifier 42 gives
            // "CommunicatesRelationship_42". The type name comes from the
            // RevisionedEntityTypeAttribute, not from the runtime revision class, so the id
            // matches the one the other exporters build for references.
            return String.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }
    
        /// <summary>
   /// Contains the type attribute of the xml representation of the specified entity.
   /// </summary>   
   /// <param name="entity">The entity which should be exported.</param>     
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <param name="xmlWriter">The XML writer the type attribute should be written to.</param>    
    public override void WriteTypeAttribute(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the xmi:type attribute in the XMI namespace. Its value is a qualified name in
            // the entities namespace, so the writer emits or reuses a prefix for that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The name comes from the revisioned entity type, not the revision class. An importer
            // can then map the element back to the model entity type.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }  
        
        /// <summary>
        /// Resolves the use case against the export cache, so the identifier points at the same
        /// revision that the reference attribute writes. Returns null when the relationship has no
        /// use case at this revision.
        /// </summary>
        private EntityIdentifier GetAssociatedUseCaseIdentifier(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision entity, RevisionExportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUseCaseRevision revisionResult = entity.GetUseCase(context.RevisionExportCache);
            return (revisionResult != null ? new EntityIdentifier(revisionResult.GetType(), EntityManager.GetIdentifier(revisionResult, context)) : null);
        }
        
/// <summary>
   /// Returns the entity for the specified identifier, bound to the context's revision point.
   /// </summary>     
   /// <param name="entityIdentifier">The identifier of the entity to export.</param>            
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <returns>The entity to export.</returns> 
    public override Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision result = base.GetEntity(entityIdentifier, context);
            // Binds the loaded revision to the export's revision point before any caller reads it.
            // Lookups such as GetUseCase then resolve against the same model version as the rest
            // of the export. The entity from base.GetEntity is used without a null check.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }        
    }
    /// <summary>
    /// Contains the export instance methods for the entity 
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision"/>.
    /// </summary>
    public class IUsesRelationshipRevisionExport : EntityRevisionExportBase<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision, RevisionExportContext>
    {
/// <summary>
   /// Contains the XMI value attributes of the entity to the specified writer.
   /// </summary>       
   /// <param name="entity">The entity which should be exported.</param>        
   /// <param name="writer">The XML writer the value attributes should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The inherited element attributes come first, then Note. That is the only value
            // attribute of its own that this relationship writes.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        // Note is written only when the context allows it and the value is not null, so a missing
        // attribute can mean either case.
        if (this.ExportProperty("Note", context))
              {
            if (entity.Note != null)
            {
                writer.WriteAttributeString("Note", (entity.Note).ToString());
            }                   
    }
    }
    
/// <summary>
   /// Contains the XMI reference attributes of the entity to the specified writer.
   /// </summary>       
   /// <param name="entity">The entity which should be exported.</param> 
   /// <param name="writer">The XML writer the reference attributes should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The IncludedUseCase reference uses the use case exporter's XMI id. It matches the id
            // of the element that MarkDependencies queues for export.
            IUseCaseRevision includedUseCase = entity.GetIncludedUseCase(context.RevisionExportCache);
            if (includedUseCase != null)
            {
                writer.WriteAttributeString("IncludedUseCase", context.IUseCaseRevisionExportInstance.GetXmiId(includedUseCase, context));
            }
        }
    
/// <summary>
   /// Contains the references to image export streams
   /// in the XMI value attributes of the entity to the specified writer.
   /// </summary>  
   /// <param name="entity">The entity which should be exported.</param>         
   /// <param name="entityIdentifier">The entity should be exported.</param> 
   /// <param name="writer">The XML writer the data stream references to the images 
   ///    should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The relationship has no file streams of its own, so only the element-level
            // references are written.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
    
/// <summary>
   /// Contains the inline element image export streams to the specified writer.
   /// </summary>  
   /// <param name="entity">The entity which should be exported.</param>         
   /// <param name="entityIdentifier">The entity should be exported.</param> 
   /// <param name="writer">The XML writer the file streams to the images  
   ///    should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The relationship has no file streams of its own, so only the element-level streams
            // are written.
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
    
/// <summary>
   /// Contains the XMI objects elements  of the entity to the specified writer.
   /// This method is usable for entities like an ElementId, 
   /// which should be mapped to xml child element.
   /// </summary>        
   /// <param name="entity">The entity which should be exported.</param>         
   /// <param name="writer">The XML writer the value attributes should be written to.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>
    public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child object elements come only from the element level, because the relationship
            // adds none.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }           
    
/// <summary>
   /// Marks dependencies which are not explicitly contained in the model.
   /// </summary>        
   /// <param name="entity">The entity which should be exported.</param>  
   /// <param name="entityIdentifier">The dependent entity identifier.</param> 
   /// <param name="context">Context holding infos relevant to the export process.</param>         
    public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base element's dependencies are marked first, then the included use case.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // The identifier can be null when GetIncludedUseCase returns null, so the included use
            // case is only marked when the identifier is set.
            EntityIdentifier associatedIncludedUseCaseIdentifier = GetAssociatedIncludedUseCaseIdentifier(entity, context);
        // The included use case is marked as a dependency, not as a child. This keeps the
        // IncludedUseCase reference written by WriteXmiReferenceAttributes resolvable inside the
        // exported document.
        if (associatedIncludedUseCaseIdentifier != null)
            context.GetExporterInstance(associatedIncludedUseCaseIdentifier.Type).MarkForExport(associatedIncludedUseCaseIdentifier, context);
        }
        
/// <summary>
   /// Marks children of the specified entity which should be exported.
   /// </summary>        
   /// <param name="entity">The entity which should be exported.</param>        
   /// <param name="entityIdentifier">The parent entity identifier.</param> 
   /// <param name="context">Context holding infos relevant to the export process.</param>         
    public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The relationship contributes no children of its own, so only the element-level
            // children are marked.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
    
/// <summary>
   /// Returns the unique id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>            
   /// <returns>Returns the unique id of the specified entity.</returns> 
    public override System.String GetUuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, RevisionExportContext context)
        {
            // The UUID is taken from the element level, as in the communicates exporter.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
    
/// <summary>
   /// Returns the own unique id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>            
   /// <returns>Returns the own unique id of the specified entity.</returns> 
    public override System.String GetOuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, RevisionExportContext context)
        {
            // The OUID is taken from the element level, as in the communicates exporter.
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
    
/// <summary>
   /// Returns the common unique id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>
   /// <param name="context">Context holding infos relevant to the export process.</param>            
   /// <returns>Returns the common unique id of the specified entity.</returns> 
    public override System.String GetCuid(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, RevisionExportContext context)
        {
            // The CUID is taken from the element level, as in the communicates exporter.
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        
/// <summary>
   /// Returns the main identifier of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>            
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <returns>Returns the main identifier of the specified entity.</returns> 
    public override System.Object GetEntityIdentifier(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, RevisionExportContext context)
        {
            // This identifier is the suffix of the XMI id that GetXmiId builds.
            return entity.IUsesRelationshipId;
        }   
        
/// <summary>
   /// Returns the xmi id of the specified entity.
   /// </summary>     
   /// <param name="entity">The entity which should be exported.</param>            
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <returns>Returns the xmi id of the specified entity.</returns> 
    public override System.String GetXmiId(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The id is built the same way as in the communicates exporter: "{entity type
            // name}_{identifier}". For example, type UsesRelationship with identifier 7 gives
            // "UsesRelationship_7".
            return String.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }
    
        /// <summary>
   /// Contains the type attribute of the xml representation of the specified entity.
   /// </summary>   
   /// <param name="entity">The entity which should be exported.</param>     
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <param name="xmlWriter">The XML writer the type attribute should be written to.</param>    
    public override void WriteTypeAttribute(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the xmi:type attribute in the XMI namespace, as in the communicates exporter.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }  
        
        /// <summary>
        /// Resolves the included use case against the export cache, so the identifier points at the
        /// same revision that the IncludedUseCase attribute writes. Returns null when no included
        /// use case is found.
        /// </summary>
        private EntityIdentifier GetAssociatedIncludedUseCaseIdentifier(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision entity, RevisionExportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUseCaseRevision revisionResult = entity.GetIncludedUseCase(context.RevisionExportCache);
            return (revisionResult != null ? new EntityIdentifier(revisionResult.GetType(), EntityManager.GetIdentifier(revisionResult, context)) : null);
        }
        
/// <summary>
   /// Returns the entity for the specified identifier, bound to the context's revision point.
   /// </summary>     
   /// <param name="entityIdentifier">The identifier of the entity to export.</param>            
   /// <param name="context">Context holding infos relevant to the export process.</param>  
   /// <returns>The entity to export.</returns> 
    public override Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision result = base.GetEntity(entityIdentifier, context);
            // Binds the loaded revision to the export's revision point before any caller reads it,
            // as in the communicates exporter. The entity from base.GetEntity is used without a
            // null check.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }        
    }
}
