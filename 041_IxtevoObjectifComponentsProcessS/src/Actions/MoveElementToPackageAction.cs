/*
 * Moves an element to another package as a state machine entry (or entry-and-exit) action,
 * following a relative path set in the action's configuration. GetAction describes the action with
 * one text parameter, and ExecuteAction later looks that parameter up by the same id. IsValid
 * offers the action only when one of the context stereotypes can have a package or directory
 * product as owner, which CanHaveEntityAsOwner works out by reflection. ExecuteAction walks the
 * backslash-separated path from the element's current owner, climbing on ".." and descending by
 * child name. It assigns the new owner and saves only when every step resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class MoveElementToPackageAction : BaseAction
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(MoveElementToPackageAction));

        /// <summary>
        /// Id of the single text input parameter; GetAction declares it and ExecuteAction finds the
        /// configured value by it, so both must use this same string.
        /// </summary>
        private const string PARAMETER_RELATIVE_PATH = "RelativePath";
        /// <summary>
        /// Name of a property that CanHaveEntityAsOwner leaves out of its Subsets scan and handles
        /// separately through parent artifact stereotypes.
        /// </summary>
        public const string ARTIFACT_PARENT_PROPERTY = "ArtifactParent";

        public override string Name { get { return "MoveElementToPackageAction"; } }
        public override IEnumerable<InvokeType> SupportedInvokeTypes
        {
            get
            {
                yield return InvokeType.EntryStateAction;
                yield return InvokeType.OnEntryAndExit;
            }
        }

        /// <summary>
        /// Any stops at the first stereotype that can be owned by either an IPackage or a
        /// DirectoryProduct, so one match is enough to offer the action.
        /// </summary>
        public override bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            var contextProjectOrOrganization = stateMachine.GetElementContext();
            return contextStereoTypes.Any(stereo =>
                   CanHaveEntityAsOwner<IPackage>(session, stereo, contextProjectOrOrganization)
                   || CanHaveEntityAsOwner<DirectoryProduct>(session, stereo, contextProjectOrOrganization));
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            // The configuration is declared with AllowMultiple false and carries the same invoke
            // types that SupportedInvokeTypes yields.
            var actionConfiguration = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false,
                InputParameter = new ViewDataCollection<InputParameterData>(),
                SupportedInvokeTypes =
                    SupportedInvokeTypes.ToList()
            };

            // The path parameter starts empty; an empty path leaves the target equal to the
            // current owner.
            var inputForm = new InputParameterData
            {
                Type = InputParameterType.Text,
                Id = PARAMETER_RELATIVE_PATH,
                Value = string.Empty
            };

            actionConfiguration.InputParameter.Add(inputForm);

            return actionConfiguration;
        }

        public override void ExecuteAction(
            RiaSession session,
            IElement contextElement,
            ITransitionType transition,
            IStateMachineAction actionEntity,
            ConfigurationType actionConfiguration,
            InvokeType invokeType)
        {
            if (contextElement == null)
            {
                return;
            }

            var contextElementOwner = contextElement.Owner;
            // The kind of the starting owner is fixed for the whole walk: a path started under a
            // DirectoryProduct descends only into DirectoryProduct children, otherwise only into
            // IPackage children.
            var isCurrentPackageADirectoryProduct = contextElementOwner is DirectoryProduct;
            if (!isCurrentPackageADirectoryProduct && !(contextElementOwner is IPackage))
            {
                return;
            }

            var relativePathParameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_RELATIVE_PATH);
            if (relativePathParameter == null)
            {
                return;
            }

            // For example "..\\Archive" becomes ["..", "Archive"]: go to the owner's owner, then
            // to its child named Archive. Empty segments from leading, trailing or doubled
            // backslashes are skipped.
            var path = ((string)relativePathParameter.Value).Split('\\');
            foreach (var elementName in path)
            {
                if (string.IsNullOrEmpty(elementName))
                {
                    continue;
                }
                // The owner becomes null when no child matched the previous name, and the walk
                // then stops without moving anything.
                if (contextElementOwner == null)
                {
                    return;
                }

                if (elementName == "..")
                {
                    // ".." never climbs past a Project or Organization; reaching one this way
                    // cancels the whole move.
                    if (contextElementOwner is Project || contextElementOwner is Organization)
                    {
                        return;
                    }

                    contextElementOwner = contextElementOwner.Owner;
                }
                else
                {
                    // Names are compared with ==, so matching is exact and case-sensitive, and the
                    // first child with that name wins.
                    contextElementOwner = isCurrentPackageADirectoryProduct
                        ? contextElementOwner.OwnedElements.OfType<DirectoryProduct>()
                            .FirstOrDefault(p => p.Name == elementName)
                        : contextElementOwner.OwnedElements.OfType<IPackage>()
                            .FirstOrDefault(p => p.Name == elementName);
                    // Descending into the element itself would make it its own owner, so the move
                    // is cancelled.
                    if (contextElementOwner == contextElement)
                    {
                        return;
                    }
                }
            }

            // An IPackage target is always accepted, and a DirectoryProduct target only when the
            // walk started under one. With an empty path the target is the unchanged owner, so the
            // element is reassigned to it and saved again.
            var packageInPath = ( isCurrentPackageADirectoryProduct && contextElementOwner is DirectoryProduct) || contextElementOwner is IPackage;
            if (!packageInPath || contextElementOwner == contextElement )
            {
                return ;
            }

            contextElement.Owner = contextElementOwner;
            session.SaveOrUpdate( contextElement );
        }

        /// <summary>
        /// Returns true when the stereotype's entity type has a public non-generic property that
        /// subsets Owner of IElement and whose type is TOwnerType or derives from it. For example,
        /// a property typed IPackage with such an attribute makes the check for IPackage true.
        /// </summary>
        private static bool CanHaveEntityAsOwner<TOwnerType>(RiaSession session, IStereoType contextStereoType, IElement contextProjectOrOrganization) where TOwnerType : IElement
        {
            if (!contextStereoType.TryGetObjectifTypeType(out var entityType)) 
            { 
                return false; 
            }

            var isArtifactProductType = typeof(Artifact).IsAssignableFrom(entityType);
            // Properties of generic type are left out of the scan.
            var properties = entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(pi => !pi.PropertyType.IsGenericType)
                .ToList();

            // ArtifactParent is taken out of the scan so that it counts only through the parent
            // artifact stereotypes checked below.
            var artifactParentProperty = properties.FirstOrDefault(pi => pi.Name == ARTIFACT_PARENT_PROPERTY);
            if (artifactParentProperty != null)
            {
                properties.Remove(artifactParentProperty);
            }

            foreach (var propertyInfo in properties)
            {
                var attribute = SubsetsAttribute.GetFromType(propertyInfo);

                if (attribute == null)
                    continue;

                if (attribute.PropertyName != "Owner" || attribute.ElementType != typeof(IElement))
                    continue;

                if (typeof(TOwnerType).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    return true;
                }
            }

            // Artifact types with an ArtifactParent property are also accepted when any parent
            // artifact stereotype available in the project or organization context maps to a type
            // assignable to TOwnerType.
            if (isArtifactProductType && artifactParentProperty != null)
            {
                var artifactSpecificParents = contextStereoType.GetAvailableParentArtifactStereoTypes(session, contextProjectOrOrganization);

                foreach (var artifactParentStereoType in artifactSpecificParents)
                {
                    EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(artifactParentStereoType.GetObjectifType(), out var genericType);
                    if (typeof(TOwnerType).IsAssignableFrom(genericType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
