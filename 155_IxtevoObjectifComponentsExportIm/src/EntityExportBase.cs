/*
 * Exports one entity type as an XMI element in two phases that share an export context. In the
 * marking phase, MarkForExport records a Stub state and MarkForExportWithChildren records a Full
 * state in the context's export information, loads the entity and lets subclasses mark its
 * dependencies and, for Full, its children. In the writing phase, Write loads the entity again,
 * opens an "entities" element, writes identity, type, stub and revision attributes followed by
 * subclass-supplied values and references, raises EntityExported, writes object elements, closes
 * the element and records the entity as exported. Subclasses fill the abstract and empty virtual
 * hooks, and the context passed in must be an ExporterType, since most entry points cast to it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
	/// <summary>
	/// Binds an entity class to its export context type and drives writing and marking through
	/// overridable hooks; RegisterContext makes the instance findable by the context under
	/// typeof(EntityType).
	/// </summary>
	public abstract class EntityExportBase<EntityType, ExporterType> : IEntityExport
		where EntityType : class, new()
		where ExporterType : ExportContextBase
	{
		#region Constructors 

		protected EntityExportBase()
		{
		}

		#endregion Constructors 

		#region Methods 

		/// <summary>
		/// Called by Write after EntityExported is raised and before the element is closed, so its
		/// output lands inside the entity element after every attribute and value or reference
		/// element.
		/// </summary>
		public abstract void WriteXmiObjectElements(EntityType entity, EntityIdentifier entityIdentifier, XmlWriter xmlWriter, ExporterType context);

		/// <summary>
		/// Called by both marking paths after the export state has been recorded, so marking a
		/// dependency that points back to this entity finds the state already set and returns.
		/// </summary>
		public abstract void MarkDependencies(EntityType entity, EntityIdentifier entityIdentifier, ExporterType context);

		/// <summary>
		/// Called only by MarkForExportWithChildren and ForceChildExport; a plain stub mark never
		/// reaches the children.
		/// </summary>
		public abstract void MarkChildren(EntityType entity, EntityIdentifier entityIdentifier, ExporterType context);

		/// <summary>
		/// Writes one entity element; the caller is expected to have marked the entity first,
		/// because the IsStub attribute is read from the recorded export state.
		/// </summary>
		public void Write(EntityIdentifier entityIdentifier, string roleName, XmlWriter writer, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (roleName == null)
			{
				throw new ArgumentNullException("roleName");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// A direct cast, so a context of another ExportContextBase subclass throws
			// InvalidCastException here, unlike the ArgumentException thrown by the untyped
			// WriteFileStreams.
			var exporterContext = (ExporterType)context;
			EntityType entity = this.GetEntity(entityIdentifier, exporterContext);

			// The element is named "entities", and roleName is passed as its prefix in the
			// context's entities namespace; every attribute has to follow this call and come
			// before any child element, since XmlWriter rejects attributes once content has
			// started.
			writer.WriteStartElement("entities", roleName, context.EntitiesNamespace);

			this.WriteEntityToXmi(entity, entityIdentifier, writer, exporterContext);
			var handlerArgs = new EntityExportedHandlerArgs { Context = context };
			// Handlers run while the element is still open, after the attributes and value and
			// reference elements but before the object elements and the end tag.
			this.InvokeEntityExported(handlerArgs);

			this.WriteXmiObjectElements(entity, entityIdentifier, writer, exporterContext);

			writer.WriteEndElement();

			// The exported flag is set only after the end tag; if any earlier step throws, the
			// entity is not recorded as exported.
			this.MarkAsExported(entityIdentifier, context);
		}

		#region WriteEntityToXmi 

		/// <summary> Writes the entity as XmiObject to the XML writer. </summary>
		private void WriteEntityToXmi(EntityType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExporterType context)
		{
			// xmi:id and xmi:isBuildIn are written for every entity; isBuildIn uses bool.ToString,
			// giving "True" or "False", not the lowercase XmlConvert form used for IsStub.
			this.WriteXmiId(entity, writer, context);
			this.WriteIsBuildIn(entity, writer, context);
			// Each optional id is written only when its getter returns non-null; the base getters
			// return null, so by default no uuid, ouid or cuid attribute appears.
			var hasUniqueId = this.HasUniqueId(entity, context);
			if (hasUniqueId)
			{
				this.WriteUniqueId(entity, writer, context);
			}

			bool hasOriginalUniqueId = this.HasOriginalUniqueId(entity, context);
			if (hasOriginalUniqueId)
			{
				this.WriteOriginalUniqueId(entity, writer, context);
			}

			var hasContextUniqueId = this.HasContextUniqueId(entity, context);
			if (hasContextUniqueId)
			{
				this.WriteContextUniqueId(entity, writer, context);
			}

			// The variant check needs both ids; with a uuid but no ouid it is skipped even if the
			// context knows an original for that uuid.
			if (hasUniqueId && hasOriginalUniqueId)
			{
				this.WriteIsVariantInProject(entity, writer, context);
			}

			this.WriteTypeAttribute(entity, writer, context);

			this.WriteIsStub(entityIdentifier, writer, context);

			// Without an override, GetLastRevisionId returns -1, so with revisions enabled the
			// attribute reads "-1".
			if (context.AreRevisionsEnabled)
			{
				this.WriteLastRevisionId(entity, writer, context);
			}

			this.WriteXmiValueAttributes(entity, writer, context);
			this.WriteXmiReferenceAttributes(entity, writer, context);

			// This hook sits between the attribute hooks and the element hooks, so an override can
			// still add attributes here as long as no child element has been written yet.
			this.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

			this.WriteXmiValueElements(entity, writer, context);
			this.WriteXmiReferenceElements(entity, writer, context);
		}

		#endregion WriteEntityToXmi 

		/// <summary>
		/// Returns the <see cref="EntityType"/> object of the <see cref="EntityIdentifier"/>. 
		/// </summary>
		public virtual EntityType GetEntity(EntityIdentifier entityIdentifier, ExporterType context)
		{
			// The entity is loaded by its Id through EntityManager on every call, so marking and
			// writing the same entity each load it separately.
			return EntityManager.Load<EntityType>(entityIdentifier.Id, context);
		}

		public event EntityExportedHandler EntityExported;
		public event EntityMarkedHandler EntityMarked;

		public void InvokeEntityExported(EntityExportedHandlerArgs args)
		{
			// Copying the delegate to a local before the null test means a handler removed after
			// the test is still invoked, instead of the field turning null between test and call.
			EntityExportedHandler handler = this.EntityExported;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		public void InvokeEntityMarked(EntityMarkedHandlerArgs args)
		{
			EntityMarkedHandler handler = this.EntityMarked;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		/// <summary>
		/// Default for the xmi:isBuildIn attribute; overrides decide which entities are reported as
		/// built in.
		/// </summary>
		public virtual bool IsBuildIn(EntityType entity, ExporterType context)
		{
			return false;
		}

		/// <summary>
		/// Validates its arguments and returns null, so HasUniqueId is false until a subclass
		/// overrides; overrides that call base keep the null checks. GetOuid and GetCuid follow the
		/// same pattern.
		/// </summary>
		public virtual string GetUuid(EntityType entity, ExporterType context)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return null;
		}

		public virtual string GetOuid(EntityType entity, ExporterType context)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return null;
		}

		public virtual string GetCuid(EntityType entity, ExporterType context)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return null;
		}

		/// <summary>
		/// Empty hooks, called in this order by WriteEntityToXmi: value attributes, reference
		/// attributes, file stream references, value elements, reference elements.
		/// </summary>
		public virtual void WriteXmiValueAttributes(EntityType entity, XmlWriter xmlWriter, ExporterType context)
		{
		}

		public virtual void WriteXmiReferenceAttributes(EntityType entity, XmlWriter xmlWriter, ExporterType context)
		{
		}

		public virtual void WriteXmiValueElements(EntityType entity, XmlWriter xmlWriter, ExporterType context)
		{
		}

		public virtual void WriteXmiReferenceElements(EntityType entity, XmlWriter xmlWriter, ExporterType context)
		{
		}

		public virtual void WriteFileStreamReferences(EntityType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExporterType context)
		{
		}

		/// <inheritdoc/>
		public void WriteFileStreams(object entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContextBase context)
		{
			// Both arguments are checked with "as", so a null entity or one of another type, and a
			// context of another type, each give an ArgumentException naming the expected type.
			var file = entity as EntityType;
			if (file == null)
			{
				throw new ArgumentException("Entity was expected to be instance of " + typeof(EntityType).Name);
			}

			var exportContext = context as ExporterType;
			if (exportContext == null)
			{
				throw new ArgumentException("Context was expected to be instance of " + typeof(ExporterType).Name);
			}

			// Dispatches to the typed overload, which writes nothing unless a subclass overrides
			// it.
			this.WriteFileStreams(file, entityIdentifier, writer, exportContext);
		}

		public virtual void WriteFileStreams(EntityType entity, EntityIdentifier entityIdentifier, XmlWriter xmlWriter, ExporterType context)
		{
		}

		public virtual object GetEntity(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var exportContext = (ExporterType)context;
			return this.GetEntity(entityIdentifier, exportContext);
		}

		/// <summary>
		/// Returns early only when the entity is already Full; a Stub entry is upgraded to Full,
		/// and dependency marking runs again together with the child marking.
		/// </summary>
		public virtual void MarkForExportWithChildren(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			if (this.IsExportStateFullExport(entityIdentifier, context))
			{
				return;
			}

			// The state is recorded before loading and marking, so a cycle that leads back to this
			// identifier stops at the early return above instead of recursing.
			this.AddOrUpdateExportState(entityIdentifier, ExportState.Full, context);

			var exporterContext = (ExporterType)context;
			EntityType entity = this.GetEntity(entityIdentifier, exporterContext);

			// Fixed order: the extra export action, then dependencies, then additional
			// dependencies, then children, and the EntityMarked event last.
			this.ExecuteAdditionalExportAction(entity, entityIdentifier, exporterContext);
			this.MarkDependencies(entity, entityIdentifier, exporterContext);
			this.MarkAdditionalDependencies(entity, entityIdentifier, exporterContext);
			this.MarkChildren(entity, entityIdentifier, exporterContext);

			this.InvokeEntityMarked(new EntityMarkedHandlerArgs { Context = context });
		}

		public virtual void MarkForExport(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Returns on either state, so a Full entry is never downgraded to Stub and repeated
			// stub marks do nothing.
			if (this.IsExportStateStubOrFullExport(entityIdentifier, context))
			{
				return;
			}

			this.AddOrUpdateExportState(entityIdentifier, ExportState.Stub, context);

			var exporterContext = (ExporterType)context;
			EntityType entity = this.GetEntity(entityIdentifier, exporterContext);

			this.ExecuteAdditionalExportAction(entity, entityIdentifier, exporterContext);
			this.MarkDependencies(entity, entityIdentifier, exporterContext);
			this.MarkAdditionalDependencies(entity, entityIdentifier, exporterContext);

			this.InvokeEntityMarked(new EntityMarkedHandlerArgs { Context = context });
		}

		public virtual void ExecuteAdditionalExportAction(EntityType entity, EntityIdentifier entityIdentifier, ExporterType exportContext)
		{
		}

		/// <summary>
		/// Empty by default; receives the typed context even though the parameter is declared as
		/// ExportContextBase.
		/// </summary>
		public virtual void MarkAdditionalDependencies(EntityType entity, EntityIdentifier entityIdentifier, ExportContextBase context)
		{
		}

		protected bool IsFullSystemExport(ExportContextBase context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return context.IsFullSystemExport;
		}

		protected bool IsExportStateFullExport(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return context.EntityExportInformation.IsFullExport(entityIdentifier);
		}

		protected bool IsExportStateStubExport(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Exact comparison with Stub, so a Full entity gives false; WriteIsStub relies on this
			// to write IsStub false for fully exported entities.
			return context.EntityExportInformation.GetExportState(entityIdentifier) == ExportState.Stub;
		}

		protected bool IsExportStateStubOrFullExport(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return context.EntityExportInformation.IsStubOrFullExport(entityIdentifier);
		}

		protected void AddOrUpdateExportState(EntityIdentifier entityIdentifier, ExportState exportState, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			context.EntityExportInformation.AddOrUpdateExportState(entityIdentifier, exportState);
		}

		protected bool IsMarkedForExport(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return context.EntityExportInformation.IsMarkedForExport(entityIdentifier);
		}

		public void MarkAsExported(EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			context.EntityExportInformation.MarkAsExported(entityIdentifier);
		}

		/// <summary>
		/// Records the child under the parent identifier and collection name;
		/// GetMarkedChildrenIdentifiers and GetMarkedChildIdentifier read it back.
		/// </summary>
		protected void AddMarkedChildEntity(EntityIdentifier entityIdentifier, string childCollectionName, EntityIdentifier childEntityIdentifier, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (childCollectionName == null)
			{
				throw new ArgumentNullException("childCollectionName");
			}

			if (childEntityIdentifier == null)
			{
				throw new ArgumentNullException("childEntityIdentifier");
			}

			context.EntityExportInformation.AddChildEntityIdentifier(entityIdentifier, childCollectionName, childEntityIdentifier);
		}

		protected IEnumerable<EntityIdentifier> GetMarkedChildrenIdentifiers(EntityIdentifier entityIdentifier, string childCollectionName, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (childCollectionName == null)
			{
				throw new ArgumentNullException("childCollectionName");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return context.EntityExportInformation.GetChildrenIdentifiers(entityIdentifier, childCollectionName);
		}

		/// <summary> Returns the single child entity of an entity. 
		/// <remarks>If the child was not marked <c>null</c> is returned. </remarks></summary>
		protected EntityIdentifier GetMarkedChildIdentifier(EntityIdentifier entityIdentifier, string childCollectionName, ExportContextBase context)
		{
			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (childCollectionName == null)
			{
				throw new ArgumentNullException("childCollectionName");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Example: no recorded child returns null, one returns that identifier, two or more
			// throw ExportException.
			IList<EntityIdentifier> markedChildrenIds = context.EntityExportInformation.GetChildrenIdentifiers(entityIdentifier, childCollectionName);
			if (markedChildrenIds.Count > 1)
			{
				throw new ExportException(string.Format("Only one child entity expected for entity '{0}.", entityIdentifier));
			}

			if (markedChildrenIds.Count == 0)
			{
				return null;
			}

			return markedChildrenIds[0];
		}

		public void RegisterContext(ExportContextBase context)
		{
			// The key is typeof(EntityType), which ties this instance to its entity class within
			// the context; UnregisterContext removes it under the same key.
			context.AddExporterInstance(typeof(EntityType), this);
		}

		public void UnregisterContext(ExportContextBase context)
		{
			context.RemoveExporterInstance(typeof(EntityType), this);
		}

		/// <summary>
		/// The Has methods call the getters, and the Write methods call them again, so an id getter
		/// runs twice for each written attribute.
		/// </summary>
		private bool HasUniqueId(EntityType entity, ExportContextBase context)
		{
			return this.GetUuid(entity, (ExporterType)context) != null;
		}

		private bool HasOriginalUniqueId(EntityType entity, ExportContextBase context)
		{
			return this.GetOuid(entity, (ExporterType)context) != null;
		}

		private bool HasContextUniqueId(EntityType entity, ExportContextBase context)
		{
			return this.GetCuid(entity, (ExporterType)context) != null;
		}

		public virtual void WriteTypeAttribute(EntityType entity, XmlWriter xmlWriter, ExporterType context)
		{
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// WriteQualifiedName looks up the prefix from the namespaces already in scope on the
			// writer; the runtime type name is used, so an entity of a derived class writes its
			// own class name.
			xmlWriter.WriteQualifiedName(entity.GetType().Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		private void WriteXmiId(EntityType entity, XmlWriter writer, ExporterType context)
		{
			var xmiId = this.GetXmiId(entity, context);
			writer.WriteAttributeString("xmi", "id", "http://www.omg.org/XMI", xmiId);
		}

		private void WriteIsBuildIn(EntityType entity, XmlWriter writer, ExporterType context)
		{
			bool isBuildIn = this.IsBuildIn(entity, context);
			writer.WriteAttributeString("xmi", "isBuildIn", "http://www.omg.org/XMI", isBuildIn.ToString());
		}

		public virtual string GetXmiId(EntityType entity, ExporterType context)
		{
			// Example: an entity whose runtime type is Foo with identifier 42 gives "Foo_42"; a
			// null identifier formats as empty and gives "Foo_".
			string xmiId = string.Format(@"{0}_{1}", entity.GetType().Name, this.GetIdentifier(entity, context));
			return xmiId;
		}

		/// <param name="entity">The entity for which the Identifier should be returned.</param>
		/// <param name="context">The context.</param>
		public virtual object GetIdentifier(object entity, ExportContextBase context)
		{
			return EntityManager.GetIdentifier(entity, context);
		}

		private void WriteUniqueId(EntityType entity, XmlWriter writer, ExportContextBase context)
		{
			string uuid = this.GetUuid(entity, (ExporterType)context);
			writer.WriteAttributeString("xmi", "uuid", "http://www.omg.org/XMI", uuid);
		}

		private void WriteOriginalUniqueId(EntityType entity, XmlWriter writer, ExportContextBase context)
		{
			string ouid = this.GetOuid(entity, (ExporterType)context);
			writer.WriteAttributeString("xmi", "ouid", "http://www.omg.org/XMI", ouid);
		}

		private void WriteContextUniqueId(EntityType entity, XmlWriter writer, ExportContextBase context)
		{
			string cuid = this.GetCuid(entity, (ExporterType)context);
			writer.WriteAttributeString("xmi", "cuid", "http://www.omg.org/XMI", cuid);
		}

		private void WriteIsVariantInProject(EntityType entity, XmlWriter writer, ExportContextBase context)
		{
			var uuid = this.GetUuid(entity, (ExporterType)context);

			string originalUuid;
			// The attribute is written only when the context finds an original uuid for this uuid
			// and is otherwise left out, never written as false; the out value itself is not used.
			if (context.TryGetVariantOriginalUuid(uuid, out originalUuid))
			{
				writer.WriteAttributeString("xmi", "isVariantInProject", "http://www.omg.org/XMI", XmlConvert.ToString(true));
			}
		}

		private void WriteIsStub(EntityIdentifier entityIdentifier, XmlWriter writer, ExportContextBase context)
		{
			bool isStubExport = this.IsExportStateStubExport(entityIdentifier, context);
			// IsStub goes into the import/export namespace under the "mT" prefix, written as
			// lowercase "true" or "false".
			writer.WriteAttributeString("mT", "IsStub", "http://www.ixtevo.de/2010/XMIImportExport", XmlConvert.ToString(isStubExport));
		}

		private void WriteLastRevisionId(EntityType entity, XmlWriter writer, ExporterType context)
		{
			var revisionId = this.GetLastRevisionId(entity, context);
			writer.WriteAttributeString("mT", "LastRevisionId", "http://www.ixtevo.de/2010/XMIImportExport", XmlConvert.ToString(revisionId));
		}

		public virtual long GetLastRevisionId(EntityType entity, ExporterType context)
		{
			return -1;
		}

		/// <summary>
		/// Marks the children without changing the recorded export state; it is skipped when the
		/// entity is already Full, because full marking has already marked them.
		/// </summary>
		protected void ForceChildExport(EntityType entity, EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (entityIdentifier == null)
			{
				throw new ArgumentNullException("entityIdentifier");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			if (IsExportStateFullExport(entityIdentifier, context))
			{
				return;
			}

			var exporterContext = (ExporterType)context;
			this.MarkChildren(entity, entityIdentifier, exporterContext);
		}

		#region Virtual Export Filter Methods

		/// <summary>
		/// Returns true if property should be exported, false otherwise.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="context">The export context.</param>
		protected virtual bool ExportProperty(string propertyName, ExportContextBase context)
		{
			// The filter hooks default to true and are not called anywhere in this class; subclass
			// hooks can consult them to leave out single properties.
			return true;
		}

		/// <summary>
		/// Returns true if property should be exported, false otherwise.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="propertyName">The name of the reference entity property.</param>
		/// <param name="context">The export context.</param>
		protected virtual bool ExportReferenceEntity(EntityType entity, string propertyName, ExportContextBase context)
		{
			return true;
		}

		/// <summary>
		/// Returns true if property should be exported, false otherwise.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="propertyName">The name of the child entity property.</param>
		/// <param name="context">The export context.</param>
		protected virtual bool ExportChildEntity(EntityType entity, string propertyName, ExportContextBase context)
		{
			return true;
		}

		/// <summary>
		/// Returns true if property should be exported, false otherwise.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="propertyName">The name of the child entity collection property.</param>
		/// <param name="context">The export context.</param>
		protected virtual bool ExportChildEntities(EntityType entity, string propertyName, ExportContextBase context)
		{
			return true;
		}
		#endregion Virtual Export Filter Methods

		#endregion Methods 
	}
}
