/*
 * Imports spreadsheet rows one at a time into domain artefacts of type TArtefact, matching each
 * row to an existing artefact or creating a new one under a target owner. Init must run first: it
 * stores the session and settings, resolves the stereotypes, caches reflection handles for the
 * Name, Id, StereoType, Identifier, Owner and Validate members, and loads the existing artefacts
 * of the context into lookup tables. Each ImportArtefact call picks the match mode (Identifier or
 * Name) and decides between skip, update and insert. It then writes the row's columns through
 * subclass hooks or stereotype property types, validates, saves and records the outcome in a log
 * entry appended to ArtefactImportLog. Across calls, the importer shares the record of imported
 * keys, a state machine cache and the lookup tables built by Init, and subclasses add
 * artefact-specific columns and hooks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    /// <summary>
    /// TArtefact is either an IElement with a public parameterless constructor or an
    /// IDomainEntityWrapper built from a session (and optionally a domain element); for other types
    /// the factory and instance accessors throw. TOwner is the element new artefacts are attached
    /// to.
    /// </summary>
    public abstract class ArtefactImporterBase<TArtefact, TOwner>: IArtefactImporter
        where TArtefact : class
        where TOwner : IElement
    {
        #region protected fields

        /// <summary>
        /// Null until Init runs; ImportArtefact throws while it is still null, so Init is the
        /// required first call.
        /// </summary>
        protected RiaSession Session;

        /// <summary>
        /// Record of rows saved so far: the key is the identifier in Identifier mode and the name
        /// otherwise, and the value is the artefact Id read after saving. Init does not clear it,
        /// so reusing an instance keeps blocking keys from earlier imports.
        /// </summary>
        protected readonly Dictionary<string, long> ImportedArtefactsByIdentifier = new Dictionary<string, long>();

        /// <summary>
        /// Global stereotype registered for TArtefact; it is the root of ArtefactStereoTypesCache
        /// and the fallback when a StereoType cell names an unknown stereotype. When it is null,
        /// the cache stays empty.
        /// </summary>
        protected IStereoType ArtefactDefaultStereoType;

        /// <summary>
        /// Used only when a row has no StereoType value; stays null when Init got no name or no
        /// cached stereotype has that name.
        /// </summary>
        protected IStereoType DefaultStereoTypeForNewArtefacts;

        /// <summary>
        /// Name of Identifier or Name
        /// </summary>
        protected string ArtefactIdentifierPropertyName;

        protected TOwner TargetOwnerForNewArtefacts;
        /// <summary>
        /// Context used for property type lookups, property reads and writes, and the default font.
        /// </summary>
        protected IElement ContextProjectOrOrganization;

        /// <summary>
        /// Stereotypes available for lookup by name: the default stereotype with all its
        /// sub-stereotypes, refilled by Init.
        /// </summary>
        protected IList<IStereoType> ArtefactStereoTypesCache = new List<IStereoType>();

        /// <summary>
        /// Font applied when plain-text large string values are converted to RTF in
        /// SetArtefactProperties.
        /// </summary>
        protected FontViewData DefaultFont;

        /// <summary>
        /// All TArtefact artefacts under the context's hierarchy, keyed by identifier. Init builds
        /// it once, and it is not extended when rows insert new artefacts, so duplicates within a
        /// run are caught by ImportedArtefactsByIdentifier instead. When storage holds repeated
        /// identifiers, the last one loaded wins.
        /// </summary>
        protected Dictionary<string, TArtefact> _existingArtefactsInContextByIdentifier;
        /// <summary>
        /// Artefacts of the target owner keyed by name; filled only when matching is not by
        /// Identifier. With repeated names, the first one found is kept.
        /// </summary>
        protected Dictionary<string, TArtefact> _existingArtefactsInTargetOwnerByName = new Dictionary<string, TArtefact>();

        #endregion

        #region protected property accessors

        /// <summary>
        /// Set by InitArtefactPropertyTypes so the reflection lookups happen once per importer
        /// instance.
        /// </summary>
        protected bool _areArtefactPropertyTypesInitialized;

        /// <summary>
        /// Links Name property of TArtefact instance to _namePropertyInfo. Returns string
        /// </summary>
        protected PropertyInfo _namePropertyInfo;

        /// <summary>
        /// Links Id property of TArtefact instance to _idPropertyInfo. Returns long
        /// </summary>
        protected PropertyInfo _idPropertyInfo;

        /// <summary>
        /// Links StereoType property of TArtefact instance to _stereoTypePropertyInfo. Returns IStereoType
        /// </summary>
        protected PropertyInfo _stereoTypePropertyInfo;

        /// <summary>
        /// Links Identifier property of TArtefact instance to _identifierPropertyInfo. Returns string
        /// </summary>
        protected PropertyInfo _identifierPropertyInfo;

        /// <summary>
        /// Links Instance property of TArtefact. Is Not Null when _ownerPropertyInfo not found.
        /// </summary>
        protected PropertyInfo _instancePropertyInfo;

        /// <summary>
        /// Links Owner property of TArtefact instance to _ownerPropertyInfo. When _instancePropertyInfo is not null, it links Owner property of _instancePropertyInfo instance to _ownerPropertyInfo. Returns IElement
        /// </summary>
        protected PropertyInfo _ownerPropertyInfo;

        /// <summary>
        /// Links Validate method of TArtefact instance to Validate.
        /// </summary>
        protected MethodInfo _validateMethodInfo;

        #endregion

        /// <summary>
        /// Context state machine cached per stereotype Id. A null result is cached too, so
        /// stereotypes without a state machine are not looked up again.
        /// </summary>
        private readonly Dictionary<long, IStateMachine> _stateMachinesByStereoTypeId = new Dictionary<long, IStateMachine>();

        /// <summary>
        /// Named after the interface, so all importer subclasses log under one logger name.
        /// </summary>
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(IArtefactImporter));

        #region IArtefactImporter implementation

        public Type ArtefactType => typeof(TArtefact);

        /// <summary>
        /// Unit of the sheet's effort figures; CalculateWorkloadFromString converts with it.
        /// </summary>
        public WorkloadUnit WorkloadUnit { get; set; }

        public bool CreateNewArtefacts { get; set; }

        public bool ChangeExistingArtefacts { get; set; }

        /// <summary>
        /// Replaced by a new empty log on each Init; each ImportArtefact call that passes the
        /// Session check appends one entry.
        /// </summary>
        public ArtefactImportLog ArtefactImportLog { get; set; }
        /// <summary>
        /// Culture used to parse numbers, dates and workload figures from the sheet.
        /// </summary>
        public CultureInfo ImportingDataCultureInfo { get; set; }

        #endregion

        /// <summary>
        /// Subclass hook for artefact-specific columns. Return true when the column was handled, so
        /// the generic stereotype property handling is skipped, and set valueChanged when the
        /// artefact really changed, which turns Unchanged into Updated. Returning false passes the
        /// column on.
        /// </summary>
        protected abstract bool SetArtefactSpecificProperty(TArtefact artefact, string propertyName, string valueAsString, out bool valueChanged,
            ref ArtefactImportLogEntry artefactImportLogEntry);

        /// <summary>
        /// True for any non-empty property name, so it also holds when matching is by Name; only
        /// the value Identifier selects identifier matching.
        /// </summary>
        protected bool IsArtefactWithIdentifier => !string.IsNullOrEmpty(ArtefactIdentifierPropertyName);

        /// <param name="session"></param>
        /// <param name="importingDataCultureInfo"></param>
        /// <param name="artefactIdentifierPropertyName">Name of Identifier or Name</param>
        /// <param name="targetOwnerForNewArtefacts">New Entities will be added to this Owner</param>
        /// <param name="workloadUnit">The unit that was used for the Effort values in the Excel data,
        /// will be used to convert the effort to ticks for internal representation</param>
        /// <param name="createNewArtefacts">Should new artefacts be created. True - new artefacts will be created. False - No new artefacts will be created.</param>
        /// <param name="changeExistingArtefacts">Should existing artefacts be changed (updated). True - existing artefacts will be updated. False - Existing artefacts will not be updated.</param>
        /// <param name="defaultStereoTypeForNewArtefacts">Set New Artefact StereoType if it is not set in Excel</param>
        public virtual void Init(
            RiaSession session,
            CultureInfo importingDataCultureInfo,
            string artefactIdentifierPropertyName,
            TOwner targetOwnerForNewArtefacts,
            WorkloadUnit workloadUnit,
            bool createNewArtefacts,
            bool changeExistingArtefacts,
            string defaultStereoTypeForNewArtefacts)
        {
            // Session and context are stored first because GetAvailableStereotypes and the later
            // queries read them.
            Session = session;
            ContextProjectOrOrganization = session.GetContextOrDefault();
            DefaultFont = session.GetDefaultFontForContext(ContextProjectOrOrganization);

            ArtefactIdentifierPropertyName = artefactIdentifierPropertyName;
            TargetOwnerForNewArtefacts = targetOwnerForNewArtefacts;
            WorkloadUnit = workloadUnit;
            CreateNewArtefacts = createNewArtefacts;
            ChangeExistingArtefacts = changeExistingArtefacts;
            ImportingDataCultureInfo = importingDataCultureInfo;

            // A fresh log per Init, so entries from an earlier run are dropped.
            ArtefactImportLog = new ArtefactImportLog();

            ArtefactDefaultStereoType = session.TryGetGlobalStereoTypeByType(typeof(TArtefact));
            // Must follow the assignments of ArtefactDefaultStereoType, Session and the context,
            // since GetAvailableStereotypes reads all three.
            ArtefactStereoTypesCache = GetAvailableStereotypes();

            if (!string.IsNullOrEmpty(defaultStereoTypeForNewArtefacts))
            {
                // Matched by exact name. With no match, rows without a StereoType value keep
                // whatever stereotype the artefact has; a new artefact then has none and fails the
                // checks in ImportArtefact.
                DefaultStereoTypeForNewArtefacts = ArtefactStereoTypesCache.FirstOrDefault(asc => asc.Name == defaultStereoTypeForNewArtefacts);
            }

            // Must run before the loading loop below, which reads identifiers through the cached
            // reflection handles.
            InitArtefactPropertyTypes();

            _existingArtefactsInContextByIdentifier = new Dictionary<string, TArtefact>();

            IEnumerable<TArtefact> allArtefactsOfContext;
            // Plain entity types are queried directly. Wrapper types are stored as generic domain
            // elements, found by SubtypeName equal to the full type name, and then wrapped.
            if (!typeof(AbstractDomainEntityWrapper).IsAssignableFrom(typeof(TArtefact)))
            {
                // Like on HierarchicalOwnerId with a trailing % selects everything whose owner
                // path starts with the context's path, that is, the context and everything below
                // it. DistinctRootEntity collapses the repeated root rows that the joined fetch of
                // DomainElementProperties returns.
                var criteria = session.GetNHibernateSession().CreateCriteria<TArtefact>().
                    SetResultTransformer(Transformers.DistinctRootEntity).
                    Add(Restrictions.Like("HierarchicalOwnerId", session.GetContext().HierarchicalOwnerId + "%"));

                // Join fetch loads the artefacts' properties in the same query.
                criteria.SetFetchMode("DomainElementProperties", FetchMode.Join);

                allArtefactsOfContext = criteria.List<TArtefact>();
            }
            else
            {
                var criteria = session.GetNHibernateSession().CreateCriteria<IDomainElement>().
                    SetResultTransformer(Transformers.DistinctRootEntity).
                    Add(Restrictions.Like("HierarchicalOwnerId", session.GetContext().HierarchicalOwnerId + "%")).
                    Add(Restrictions.Eq("SubtypeName", typeof(TArtefact).FullName));

                criteria.SetFetchMode("DomainElementProperties", FetchMode.Join);

                // Select is lazy; the wrappers are created while the loop below enumerates it.
                allArtefactsOfContext = criteria.List<IDomainElement>().Select(de => CreateArtefactInstance(session, de));
            }

            foreach (var artefact in allArtefactsOfContext)
            {
                // The indexer overwrites a repeated identifier instead of throwing. This needs
                // TArtefact to expose an Identifier unless GetArtefactIdentifier is overridden.
                _existingArtefactsInContextByIdentifier[GetArtefactIdentifier(artefact)] = artefact;
            }

            // The name table is needed only when rows are matched by name, which includes an empty
            // property name.
            if (artefactIdentifierPropertyName != "Identifier")
            {
                // GroupBy keeps the first artefact per name, so ToDictionary cannot fail on
                // duplicate names. Example: two owned artefacts named A give one entry A pointing
                // to the first one yielded.
                _existingArtefactsInTargetOwnerByName =
                    GetArtefactsOfOwner(session, targetOwnerForNewArtefacts)
                        .GroupBy(GetArtefactName, (key, values) => values.FirstOrDefault())
                        .ToDictionary(GetArtefactName, artefact => artefact);
            }
        }

        /// <summary>
        /// Returns an empty list when no global stereotype exists for TArtefact; stereotype names
        /// from the sheet then never match.
        /// </summary>
        protected virtual IList<IStereoType> GetAvailableStereotypes()
        {
            if (ArtefactDefaultStereoType == null)
            {
                return new List<IStereoType>();
            }

            return ArtefactDefaultStereoType.GetStereoTypeWithAllSubStereoTypes(Session, ContextProjectOrOrganization);
        }

        /// <summary>
        /// Lazy iterator. Wrapper types first yield the owner's domain elements whose SubtypeName
        /// matches, wrapped. Then every type yields the owner's OwnedElements that are already
        /// TArtefact instances.
        /// </summary>
        protected virtual IEnumerable<TArtefact> GetArtefactsOfOwner(RiaSession session, TOwner targetOwnerForNewArtefacts)
        {
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(typeof(TArtefact)))
            {
                foreach (var de in targetOwnerForNewArtefacts.DomainElements.Where(p => p.SubtypeName == typeof(TArtefact).FullName))
                {
                    yield return CreateArtefactInstance(session, de, targetOwnerForNewArtefacts);
                }
            }

            foreach (var artefact in targetOwnerForNewArtefacts.OwnedElements.OfType<TArtefact>())
            {
                yield return artefact;
            }
        }

        /// <summary>
        /// Overload that discards the created or updated artefact.
        /// </summary>
        public bool ImportArtefact(Dictionary<string, string> valuesFromExcel, out ArtefactImportLogEntry artefactImportLogEntry)
        {
            object createdOrUpdatedArtefact;
            return ImportArtefact(valuesFromExcel, out artefactImportLogEntry, out createdOrUpdatedArtefact);
        }

        /// <summary>
        /// Returns true only when the row was saved. Every skip or failure returns false and puts
        /// the reason in the log entry's result and messages.
        /// </summary>
        public bool ImportArtefact(Dictionary<string, string> valuesFromExcel, out ArtefactImportLogEntry artefactImportLogEntry, out object createdOrUpdatedArtefact)
        {
            if (Session == null)
            {
                throw new Exception("Artefact importer must be initialized.");
            }

            // Created and added to the log before any check, so every row reaching this point is
            // logged, skipped or not.
            artefactImportLogEntry = new ArtefactImportLogEntry();
            artefactImportLogEntry.ArtifactType = ArtefactType.Name;
            artefactImportLogEntry.ArtifactTypeFullName = ArtefactType.FullName;
            ArtefactImportLog.LogEntries.Add(artefactImportLogEntry);

            createdOrUpdatedArtefact = null;
            TArtefact artefact;

            string name = string.Empty;
            string stereoTypeNameFromExcel = string.Empty;
            string identifier = null;

            // TryGetValue sets the out value to null when the key is missing, so the empty-string
            // initial values do not survive an absent column; a row without a Name column gives
            // name null.
            valuesFromExcel.TryGetValue("Name", out name);
            valuesFromExcel.TryGetValue("StereoType", out stereoTypeNameFromExcel);
            // Records whether the row carries an explicit stereotype; only then may an existing
            // artefact's stereotype be overwritten below.
            bool stereoTypePropertyExist = !string.IsNullOrEmpty(stereoTypeNameFromExcel);

            // Example: a StereoType cell 'X' found in the cache gives X; 'X' not in the cache
            // falls back to the global default stereotype; an empty or missing cell gives
            // DefaultStereoTypeForNewArtefacts, which may be null.
            IStereoType stereoType = !string.IsNullOrEmpty(stereoTypeNameFromExcel)
                                        ? ArtefactStereoTypesCache.FirstOrDefault(s => s.Name == stereoTypeNameFromExcel) ?? ArtefactDefaultStereoType
                                        : DefaultStereoTypeForNewArtefacts;

            // The Identifier column is ignored when no identifier property name was given, which
            // leaves identifier null.
            if (IsArtefactWithIdentifier)
            {
                valuesFromExcel.TryGetValue("Identifier", out identifier);
            }

            artefactImportLogEntry.ArtefactIdentifier = identifier;
            artefactImportLogEntry.ArtefactName = name;

            // Artefacts are idetified by Identifier
            if (IsArtefactWithIdentifier && ArtefactIdentifierPropertyName == "Identifier")
            {
                // In Identifier mode a row without an identifier can be neither matched nor
                // created, so it is rejected before any lookup.
                if (string.IsNullOrEmpty(identifier))
                {
                    Logger.WarnFormat(
                        "{0} {1} will be skipped, because an identifier will be required.",
                        typeof(TArtefact).Name,
                        name);

                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToAnError;
                    artefactImportLogEntry.Messages.Add("An identifier will be required.");
                    return false;
                }
            }

            // Artefacts are idetified by Name
            else
            {
                // In Name mode (any other property name, or none) the name is the key, so the name
                // is required instead.
                if (string.IsNullOrEmpty(name))
                {
                    Logger.WarnFormat(
                        "{0} {1} will be skipped, because a name will be required.",
                        typeof(TArtefact).Name,
                        identifier);

                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToAnError;
                    artefactImportLogEntry.Messages.Add("A name will be required.");
                    return false;
                }
            }

            TArtefact artefactInContextByIdentifier = null;
            // The context-wide identifier match is looked up in both modes. In Name mode it only
            // serves to reject rows whose identifier points at a different artefact than their
            // name.
            if (IsArtefactWithIdentifier && !string.IsNullOrEmpty(identifier))
            {
                _existingArtefactsInContextByIdentifier.TryGetValue(identifier, out artefactInContextByIdentifier);
            }

            // Artefacts are idetified by Identifier
            if (IsArtefactWithIdentifier && ArtefactIdentifierPropertyName == "Identifier")
            {
                // Rejects a second row with the same identifier in this run. Only saved rows are
                // recorded, so a row that failed earlier does not block a later one.
                if (ImportedArtefactsByIdentifier.ContainsKey(identifier))
                {
                    Logger.WarnFormat(
                        "{0} {1} ({2}) will be skipped, because a {0} with this identifier was already imported.",
                        typeof(TArtefact).Name,
                        identifier,
                        name);

                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToAnError;
                    artefactImportLogEntry.Messages.Add(string.Format("A {0} with this identifier was already imported.", typeof(TArtefact).Name));
                    return false;
                }

                // With updates disabled, a matching existing artefact means the row is skipped by
                // settings, not reported as an error.
                if (!ChangeExistingArtefacts && artefactInContextByIdentifier != null)
                {
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToTheImportSettings;
                    return false;
                }

                // An existing match starts as Unchanged; later steps raise it to Updated only when
                // something actually differs.
                if (artefactInContextByIdentifier != null)
                {
                    artefact = artefactInContextByIdentifier;
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.Unchanged;
                }
                else if (CreateNewArtefacts)
                {
                    // Name, stereotype, identifier and owner are set before the generic columns,
                    // because SetArtefactProperties resolves property types and the state machine
                    // through the stereotype.
                    artefact = CreateArtefactInstance(Session, TargetOwnerForNewArtefacts);
                    SetArtefactName(artefact, name);
                    SetArtefactStereoType(artefact, stereoType);
                    SetArtefactIdentifier(artefact, identifier);
                    SetArtefactTargetOwner(artefact, TargetOwnerForNewArtefacts);
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.Inserted;
                }
                else
                {
                    // Neither a match nor permission to create: the row is skipped by settings.
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToTheImportSettings;
                    return false;
                }

            }
            // Artefacts are idetified by Name
            else
            {
                // In Name mode the same record is keyed by name, so a repeated name in one run is
                // rejected.
                if (ImportedArtefactsByIdentifier.ContainsKey(name))
                {
                    Logger.WarnFormat(
                        "{0} {1} ({2}) will be skipped, because a {0} with this name was already imported.",
                        typeof(TArtefact).Name,
                        identifier,
                        name);

                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToAnError;
                    artefactImportLogEntry.Messages.Add(string.Format("A {0} with this name was already imported.", typeof(TArtefact).Name));
                    return false;
                }

                TArtefact artefactInTargetOwnerByName;
                // The name lookup covers only the target owner, so a same-named artefact elsewhere
                // in the context does not match.
                _existingArtefactsInTargetOwnerByName.TryGetValue(name, out artefactInTargetOwnerByName);

                // Skips when the row's identifier matches an artefact in the context but the name
                // does not resolve to that same artefact in the owner. Example: identifier R-1
                // belongs to Id 5 while name A in the owner is Id 7, or no A exists there; both
                // skip. The first operand handles a missing name match, so GetArtefactId is only
                // called on a non-null owner match.
                if ((artefactInContextByIdentifier != null && artefactInTargetOwnerByName == null) ||
                    (artefactInContextByIdentifier != null && GetArtefactId(artefactInContextByIdentifier) != GetArtefactId(artefactInTargetOwnerByName)))
                {
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToTheImportSettings;
                    return false;
                }

                // Same settings rule as in Identifier mode, applied to the name match in the
                // owner.
                if (!ChangeExistingArtefacts && artefactInTargetOwnerByName != null)
                {
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToTheImportSettings;
                    return false;
                }

                if (artefactInTargetOwnerByName != null)
                {
                    artefact = artefactInTargetOwnerByName;
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.Unchanged;
                }
                else if (CreateNewArtefacts)
                {
                    artefact = CreateArtefactInstance(Session, TargetOwnerForNewArtefacts);
                    SetArtefactName(artefact, name);
                    SetArtefactStereoType(artefact, stereoType);
                    SetArtefactTargetOwner(artefact, TargetOwnerForNewArtefacts);
                    // A new artefact without an identifier from the sheet gets a generated one.
                    // Generation runs after the stereotype and owner are set, because it reads the
                    // stereotype and the element. The log entry then shows the generated
                    // identifier.
                    string imortedIdentifier = identifier;
                    if (string.IsNullOrEmpty(imortedIdentifier))
                    {
                        imortedIdentifier = CreateNewIdentifier(Session, artefact);
                        artefactImportLogEntry.ArtefactIdentifier = imortedIdentifier;
                    }
                    SetArtefactIdentifier(artefact, imortedIdentifier);
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.Inserted;
                }
                else
                {
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToTheImportSettings;
                    return false;
                }

            }


            // An explicit stereotype column overrides the existing stereotype. On updates, this is
            // recorded as Updated.
            if (stereoTypePropertyExist && GetArtefactStereoType(artefact) != stereoType)
            {
                SetArtefactStereoType(artefact, stereoType);
                if (artefactImportLogEntry.ArtefactImportResult == ArtefactImportResult.Unchanged)
                {
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.Updated;
                }
            }

            // Artefacts loaded without a stereotype get the resolved one; if that is null too, the
            // checks in the try block reject the row.
            if (GetArtefactStereoType(artefact) == null)
            {
                SetArtefactStereoType(artefact, stereoType);
            }

            // In Identifier mode the sheet name overwrites the stored one; in Name mode a found
            // artefact already has this name.
            if (GetArtefactName(artefact) != name)
            {
                SetArtefactName(artefact, name);
                if (artefactImportLogEntry.ArtefactImportResult == ArtefactImportResult.Unchanged)
                {
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.Updated;
                }
            }

            // Writes the remaining columns and may raise Unchanged to Updated. It runs before the
            // checks, so they see the final values.
            SetArtefactProperties(artefact, valuesFromExcel, ref artefactImportLogEntry);

            try
            {
                // The mandatory-field checks throw so that all failures, including those from
                // Validate, SaveOrUpdate and the post-save hook, go through the single catch
                // below.
                if (string.IsNullOrEmpty(GetArtefactName(artefact)))
                {
                    throw new Exception("Name must not be null or empty.");
                }
                else if (string.IsNullOrEmpty(GetArtefactIdentifier(artefact)))
                {
                    throw new Exception("Identifier must not be null or empty.");
                }
                else if (GetArtefactStereoType(artefact) == null)
                {
                    throw new Exception("StereoType must not be null.");
                }
                else if (GetArtefactOwner(artefact) == null)
                {
                    throw new Exception(string.Format("Owner ({0}) must not be null.", typeof(TOwner).Name));
                }

                ValidateArtefact(artefact);

                // Assigned before saving, so if SaveOrUpdate or a later step throws, the out value
                // still holds the artefact while the method returns false.
                createdOrUpdatedArtefact = artefact;

                // The revision description and the automatic revision are registered on the same
                // session right after the save.
                Session.SaveOrUpdate(artefact);
                CreateRevisionService.SetRevisionPointDesciption(Session, "Excel Import");
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(Session, artefact);


                // Subclass hook run only after a successful save; an exception from it also marks
                // the row as skipped.
                PostArtefactSaveOrUpdate(Session, artefact, ref artefactImportLogEntry);
            }
            catch (Exception e)
            {
                // Changes already applied to the artefact object are not undone here; the row is
                // only reported as SkippedDueToAnError.
                Logger.WarnFormat(string.Format(
                    "Pre-validation of {0} {1} failed. Requirement will be skipped. {2}.",
                    typeof(TArtefact).Name,
                    GetArtefactName(artefact),
                    e.Message));

                    artefactImportLogEntry.Messages.Add(string.Format(
                      "Pre-validation of {0} {1} failed. {2}",
                      typeof(TArtefact).Name,
                      GetArtefactName(artefact),
                      e.Message));
                    artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToAnError;
                    return false;
            }

            // Only saved rows are recorded, and the Id is read after SaveOrUpdate. A subclass
            // returning true from IgnoreImportedArtefactsByIdentifier turns off duplicate
            // detection for later rows.
            if (!IgnoreImportedArtefactsByIdentifier())
            {
                ImportedArtefactsByIdentifier.Add(ArtefactIdentifierPropertyName == "Identifier" ? GetArtefactIdentifier(artefact) : GetArtefactName(artefact), GetArtefactId(artefact));
            }

            return true;
        }

        /// <summary>
        /// Generates an identifier from the artefact's stereotype and its element view; subclasses
        /// may override to supply their own.
        /// </summary>
        protected virtual string CreateNewIdentifier(RiaSession session, TArtefact artefact)
        {
            IStereoType artefactStereoType = GetArtefactStereoType(artefact);
            return IdentifierGeneration.GenerateIdentifier(session, artefactStereoType, GetArtefactInstance(artefact), true);
        }

        /// <summary>
        /// Applies every column except Identifier, Name and StereoType, which ImportArtefact has
        /// already handled. Each column is tried as CurrentState, then through the subclass hook,
        /// then as the stereotype's property type of that name; a column matching none is ignored.
        /// Null cell values are treated as empty strings.
        /// </summary>
        protected void SetArtefactProperties(TArtefact artefact, Dictionary<string, string> valuesFromExcel, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            if (artefact == null)
            {
                return;
            }

            bool changeDone = false;
            var artefactAsElement = GetArtefactInstance(artefact);

            foreach (KeyValuePair<string, string> valuesFromExcelPair in valuesFromExcel)
            {
                var propertyName = valuesFromExcelPair.Key;
                var valueAsString = valuesFromExcelPair.Value == null ? string.Empty : valuesFromExcelPair.Value.ToString(ImportingDataCultureInfo);

                if (propertyName == "Identifier"
                    || propertyName == "Name"
                    || propertyName == "StereoType")
                {
                    // These properties are mandatory for all artifacts - filter it, because will be set above
                    continue;
                }

                // An empty CurrentState cell leaves the state as it is here; the check after the
                // loop still gives a stateless artefact its initial state.
                if (propertyName == "CurrentState")
                {
                    var oldState = artefactAsElement.CurrentState;
                    if (!string.IsNullOrEmpty(valueAsString))
                    {
                        SetCurrentState(artefact, artefactAsElement, valueAsString, ref artefactImportLogEntry);
                    }

                    // A change is detected by comparing the state before and after.
                    changeDone |= artefactAsElement.CurrentState != oldState;
                    continue;

                }

                bool propertyChangeDone;
                // The subclass sees the column before the generic handling and claims it by
                // returning true.
                if (SetArtefactSpecificProperty(artefact, propertyName, valueAsString, out propertyChangeDone,
                    ref artefactImportLogEntry))
                {
                    changeDone |= propertyChangeDone;
                    continue;
                }

                // Lookup goes through the artefact's stereotype in the import context, so columns
                // not defined for that stereotype are skipped silently.
                var propertyType = artefactAsElement.StereoType.GetPropertyTypeByName(propertyName, ContextProjectOrOrganization);
                if (propertyType != null)
                {
                    // Plain-text large strings are stored as RTF, so the value is converted first
                    // and the comparison below uses the converted form.
                    if (propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY &&
                        propertyType.LargeTextFormat == LargeTextFormat.PlainText)
                    {
                        valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    }

                    // Writes only when the stored string form differs; the result of
                    // TrySetPropertyTypeValue decides whether the write counts as a change.
                    if (artefactAsElement.GetPropertyValueAsString(propertyName, ContextProjectOrOrganization) != valueAsString)
                    {
                        changeDone |= TrySetPropertyTypeValue(artefactAsElement, propertyType, valueAsString);
                    }
                }
            }

            // Also covers new artefacts whose sheet had no CurrentState column: they get the
            // initial state when a state machine exists.
            if (artefactAsElement.CurrentState == null)
            {
                SetCurrentState(artefact, artefactAsElement, string.Empty, ref artefactImportLogEntry);
                changeDone |= artefactAsElement.CurrentState != null;
            }

            // Runs after all columns are applied, before the result is finalized and before the
            // checks and save in ImportArtefact.
            PostArtefactSpecificProperty(Session, artefact, valuesFromExcel, ref artefactImportLogEntry);

            // Any property change turns a plain Unchanged result into Updated. Inserted
            // stays unchanged.
            if (changeDone && artefactImportLogEntry.ArtefactImportResult == ArtefactImportResult.Unchanged)
            {
                artefactImportLogEntry.ArtefactImportResult = ArtefactImportResult.Updated;
            }
        }

        /// <summary>
        /// Returns true when a value was written. It returns false, leaving the property untouched,
        /// when the type is a formula or unsupported or when the text cannot be parsed. The string
        /// types always write and report true.
        /// </summary>
        private bool TrySetPropertyTypeValue(
            IElement artefactAsElement, IPropertyType propertyType, string valueAsString)
        {
            if (propertyType == null)
            {
                return false;
            }

            if (propertyType.Type.IsFormulaPropertyTypeType())
            {
                // Formula properties are just not settable
                return false;
            }

            switch (propertyType.Type)
            {
                // set simple properties
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_CODEPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_LINKPROPERTY:
                    artefactAsElement.SetPropertyValueAsString(Session, propertyType.Name, valueAsString, ContextProjectOrOrganization);
                    break;

                // An empty cell clears the number to null instead of failing.
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    if (string.IsNullOrEmpty(valueAsString))
                    {
                        artefactAsElement.SetPropertyValueAsLong(Session, propertyType.Name, null, ContextProjectOrOrganization);
                    }
                    else
                    {
                        long temp;
                        // The parse uses ImportingDataCultureInfo.
                        // A value that fails to parse leaves the property unchanged and counts as
                        // no change.
                        if (!long.TryParse(valueAsString, NumberStyles.Integer, ImportingDataCultureInfo, out temp))
                        {
                            return false;
                        }

                        artefactAsElement.SetPropertyValueAsLong(Session, propertyType.Name, temp, ContextProjectOrOrganization);
                    }

                    break;
                // Example with a culture using comma decimals and dot thousands: '1.234,5' parses
                // to 1234.5. An empty cell clears the value.
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (string.IsNullOrEmpty(valueAsString))
                    {
                        artefactAsElement.SetPropertyValueAsDouble(Session, propertyType.Name, null, ContextProjectOrOrganization);
                    }
                    else
                    {
                        double temp;
                        // Also parsed with the import culture.
                        if (!double.TryParse(valueAsString, NumberStyles.Float | NumberStyles.AllowThousands, ImportingDataCultureInfo, out temp))
                        {
                            return false;
                        }

                        artefactAsElement.SetPropertyValueAsDouble(Session, propertyType.Name, temp, ContextProjectOrOrganization);
                    }

                    break;

                // bool.TryParse accepts true and false in any letter case; otherwise the listed
                // words are compared case-insensitively. Anything else, including an empty cell,
                // returns false and leaves the value, so a boolean cannot be cleared from the
                // sheet.
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    bool booleanValue;
                    if (!bool.TryParse(valueAsString, out booleanValue))
                    {
                        if (valueAsString.Equals("yes", StringComparison.InvariantCultureIgnoreCase)
                            || valueAsString.Equals("ja", StringComparison.InvariantCultureIgnoreCase)
                            || valueAsString.Equals("wahr", StringComparison.InvariantCultureIgnoreCase))
                        {
                            booleanValue = true;
                        }
                        else if (valueAsString.Equals("no", StringComparison.InvariantCultureIgnoreCase)
                            || valueAsString.Equals("nein", StringComparison.InvariantCultureIgnoreCase)
                            || valueAsString.Equals("falsch", StringComparison.InvariantCultureIgnoreCase))
                        {
                            booleanValue = false;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    artefactAsElement.SetPropertyValueAsBool(Session, propertyType.Name, booleanValue, ContextProjectOrOrganization);
                    break;

                // An exact name match sets that enum value. Any other text, including empty,
                // resets the property to its type's default, unless the current value already has
                // the default's name, which counts as no change. Any exception in this path is
                // swallowed and reported as no change.
                case PropertyTypeType.PTT_ENUMPROPERTY:

                    try
                    {
                        var enumPropertyType = propertyType.GetEnumPropertyType(Session);
                        if (enumPropertyType.Values.Any(v => v.Name == valueAsString))
                        {
                            artefactAsElement.SetPropertyValueAsEnumValue(Session, propertyType.Name, valueAsString, ContextProjectOrOrganization);
                        }
                        else
                        {
                            var currentValue = artefactAsElement.GetProperty(propertyType.Name, ContextProjectOrOrganization).ValueAsEnumValue;

                            if (currentValue.Name == propertyType.DefaultValue.ValueAsEnumValue.Name)
                            {
                                return false;
                            }

                            artefactAsElement.SetPropertyValueAsEnumValue(Session,propertyType.Name, propertyType.DefaultValue.ValueAsEnumValue.Name, ContextProjectOrOrganization);
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    break;

                // An empty cell clears the date. A parsed value equal to the stored one returns
                // false, so a differently formatted cell with the same date does not mark the
                // artefact Updated.
                case PropertyTypeType.PTT_DATEPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:

                    if (string.IsNullOrEmpty(valueAsString))
                    {
                        artefactAsElement.SetPropertyValueAsDateTime(Session, propertyType.Name, null, ContextProjectOrOrganization);
                    }
                    else
                    {
                        DateTime dateTime;
                        if (!DateTime.TryParse(valueAsString, ImportingDataCultureInfo, DateTimeStyles.None, out dateTime))
                        {
                            return false;
                        }

                        var oldDateTime = artefactAsElement.GetPropertyValueAsDateTime(propertyType.Name, ContextProjectOrOrganization);
                        if (oldDateTime.HasValue && oldDateTime == dateTime)
                        {
                            return false;
                        }

                        artefactAsElement.SetPropertyValueAsDateTime(Session, propertyType.Name, dateTime, ContextProjectOrOrganization);
                    }

                    break;

                // Other property types are not imported here.
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the state machine of the element's context, cached per stereotype Id; without a
        /// state machine nothing is set. A name not found among the machine's states is logged as a
        /// warning on the entry and replaced by the initial state. An empty name sets the initial
        /// state directly.
        /// </summary>
        private void SetCurrentState(TArtefact artefact, IElement artefactAsElement, string stateAsString, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            IStateMachine stateMachine;
            if (!_stateMachinesByStereoTypeId.TryGetValue(artefactAsElement.StereoType.Id, out stateMachine))
            {
                stateMachine = artefactAsElement.GetContextStateMachine(Session, artefactAsElement.GetElementContext(Session, Session.GetContext()));
                _stateMachinesByStereoTypeId.Add(artefactAsElement.StereoType.Id, stateMachine);
            }

            if (stateMachine != null)
            {
                if (!string.IsNullOrEmpty(stateAsString))
                {
                    var stateToSet = stateMachine.States.OfType<IState>().FirstOrDefault(elem => elem.Name == stateAsString);

                    if (stateToSet == null)
                    {
                        var message = string.Format(
                            "State machine '{0}' for artefact '{1}' with '{2}' Stereotype does not have '{3}' State. Default State will be set",
                            stateMachine.Name,
                            GetArtefactName(artefact),
                            artefactAsElement.StereoType.Name,
                            stateAsString);

                        Logger.Warn(message);
                        artefactImportLogEntry.Messages.Add(message);
                    }

                    artefactAsElement.CurrentState = stateToSet ?? stateMachine.GetInitialState();
                }
                else
                {
                    artefactAsElement.CurrentState = stateMachine.GetInitialState();
                }
            }
        }

        /// <summary>
        /// Hook after all columns are written and before validation and save; the base does
        /// nothing.
        /// </summary>
        protected virtual void PostArtefactSpecificProperty(RiaSession session, TArtefact artefact, Dictionary<string, string> valuesFromExcel, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
        }

        /// <summary>
        /// Hook after a successful SaveOrUpdate, still inside ImportArtefact's error handling.
        /// </summary>
        protected virtual void PostArtefactSaveOrUpdate(RiaSession session, TArtefact artefact, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
        }

        /// <summary>
        /// Hook for work after all rows, reached through IArtefactImporter.PostImportArtefacts with
        /// the imported artefacts.
        /// </summary>
        protected virtual void PostImportArtefacts(RiaSession session, IEnumerable<TArtefact> artefacts, TOwner targetOwner)
        {
        }


        /// <summary>
        /// Each lookup matches both the member name and the return type, so a property of another
        /// type counts as absent and the matching accessor throws NotImplementedException unless
        /// overridden.
        /// </summary>
        protected virtual void InitArtefactPropertyTypes()
        {
            if (_areArtefactPropertyTypesInitialized)
            {
                return;
            }

            _namePropertyInfo = typeof(TArtefact).GetProperty("Name", typeof(string));
            _idPropertyInfo = typeof(TArtefact).GetProperty("Id", typeof(long));
            _stereoTypePropertyInfo = typeof(TArtefact).GetProperty("StereoType", typeof(IStereoType));
            _identifierPropertyInfo = typeof(TArtefact).GetProperty("Identifier", typeof(string));
            _ownerPropertyInfo = typeof(TArtefact).GetProperty("Owner", typeof(IElement));

            // Wrapper types reach their owner through the Instance domain element:
            // _ownerPropertyInfo then points at IDomainElement.Owner and is read on that instance.
            if (_ownerPropertyInfo == null)
            {
                _instancePropertyInfo = typeof(TArtefact).GetProperty("Instance", typeof(IDomainElement));
                if (_instancePropertyInfo != null)
                {
                    _ownerPropertyInfo = typeof(IDomainElement).GetProperty("Owner", typeof(IElement));
                }
            }

            // Only a public parameterless Validate is found.
            _validateMethodInfo = typeof(TArtefact).GetMethod("Validate", new Type[0]);

            _areArtefactPropertyTypesInitialized = true;
        }

        /// <summary>
        /// IElement types need a public parameterless constructor; wrapper types need a constructor
        /// taking the session. Any other type throws.
        /// </summary>
        protected virtual TArtefact CreateArtefactInstance(RiaSession session)
        {
            IElement element = null;
            IDomainEntityWrapper domainEntityWrapper = null;
            if (typeof(IElement).IsAssignableFrom(typeof(TArtefact)))
            {
                element = (IElement)Activator.CreateInstance(typeof(TArtefact));
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(typeof(TArtefact)))
            {
                domainEntityWrapper = (IDomainEntityWrapper)Activator.CreateInstance(typeof(TArtefact), session);
            }
            else
            {
                throw new Exception("Not supported type " + typeof(TArtefact).FullName);
            }

            if (domainEntityWrapper != null)
            {
                return (TArtefact)domainEntityWrapper;
            }

            return (TArtefact)(object)element;
        }

        /// <summary>
        /// Wraps an existing domain element; TArtefact needs a constructor taking the session and
        /// the element.
        /// </summary>
        private TArtefact CreateArtefactInstance(RiaSession session, IDomainElement domainElement)
        {
            return (TArtefact)Activator.CreateInstance(typeof(TArtefact), session, domainElement);
        }

        /// <summary>
        /// Used for new rows; the base ignores the owner so subclasses can use it.
        /// </summary>
        protected virtual TArtefact CreateArtefactInstance(RiaSession session, TOwner owner)
        {
            return CreateArtefactInstance(session);
        }

        /// <summary>
        /// Used when listing the owner's artefacts; the base ignores the owner.
        /// </summary>
        protected virtual TArtefact CreateArtefactInstance(RiaSession session, IDomainElement domainElement, TOwner owner)
        {
            return CreateArtefactInstance(session, domainElement);
        }

        /// <summary>
        /// Gives the IElement view used for states, stereotype property types and identifier
        /// generation: the artefact itself, or the wrapped domain element.
        /// </summary>
        protected virtual IElement GetArtefactInstance(TArtefact artefact)
        {
            if (typeof(IElement).IsAssignableFrom(typeof(TArtefact)))
            {
                return artefact.CastToIElement();
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(typeof(TArtefact)))
            {
                return (IDomainElement)((IDomainEntityWrapper)artefact).GetInstance();
            }
            else
            {
                throw new Exception("Not supported type " + typeof(TArtefact).FullName);
            }
        }

        /// <summary>
        /// Like the other reflection-based accessors below, throws NotImplementedException when
        /// InitArtefactPropertyTypes found no matching member, so TArtefact types lacking it must
        /// override.
        /// </summary>
        protected virtual long GetArtefactId(TArtefact artefact)
        {
            if (_idPropertyInfo == null)
            {
                throw new NotImplementedException("GetArtefactId is not implemented for " + typeof(TArtefact) + ".");
            }

            return (long)_idPropertyInfo.GetValue(artefact, null);
        }

        protected virtual IStereoType GetArtefactStereoType(TArtefact artefact)
        {
            if (_stereoTypePropertyInfo == null)
            {
                throw new NotImplementedException("GetArtefactStereoType is not implemented for " + typeof(TArtefact) + ".");
            }

            return (IStereoType)_stereoTypePropertyInfo.GetValue(artefact, null);
        }

        protected virtual void SetArtefactStereoType(TArtefact artefact, IStereoType stereoType)
        {
            if (_stereoTypePropertyInfo == null)
            {
                throw new NotImplementedException("SetArtefactStereoType is not implemented for " + typeof(TArtefact) + ".");
            }

            _stereoTypePropertyInfo.SetValue(artefact, stereoType, null);
        }

        protected virtual string GetArtefactName(TArtefact artefact)
        {
            if (_namePropertyInfo == null)
            {
                throw new NotImplementedException("GetArtefactName is not implemented for " + typeof(TArtefact) + ".");
            }

            return (string)_namePropertyInfo.GetValue(artefact, null);
        }

        protected virtual void SetArtefactName(TArtefact artefact, string name)
        {
            if (_namePropertyInfo == null)
            {
                throw new NotImplementedException("SetArtefactStereoType is not implemented for " + typeof(TArtefact) + ".");
            }

            _namePropertyInfo.SetValue(artefact, name, null);
        }

        protected virtual string GetArtefactIdentifier(TArtefact artefact)
        {
            if (_identifierPropertyInfo == null)
            {
                throw new NotImplementedException("GetArtefactIdentifier is not implemented for " + typeof(TArtefact) + ".");
            }

            return (string)_identifierPropertyInfo.GetValue(artefact, null);
        }

        protected virtual void SetArtefactIdentifier(TArtefact artefact, string identifier)
        {
            if (_identifierPropertyInfo == null)
            {
                throw new NotImplementedException("SetArtefactIdentifier is not implemented for " + typeof(TArtefact) + ".");
            }

            _identifierPropertyInfo.SetValue(artefact, identifier, null);
        }

        /// <summary>
        /// Reads Owner directly when TArtefact has it, or from the domain element returned by
        /// Instance.
        /// </summary>
        protected virtual IElement GetArtefactOwner(TArtefact artefact)
        {
            if (_ownerPropertyInfo == null && _instancePropertyInfo == null)
            {
                throw new NotImplementedException("GetArtefactOwner is not implemented for " + typeof(TArtefact) + ".");
            }

            if (_ownerPropertyInfo != null && _instancePropertyInfo == null)
            {
                return (IElement)_ownerPropertyInfo.GetValue(artefact, null);
            }
            else
            {
                var artefactInstance = (IDomainElement)_instancePropertyInfo.GetValue(artefact, null);
                return (IElement)_ownerPropertyInfo.GetValue(artefactInstance, null);
            }
        }

        /// <summary>
        /// Uses the same routing as GetArtefactOwner, for the write.
        /// </summary>
        protected virtual void SetArtefactTargetOwner(TArtefact artefact, TOwner targetOwner)
        {
            if (_ownerPropertyInfo == null && _instancePropertyInfo == null)
            {
                throw new NotImplementedException("SetArtefactTargetOwner is not implemented for " + typeof(TArtefact) + ".");
            }

            if (_ownerPropertyInfo != null && _instancePropertyInfo == null)
            {
                _ownerPropertyInfo.SetValue(artefact, targetOwner, null);
                return;
            }

            var artefactInstance = (IDomainElement)_instancePropertyInfo.GetValue(artefact, null);
            _ownerPropertyInfo.SetValue(artefactInstance, targetOwner, null);

        }

        /// <summary>
        /// Invoked through reflection, so an exception thrown by Validate arrives wrapped in a
        /// TargetInvocationException and ends in ImportArtefact's catch.
        /// </summary>
        protected virtual void ValidateArtefact(TArtefact artefact)
        {
            if (_validateMethodInfo == null)
            {
                throw new NotImplementedException("ValidateArtefact is not implemented for " + typeof(TArtefact) + ".");
            }

            _validateMethodInfo.Invoke(artefact, null);
        }

        /// <summary>
        /// Override to return true to stop recording saved rows, which disables the duplicate
        /// checks against earlier rows of the run.
        /// </summary>
        protected virtual bool IgnoreImportedArtefactsByIdentifier()
        {
            return false;
        }

        /// <summary>
        /// Non-generic entry point: the owner is cast to TOwner and the last argument is the
        /// stereotype name for new artefacts.
        /// </summary>
        void IArtefactImporter.Init(RiaSession session, CultureInfo importingDataCultureInfo, string artefactIdentifierPropertyName, IElement targetOwnerForNewArtefacts, WorkloadUnit workloadUnit, bool createNewArtefacts, bool changeExistingArtefacts, string userDefaultArtefactTypeName)
        {
            Init(session, importingDataCultureInfo, artefactIdentifierPropertyName, (TOwner)targetOwnerForNewArtefacts, workloadUnit, createNewArtefacts, changeExistingArtefacts, userDefaultArtefactTypeName);
        }

        void IArtefactImporter.PostImportArtefacts(RiaSession session, IEnumerable<object> artefacts, IElement targetOwner)
        {
            // Like Init, the owner cast throws InvalidCastException if it is not a TOwner.
            PostImportArtefacts(session, artefacts.Cast<TArtefact>(), (TOwner)targetOwner);
        }

        /// <summary>
        /// Sums all space-separated tokens that look like numbers, each divided by any numbers
        /// after slashes, and converts the total with WorkloadUnit. Example in ManHours: '3 10/2 h'
        /// gives 3 + 5 = 8 hours, which is 288,000,000,000 ticks. Empty input gives 0, as does any
        /// zero divisor.
        /// </summary>
        protected virtual long CalculateWorkloadFromString(string workloadAsString)
        {
            if (string.IsNullOrEmpty(workloadAsString))
            {
                return 0;
            }

            // The pattern admits digits followed by dots, commas, slashes, plus signs or digits;
            // the parse itself uses ImportingDataCultureInfo.
            var numberRegex = new Regex(@"^\d+([\.\,\/\d+]*)$");
            var parts = workloadAsString.Split(' ').Where(s => numberRegex.IsMatch(s));
            decimal workloadTicks = 0;

            foreach (var part in parts)
            {
                var hourDateSplit = part.Split('/');
                decimal workloadPartTicksDecimal;
                workloadPartTicksDecimal = decimal.Parse(hourDateSplit[0], ImportingDataCultureInfo);
                for (int index = 1; index < hourDateSplit.Count(); index++)
                {
                    var unit = decimal.Parse(hourDateSplit[index], ImportingDataCultureInfo);
                    if (unit == decimal.Zero)
                    {
                        // A zero divisor makes the whole result 0, not just this token's share.
                        return 0; // division by 0
                    }

                    workloadPartTicksDecimal /= unit;
                }

                workloadTicks += workloadPartTicksDecimal;
            }

            return ConvertToTicks(workloadTicks, WorkloadUnit);
        }

        /// <summary>
        /// Converts an amount in the given unit to ticks at 10,000,000 per second, counting a day
        /// as 8 hours, a week as 5 days, a month as 20 days and a year as 220 days. Example: 1.5
        /// ManDays gives 1.5 * 8 * 3600 * 10,000,000 = 432,000,000,000 ticks. An unknown unit gives
        /// 0.
        /// </summary>
        protected long ConvertToTicks(decimal ticksAsDecimal, WorkloadUnit unit)
        {
            decimal resultTicksAsDecimal;

            switch (unit)
            {
                case WorkloadUnit.ManDays:
                    resultTicksAsDecimal = ticksAsDecimal * 8 * 60 * 60 * 10000000;
                    break;
                case WorkloadUnit.ManWeeks:
                    resultTicksAsDecimal = ticksAsDecimal * 8 * 60 * 60 * 10000000 * 5;
                    break;
                case WorkloadUnit.ManMonths:
                    resultTicksAsDecimal = ticksAsDecimal * 8 * 60 * 60 * 10000000 * 20;
                    break;
                case WorkloadUnit.ManYears:
                    resultTicksAsDecimal = ticksAsDecimal * 8 * 60 * 60 * 10000000 * 220;
                    break;
                case WorkloadUnit.ManHours:
                    resultTicksAsDecimal = ticksAsDecimal * 60 * 60 * 10000000;
                    break;
                default:
                    resultTicksAsDecimal = 0;
                    break;
            }

            // The cast to long drops any fraction of a tick.
            return (long)resultTicksAsDecimal;
        }
    }
}
