using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    /// <summary>
    /// Base class describing which properties of TArtefact can be mapped during import. Call Init
    /// before GetArtefactPropertyInfos, because Init sets the session, the default stereotype and
    /// the stereotype cache.
    /// </summary>
    public abstract class ArtefactMetaInfoServiceBase<TArtefact, TOwner> : IArtefactMetaInfoService
        where TArtefact : class
        where TOwner : IElement
    {
        #region Properties

        public virtual bool HasIdentifier { get { return true; } }

        public Type ArtefactType
        {
            get { return typeof(TArtefact); }
        }

        public Type OwnerType
        {
            get { return typeof(TOwner); }
        }

        /// <summary>
        /// The current session
        /// </summary>
        protected RiaSession Session;

        protected IList<IStereoType> ArtefactStereoTypesCache = new List<IStereoType>();

        /// <summary>
        /// The context project the user is working in
        /// </summary>
        protected IElement ContextProjectOrOrganization;

        /// <summary>
        /// The default stereotype of the <typeparamref name="TArtefact"/>
        /// </summary>
        protected IStereoType ArtefactDefaultStereoType;

        #endregion

        #region Virtual Methods

        public virtual IEnumerable<ArtefactPropertyInfo> GetArtefactPropertyInfos()
        {
            // get the different state names and the default state
            GetArtefactStateNamesWithDefault(out var defaultStateName, out var stateNames);

            // go through every build in property
            foreach (var buildInPropertyInfoKey in
                     GetBaseBuildInProperties().Concat(GetAvailableBuildInProperties()))
            {
                ArtefactPropertyInfo artefactPropertyInfo = null;

                switch (buildInPropertyInfoKey)
                {
                    // StereoType and CurrentState are built here and skip the fallback below, so
                    // GetArtefactBuildInPropertyInfo is never asked about them.
                    case "StereoType":
                        // create the property info for the StereoType
                        yield return artefactPropertyInfo = new ArtefactPropertyInfo
                        {
                            ArtefactPropertyName = buildInPropertyInfoKey, DefaultValue = ArtefactDefaultStereoType?.Name,
                            ExistingPropertyValuesForMapping =
                                ArtefactStereoTypesCache.OfType<object>().ToList()
                        };
                        continue; // continue, to not enter the rest of the foreach and instead get the next element
                    // If the initial state has no name, the first collected state becomes the
                    // default. If no states were collected, the default stays null.
                    case "CurrentState":
                        // create the property info for the CurrentState
                        yield return artefactPropertyInfo = new ArtefactPropertyInfo
                        {
                            ArtefactPropertyName = buildInPropertyInfoKey,
                            DefaultValue = string.IsNullOrWhiteSpace(defaultStateName)
                                ? stateNames.FirstOrDefault()
                                : defaultStateName,
                            ExistingPropertyValuesForMapping = stateNames.OfType<object>().ToList()
                        };
                        continue; // continue, to not enter the rest of the foreach and instead get the next element
                    default:
                        artefactPropertyInfo = GetArtefactBuildInPropertyInfo(buildInPropertyInfoKey);
                        break;
                }

                // A built-in name that the subclass does not describe still gets an entry holding
                // only its name, so every listed property appears.
                if (artefactPropertyInfo == null)
                {
                    artefactPropertyInfo = new ArtefactPropertyInfo {ArtefactPropertyName = buildInPropertyInfoKey};
                }

                yield return artefactPropertyInfo;
            }

            // go through every user defined property
            foreach (var propertyType in GetAvailableUserDefinedPropertyTypes())
            {
                var artefactPropertyInfo = GetArtefactUserDefinedPropertyInfo(propertyType);
                if (artefactPropertyInfo != null)
                {
                    yield return artefactPropertyInfo;
                    continue;
                }

                // the default case
                artefactPropertyInfo = new ArtefactPropertyInfo
                {
                    ArtefactPropertyName = propertyType.Name,
                    ParentStereotypeId = EntityService.GetEntityId(Session, propertyType.Parent)
                };

                // Enum property types supply their default value name and all value names as
                // mapping targets. Other property types get neither a default nor allowed values.
                if (propertyType is IEnumPropertyType enumPropertyType)
                {
                    // If there is no default, or the default holds no enum value, DefaultValue
                    // stays null.
                    if (enumPropertyType.DefaultValue != null && enumPropertyType.DefaultValue.ValueAsEnumValue != null)
                    {
                        artefactPropertyInfo.DefaultValue = enumPropertyType.DefaultValue.ValueAsEnumValue.Name;
                    }

                    artefactPropertyInfo.ExistingPropertyValuesForMapping = enumPropertyType.Values.Select(val => val.Name).OfType<object>().ToList();
                }

                yield return artefactPropertyInfo;
            }
        }

        /// <summary>
        /// Returns the artefact property info for a special build in property
        /// </summary>
        /// <param name="propertyName">The name of the build in property</param>
        /// <returns>The info about the artefact property or null, if it is not a special build in property</returns>
        protected virtual ArtefactPropertyInfo GetArtefactBuildInPropertyInfo(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Returns the artefact property info for a defined in the current stereotype
        /// </summary>
        /// <param name="propertyType">The defined property type</param>
        /// <returns>The info about the artefact property or null, if it is not defined in the current stereotype</returns>
        protected virtual ArtefactPropertyInfo GetArtefactUserDefinedPropertyInfo(IPropertyType propertyType)
        {
            return null;
        }

        #endregion

        #region Service Methods

        /// <summary>
        /// Initializes the service
        /// </summary>
        /// <param name="session">The session to use</param>
        public void Init(RiaSession session)
        {
            Session = session;

            ContextProjectOrOrganization = session.GetContextOrDefault();

            ArtefactDefaultStereoType = session.TryGetGlobalStereoTypeByType(typeof(TArtefact));

            // This must run after ArtefactDefaultStereoType is set, since GetAvailableStereotypes
            // derives the list from it.
            ArtefactStereoTypesCache = GetAvailableStereotypes();
        }

        /// <summary>
        /// Returns all stereotypes which are based by the <typeparamref name="TArtefact"></typeparamref> type
        /// </summary>
        protected virtual IList<IStereoType> GetAvailableStereotypes()
        {
            // With no global stereotype for TArtefact there is nothing to expand, so an empty list
            // is returned rather than null.
            if (ArtefactDefaultStereoType == null)
            {
                return new List<IStereoType>();
            }

            return ArtefactDefaultStereoType.GetStereoTypeWithAllSubStereoTypes(Session,
                ContextProjectOrOrganization);
        }

        protected virtual void GetArtefactStateNamesWithDefault(out string defaultStateName,
            out List<string> stateNames)
        {
            stateNames = new List<string>();
            defaultStateName = null;

            // The default state comes only from the default stereotype, while the state list is
            // collected from every cached stereotype.
            var initialState = ArtefactDefaultStereoType?.GetInitialState(Session, ContextProjectOrOrganization);
            if (initialState != null)
            {
                defaultStateName = initialState.Name;
            }

            foreach (var availableStereotype in ArtefactStereoTypesCache)
            {
                var stateMachine = availableStereotype.GetContextStateMachine(Session, ContextProjectOrOrganization);
                if (stateMachine != null)
                {
                    foreach (var state in stateMachine.States)
                    {
                        // Pseudo states are left out of the values offered for mapping.
                        if (state.EntityTypeName == "PseudoState")
                        {
                            continue;
                        }

                        stateNames.Add(state.Name);
                    }
                }
            }

            // Stereotypes can share states, so duplicates are removed and first-seen order is
            // kept. Example: [Open, Done] and [Open, Closed] give [Open, Done, Closed].
            stateNames = stateNames.Distinct().ToList();
        }

        /// <summary>
        /// Returns all build in properties for the whole artefact ignoring the stereotype
        /// </summary>
        /// <returns>IEnumerable of build in properties</returns>
        protected IEnumerable<string> GetBaseBuildInProperties()
        {
            // These four names always come before the subclass's own built-in properties.
            yield return "Artefact_Uninitialized";
            yield return "Name";
            yield return "StereoType";
            yield return "CurrentState";
        }

        /// <summary>
        /// Returns all build in properties
        /// </summary>
        protected abstract IEnumerable<string> GetAvailableBuildInProperties();

        /// <summary>
        /// Returns all user defined property types
        /// </summary>
        protected virtual IEnumerable<IPropertyType> GetAvailableUserDefinedPropertyTypes()
        {
            var availablePropertyTypes = new List<IPropertyType>();
            // Stereotypes are queried again here instead of reading ArtefactStereoTypesCache. A
            // property type defined by several stereotypes can appear more than once.
            foreach (var availableStereotype in GetAvailableStereotypes())
            {
                availablePropertyTypes.AddRange(
                    availableStereotype.GetContextPropertyTypes(ContextProjectOrOrganization)
                        .Where(pt => !pt.IsHidden && !GetHiddenUserDefinedPropertyTypes().Contains(pt.Name)));
            }

            return availablePropertyTypes;
        }

        /// <summary>
        /// Returns the names of all property types which should not be mapped
        /// </summary>
        protected virtual IEnumerable<string> GetHiddenUserDefinedPropertyTypes()
        {
            yield return "IsPatternContext";
            yield return "IsPlaceholder";
        }

        #endregion
    }
}
