/*
 * Maps the requirement metatypes and property types read from a source database schema onto
 * stereotypes and property types of the current project, reusing targets that match and creating
 * the rest. MergeOrCreateStereotypes drives the whole run inside one snapshot transaction: it
 * resolves the built-in stereotypes, reads the metatype tree and its property types through the
 * Oracle readers, then walks the tree from the top-level specification metatype downward. Each
 * visited metatype becomes an ImportedMetatypeInfo that starts from its parent's property-type
 * slots. Every merged property type is recorded in PropertyTypeMap, so later import steps can turn
 * source identifiers into target ids; any failure rolls back and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using log4net;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System.Data;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using PropertyTypeType = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PropertyTypeType;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
	internal class StereotypeImporter
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(StereotypeImporter));

		internal string ConnectionString { get; private set; }
		internal string SchemaName { get; private set; }
		internal string ReqMetatypeHierarchy { get; private set; }
		/// <summary>
		/// Id of the project's own four-valued "Priority" enum property type on the requirement
		/// stereotype; stays null when SetPriorityPropertyType finds none, which turns off priority
		/// value mapping in TryMergePriority.
		/// </summary>
		internal long? PriorityPropertyType { get; set; }

		/// <summary>
		/// Keys are the target priority value names, values are the matching source value names;
		/// MergePriority looks up each target value here, so for "Hoch" it searches the source
		/// values for "2 - high".
		/// </summary>
		internal IDictionary<string, string> PriorityEnglishMapping { get; private set; }
		internal IDictionary<string, string> PriorityGermanMapping { get; private set; }

		/// <summary>
		/// Keyed by source metatype identifier and filled during the merge; entries are added with
		/// Add and never cleared, so a repeated identifier, including one from a second merge run
		/// on the same instance, throws.
		/// </summary>
		internal IDictionary<long, ImportedMetatypeInfo> MetatypeMap { get; private set; }

		/// <summary>
		/// Keyed by source property type identifier; each entry records the target property type id
		/// and, for enums, how source values map to target values.
		/// </summary>
		internal IDictionary<long, ImportedPropertyTypeInfo> PropertyTypeMap { get; private set; }

        /// <summary>
        /// Filled by InitDefaultStereoTypes at the start of each merge run; each holds the
        /// stereotype id plus its states, if it has a state machine.
        /// </summary>
        internal StereoTypeInfo PackageStereoType { get; set; }
        internal StereoTypeInfo DirectoryProductStereoType { get; set; }
        internal StereoTypeInfo FileProductStereoType { get; set; }

        /// <summary>
        /// The two priority tables share the same four German target keys, and the key set is also
        /// what SetPriorityPropertyType checks to accept a target priority property type.
        /// </summary>
        internal StereotypeImporter(string connectionString, string schemaName, string reqMetatypeHierarchyPath)
		{
			MetatypeMap = new Dictionary<long, ImportedMetatypeInfo>();
			PropertyTypeMap = new Dictionary<long, ImportedPropertyTypeInfo>();
			SimplePropertyTypes = new List<PropertyTypeInfo>();
			EnumPropertyTypes = new List<PropertyTypeInfo>();
			ConnectionString = connectionString;
			SchemaName = schemaName;
			ReqMetatypeHierarchy = reqMetatypeHierarchyPath;
			PriorityEnglishMapping = new Dictionary<string, string>();
			PriorityEnglishMapping.Add(new KeyValuePair<string, string>("Kritisch", "3 - critical"));
			PriorityEnglishMapping.Add(new KeyValuePair<string, string>("Hoch", "2 - high"));
			PriorityEnglishMapping.Add(new KeyValuePair<string, string>("Mittel", "1 - medium"));
			PriorityEnglishMapping.Add(new KeyValuePair<string, string>("Niedrig", "0 - low"));
			PriorityGermanMapping = new Dictionary<string, string>();
			PriorityGermanMapping.Add(new KeyValuePair<string, string>("Kritisch", "3 - kritisch"));
			PriorityGermanMapping.Add(new KeyValuePair<string, string>("Hoch", "2 - hoch"));
			PriorityGermanMapping.Add(new KeyValuePair<string, string>("Mittel", "1 - mittel"));
			PriorityGermanMapping.Add(new KeyValuePair<string, string>("Niedrig", "0 - niedrig"));
		}

		internal void MergeOrCreateStereotypes(SessionInfo sessionInfo, IdentityInformation sessionIdentity)
		{
			logger.Info("  merging metatypes");
			using (RiaServices.RiaSession session = new RiaServices.RiaSession(sessionInfo, sessionIdentity))
			{
				// Everything below runs in this single transaction: the commit at the end keeps
				// every created stereotype and property type, and the catch rolls all of them back
				// together.
				session.BeginTransaction(IsolationLevel.Snapshot);

				try
				{
					// Runs first so a missing package or product stereotype stops the import
					// before any metatype is read or saved.
					InitDefaultStereoTypes(session);

					IStereoType reqStereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
					if (reqStereoType is null)
					{
						throw new Exception(string.Format("_MESSAGE_|{0}|{1}", "BlueProductImportService_Exceptions_NoStereotype", "Requirement"));
					}

					// Both the top-level specification metatype and the optional "REQUIREMENT"
					// metatype are merged onto this same global Requirement stereotype, not onto
					// new sub-stereotypes.
					IList<ReqMetatypeInfo> reqMetatypes = new ReqMetatypeReader(ConnectionString, SchemaName, ReqMetatypeHierarchy).ExecuteReader();

					// Must run before the metatype merges, because TryMergePriority only maps
					// priority values once PriorityPropertyType is set.
					SetPriorityPropertyType(session, reqStereoType);
					// Must run before the first MergeStereotype call, which reads
					// DomainPropertyMap and the simple and enum lists built here.
					InitBluePropertyTypes();

					List<ReqMetatypeInfo> handledMetatypes = new List<ReqMetatypeInfo>();
					ReqMetatypeInfo topLevelReqMetatype = reqMetatypes.FirstOrDefault(i => i.Name == "REQUIREMENTS SPECIFICATION");
					if (topLevelReqMetatype is null)
					{
						throw new Exception(string.Format("_MESSAGE_|{0}|{1}", "BlueProductImportService_Exceptions_NoMetatype", "REQUIREMENTS SPECIFICATION"));
					}
					handledMetatypes.Add(topLevelReqMetatype);

					// No parent is passed, so every property-type slot of the specification starts
					// empty and is filled only from its own domain properties.
					ImportedMetatypeInfo reqSpecStereoType = MergeStereotype(session, reqStereoType, null, topLevelReqMetatype, true);
					MetatypeMap.Add(topLevelReqMetatype.Identifier, reqSpecStereoType);

					ReqMetatypeInfo baseReqMetatype = reqMetatypes.FirstOrDefault(i => i.Name == "REQUIREMENT");
					ImportedMetatypeInfo reqStereotype = null;

					// "REQUIREMENT" is optional; when present it inherits from the specification
					// and is listed in handledMetatypes, so the later walks do not merge it a
					// second time as an ordinary child.
					if (!(baseReqMetatype is null))
					{
						reqStereotype = MergeStereotype(session, reqStereoType, reqSpecStereoType, baseReqMetatype, true);
						MetatypeMap.Add(baseReqMetatype.Identifier, reqStereotype);
						handledMetatypes.Add(baseReqMetatype);
					}

					// Merges the specification's children as sub-stereotypes of the Requirement
					// stereotype; only this first level gets priority mapping, because the
					// recursion in MergeMetatypes passes false.
					MergeMetatypes(session, reqStereoType, reqSpecStereoType, reqMetatypes.Except(handledMetatypes).ToList(), true);

					if (reqStereotype != null)
					{
						// Uses the same remaining list as the previous call; MergeMetatypes only
						// picks entries whose parent is the given metatype, so this walk covers
						// the tree below "REQUIREMENT", without priority mapping.
						MergeMetatypes(session, reqStereoType, reqStereotype, reqMetatypes.Except(handledMetatypes).ToList(), false);
					}

					session.Flush();
					session.Commit();

					logger.Info("  ... merging metatypes finished");
				}
				catch (Exception ex)
				{
					logger.Error("    ... merging metatypes failed", ex);
					// The catch also rolls back the work of the default-stereotype lookup and the
					// property-type readers' results saved so far, since everything shares the one
					// transaction.
					MappingUtils.TryRollback(session);
					throw;
				}
			}
		}

        private void InitDefaultStereoTypes(RiaServices.RiaSession session)
        {
            PackageStereoType = GetStereoTypeInfo<IPackage>(session);
            DirectoryProductStereoType = GetStereoTypeInfo<DirectoryProduct>(session);
            FileProductStereoType = GetStereoTypeInfo<FileProduct>(session);
        }

        /// <summary>
        /// Resolves the global stereotype registered for TEntityType and throws a message-key
        /// exception naming the type when there is none, so every later caller can assume a
        /// non-null result.
        /// </summary>
        private StereoTypeInfo GetStereoTypeInfo<TEntityType>(RiaServices.RiaSession session)
        {
            IStereoType stereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(TEntityType));
            if (stereoType is null)
            {
                throw new Exception(string.Format("_MESSAGE_|{0}|{1}", "BlueProductImportService_Exceptions_NoStereotype", typeof(TEntityType).Name));
            }

            return GetStereoTypeInfo(session, stereoType);
        }

        private void SetPriorityPropertyType(RiaServices.RiaSession session, IStereoType reqStereoType)
		{
			// If more than one property type qualifies, the last one in the enumeration wins,
			// since each match overwrites PriorityPropertyType.
			foreach (IEnumPropertyType enumPropertyType in reqStereoType.GetContextPropertyTypes(session.GetContext()).OfType<IEnumPropertyType>().Where(i => i.Name == "Priority"))
			{
				// Accepts only an enum with exactly four values whose names are all "Kritisch",
				// "Hoch", "Mittel" or "Niedrig", which are the value names MergePriority later
				// relies on.
				if (enumPropertyType.Values.Count == 4 && enumPropertyType.Values.All(i => PriorityGermanMapping.Keys.Contains(i.Name)))
				{
					PriorityPropertyType = enumPropertyType.Id;
				}
			}
		}

		private void InitBluePropertyTypes()
		{
			IList<PropertyTypeInfo> reqPropertyTypes = new PropertyTypeReader(ConnectionString, SchemaName, ReqMetatypeHierarchy).ExecuteReader();
			IList<PropertyTypeValueInfo> enumValues = new PropertyTypeValueReader(ConnectionString, SchemaName, ReqMetatypeHierarchy).ExecuteReader();

			foreach (PropertyTypeInfo propertyType in reqPropertyTypes)
			{
				// Each property type gets only the values pointing to its own identifier, sorted
				// by Value; values with no property type identifier are dropped.
				propertyType.EnumValues = enumValues.Where(i => i.PropertyTypeIdentifier.HasValue && i.PropertyTypeIdentifier.Value == propertyType.Identifier).OrderBy(i => i.Value).ToList();
			}

			// The domain map is built from the full list before the product filter runs, so the
			// relationship slots (files, basic requirements, contains) can still find their
			// properties.
			InitializeDomainPropertyMap(reqPropertyTypes);

			reqPropertyTypes.FilterOutProductProperty();

			// Only enumerations with type 3 are merged as enum property types; every other
			// remaining entry, including enumerations of other types, is treated as a simple
			// property type.
			EnumPropertyTypes = reqPropertyTypes.Where(i => i.IsEnumeration && i.Type == 3L).ToList();
			SimplePropertyTypes = reqPropertyTypes.Except(EnumPropertyTypes).ToList();
		}

		private void MergeMetatypes(RiaServices.RiaSession session, IStereoType parentStereoType, ImportedMetatypeInfo parentMetatype, IList<ReqMetatypeInfo> metatypesToMerge, bool mergePriority)
		{
			Project project = session.GetProject();
			// Names are lower-cased here, but all comparisons below ignore case, so names added
			// later in original case are matched the same way.
			List<string> existingStereotypeNames = project.GetAllStereoTypesOfProject(session).Select(i => i.Name.ToLower()).ToList();
			List<IStereoType> subStereotypes = parentStereoType.GetSubStereoTypesForContext(session, project).ToList();

			foreach (ReqMetatypeInfo reqMetatype in metatypesToMerge.Where(i => i.ParentIdentifier == parentMetatype.MetatypeId).ToList())
			{
				string name = reqMetatype.Name;
				// Matches the bare name or the name followed by a number in parentheses, ignoring
				// case; for "Feature" both "feature" and "Feature (2)" match an existing
				// sub-stereotype.
				Regex nameRegex = new Regex($@"^{Regex.Escape(name)}( \(\d+\))?$", RegexOptions.IgnoreCase);
				IStereoType stereoType = subStereotypes.FirstOrDefault(i => nameRegex.IsMatch(i.Name));

				long number = 0;
				// When no sub-stereotype matches, tries the plain name first, then names built by
				// MappingUtils.GetDefaultName with 1, 2, … until one is not used by any stereotype
				// of the project; the new name is added to the list so a sibling with the same
				// name cannot reuse it.
				while (stereoType is null)
				{
					if (!existingStereotypeNames.Any(i => i.Equals(name, StringComparison.OrdinalIgnoreCase)))
					{
						stereoType = new IStereoType
						{
							Name = name,
							SuperStereotype = parentStereoType,
							ParentAsProject = project,
							ObjectiFType = string.Empty,
							InStepType = string.Empty,
							Rationale = reqMetatype.Description
						};
						existingStereotypeNames.Add(name);
						session.Save(stereoType);
						break;
					}

					number++;
					name = MappingUtils.GetDefaultName(reqMetatype.Name, number);
				}

				ImportedMetatypeInfo importedMetatype = MergeStereotype(session, stereoType, parentMetatype, reqMetatype, mergePriority);
				MetatypeMap.Add(reqMetatype.Identifier, importedMetatype);

				// Recurses depth-first into this metatype's children with mergePriority false, so
				// priority mapping never applies below the first level under the specification.
				MergeMetatypes(session, stereoType, importedMetatype, metatypesToMerge, false);
			}
		}

		/// <summary>
		/// Builds the import record for one metatype: slots start as copies of the parent's, then
		/// any domain property defined directly on this metatype replaces them, and finally the
		/// metatype's enum and simple property types are merged onto the stereotype.
		/// </summary>
		private ImportedMetatypeInfo MergeStereotype(RiaServices.RiaSession session, IStereoType stereoType, ImportedMetatypeInfo parentMetatype, ReqMetatypeInfo mappedMetatype, bool mergePriority)
		{
			bool hasParent = (parentMetatype != null);
			ImportedMetatypeInfo importedMetatype = new ImportedMetatypeInfo
			{
				MetatypeId = mappedMetatype.Identifier,
				ParentId = hasParent ? parentMetatype.MetatypeId : null,
				IdentifierPropertyType = hasParent ? parentMetatype.IdentifierPropertyType : null,
				ContentPropertyType = hasParent ? parentMetatype.ContentPropertyType : null,
				SourceOtherPropertyType = hasParent ? parentMetatype.SourceOtherPropertyType : null,
				ApproachAndReasonPropertyType = hasParent ? parentMetatype.ApproachAndReasonPropertyType : null,
				RemarksToAcceptancePropertyType = hasParent ? parentMetatype.RemarksToAcceptancePropertyType : null,
				PlannedWorkloadPropertyType = hasParent ? parentMetatype.PlannedWorkloadPropertyType : null,
				IsContentPropertyTypeFormatted = hasParent && parentMetatype.IsContentPropertyTypeFormatted,
				IsRemarksToAcceptancePropertyTypeFormatted = hasParent && parentMetatype.IsRemarksToAcceptancePropertyTypeFormatted,
				IsApproachAndReasonPropertyTypeFormatted = hasParent && parentMetatype.IsApproachAndReasonPropertyTypeFormatted,
				IsSourceOtherPropertyTypeFormatted = hasParent && parentMetatype.IsSourceOtherPropertyTypeFormatted,
				FilesPropertyType = hasParent ? parentMetatype.FilesPropertyType : null,
				BasicRequirementsPropertyType = hasParent ? parentMetatype.BasicRequirementsPropertyType : null,
				ContainsReqRshipPropertyType = hasParent ? parentMetatype.ContainsReqRshipPropertyType : null,
				StereoTypeInfo = GetStereoTypeInfo(session, stereoType)
			};

			PropertyTypeInfo basicProperty;
			// Identifier, workload and relationship slots keep only the source property type
			// identifier, while the text slots keep the whole PropertyTypeInfo together with its
			// formatted-text flag.
			if (GetMetatypeProperty(WrapperProperty.Id, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.IdentifierPropertyType = basicProperty.Identifier;
			}

			if (GetMetatypeProperty(WrapperProperty.Content, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.ContentPropertyType = basicProperty;
				importedMetatype.IsContentPropertyTypeFormatted = basicProperty.IsFormattedText;
			}

			if (GetMetatypeProperty(WrapperProperty.PlannedWorkload, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.PlannedWorkloadPropertyType = basicProperty.Identifier;
			}

			if (GetMetatypeProperty(WrapperProperty.ApproachAndReason, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.ApproachAndReasonPropertyType = basicProperty;
				importedMetatype.IsApproachAndReasonPropertyTypeFormatted = basicProperty.IsFormattedText;
			}

			if (GetMetatypeProperty(WrapperProperty.RemarksToAcceptance, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.RemarksToAcceptancePropertyType = basicProperty;
				importedMetatype.IsRemarksToAcceptancePropertyTypeFormatted = basicProperty.IsFormattedText;
			}

			if (GetMetatypeProperty(WrapperProperty.SourceOther, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.SourceOtherPropertyType = basicProperty;
				importedMetatype.IsSourceOtherPropertyTypeFormatted = basicProperty.IsFormattedText;
			}

			if (GetMetatypeProperty(WrapperProperty.RshFiles, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.FilesPropertyType = basicProperty.Identifier;
			}

			if (GetMetatypeProperty(WrapperProperty.RshBasicRequirements, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.BasicRequirementsPropertyType = basicProperty.Identifier;
			}

			if (GetMetatypeProperty(WrapperProperty.RshContains, mappedMetatype.Identifier, out basicProperty))
			{
				importedMetatype.ContainsReqRshipPropertyType = basicProperty.Identifier;
			}

			// Inherited property type identifiers are copied before the merges below add this
			// metatype's own, so the record lists the parent's entries first.
			if (parentMetatype != null)
			{
				foreach (long reqMetatypePropertyType in parentMetatype.MetatypePropertyTypes)
				{
					importedMetatype.MetatypePropertyTypes.Add(reqMetatypePropertyType);
				}
			}

			MergeEnumPropertyTypes(session, stereoType, importedMetatype, mergePriority);
			MergeSimplePropertyTypes(session, stereoType, importedMetatype);

			return importedMetatype;
		}

		/// <summary>
		/// Returns only the id when the stereotype has no state machine in the current project
		/// context; otherwise lists every state as name and id and sets DefaultState to the initial
		/// state's id, or null when there is none.
		/// </summary>
		private StereoTypeInfo GetStereoTypeInfo(RiaServices.RiaSession session, IStereoType stereoType)
		{
			StereoTypeInfo stereoTypeInfo = new StereoTypeInfo()
			{
				Id = stereoType.Id
			};

			IStateMachine stateMachine = stereoType.GetContextStateMachine(session, session.GetProject());
			if (stateMachine is null)
			{
				return stereoTypeInfo;
			}

			IList<IState> availableStates = stateMachine.States.OfType<IState>().ToList();
			foreach (IState state in availableStates)
			{
				stereoTypeInfo.AvailableStates.Add(new KeyValuePair<string, long>(state.Name, state.Id));
			}

			IState defaultState = stateMachine.GetInitialState();
			stereoTypeInfo.DefaultState = defaultState != null ? defaultState.Id : null;
			return stereoTypeInfo;
		}

		private void MergeEnumPropertyTypes(RiaServices.RiaSession session, IStereoType stereoType, ImportedMetatypeInfo importedMetatype, bool mergePriority)
		{
			// Names are read once before the loop and passed to each creation call in
			// MappingUtils.
			IList<string> reqPropertyTypeNames = MappingUtils.GetPropertyTypeNames(stereoType, session.GetContext());
			foreach (PropertyTypeInfo sourcePropertyType in EnumPropertyTypes.Where(i => MappingUtils.IsMetatypePropertyType(i, importedMetatype)))
			{
				// Enumerations without any values are skipped, so they are neither created on the
				// target nor recorded in PropertyTypeMap.
				if (sourcePropertyType.EnumValues.Count == 0)
				{
					continue;
				}

				ImportedPropertyTypeInfo importedPropertyType;
				// With mergePriority false TryMergePriority is not called at all; when it is
				// called and fails, the enum is matched or created like any other.
				if (!mergePriority || !TryMergePriority(session, sourcePropertyType, out importedPropertyType))
				{
					string name = sourcePropertyType.Name;
					bool isNewPropertyType = false;
					// Candidates are first filtered by name, then by whether their values can take
					// the source values; the first one left is reused.
					IEnumPropertyType enumPropertyType = stereoType.GetContextPropertyTypes(session.GetContext())
						.Where(i => MappingUtils.IsTargetEnumPropertyType(i, name)).ToList()
						.Where(i => MappingUtils.CanBeTargetEnumPropertyType(i, sourcePropertyType))
						.Select(propertyType => propertyType as IEnumPropertyType).FirstOrDefault();

					if (enumPropertyType is null)
					{
						isNewPropertyType = true;
						enumPropertyType = MappingUtils.CreateEnumPropertyType(stereoType, session, sourcePropertyType, reqPropertyTypeNames);
					}

					// MappingUtils.CreateEnumPropertyType may also return null; that source enum
					// is then skipped and left out of both maps.
					if (enumPropertyType is null)
					{
						continue;
					}

					importedPropertyType = MappingUtils.GetEnumPropertyTypeMapping(sourcePropertyType, enumPropertyType, isNewPropertyType);
				}

				PropertyTypeMap.Add(sourcePropertyType.Identifier, importedPropertyType);

				importedMetatype.MetatypePropertyTypes.Add(sourcePropertyType.Identifier);
			}
		}

		private bool TryMergePriority(RiaServices.RiaSession session, PropertyTypeInfo sourcePropertyType, out ImportedPropertyTypeInfo mappedPropertyType)
		{
			mappedPropertyType = null;

			// Both sides must have exactly four values: the target was checked in
			// SetPriorityPropertyType and the source is checked here.
			if (!PriorityPropertyType.HasValue || sourcePropertyType.EnumValues.Count != 4)
			{
				return false;
			}

			IEnumPropertyType targetPriority = session.Get<IEnumPropertyType>(PriorityPropertyType);
			if (targetPriority is null)
			{
				return false;
			}

			// try to map blue priority values (english and german)
			if (sourcePropertyType.Name == "Priority" && sourcePropertyType.EnumValues.All(i => PriorityEnglishMapping.Values.Contains(i.Name)))
			{
				mappedPropertyType = MergePriority(sourcePropertyType, targetPriority, PriorityEnglishMapping);
				return true;
			}

			// The German source property is named "Priorität" and must use the German value names,
			// such as "2 - hoch"; a source that fits neither language falls back to normal enum
			// merging.
			if (sourcePropertyType.Name == "Priorität" && sourcePropertyType.EnumValues.All(i => PriorityGermanMapping.Values.Contains(i.Name)))
			{
				mappedPropertyType = MergePriority(sourcePropertyType, targetPriority, PriorityGermanMapping);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reuses the existing target priority property type, so IsNew is false and no values are
		/// created; each target value is matched to one source value through the name table.
		/// </summary>
		private ImportedPropertyTypeInfo MergePriority(PropertyTypeInfo sourcePriority, IEnumPropertyType targetPriority, IDictionary<string, string> valueNameMapping)
		{
			ImportedPropertyTypeInfo importedPropertyType = new ImportedPropertyTypeInfo
			{
				MetaPropertyTypeId = sourcePriority.Identifier,
				PropertyTypeId = targetPriority.Id,
				IsNew = false,
				PropertyType = PropertyTypeType.PTT_ENUMPROPERTY,
				IsSameDefaultValue = true
			};

			long? defaultValueIdentifier = null;
			long? defaultEnumValueIdentifier = null;
			// Records the target's current default, which is compared below against the target
			// value that the source default maps to.
			if (targetPriority.DefaultValue != null && targetPriority.DefaultValue.ValueAsEnumValue != null)
			{
				defaultEnumValueIdentifier = targetPriority.DefaultValue.ValueAsEnumValue.Id;
			}

			foreach (IEnumPropertyTypeValue enumValue in targetPriority.Values)
			{
				string sourceName;
				// A target value whose name is not in the table, or whose mapped source name is
				// missing, aborts the whole merge with an exception and so rolls back the
				// transaction.
				if (!valueNameMapping.TryGetValue(enumValue.Name, out sourceName))
				{
					throw new InvalidOperationException("Value of Priority property type could not be mapped.");
				}

				PropertyTypeValueInfo mappedValue = sourcePriority.EnumValues.FirstOrDefault(i => i.Name == sourceName);
				if (mappedValue is null)
				{
					throw new InvalidOperationException("Value of Priority property type could not be mapped.");
				}

				importedPropertyType.EnumValuesMap.Add(mappedValue.Identifier, enumValue.Id);
				if (mappedValue.Identifier == sourcePriority.DefaultValue)
				{
					defaultValueIdentifier = enumValue.Id;
				}
			}

			// With IsNew fixed to false this check reduces to the default comparison. Example: the
			// source default maps to target id 7 while the target default is id 6, so the source
			// default is kept and IsSameDefaultValue becomes false; when neither has a default,
			// both are null and they count as the same.
			if (!importedPropertyType.IsNew && defaultValueIdentifier != defaultEnumValueIdentifier)
			{
				importedPropertyType.SourceDefaultValue = sourcePriority.DefaultValue;
				importedPropertyType.IsSameDefaultValue = false;
			}

			return importedPropertyType;
		}

		private void MergeSimplePropertyTypes(RiaServices.RiaSession session, IStereoType stereoType, ImportedMetatypeInfo importedMetatype)
		{
			IElement context = session.GetContext();
			IList<string> reqPropertyTypeNames = MappingUtils.GetPropertyTypeNames(stereoType, context);
			foreach (PropertyTypeInfo sourcePropertyType in SimplePropertyTypes.Where(i => MappingUtils.IsMetatypePropertyType(i, importedMetatype)))
			{
				PropertyTypeType mappedPropertyType;
				// Source types that MappingUtils.TryMapPropertyTypeType cannot map are skipped
				// without any log entry and never reach PropertyTypeMap.
				if (MappingUtils.TryMapPropertyTypeType((int)sourcePropertyType.Type, out mappedPropertyType))
				{
					bool isNewPropertyType = false;
					IPropertyType propertyType = stereoType.GetContextPropertyTypes(context)
						.FirstOrDefault(i => MappingUtils.IsTargetPropertyType<IPropertyType>(i, sourcePropertyType.Name, mappedPropertyType));
					if (propertyType is null)
					{
						isNewPropertyType = true;
						propertyType = MappingUtils.CreatePropertyType(stereoType, session, sourcePropertyType, mappedPropertyType, reqPropertyTypeNames);
					}

					if (propertyType is null)
					{
						continue;
					}
					ImportedPropertyTypeInfo importedPropertyType = MappingUtils.GetPropertyTypeMapping(sourcePropertyType, propertyType, mappedPropertyType, isNewPropertyType);

					PropertyTypeMap.Add(sourcePropertyType.Identifier, importedPropertyType);

					importedMetatype.MetatypePropertyTypes.Add(sourcePropertyType.Identifier);
				}
			}
		}

		/// <summary>
		/// Each slot holds every source property type found under the English or the German name,
		/// across all metatypes; GetMetatypeProperty later picks the one belonging to a given
		/// metatype.
		/// </summary>
		internal void InitializeDomainPropertyMap(IList<PropertyTypeInfo> reqPropertyTypes)
		{
			this.DomainPropertyMap = new Dictionary<WrapperProperty, IList<PropertyTypeInfo>>()
			{
				{ WrapperProperty.Id, reqPropertyTypes.GetAutoIdProperty("Number", "Nummer") },
				{ WrapperProperty.Content, reqPropertyTypes.GetTextProperty("Description", "Beschreibung") },
				{ WrapperProperty.SourceOther, reqPropertyTypes.GetTextProperty("Source", "Quelle") },
				{ WrapperProperty.ApproachAndReason, reqPropertyTypes.GetTextProperty("Solution", "Solution") },
				{ WrapperProperty.RemarksToAcceptance, reqPropertyTypes.GetTextProperty("TestComment", "TestComment") },
				{ WrapperProperty.PlannedWorkload, reqPropertyTypes.GetNumericProperty("Estimated Effort", "Planaufwand") },
				{ WrapperProperty.RshFiles, reqPropertyTypes.GetProductProperty("Attachments to Definition", "Anlagen zur Definition") },
				{ WrapperProperty.RshBasicRequirements, reqPropertyTypes.GetProductProperty("Basic Requirements", "Basisanforderungen") },
				{ WrapperProperty.RshContains, reqPropertyTypes.GetProductProperty("Story", "Story") }
			};
		}

		/// <summary>
		/// Returns false when the slot is absent or no property in it belongs to the metatype;
		/// DomainPropertyMap must already be set by InitializeDomainPropertyMap, or the lookup
		/// fails on null.
		/// </summary>
		private bool GetMetatypeProperty(WrapperProperty wrapperProperty, long metatypeIdentifier, out PropertyTypeInfo value)
		{
			value = null;
			IList<PropertyTypeInfo> basicProperties;
			if (this.DomainPropertyMap.TryGetValue(wrapperProperty, out basicProperties))
			{
				// If several properties in a slot belong to the same metatype, only the first one
				// in the list is used.
				PropertyTypeInfo basicProperty = basicProperties.FirstOrDefault(p => p.MetatypeIdentifier == metatypeIdentifier);
				if (basicProperty != null)
				{
					value = basicProperty;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Simple and enum lists are disjoint: EnumPropertyTypes is taken from the filtered list
		/// and SimplePropertyTypes is that list minus the enums.
		/// </summary>
		private IList<PropertyTypeInfo> SimplePropertyTypes { get; set; }
		private IList<PropertyTypeInfo> EnumPropertyTypes { get; set; }
		private IDictionary<WrapperProperty, IList<PropertyTypeInfo>> DomainPropertyMap { get; set; }
	}
}
