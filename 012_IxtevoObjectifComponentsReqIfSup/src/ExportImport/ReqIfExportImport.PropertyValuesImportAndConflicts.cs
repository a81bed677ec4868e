/*
 * Imports a ReqIF exchange into the entity model and resolves the conflict entries that decide
 * what gets imported. Import first checks that ImportContext.ReqIfExchange is set. It then looks
 * up the FileProduct stereotype and its initial state, and names the revision point. Next it calls
 * UpdateConflicts to extend the context's dependent-object identifiers. Finally it streams the
 * file through a ReqIfImporter whose handler sends each spec object, relation, specification and
 * relation group to its import method. The remaining members write imported attribute values onto
 * entities and read conflict and mapping entries from ImportContext.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Proxy.DynamicProxy;
using NHibernate.SqlCommand;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
	partial class ReqIfExportImport
	{
		/// <summary>
		/// Writes desc into a stereotype property only if a child conflict with the fixed
		/// identifier exists under parentConflictInfo and IsSetToImport accepts it. In every other
		/// case the method returns without writing.
		/// </summary>
		private void SetDescValueToStereotypeProperty(RiaSession session, object entity, IStereoType stereotype, String desc, SpecTypeMappingViewData specTypeMapping, ConflictInformation parentConflictInfo)
		{
			var descConflictInfo = GetChildConflicts(parentConflictInfo.ConflictInformationUuid).FirstOrDefault(cur => cur.ReqIfIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E");

			if (descConflictInfo == null || !IsSetToImport(descConflictInfo))
			{
				return;
			}

			// The same fixed identifier selects the mapping. The mapping must be enabled and must
			// target a property type rather than a domain element property.
			var descMapping = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E");

			if (descMapping != null && descMapping.IsMappingEnabled && ReqIfAttributeHelper.IsMappedToPropertyType(descMapping))
			{
				// The property type is searched recursively from the stereotype within
				// ContextProjectOrOrganization; when none is found, nothing is saved.
				var propertyType = PropertyHelper.FindStereotypePropertyTypeRecursive(ContextProjectOrOrganization, stereotype, descMapping.PropertyTypeUuid);

				if (propertyType != null)
				{
					// Accepts either an IElement or a wrapper whose GetInstance yields one; any
					// other entity ends the method.
					var element = entity as IElement ?? (entity as IDomainEntityWrapper)?.GetInstance() as IElement;
					if (element == null)
						return;

					// Reuses the element's existing property of this type, so a repeated import
					// updates it in place. A new IProperty is created only when none exists, and
					// both paths set Parent and PropertyType before saving.
					var prop = element.AllProperties.FirstOrDefault(cur => cur.PropertyType == propertyType) ?? new IProperty() {};
					prop.Parent = element;
					prop.PropertyType = propertyType;
					prop.ValueAsString = desc;
					session.SaveOrUpdate(prop);
				}
			}
		}

		/// <summary>
		/// Compares by parsed value, so differently formatted or cased GUID strings still match; an
		/// unparsable string gives false.
		/// </summary>
		private bool AreEqual(Guid guid, string guidString)
		{
			return Guid.TryParse(guidString, out var result) && guid == result;
		}

		/// <summary>
		/// For each supported value kind, takes the definition identifier and raw value, finds the
		/// first mapping with that identifier, and sets the mapped CLR property by reflection on
		/// declaringObject. Unsupported kinds and values without an enabled domain-element mapping
		/// are skipped.
		/// </summary>
		private void SetDomainElementPropertyValues(
			object entity,
			IEnumerable<AttributeValue> values,
			SpecTypeMappingViewData specTypeMapping)
		{
			foreach (AttributeValue value in values)
			{
				String attributeDefinitionIdentifier = String.Empty;
				object theVal = null;

				if (value is AttributeValueString valueString)
				{
					attributeDefinitionIdentifier = valueString.Definition.Identifier;
					theVal = valueString.TheValue;
				}
				else if (value is AttributeValueBoolean valueBoolean)
				{
					attributeDefinitionIdentifier = valueBoolean.Definition.Identifier;
					theVal = valueBoolean.TheValue;
				}
				else if (value is AttributeValueDate valueDate)
				{
					attributeDefinitionIdentifier = valueDate.Definition.Identifier;
					theVal = valueDate.TheValue;
				}
				else if (value is AttributeValueInteger valueInteger)
				{
					attributeDefinitionIdentifier = valueInteger.Definition.Identifier;
					theVal = valueInteger.TheValue;
				}
				else if (value is AttributeValueReal valueReal)
				{
					attributeDefinitionIdentifier = valueReal.Definition.Identifier;
					theVal = valueReal.TheValue;
				}
				else if (value is AttributeValueXHTML valueXhtml)
				{
					attributeDefinitionIdentifier = valueXhtml.Definition.Identifier;
					// Prefers TheOriginalValue over TheValue; when both are null, theVal stays
					// null.
					if (valueXhtml.TheOriginalValue != null)
						theVal = valueXhtml.TheOriginalValue.Value;
					else if (valueXhtml.TheValue != null)
						theVal = valueXhtml.TheValue.Value;
				}
				else
				{
					continue;
				}

				var mapping = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == attributeDefinitionIdentifier);

				if (mapping != null && mapping.IsMappingEnabled && ReqIfAttributeHelper.IsMappedToDomainElementProperty(mapping))
				{
					var propertyInfo = PropertyHelper.GetPropertyInfo(entity, mapping.PropertyName, out var declaringObject);

					// One mapping that names a property the entity lacks aborts the whole import
					// with a message key, passing the type and property name as arguments.
					if (propertyInfo == null)
					{
						throw new Exception($"_MESSAGE_|ReqIfSupportComponent_Exceptions_PropertyNotFoundOnEntityType|{entity.GetType().Name}|{mapping.PropertyName}");
					}

					if (value is AttributeValueXHTML)
					{
						// Strips the XHTML namespace first, then imports and replaces embedded
						// objects for this entity. RTF properties receive the result converted
						// with DefaultFont; others store the XHTML text.
						string xhtml = ImportAndReplaceXHTMLObjects(XmlHelper.RemoveXhtmlNamespace(theVal as string), entity);

						propertyInfo.SetValue(
							declaringObject,
							PropertyHelper.IsRtfProperty(propertyInfo)
								? RtfConverter.ConvertFromHtml(xhtml, DefaultFont.FontFamily, DefaultFont.FontSize)
								: xhtml,
							new object[] { });
					}
					else
					{
						// The value is passed unconverted, so PropertyInfo.SetValue throws when
						// its runtime type cannot be assigned to the property.
						propertyInfo.SetValue(declaringObject, theVal, new object[] { });
					}
				}
			}
		}

		/// <summary>
		/// One identifier can have both a Reference entry and a non-reference entry; this method
		/// and GetConflictInfo each pick one side.
		/// </summary>
		private ConflictInformation GetReferenceConflictInfo(string reqifIdentifier)
		{
			return ImportContext.EntitiesToMerge.FirstOrDefault(cur => cur.ReqIfIdentifier == reqifIdentifier && cur.EntityKind == ReqIfEntityKind.Reference);
		}

		private ConflictInformation GetConflictInfo(string reqifIdentifier)
		{
			return ImportContext.EntitiesToMerge.FirstOrDefault(cur => cur.ReqIfIdentifier == reqifIdentifier && cur.EntityKind != ReqIfEntityKind.Reference);
		}

		/// <summary>
		/// A non-GUID string or Guid.Empty raises ArgumentException before any query runs. No match
		/// raises an Exception, and NHibernate's UniqueResult throws when more than one stereotype
		/// matches.
		/// </summary>
		public static IStereoType GetStereotypeByUuid(RiaSession session, string uuid)
		{
			if (!Guid.TryParse(uuid, out var guid))
			{
				throw new ArgumentException("Uuid could not be parsed.");
			}

			if (guid == Guid.Empty)
				throw new ArgumentException("Empty guid");

			var stereotype = session.GetNHibernateSession().CreateCriteria<IStereoType>().Add(Restrictions.Eq("Uuid", guid)).UniqueResult<IStereoType>();
			if (stereotype == null)
			{
				throw new Exception($"Stereotype '{guid}' not found.");
			}

			return stereotype;
		}

		private SpecTypeMappingViewData GetSpecTypeMapping(SpecType specType)
		{
			// Returns null when no mapping exists for the spec type's identifier.
			return ImportContext.Mappings.FirstOrDefault(cur => cur.SpecTypeIdentifier == specType.Identifier);
		}

		private void Import(RiaSession session, FileStream inputStream)
		{
			if (ImportContext.ReqIfExchange == null)
				throw new Exception("ReqIfExchange not initialized.");

			_fileProductStereotype = session.GetGlobalStereoTypeByType(typeof(FileProduct));

			// When the stereotype has no state machine in this context, _fileProductInitialState
			// is left unchanged.
			var processStateMachine = _fileProductStereotype.GetContextStateMachine(ImportContext.Session, session.GetContext());
			if (processStateMachine != null)
			{
				_fileProductInitialState = processStateMachine.GetInitialState();
			}

			CreateRevisionService.SetRevisionPointDesciption(session, "ReqIF Import");

			var importer = new ReqIfImporter();
			importer.InitAll();

			// Runs before the handler is attached and Import is called, so the dependent
			// identifiers it adds are already in ImportContext when elements arrive.
			UpdateConflicts();

			// Handles four element kinds and sets Discard on each; other elements are left to the
			// importer's own handling.
			importer.ElementImported += args =>
			{
				if (args.Element is SpecObject so)
				{
					ImportSpecObject(session, so);
					args.Discard = true;
				}
				else if (args.Element is SpecRelation sr)
				{
					ImportSpecRelation(session, sr);
					args.Discard = true;
				}
				else if (args.Element is Specification s)
				{
					ImportSpecification(session, s);
					args.Discard = true;
				}
				else if (args.Element is RelationGroup rg)
				{
					ImportRelationGroup(session, rg);
					args.Discard = true;
				}
			};

			importer.Import(inputStream);
		}

		/// <summary>
		/// Every OverrideTarget entry contributes its own DependentReqIfObjects. For a relation
		/// group the chain goes further. It adds the group's dependents and the relationship
		/// dependents of its overriding child references. It adds the recursive children of its
		/// dependent specifications. It then adds the dependents of those relationships and of
		/// those children.
		/// </summary>
		private void UpdateConflicts()
		{
			// Reference entries are excluded, so the dependent lookups below never return
			// Reference conflicts.
			var storedConflicts = ImportContext.EntitiesToMerge.Where(cur => cur.EntityKind != ReqIfEntityKind.Reference).ToList();

			foreach (var curRelationGroup in ImportContext.EntitiesToMerge.Where(cur => cur.OverrideTarget))
			{
				if (curRelationGroup.DependentReqIfObjects != null)
					ImportContext.AddDependentReqIfObjectRange(curRelationGroup.DependentReqIfObjects);

				if (curRelationGroup.EntityKind == ReqIfEntityKind.RelationGroup)
				{
					// Holds every non-reference dependent of the group, specifications included,
					// since only the later query filters by kind.
					var stereotypeConflicts = GetDependendConflicts(new[] { curRelationGroup }, storedConflicts);

					var referenceConflicts = GetChildConflicts(curRelationGroup.ConflictInformationUuid)
						.Where(cur => cur.EntityKind == ReqIfEntityKind.Reference && cur.OverrideTarget)
						.ToList();

					var specificationConflicts = GetDependendConflicts(new[] { curRelationGroup }, storedConflicts)
						.Where(cur => cur.EntityKind == ReqIfEntityKind.Specification)
						.ToList();

					var relationshipConflicts = GetDependendConflicts(referenceConflicts, storedConflicts)
						.Where(cur => cur.EntityKind == ReqIfEntityKind.Relationship)
						.ToList();

					var statusConflicts = GetChildConflictsRecursive(specificationConflicts, storedConflicts).ToList();

					var typeConflicts = GetDependendConflicts(relationshipConflicts, storedConflicts);
					var attributeConflicts = GetDependendConflicts(statusConflicts, storedConflicts);

					ImportContext.AddDependentReqIfObjectRange(stereotypeConflicts.Select(cur => cur.ReqIfIdentifier));
					ImportContext.AddDependentReqIfObjectRange(relationshipConflicts.Select(cur => cur.ReqIfIdentifier));
					ImportContext.AddDependentReqIfObjectRange(statusConflicts.Select(cur => cur.ReqIfIdentifier));
					ImportContext.AddDependentReqIfObjectRange(typeConflicts.Select(cur => cur.ReqIfIdentifier));
					ImportContext.AddDependentReqIfObjectRange(attributeConflicts.Select(cur => cur.ReqIfIdentifier));
				}
			}
		}

		/// <summary>
		/// Flattens the dependents of all sources without removing duplicates, and sources with a
		/// null list contribute nothing. For example, sources A{x,y} and B{y} with x and y
		/// available give [x,y,y].
		/// </summary>
		private IList<ConflictInformation> GetDependendConflicts(IEnumerable<ConflictInformation> sourceConflicts, IEnumerable<ConflictInformation> availableConflicts)
		{
			var dependendConflicts = new List<ConflictInformation>();

			foreach (var curConflict in sourceConflicts)
			{
				if (curConflict.DependentReqIfObjects != null)
				{
					dependendConflicts.AddRange(availableConflicts.Where(cur => curConflict.DependentReqIfObjects.Contains(cur.ReqIfIdentifier)));
				}
			}

			return dependendConflicts;
		}
	}
}
