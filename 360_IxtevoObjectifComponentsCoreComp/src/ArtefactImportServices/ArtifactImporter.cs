/*
 * Imports artifacts and artifact relationships by specialising the generic artefact importer for
 * IElement. Init must run first. It stores the session, context, options and a fresh log. It
 * narrows the cached stereotypes to the branch of the chosen default stereotype and resolves
 * reflection handles for the matching entity class. It then builds lookups of existing elements,
 * keyed by identifier and, when another identifier property is used, by name within the target
 * owner. These lookups, the stereotype cache and the PropertyInfo fields are inherited fields that
 * the later matching and CreateArtefactInstance work with.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    public class ArtifactImporter : ArtefactImporterBase<IElement, IElement>
    {
        /// <summary>
        /// Handles no artefact-specific properties: every call reports the property as not set and
        /// the value as unchanged.
        /// </summary>
        protected override bool SetArtefactSpecificProperty(IElement artefact, string propertyName, string valueAsString, out bool valueChanged, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            valueChanged = false;
            return false;
        }

        /// <summary>
        /// Concatenates the sub-stereotypes of the global Artifact and ArtifactRelationship
        /// stereotypes that apply in the current project or organization, without removing
        /// duplicates. Session and ContextProjectOrOrganization must already be set, which is why
        /// Init assigns them before calling this.
        /// </summary>
        protected override IList<IStereoType> GetAvailableStereotypes()
        {
            var artefactStereotype = Session.GetGlobalStereoTypeByType(typeof (Artifact));
            var artifactRelationshipStereotype = Session.GetGlobalStereoTypeByType(typeof(ArtifactRelationship));
            var res = new List<IStereoType>();
            res.AddRange(artefactStereotype.GetAllSubStereoTypesForContext(Session, ContextProjectOrOrganization));
            res.AddRange(artifactRelationshipStereotype.GetAllSubStereoTypesForContext(Session, ContextProjectOrOrganization));
            return res;
        }

        public override void Init(RiaSession session, CultureInfo importingDataCultureInfo, string artefactIdentifierPropertyName,
            IElement targetOwnerForNewArtefacts, WorkloadUnit workloadUnit, bool createNewArtefacts, bool changeExistingArtefacts, string defaultStereoTypeForNewArtefacts)
        {
            // Session and context are assigned first because the font lookup,
            // GetAvailableStereotypes and InitArtefactPropertyTypes all read them.
            Session = session;
            ContextProjectOrOrganization = session.GetContextOrDefault();
            DefaultFont = DefaultFontService.GetDefaultFontForContext(Session, ContextProjectOrOrganization);

            ArtefactIdentifierPropertyName = artefactIdentifierPropertyName;
            TargetOwnerForNewArtefacts = targetOwnerForNewArtefacts;
            WorkloadUnit = workloadUnit;
            CreateNewArtefacts = createNewArtefacts;
            ChangeExistingArtefacts = changeExistingArtefacts;
            ImportingDataCultureInfo = importingDataCultureInfo;
            // Each Init starts a new log, so entries from an earlier import are not carried into
            // this one.
            ArtefactImportLog = new ArtefactImportLog();
            ArtefactStereoTypesCache = GetAvailableStereotypes();

            if (!string.IsNullOrEmpty(defaultStereoTypeForNewArtefacts))
            {
                // Looks the default stereotype up by exact name among the available ones; the
                // first match wins.
                DefaultStereoTypeForNewArtefacts = ArtefactStereoTypesCache.FirstOrDefault(asc => asc.Name == defaultStereoTypeForNewArtefacts);
                // Keeps only stereotypes on the same branch as the default one, by plain string
                // prefix comparison of hierarchical ids in both directions. For example, with a
                // default id "1.4", both "1.4.2" (a descendant) and "1" (an ancestor) are kept,
                // while "1.5" is dropped.
                ArtefactStereoTypesCache = ArtefactStereoTypesCache
                    .Where(stereo=> stereo.HierarchicalSuperStereotypeId.StartsWith(DefaultStereoTypeForNewArtefacts.HierarchicalSuperStereotypeId) || DefaultStereoTypeForNewArtefacts.HierarchicalSuperStereotypeId.StartsWith(stereo.HierarchicalSuperStereotypeId))
                    .ToList();
                var objectifType = DefaultStereoTypeForNewArtefacts.GetObjectifType();
                // Relationships can only be updated, never created, which matches
                // CreateArtefactInstance returning null for this type.
                if (objectifType == typeof(ArtifactRelationship).FullName)
                    CreateNewArtefacts = false;
                if (objectifType == typeof(Artifact).FullName)
                {
                    // Collects every stereotype allowed as a parent of the default artifact
                    // stereotype, including their sub-stereotypes, so the chosen target owner can
                    // be checked against them.
                    var parentStereoTypesOfSelectedartefacts = DefaultStereoTypeForNewArtefacts.ParentElementStereoTypeAggregations
                        .SelectMany(aggr => aggr.ParentElementStereoType.GetStereoTypeWithAllSubStereoTypes(session,ContextProjectOrOrganization));
                    if (!parentStereoTypesOfSelectedartefacts.Any() || !parentStereoTypesOfSelectedartefacts.Contains(TargetOwnerForNewArtefacts.StereoType))
                    {
                        // Init aborts when no parent stereotype is configured at all, or when the
                        // target owner's stereotype is not among the allowed parents.
                        throw new Exception("_MESSAGE_|SelectedTargetElementIsNotValidDueToStereotypeConfiguration");
                    }
                    
                }
            }

            // Runs only after DefaultStereoTypeForNewArtefacts is set, because it picks the
            // reflected entity class from that stereotype.
            InitArtefactPropertyTypes();

            IEnumerable<IElement> existingArtefactsInContext = new List<IElement>();

            _existingArtefactsInContextByIdentifier = new Dictionary<string, IElement>();
              
            if (DefaultStereoTypeForNewArtefacts.GetObjectifType() == typeof(Artifact).FullName)
            {
                // Loads every Artifact whose HierarchicalOwnerId starts with the current context's
                // id, which is the whole subtree below the context. The distinct-root transformer
                // drops duplicate root entities that NHibernate can return from joins.
                var sessionCriteria = session.GetNHibernateSession().CreateCriteria<Artifact>();
                sessionCriteria.SetResultTransformer(new DistinctRootEntityResultTransformer());
                sessionCriteria.Add(Restrictions.Like("HierarchicalOwnerId", session.GetContext().HierarchicalOwnerId + "%"));
                existingArtefactsInContext = sessionCriteria.List<Artifact>();
            }
            else if (DefaultStereoTypeForNewArtefacts.GetObjectifType() == typeof(ArtifactRelationship).FullName)
            {
                var sessionCriteria = session.GetNHibernateSession().CreateCriteria<ArtifactRelationship>();
                sessionCriteria.SetResultTransformer(new DistinctRootEntityResultTransformer());
                sessionCriteria.Add(Restrictions.Like("HierarchicalOwnerId", session.GetContext().HierarchicalOwnerId + "%"));
                existingArtefactsInContext = sessionCriteria.List<ArtifactRelationship>();
            }

            // Only elements on the default stereotype's branch, by the same two-way prefix test,
            // become candidates for matching by identifier.
            foreach (var existingArtefact in existingArtefactsInContext)
            {
                if (existingArtefact.StereoType.HierarchicalSuperStereotypeId.StartsWith(DefaultStereoTypeForNewArtefacts.HierarchicalSuperStereotypeId) || DefaultStereoTypeForNewArtefacts.HierarchicalSuperStereotypeId.StartsWith(existingArtefact.StereoType.HierarchicalSuperStereotypeId))
                {
                    // Uses indexer assignment rather than Add, so when two elements yield the same
                    // identifier the one read later replaces the earlier one instead of throwing.
                    _existingArtefactsInContextByIdentifier[GetArtefactIdentifier(existingArtefact)] = existingArtefact;
                }
            }

            // The by-name lookup inside the target owner is built only when rows are not matched
            // by the built-in Identifier property.
            if (artefactIdentifierPropertyName != "Identifier")
            {
                // Grouping by name and keeping the first element of each group makes the names
                // unique, so ToDictionary cannot fail on siblings that share a name.
                _existingArtefactsInTargetOwnerByName =
                    GetArtefactsOfOwner(session, targetOwnerForNewArtefacts).GroupBy(GetArtefactName, (key, values) => values.FirstOrDefault())
                        .ToDictionary(GetArtefactName, artefact => artefact);
            }
        }

        /// <summary>
        /// Lazily yields the owner's direct children whose stereotype lies on the default
        /// stereotype's branch. It reads DefaultStereoTypeForNewArtefacts, so it depends on Init
        /// having set it.
        /// </summary>
        protected override IEnumerable<IElement> GetArtefactsOfOwner(RiaSession session, IElement targetOwnerForNewArtefacts)
        {
            foreach (var ownedElement in targetOwnerForNewArtefacts.OwnedElements)
            {
                if (ownedElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(DefaultStereoTypeForNewArtefacts.HierarchicalSuperStereotypeId) || DefaultStereoTypeForNewArtefacts.HierarchicalSuperStereotypeId.StartsWith(ownedElement.StereoType.HierarchicalSuperStereotypeId))
                {
                    yield return ownedElement;
                }
            }
        }

        protected override void InitArtefactPropertyTypes()
        {
            // The flag is set only when one of the two branches below matched. For any other
            // stereotype the method leaves every field untouched, and a later call tries again.
            if (_areArtefactPropertyTypesInitialized)
            {
                return;
            }

            var artefactStereotype = Session.GetGlobalStereoTypeByType(typeof (Artifact));
            var artifactRelationshipStereotype = Session.GetGlobalStereoTypeByType(typeof (ArtifactRelationship));

            if (DefaultStereoTypeForNewArtefacts.IsStereotypeOrSubStereotypeOf(artefactStereotype))
            {
                _namePropertyInfo = typeof (Artifact).GetProperty("Name", typeof (string));
                _idPropertyInfo = typeof (Artifact).GetProperty("Id", typeof (long));
                _stereoTypePropertyInfo = typeof (Artifact).GetProperty("StereoType", typeof (IStereoType));
                _identifierPropertyInfo = typeof (Artifact).GetProperty("Identifier", typeof (string));
                _ownerPropertyInfo = typeof (Artifact).GetProperty("Owner", typeof (IElement));
                // If the entity exposes no Owner property of type IElement, the owner is reached
                // through an Instance property instead.
                if (_ownerPropertyInfo == null)
                {
                    _instancePropertyInfo = typeof (Artifact).GetProperty("Instance", typeof (IDomainElement));
                    if (_instancePropertyInfo != null)
                    {
                        _ownerPropertyInfo = typeof (IDomainElement).GetProperty("Owner", typeof (IElement));
                    }
                }
                // An empty Type array selects the parameterless Validate overload.
                _validateMethodInfo = typeof (Artifact).GetMethod("Validate", new Type[0]);

                _areArtefactPropertyTypesInitialized = true;
            }
            else if (DefaultStereoTypeForNewArtefacts.IsStereotypeOrSubStereotypeOf(artifactRelationshipStereotype))
            {
                _namePropertyInfo = typeof(ArtifactRelationship).GetProperty("Name", typeof(string));
                _idPropertyInfo = typeof(ArtifactRelationship).GetProperty("Id", typeof(long));
                _stereoTypePropertyInfo = typeof(ArtifactRelationship).GetProperty("StereoType", typeof(IStereoType));
                _identifierPropertyInfo = typeof(ArtifactRelationship).GetProperty("Identifier", typeof(string));
                _ownerPropertyInfo = typeof(ArtifactRelationship).GetProperty("Owner", typeof(IElement));
                if (_ownerPropertyInfo == null)
                {
                    _instancePropertyInfo = typeof(ArtifactRelationship).GetProperty("Instance", typeof(IDomainElement));
                    if (_instancePropertyInfo != null)
                    {
                        _ownerPropertyInfo = typeof(ArtifactRelationship).GetProperty("Owner", typeof(IElement));
                    }
                }
                _validateMethodInfo = typeof(ArtifactRelationship).GetMethod("Validate", new Type[0]);

                _areArtefactPropertyTypesInitialized = true;
            }

        }

        /// <summary>
        /// Artifacts are instantiated fresh; relationships yield null, since Init has already
        /// disabled creation for them; any other type stored on the default stereotype throws.
        /// </summary>
        protected override IElement CreateArtefactInstance(RiaSession session)
        {
            var objectifType = DefaultStereoTypeForNewArtefacts.GetObjectifType();
            if (objectifType == typeof (Artifact).FullName)
                return new Artifact();
            if (objectifType == typeof(ArtifactRelationship).FullName)
                return null;
            throw new Exception("Not supported type");
        }
    }
}
