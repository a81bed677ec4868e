/*
 * Supports variant creation in the replication service: it loads entities, writes the selected
 * originals into an encrypted XMI file and reads that file back as variants, and builds the
 * filters and view data for the dialog that picks a variant's owner. The export and import helpers
 * share the file path: export writes the encrypted file, and import decrypts it, applies it as
 * variants and then deletes it. The filter builders choose filters by the original's kind
 * (activity, artifact, directory or file product, or other). CreateSelectVariantOwnerDialogData
 * turns the chosen filters into XML strings on the view data. The artifact branch also appends
 * stereotype hierarchy strings to a list the caller owns, and that same list is later stored on
 * the view data.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
	public partial class ReplicationService : IModelService
    {

        /// <summary>
        /// Loads an entity by id and returns it typed as T, unwrapping an
        /// AbstractDomainEntityWrapper to its inner instance so callers always get the domain
        /// object rather than the wrapper. A null session or id, or a query that finds nothing,
        /// throws instead of returning null; a found entity of a different type yields null through
        /// the as cast.
        /// </summary>
        private static T GetEntity<T>(RiaSession session, EntityId contextEntityId) where T : IElement
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (contextEntityId == null)
            {
                throw new System.ArgumentNullException("contextEntityId");
            }
            object element = EntityService.QueryEntity(session, contextEntityId);
            if (element == null)
            {
                throw new System.Exception("Entity is null.");
            }
            if (element is AbstractDomainEntityWrapper)
            {
                return (element as AbstractDomainEntityWrapper).GetInstance() as T;
            }
            return element as T;
        }

        /// <summary>
        /// Writes the given originals of a project as a partial XMI export into an encrypted file
        /// at xmiFilePath. The create-revision session data, if present, only switches a flag
        /// passed to the exporter. A project without a topmost Organization throws before anything
        /// is exported, and the Variant export type additionally runs an access check over the
        /// entities first.
        /// </summary>
        private static void ExportVariantOriginalEntities(RiaSession session, Project projectEntity, IList<IElement> originalEntities, string xmiFilePath, ExportType exportType = ExportType.Default)
        {
            CreateRevisionExtendedSessionData sessionData = null;
            bool hasCreateRevisionSessionData = session.TryGetExtendedSessionData<CreateRevisionExtendedSessionData>(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out sessionData);

            using (ExportImportEncryptedStream exportStream = new ExportImportEncryptedStream(xmiFilePath, ExportImportEncryptedStream.TransformType.Encrypt))
            {
                EntitiesExportImport entitiesExportImport = new EntitiesExportImport();
                // Maps each entity id, converted to long, to its runtime type; two entries with
                // the same id make Dictionary.Add throw.
                Dictionary<object, Type> selectedIds = new Dictionary<object, Type>();
                foreach (IElement element in originalEntities)
                {
                    selectedIds.Add(Convert.ToInt64(element.Id), element.GetType());
                }
                Organization segmentEntity = projectEntity.GetTopmostOrganization();
                if (segmentEntity == null)
                {
                    throw new Exception(string.Format("Export couldn't be performed, because top most Organization of Project '{0}' doesn't exist.", projectEntity.Name));
                }
                if (exportType == ExportType.Variant)
                {
                    ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfProjectEntitiesToExport(session, projectEntity, originalEntities);
                }
                XmiExportInfo exportInfo = new XmiExportInfo(projectEntity.Id, segmentEntity.Id, ExportContextKind.Project, selectedIds);
                // The -1 and false arguments are passed unchanged to the exporter; the stream is
                // flushed and closed when the using block ends.
                entitiesExportImport.ExportPartialProjectAsXmi(session, exportInfo, exportStream, hasCreateRevisionSessionData, -1, exportType, false);
            }
        }

        /// <summary>
        /// Decrypts the file written by ExportVariantOriginalEntities and applies it as new
        /// variants under the current project's topmost organization. The owner uuids, the
        /// original-to-owner map and the variant names are passed straight to ApplyCreateVariant,
        /// and VariantEntityPreSaveAction runs on each entity before it is saved.
        /// </summary>
        private static void ImportVariantOriginalEntities(RiaSession session, Project currentProjectEntity, IList<Guid> originalEntityOwnerUuids,
            IDictionary<string, object> originalEntityToOwnerMap, IDictionary<string, string> variantToNameMap, string xmiFilePath)
        {
            using (ExportImportEncryptedStream importStream = new ExportImportEncryptedStream(xmiFilePath, ExportImportEncryptedStream.TransformType.Decrypt))
            {
                try
                {
                    EntitiesExportImport entitiesExportImport = new EntitiesExportImport();
                    long targetOrganizationId = currentProjectEntity.GetTopmostOrganization().Id;

                    entitiesExportImport.ApplyCreateVariant(importStream, targetOrganizationId,
                        currentProjectEntity.Id, session, originalEntityOwnerUuids, originalEntityToOwnerMap, variantToNameMap, VariantEntityPreSaveAction);
                }
                finally
                {
                    // Closes the stream explicitly even if the import throws, so the file handle
                    // is released; the using block then disposes it as well.
                    importStream.Close();
                }
            }
            // Runs only after a successful import, because an exception leaves the method before
            // this line and the temporary file stays on disk.
            File.Delete(xmiFilePath);
        }

        /// <summary>
        /// Builds the type restriction for owner candidates: an Activity original may only be
        /// placed under an Activity, and any other original only under an IPackage. An original
        /// without an owner gets null, and the type is matched by EntityTypeName rather than by the
        /// runtime type.
        /// </summary>
        private Filter BuildTypeFilterForSelectVariantOwnerDialog(IElement originalEntity)
        {
            if (originalEntity.Owner == null)
            {
                return null;
            }

            Filter filter = new Filter();
            if (originalEntity.EntityTypeName == typeof(Activity).Name)
            {
                filter = BuildTypeFilterForSelectVariantOwnerDialogForActivity(filter);
            }
            else
            {
                filter = BuildTypeFilterForSelectVariantOwnerDialogForNonActivity(filter);
            }

            return filter;
        }

        private Filter BuildTypeFilterForSelectVariantOwnerDialogForNonActivity(Filter typeFilter)
        {
            // "*" as the collection name applies the IsOfType predicate to every element, whatever
            // collection it sits in.
            typeFilter.ContextType = typeof(IElement).FullName;
            typeFilter.CollectionName = "*";

            typeFilter.Condition = new PredicateCondition
            {
                Param = typeof(IPackage).FullName,
                PredicateType = "IsOfType"
            };
            return typeFilter;
        }

        private Filter BuildTypeFilterForSelectVariantOwnerDialogForActivity(Filter typeFilter)
        {
            typeFilter.ContextType = typeof(IElement).FullName;
            typeFilter.CollectionName = "*";
            
            typeFilter.Condition = new PredicateCondition
            {
                Param = typeof(Activity).FullName,
                PredicateType = "IsOfType"
            };
            return typeFilter;
        }

        /// <summary>
        /// Collects the stereotype filters for the owner dialog by original kind and, for kinds
        /// other than artifacts and products, appends the type filter from
        /// BuildTypeFilterForSelectVariantOwnerDialog. Returns null when the original has no owner.
        /// For artifacts, acceptedStereoTypeHierarchies is filled as a side effect.
        /// </summary>
        private List<Filter> BuildStereotypeAndTypeFilterForSelectVariantOwnerDialog(RiaSession session, IElement originalEntity,
            IList<string> acceptedStereoTypeHierarchies)
        {
            if (originalEntity.Owner == null)
            {
                return null;
            }
            List<Filter> filters = new List<Filter>();
            if (originalEntity is Activity)
            {
                // The activity builder returns null when the owning activity's stereotype has no
                // name; an empty list is used then, so only the type filter ends up in the result.
                filters = BuildStereotypeFilterForSelectVariantOwnerDialogForActivity(originalEntity.Owner) ?? new List<Filter>();
            }
            else if (originalEntity is Artifact)
            {
                foreach (Filter filter in BuildStereotypeFilterForSelectVariantOwnerDialogForArtifact(session, originalEntity.StereoType, acceptedStereoTypeHierarchies))
                {
                    filters.Add(filter);
                }
            }
            else if (originalEntity is DirectoryProduct || originalEntity is FileProduct)
            {
                foreach (Filter filter in BuildStereotypeFilterForSelectVariantOwnerDialogForProduct(originalEntity.StereoType.Name))
                {
                    filters.Add(filter);
                }
            }
            else
            {
                filters.Add(BuildStereotypeFilterForSelectVariantOwnerDialogForPackage(originalEntity.StereoType.Name));
            }

            // Artifacts and products carry their own type conditions in their stereotype filters,
            // so the generic type filter is added only for the remaining kinds.
            if (originalEntity.EntityTypeName != typeof(Artifact).Name && originalEntity.EntityTypeName != typeof(DirectoryProduct).Name 
                && originalEntity.EntityTypeName != typeof(FileProduct).Name)
            {
                filters.Add(BuildTypeFilterForSelectVariantOwnerDialog(originalEntity));
            }

            return filters;
        }

        /// <summary>
        /// Returns four filters for directory or file products, in this order: a type filter
        /// admitting IPackage or DirectoryProduct elements, then stereotype filters over the
        /// Packages, DirectoryProducts and SubDirectoryProducts collections. The stereotype
        /// parameter of all three is the DirectoryProduct type name, so the incoming stereotype
        /// name does not change the result.
        /// </summary>
        private IList<Filter> BuildStereotypeFilterForSelectVariantOwnerDialogForProduct(string stereoTypeName)
        {
            List<Filter> typeFilterList = new List<Filter>();

            Filter filterList = new Filter
            {
                ContextType = typeof(IPackage).FullName,
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    Param = typeof(DirectoryProduct).Name,
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn"
                }
            };
            Filter directoryProductCollString = new Filter
            {
                ContextType = typeof(IPackage).FullName,
                CollectionName = typeof(DirectoryProduct).Name + "s",
                Condition = new PredicateCondition
                {
                    Param = typeof(DirectoryProduct).Name,
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn"
                }
            };
            Filter subDirectoryProductCollString = new Filter
            {
                ContextType = typeof(DirectoryProduct).FullName,
                CollectionName = "Sub" + typeof(DirectoryProduct).Name + "s",
                Condition = new PredicateCondition
                {
                    Param = typeof(DirectoryProduct).Name,
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn"
                }
            };
            Filter packageCollString = new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*"
            };
            CombinedCondition combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                Param = typeof(IPackage).FullName,
                PredicateType = "IsOfType"
            });
            // The OR on the second sub-condition makes the combined condition accept elements that
            // are packages or directory products.
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                Param = typeof(DirectoryProduct).FullName,
                PredicateType = "IsOfType",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            packageCollString.Condition = combinedCondition;
            typeFilterList.Add(packageCollString);

            typeFilterList.Add(filterList);
            typeFilterList.Add(directoryProductCollString);
            typeFilterList.Add(subDirectoryProductCollString);
            return typeFilterList;
        }

        /// <summary>
        /// Builds an artifact's owner filters from the stereotypes allowed as its parents: one
        /// filter ORs an AnyElementInHierarchyHasStereotypeHierarchicalIdIn test for each allowed
        /// parent stereotype, and a second excludes Pattern elements. If no aggregation is found at
        /// any level of the stereotype chain, the combined condition stays empty.
        /// </summary>
        private IList<Filter> BuildStereotypeFilterForSelectVariantOwnerDialogForArtifact(RiaSession session, IStereoType contextStereoType,
            IList<string> acceptedStereoTypeHierarchies)
        {
            IList<Filter> typeFilterList = new List<Filter>();
            Filter packagecollectionString = new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*"
            };

            CombinedCondition combinedCondition = new CombinedCondition();
            foreach(KeyValuePair<string, IList<IStereoType>> parentStereoTypeEntries in GetAvailableStereoTypeAggregations(contextStereoType))
            {
                foreach(IStereoType parentStereoType in parentStereoTypeEntries.Value)
                {
                    combinedCondition.AddSubCondition(new PredicateCondition
                    {
                        Param = parentStereoType.HierarchicalSuperStereotypeId,
                        PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                        CombinationOperatorToPreviousCondition = Operator.OR
                    });

                    // Records each parent stereotype's hierarchy string in the caller's list once,
                    // so repeated parents do not add duplicates.
                    string stereoTypeHierarchy = parentStereoType.GetStereoTypeHierarchy(session);
                    if (!acceptedStereoTypeHierarchies.Contains(stereoTypeHierarchy))
                    {
                        acceptedStereoTypeHierarchies.Add(stereoTypeHierarchy);
                    }
                }
            }
            packagecollectionString.Condition = combinedCondition; ;

            Filter artifactCollectionString = new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    Param = typeof(Pattern).FullName,
                    PredicateType = "IsOfType",
                    Negate = true
                }
            };

            typeFilterList.Add(packagecollectionString);
            typeFilterList.Add(artifactCollectionString);
            return typeFilterList;
        }

        /// <summary>
        /// Finds the parent stereotypes that may aggregate the given stereotype, grouped by their
        /// Objectif type name, and skips Pattern parents. It starts at the stereotype itself and
        /// walks up through SuperStereotype, and it stops at the first level that yields any entry,
        /// so inherited aggregations count only when closer levels give none. Within each type only
        /// the most general stereotypes are kept.
        /// </summary>
        private static IDictionary<string, IList<IStereoType>> GetAvailableStereoTypeAggregations(IStereoType stereoType)
        {
            string patternTypeName = typeof(Pattern).FullName;
            IDictionary<string, IList<IStereoType>> parentStereoTypeEntries = new Dictionary<string, IList<IStereoType>>();

            for (IStereoType stereoTypeItem = stereoType; stereoTypeItem != null; stereoTypeItem = stereoTypeItem.SuperStereotype)
            {
                foreach (StereoTypeAggregation stereoTypeAggregation in stereoTypeItem.ParentElementStereoTypeAggregations)
                {
                    IStereoType parentStereoType = stereoTypeAggregation.ParentElementStereoType;
                    string parentTypeName = parentStereoType.GetObjectifType();
                    if (parentTypeName == patternTypeName)
                    {
                        continue;
                    }

                    IList<IStereoType> parentStereoTypes;
                    if (!parentStereoTypeEntries.TryGetValue(parentTypeName, out parentStereoTypes))
                    {
                        parentStereoTypeEntries.Add(parentTypeName, new List<IStereoType>() { parentStereoType });
                        continue;
                    }

                    // Skips a new parent whose hierarchical id starts with an id already kept,
                    // which also covers an exact duplicate. With "ab" already kept, an incoming
                    // "abc" is dropped.
                    if (parentStereoTypes.Any(s => IsSubStereoType(parentStereoType, s)))
                    {
                        continue;
                    }

                    // Takes a snapshot with ToList before removing items, because removing from
                    // the list while Where is enumerating it would throw. With "abc" kept and "ab"
                    // arriving, "abc" is removed and "ab" added.
                    foreach (IStereoType s in parentStereoTypes.Where(a => IsSubStereoType(a, parentStereoType)).ToList())
                    {
                        parentStereoTypes.Remove(s);
                    }
                    parentStereoTypes.Add(parentStereoType);
                }
                if (parentStereoTypeEntries.Any())
                {
                    break;
                }
            }
            return parentStereoTypeEntries;
        }

        /// <summary>
        /// Counts a stereotype as a sub-stereotype of the target when its hierarchical id starts
        /// with the target's id, so equal ids also count.
        /// </summary>
        private static bool IsSubStereoType(IStereoType stereoTypeToCheck, IStereoType targetStereoType)
        {
            return stereoTypeToCheck.HierarchicalSuperStereotypeId.StartsWith(targetStereoType.HierarchicalSuperStereotypeId);
        }

        /// <summary>
        /// For packages and other kinds, admits an owner candidate in the Packages collection when
        /// any element in its hierarchy carries the original's stereotype name.
        /// </summary>
        private Filter BuildStereotypeFilterForSelectVariantOwnerDialogForPackage(string stereoTypeName)
        {
            Filter packagecollString = new Filter
            {
                ContextType = typeof(IPackage).FullName,
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    Param = stereoTypeName,
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn"
                }
            };
            return packagecollString;
        }

        /// <summary>
        /// Uses the owner's stereotype name when the owner is itself an Activity and the plain
        /// "Activity" name otherwise. Both the ChildActivities and RootActivities collections are
        /// filtered with that name, and null is returned when an Activity owner's stereotype has no
        /// name.
        /// </summary>
        private List<Filter> BuildStereotypeFilterForSelectVariantOwnerDialogForActivity(IElement owner)
        {
            string stereoTypeName = typeof(Activity).Name;
            if (owner.EntityTypeName == typeof(Activity).Name)
            {
                if (owner.StereoType.Name == null)
                {
                    return null;
                }
                stereoTypeName = owner.StereoType.Name;
            }

            Filter childActivityCollString = new Filter
            {
                ContextType = typeof(Activity).FullName,
                CollectionName = "ChildActivities",
                Condition = new PredicateCondition
                {
                    Param = stereoTypeName,
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn"
                }
            };
            Filter rootActivityCollString = new Filter
            {
                ContextType = typeof(Activity).FullName,
                CollectionName = "RootActivities",
                Condition = new PredicateCondition
                {
                    Param = stereoTypeName,
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn"
                }
            };

            return new List<Filter>() { childActivityCollString, rootActivityCollString };
        }

        /// <summary>
        /// Builds the owner-selection view data for the current project. It derives the variant's
        /// default name and two placement flags from the original, then gates each flag with a
        /// rights check. contextEntity may be a wrapper or the element itself, and filter is
        /// enumerated twice, once for the query and once for the XML copy.
        /// </summary>
        private SelectVariantOwnerDialogData CreateSelectVariantOwnerDialogData(RiaSession session, object contextEntity, IEnumerable<Filter> filter, List<string> acceptedStereoTypeHierarchies)
        {
            IElement element;
            if (contextEntity is AbstractDomainEntityWrapper)
            {
                element = (contextEntity as AbstractDomainEntityWrapper).GetInstance() as IElement;
            }
            else
            {
                element = contextEntity as IElement;
            }

            // Stays true unless the original is none of Activity, IPackage or IDomainElement and
            // the context entity is a DirectoryProduct with a non-null Extension.
            bool firstOriginalAtProjectLevel = true;
            bool originalEntityIsEntityOnProjectLevel = false;
            string variantName = element.Name;

            Activity activity = element as Activity;
            if (activity != null)
            {
                // True when the activity's ParentAsProject is null; the package branch below sets
                // the flag the same way.
                originalEntityIsEntityOnProjectLevel = activity.ParentAsProject == null;
                variantName = activity.Name;
            }
            else
            {
                IPackage package = element as IPackage;
                if (package != null)
                {
                    originalEntityIsEntityOnProjectLevel = package.ParentAsProject == null;
                    variantName = package.Name;
                }
                else
                {
                    IDomainElement domainElement = element as IDomainElement;
                    if (domainElement != null)
                    {
                        variantName = domainElement.Name;
                    }
                    else
                    {
                        DirectoryProduct directoryProduct = contextEntity as DirectoryProduct;
                        firstOriginalAtProjectLevel = directoryProduct == null || directoryProduct.Extension == null;
                    }
                }
            }

            Project currentProject = session.GetProject();
            // The project is checked before the view data is queried, so a session without a
            // project fails here with an explicit message.
            if(currentProject == null)
            {
                throw new Exception("Instance of current project is null.");
            }

            SelectVariantOwnerDialogData viewData = ViewDataServiceFactory.QueryViewData<SelectVariantOwnerDialogData>(session, currentProject,
                ViewDataProvideKind.CreatedAndCommited, filter);
            // Stores the filters as XML strings on the view data, in the order the builders
            // produced them.
            viewData.Filter = filter.Select(f => f.ToXml()).ToList();

            viewData.CanHaveSameOwner = firstOriginalAtProjectLevel && CheckRequiredElementRight(session, element.Owner);
            // Pre-selects keeping the original's owner whenever that option is allowed.
            viewData.SameOwner = viewData.CanHaveSameOwner;

            // The project is offered as owner only if the flag from the type checks above is set
            // and the rights check passes on the current project.
            viewData.CanHaveProjectAsOwner = originalEntityIsEntityOnProjectLevel && CheckRequiredElementRight(session, currentProject);
            viewData.VariantName = variantName;
            viewData.AcceptedStereoTypeHierarchies = acceptedStereoTypeHierarchies;

            return viewData;
        }
    }
}
