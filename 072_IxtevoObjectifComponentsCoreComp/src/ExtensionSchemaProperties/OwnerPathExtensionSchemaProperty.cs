/*
 * Reads and writes an element's owner as a backslash-separated path of element names relative to
 * the session's context element. Reading cuts the full owner path down to the part after the
 * context's name and prefixes it with a backslash. Writing walks the path from the context element
 * name by name through NHibernate queries and keeps the resolved elements whose type fits an owner
 * type the element declares. It then assigns the one with the lowest Id; an empty value clears the
 * owner.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class OwnerPathExtensionSchemaProperty : VirtualExtensionSchemaPropertyBase<IElement, string>
    {
        private const string RelativePathPrefix = "\\";
        private const string PathPartSeparator = "\\";

        public override string PropertyName
        {
            get => "OwnerPath";
        }

        public override string PropertyNameLocalizationKey
        {
            get => "VirtualExtensionSchemaProperty_Element_OwnerPath";
        }

        public override string GetValue(RiaSession session, IElement propertyOwner)
        {
            var fullPath = LocateElementsServices.CreatePath(propertyOwner.Owner, el => el.Owner);

            // Example: if the path splits into Root, Ctx, A, B and the context is named "Ctx", the
            // context sits at index 1 and the result is "\A\B". IndexOf takes the first part equal
            // to the name, so an earlier ancestor with the same name wins. Without any match the
            // full path is returned unchanged.
            var fullPathParts = fullPath.Split(PathPartSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            var context = session.GetContext();
            if (fullPathParts.Contains(context.Name))
            {
                var indexOfContextName = fullPathParts.IndexOf(context.Name);
                return RelativePathPrefix + string.Join(PathPartSeparator, fullPathParts.Skip(indexOfContextName + 1));
            }

            return fullPath;
        }

        public override void SetValue(RiaSession session, IElement propertyOwner, string value)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                propertyOwner.Owner = null;
                return;
            }

            // If the element declares no owner types, no candidate can match and the invalid-type
            // error below is thrown.
            var requiredOwnerTypes = GetRequiredOwnerTypes(session, propertyOwner);

            var ownerElementIds = GetElementIdsByPath(session, value).ToList();
            if (ownerElementIds == null || !ownerElementIds.Any())
            {
                throw new ArgumentException("_MESSAGE_|ExtensionService_Exceptions_OwnerPathCouldNotBeResolved|" + value);
            }

            var ownerElements = ownerElementIds.Select(ownerElementId => EntityService.QueryEntity<IElement>(session, ownerElementId)).ToList();

            // Several elements can match one path when siblings share names; ordering by Id keeps
            // the choice stable.
            var firstSuitableOwner = ownerElements
                .Where(owner => requiredOwnerTypes.Any(ownerType => ownerType.IsInstanceOfType(owner)))
                .OrderBy(owner => owner.Id)
                .FirstOrDefault();
            if (firstSuitableOwner == null)
            {
                // The message names only the first candidate's type, even when several candidates
                // were rejected.
                throw new ArgumentException(
                    string.Format("_MESSAGE_|ExtensionService_Exceptions_OwnerPathSpecifiesInvalidElementType|{0}|{1}|{2}", value, ownerElements.First().GetType().FullName, propertyOwner.GetType().FullName));
            }

            propertyOwner.Owner = firstSuitableOwner;
        }

        /// <summary>
        /// Each public property that carries SubsetsAttribute pointing at IElement.Owner
        /// contributes its type as an allowed owner type. These properties are read from the
        /// wrapper type when one exists and from the element's own type otherwise.
        /// </summary>
        private IEnumerable<Type> GetRequiredOwnerTypes(RiaSession session, IElement element)
        {
            var entityWrapperOrNull = GetEntityWrapperOrNull(session, element);
            return ((object)entityWrapperOrNull ?? element).GetType()
                .GetProperties()
                .Where(prop => Attribute.IsDefined(prop, typeof(SubsetsAttribute)) && SubsetsAttribute.GetFromType(prop).PropertyName == nameof(IElement.Owner))
                .Select(prop => prop.PropertyType)
                .Distinct();
        }

        private IDomainEntityWrapper GetEntityWrapperOrNull(RiaSession session, object element)
        {
            // Cases are tried in order, so an object that already is a wrapper is returned as is,
            // before any subtype-name lookup.
            switch (element)
            {
                case IDomainEntityWrapper wrapper:
                    return wrapper;
                case IDomainElement domainElement:
                    return EntityService.GetWrapperInstance(session, domainElement.SubtypeName, element);
                case IDomainDependency domainDependency:
                    return EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, element);
                case IDiagramElement diagramElement:
                    return EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, element);
                default:
                    return null;
            }
        }

        private IEnumerable<EntityId> GetElementIdsByPath(RiaSession session, string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            // Only relative paths are accepted; a value such as "A\B" without the leading
            // backslash is rejected with a message carrying the expected prefix.
            if (!path.StartsWith(RelativePathPrefix))
            {
                throw new Exception("_MESSAGE_|ExtensionService_Exceptions_OwnerPathMissingPrefix|" + RelativePathPrefix);
            }

            IElement context = session.GetContext();
            var relativePathWoPrefix = path.Substring(RelativePathPrefix.Length);
            var pathParts = relativePathWoPrefix.Split(PathPartSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var idsByPath = GetIdsByPath(session.GetNHibernateSession(), context.Id, pathParts).ToArray();
            return !idsByPath.Any() ? Enumerable.Empty<EntityId>() : idsByPath.Select(idByPath => new EntityId(typeof(IElement).FullName, idByPath.ToString(CultureInfo.InvariantCulture), 0));
        }

        /// <summary>
        /// Finds the children of ownerId named like the first part and recurses into each of them
        /// with the remaining parts, so the result holds every id reached by the full path. An
        /// empty part list yields ownerId itself, so a value of just "\" resolves to the context
        /// element.
        /// </summary>
        private IEnumerable<long> GetIdsByPath(ISession nhibernateSession, long ownerId, ICollection<string> pathParts)
        {
            if (!pathParts.Any())
            {
                return new long[] { ownerId };
            }

            var elementIds = LocateElementsServices.GetElementIdsByName(nhibernateSession, ownerId, pathParts.First()).ToArray();
            if (!elementIds.Any()) return Enumerable.Empty<long>();

            var candidateIds = elementIds.SelectMany(idCandidate => GetIdsByPath(nhibernateSession, idCandidate, pathParts.Skip(1).ToArray()));

            var foundIds = candidateIds.Where(idByPath => idByPath != 0);
            return foundIds;
        }
    }
}
