using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common
{
    /// <summary>
    /// <para>Diese Klasse stellt Methoden zur Verwaltung von Pfadinformationen in einem Zustandsautomaten bereit,
    /// wobei der Fokus auf der Auffindung von Navigationspfaden bis zu <see cref="ProjectUser"/>-Elementen liegt.</para>
    /// <para>Er wird im Zusammenhang mit Kontextsensitiven Hilfefunktionen eingesetzt.</para>
    /// </summary>
    internal partial class NavigationPathToProjectUserService
    {
        /// <summary>
        /// Mit diesem Dictionary kann getestet werden, ob bei einer Hilfe-Anforderung
        /// und dem bereits erfolgten <see cref="GetNavigationPaths"/>-Aufruf tatsächlich neue
        /// Pfadinformationen hinzugekommen sind.
        /// </summary>
        internal readonly Dictionary<string, List<NavigationPath>> PathsToProjectUserPerContextTypeFullName
            = new Dictionary<string, List<NavigationPath>>();

        /// <summary>
        /// Existierende Stereotypes im jeweiligen Projekt werden hier in einem zweiteren Level aufgefächert,
        /// so daß alle Substereotypes geführt werden.
        /// Diese Information ändert bei laufender Session nicht.
        /// Stereotypes sollten nicht gelöscht werden.
        /// Sind dann veränderliche Informationen wie die Users der Organization, werden
        /// mit diesen Informationen einfach Queries gestartet.
        /// </summary>
        private readonly Dictionary<long, IList<IStereoType>> _stereotypesWithHierarchy
            = new Dictionary<long, IList<IStereoType>>();

        /// <summary>
        /// Dieser Cache ordnet Kontexttypen die Id ihres globalen Stereotypes zu.
        /// </summary>
        private static readonly IDictionary<Type, long> _stereotypeByContextType =
            new Dictionary<Type, long>();

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(NavigationPathToProjectUserService));

        /// <summary>
        /// Diese Auflistung der im Element-Hierarchie-Modell offensichtlich ignorierten Typen wurde im Wesentlichen
        /// für die Analyse von Objectif-Zustandsautomaten getroffen.
        /// </summary>
        private static readonly IEnumerable<Type> _ignoredTypes = new[]
        {
            typeof(IState),
            typeof(Pattern),
            typeof(Project),
            typeof(Organization),
            typeof(User),
            typeof(IDiagramElement),
            typeof(IStereoType),
            typeof(IProperty),
            typeof(QueryInstance),
            typeof(CustomizedViewType),
            typeof(ReviewAttachment),
            typeof(DocumentComposition),
            typeof(DocumentReference),
            typeof(DocumentTemplate)
        };

        /// <summary>
        /// Diese Liste der auf der Ebene der Dependencies (DependsRships und aktive und passive DomainDependencies)
        /// in Zustandsautomaten grundsätzlich ausgeblendeten Typen überschreibt die oben aufgeführte generelle Liste
        /// der grundsätzlich ignorierten Typen.
        /// </summary>
        private static readonly IEnumerable<Type> _additionalIgnoredTypesOnDependsRships = new[]
        {
            typeof(Review),
            typeof(ReviewCommentRship),
            typeof(Document)
        };

        /// <summary>
        /// Alle möglichen Pfade bis zu NetUsers im Kontext des Zustandsautomaten.
        /// Da aktuell nicht auf Zustände zugefiffen wird, diese sind auch sekundär, reicht dieser eine Übergabewert hierfür aus.
        /// Bereits ermittelte Pfade werden pro Kontexttyp in <see cref="PathsToProjectUserPerContextTypeFullName"/> gehalten.
        /// </summary>
        internal IEnumerable<NavigationPath> GetNavigationPaths(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            IEnumerable<string> typesFullNames = contextStereoTypes.Select(stereo => stereo.GetObjectifType())
                .Distinct();
            // Every context stereotype must map to the same Objectif type. Mixed or empty input
            // gives no paths, because the search and the cache key both depend on one context
            // type.
            if ((typesFullNames.Count() != 1))
            {
                return Enumerable.Empty<NavigationPath>();
            }

            // A type name that is unknown to the entity service yields no paths and leaves the
            // cache untouched.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(typesFullNames.First(), out var contextType))
            {
                return Enumerable.Empty<NavigationPath>();
            }

            // Artifacts and artifact relationships are searched only by their single stereotype,
            // because their navigation is driven by that stereotype's aggregations and
            // client/server rules.
            if (contextStereoTypes.Count() > 1 && 
                (contextType.IsAssignableFrom(typeof(Artifact)) || contextType.IsAssignableFrom(typeof(ArtifactRelationship))))
            {
                // Die Behandlung über die Unterstereotypen verbietet sich bei Artefakten und Artefaktrships.
                // Der Hierarchieeditor erlaubt hier auch nicht mehr als einen Stereotype
                return Enumerable.Empty<NavigationPath>();
            }

            // wird für die Evaluierung der "Unterstereotypen" benötigt. Da diese sich innerhalb der Datenbank ändern können, muß
            // nochmals geschaut werden, ob dieses Verhalten so gewünscht ist.
            IElement elementContext = stateMachine.GetElementContext(session);

            // Eigentlicher Suchvorgang.
            List<NavigationPath> paths;
            // The cache is keyed only by the context type's full name. The stereotypes of the
            // first call for a type decide the cached result, and later calls with other
            // stereotypes of the same type get that same list.
            if (!PathsToProjectUserPerContextTypeFullName.TryGetValue(contextType.FullName, out paths))
            {
                paths = new List<NavigationPath>();
                foreach (var stereo in contextStereoTypes)
                {
                    var res = GetRelationPathsToProjectUser(session, contextType, stereo, new Stack<string>(),
                        new Stack<INavigationInfo>(),  GetForbiddenEntityTypes(session).ToList(), elementContext);
                    paths.AddRange(res.ToList());
                }

                // Paths from different stereotypes can be textually identical. Grouping by
                // ToString keeps the first occurrence of each, in discovery order.
                paths = paths.GroupBy(path => path.ToString())
                    .Select(group => group.First()).ToList();

                // add new path information
                PathsToProjectUserPerContextTypeFullName.Add(contextType.FullName, paths.Distinct().ToList());
            }

            // The list from the cache is returned as is, so callers share one instance per context
            // type.
            return paths;
        }

        /// <summary>
        /// Tests, whether beginning with an object with the specified type the relative navigation path can successfully
        /// returns the navigation path from the beginning type to the stereotype.
        /// The method returns null if the path can not be resolved or
        /// does navigate to an target type that doesn't has the specified stereotype.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="pathAsString"></param>
        /// <param name="stateMachine"></param>
        /// <param name="session"></param>
        /// <param name="contextStereoType"></param>
        /// <returns></returns>
        internal NavigationPath GetNavigationPath(RiaSession session, Type type, IStateMachine stateMachine,
            IStereoType contextStereoType, string pathAsString)
        {
            // An empty path string gives a single empty part. Since no navigation info prints as
            // empty, that part matches nothing and the result is an empty path.
            String[] pathAsStringParts = pathAsString.Split('.');
            var navigationPath = new Stack<INavigationInfo>();
            Type contextType = type;
            IElement elementContext = stateMachine.GetElementContext(session);
            IStereoType? contextStereoTypeTmp = contextStereoType;
            foreach (var pathPart in pathAsStringParts)
            {
                var info = GetNavigationInfo(session, contextType, pathPart, contextStereoTypeTmp, elementContext, GetForbiddenEntityTypes(session).ToList());
                // A part that cannot be resolved is skipped without error. The next part is then
                // matched against the same context type, so "A.x.B" can resolve as "A.B" when x is
                // unknown.
                if (info != null)
                {
                    navigationPath.Push(info);
                    contextType = info.TargetType;
                    // The stereotype is reset after every step and is set again only when the step
                    // names one. Stereotype-driven artifact navigation therefore applies only to
                    // steps that carry a stereotype name.
                    contextStereoTypeTmp = null;
                    if (!String.IsNullOrWhiteSpace(info.StereoTypeName))
                        IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, info.StereoTypeName, elementContext, out contextStereoTypeTmp);
                } 
            }
            // The stack holds the steps in reverse order, with the last resolved step on top.
            // NavigationPath receives it in that form.
            return new NavigationPath(navigationPath);
        }

        /// <summary>
        /// Diese Methode liefert alle Navigationspfade, die vom jeweiligen Typ bis zum ProjectUser bzw.
        /// der Organization des aktuellen Nutzers führen.
        /// Falls erste nicht verfügbar ist.
        /// 
        /// Es werden allerdings nicht die Inhalte der Pfade betrachtet.
        /// Wurde also an irgendeinem Pfadelement gefunden, der Pfad kann dann gleichwohl
        /// nicht zwangsläufig bis zu einem ProjectUser navigieren.
        /// </summary>
        /// <param name="session">Sitzung</param>
        /// <param name="contextType">Aktueller Kontext</param>
        /// <param name="artifactStereoType">Eventuell spezifizierter Artefakt-Stereotype.</param>
        /// <param name="navigationPathTypes">Rekursionsstopper nachdem festgestellt wurde, daß einer der Typen bereits
        /// im Navigationspfad vorgekommen ist.</param>
        /// <param name="relationPathsToProjectUser">Stack, der nur offen gehalten wird, wenn ein NavigationPath zu einem ProjectUser vorliegt.
        /// In diesem Stack können dann allerdings noch
        /// Stack ist notwendig, da die Reihenfolge des
        /// interessant sein kann, im Gegensatz
        /// zum navigationPathTypes.
        /// </param>
        /// <param name="forbiddenEntityTypes">Liste aller Entitätstypen, die nicht behandelt werden sollen.
        /// Dies wird benötigt, um alle Entitätstypen auszuschließen, für die in Objectif kein Wrapper definiet wurde.</param>
        /// <param name="elementContext">Wird für bestimmte Prüfungen hinsichtlich der Verfügbarkeit von Operationen benötigt.</param>
        private IEnumerable<NavigationPath> GetRelationPathsToProjectUser(
            RiaSession session,
            Type contextType,
            IStereoType artifactStereoType,
            Stack<string> navigationPathTypes,
            Stack<INavigationInfo> relationPathsToProjectUser,
            IEnumerable<string> forbiddenEntityTypes,
            IElement? elementContext)
        {
            if (contextType == null)
            {
                // Navigationspfad zum Typ nicht möglich, da eigentlich Typabhängigkeit vorliegt und aber kein Typ
                // kann hier über den in der Objectif-Metase enthaltenen Fullname nicht gefunden werden konnte.
                yield break;
            }

            // The recursion guard tells the same type apart by stereotype. For example,
            // "Ns.Artifact/Req" and "Ns.Artifact/Spec" are different entries, so one artifact type
            // can appear once per stereotype on a path.
            string contextTypeName = artifactStereoType != null ? $"{contextType.FullName}/{artifactStereoType.Name}" : contextType.FullName;

            // This stops cycles. A type with the same stereotype is never entered twice on the
            // current path, though it may appear again on sibling branches.
            if (navigationPathTypes.Contains(contextTypeName))
            {
                // Rekursion wird beendet, wenn der gerade bearbeitete Typ bereits im aktuellen
                // Navigationspfad vorgekommen ist. Zustände wird hier ohne besonderen Aufwand ignoriert.
                yield break;
            }

            // IsAssignableFrom also excludes every subtype of an ignored type, not only the listed
            // types themselves.
            if (_ignoredTypes.Any(type => type.IsAssignableFrom(contextType)))
            {
                // Bereits vorhandene Liste der bisher als nicht relevant betrachteten Typen
                yield break;
            }

            // Liegt der aktuell betrachtete Typ eine DependsRship vor und wird überprüft, ob der urspünglich
            // einmal als Quellobjekt der DependsRship enthaltene Typ nicht bereits zu den ausgeblendeten
            // Typen gehört, soll auch jetzt der aktuelle Kontext entsprechend ausgeblendet werden.
            if (relationPathsToProjectUser.Any())
            {
                // Peek gives the navigation step that led here. The extra exclusions apply only
                // when that step was declared on a depends relationship.
                var currentRelationInfo = relationPathsToProjectUser.Peek();
                if (typeof(IDependsRelationship).IsAssignableFrom(currentRelationInfo.DeclaringType) &&
                    _additionalIgnoredTypesOnDependsRships.Any(type => type.IsAssignableFrom(contextType)))
                {
                    yield break;
                }
            }
            
            // A plain IElement is followed only when the previous type was an artifact
            // relationship. StartsWith is needed because that entry may carry a "/stereotype"
            // suffix. At the start of the search, with an empty stack, IElement is still explored.
            if (typeof(IElement) == contextType && navigationPathTypes.Any() &&
                !navigationPathTypes.Peek().StartsWith(typeof(ArtifactRelationship).FullName))
            {
                // Aus dem direkten Kontext erreichbare IElement-Typen die zu Relationshipsauswahllisten oder
                // auch bei den Sponsors enthalten 
                yield break;
            }

            // ProjectUser and ProjectGroup are end points. They are reported only when at least
            // one step leads there, and the search never continues beyond them.
            if (typeof(ProjectUser).IsAssignableFrom(contextType))
            {
                // Pfad-Kontext für ProjectUsers oder
                if (relationPathsToProjectUser.Any())
                    yield return new NavigationPath(relationPathsToProjectUser);
            }
            else if (typeof(ProjectGroup).IsAssignableFrom(contextType))
            {
                // Pfad-Kontext für ProjectGroups oder
                if (relationPathsToProjectUser.Any())
                    yield return new NavigationPath(relationPathsToProjectUser);
            }
            else
            {
                // The limit is the number of type entries on the current path. With four entries
                // already pushed, this type ends the branch without being pushed or scanned.
                if (navigationPathTypes.Count >= 4)
                {
                    // Navigationstiefe des Algorithmus muß beschränkt werden auf IState - IElement - IElement...
                    yield break;
                }

                // An explicit artifact stereotype takes precedence. Otherwise the global
                // stereotype for the type is used, and it may be null.
                var stereoType = artifactStereoType ?? TryGetGlobalStereoTypeByType(session, contextType);
                if (stereoType != null &&
                    !typeof(IDomainElement).IsAssignableFrom(contextType) &&
                    !typeof(IDomainDependency).IsAssignableFrom(contextType))
                {
                    // Sub-stereotypes are included because they can declare their own user or
                    // group properties.
                    foreach (var stereoTypeWithSubTypes in GetStereoTypeWithAllSubStereoTypes(session, elementContext, stereoType))
                    {
                        // Only object-valued stereotype properties whose accepted stereotype maps
                        // to ProjectUser end a path here.
                        var opProjectUser = stereoTypeWithSubTypes.PropertyTypes
                            .Where(pt => pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY &&
                                         pt.AcceptedStereoType.GetObjectifType() == typeof(ProjectUser).FullName);
                        foreach (var pt in opProjectUser)
                        {
                            // Push, yield and Pop must stay paired. The stack is shared by the
                            // whole recursion, and every later path is built from its current
                            // contents.
                            relationPathsToProjectUser.Push(new ReferencePropertyNavigationInfo(contextType, pt.Name,
                                typeof(ProjectUser)));
                            // The path is built from the stack while the step is still pushed. It
                            // has to capture the contents before the Pop below.
                            yield return new NavigationPath(relationPathsToProjectUser);
                            relationPathsToProjectUser.Pop();
                        }

                        // Abfrage absichtlich eingefügt.
                        // Sollten noch einmal andere Entitäten mit der gleichen Semantik
                        // hinzukommen, ist hier zusätzlicher Bedarf.
                        var opProjectGroups = stereoTypeWithSubTypes.PropertyTypes
                            .Where(pt => pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY &&
                                         pt.AcceptedStereoType.GetObjectifType() == typeof(ProjectGroup).FullName);
                        foreach (var pt in opProjectGroups)
                        {
                            relationPathsToProjectUser.Push(new ReferencePropertyNavigationInfo(contextType, pt.Name,
                                typeof(ProjectGroup)));
                            yield return new NavigationPath(relationPathsToProjectUser);
                            relationPathsToProjectUser.Pop();
                        }
                    }
                }

                // From here until the Pop at the end of this branch, this type is on the path.
                // Every branch below must leave the stack as it found it.
                navigationPathTypes.Push(contextTypeName);

                // Nachfolgend werden rekursiv alle Beziehungen nach links und rechts aufgesucht,
                // wenn diese nicht bereits im Navigationspfad enthalten sind. 
                foreach (var property in contextType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    // These properties are not followed by reflection. They are reached with their
                    // stereotype further below, when an artifact stereotype is present.
                    if (property.Name == "ArtifactRshipClient" ||
                        property.Name == "ArtifactRshipServer" ||
                        property.Name == "ArtifactRshipParent")
                    {
                        // Statt "Client" und "Server" wird zum einen der Stereotype des Artefakts heran gezogen
                        // (für alle zulässigen in Frage kommenden Rships, die mit dem Artefakt von links (als Parent) und
                        // von rechts (als Client bzw. Server) in Verbindung stehen.
                        continue;
                    }

                    // Neben der oben angesprochenen Optimierung wird hier auch noch ein weiter Ast ausgeblendet.
                    if (typeof(Activity).IsAssignableFrom(contextType) &&
                        (property.Name == "ActivityPorts" ||
                         property.Name == "TargetActivityPorts" ||
                         property.Name == "ActivityCosts" ||
                         property.Name == "ActivityResourceWorkingTimes" ||
                         property.Name == "ActivityWorkingTimes" ||
                         property.Name == "InputControlFlows" ||
                         property.Name == "OutputControlFlows" ||
                         property.Name == "ActivityRealizePackageRships" ||
                         property.Name == "ActivityRealizeUseCaseRships" ||
                         property.Name == "ChildActivityRealizePackageRships" ||
                         property.Name == "ChildActivityRealizeUseCaseRships"))
                    {
                        continue;
                    }

                    // Hier werden Reviews einfach ausgeschlossen.
                    if (typeof(ActivityResource).IsAssignableFrom(contextType) &&
                        (property.Name == "ElementReviewComments" ||
                         property.Name == "Reviews"))
                    {
                        continue;
                    }

                    // These names are skipped for every IElement subtype, including lists such as
                    // Clients and Servers that are otherwise generic.
                    if (typeof(IElement).IsAssignableFrom(contextType) &&
                        (property.Name == "VariationAssets" ||
                         property.Name == "VariationConfigurations" ||
                         property.Name == "AssignedVariations" ||
                         property.Name == "ActivityPorts" ||
                         property.Name == "ChildDiagramElements" ||
                         property.Name == "ConsumedVariations" ||
                         property.Name == "AssociatedCustomizedViewTypes" ||
                         property.Name == "Clients" ||
                         property.Name == "Dependencies" ||
                         property.Name == "Servers" ||
                         property.Name == "DomainElements" ||
                         property.Name == "ModelActivityPartitionElement"))
                    {
                        continue;
                    }

                    // Properties that subset Dependencies are skipped, so the same relation is not
                    // reached by a second name.
                    var subsetsAttribute = SubsetsAttribute.GetFromType(property);
                    if (subsetsAttribute != null &&
                        subsetsAttribute.PropertyName == "Dependencies" &&
                        subsetsAttribute.ElementType == typeof(IElement))
                    {
                        continue;
                    }

                    // On depends relationships, the owner subset would lead back to the element
                    // the path came from.
                    if (typeof(IDependsRelationship).IsAssignableFrom(contextType) &&
                        subsetsAttribute != null &&
                        subsetsAttribute.PropertyName == "Owner" &&
                        subsetsAttribute.ElementType == typeof(IElement))
                    {
                        continue;
                    }

                    // Der Typ des Attributs
                    var propertyType = property.PropertyType;

                    // Collection-typed properties are followed only near the start of a path. Once
                    // more than two types are on the stack, the exception is a path whose last
                    // type is Review.
                    if (propertyType.IsGenericType)
                    {
                        // Innerhalb der Reviews oder angehängten Repräsentationen
                        // müssen ggfs. auch Owner und Owner enthalten sein.
                        if (navigationPathTypes.Count > 2 &&
                            navigationPathTypes.Peek() != typeof(Review).FullName)
                        {
                            continue;
                        }

                        // Generische Typen müssen, wegen nicht möglicher voller Auflösung, hier auch
                        // noch einmal betrachtet werden.
                        var genericArgument = propertyType.GetGenericArguments();
                        // Only one-argument generics are reduced to their element type, for
                        // example a list of Review becomes Review. Other generic types stay as
                        // they are and will not match the IElement test below.
                        if (genericArgument.Length == 1)
                            propertyType = genericArgument.First();
                    }

                    // Verbotene Typen werden von Vorherein aus dem Rennen geschmissen.
                    if (forbiddenEntityTypes.Contains(propertyType.FullName))
                    {
                        continue;
                    }

                    if (typeof(IElement).IsAssignableFrom(propertyType))
                    {
                        // Artifakte oder auch Artifaktrelationships sind mit der
                        // aktuellen Wrapperstruktur in dieser Auflistung nicht möglich.
                        // Sie werden weiter unten über die Stereotypen behandelt.
                        if (!typeof(Artifact).IsAssignableFrom(propertyType) &&
                            !typeof(ArtifactRelationship).IsAssignableFrom(propertyType) &&
                            // Domain-Wrapperelemente werden ausgeschlossen.
                            // Also DomainWrapper die (insbesondere) auf IDomainElements basieren.
                            (!typeof(IDomainEntityWrapper).IsAssignableFrom(contextType) ||
                             subsetsAttribute != null && subsetsAttribute.PropertyName != property.Name))
                        {
                            // The recursion gets no stereotype. The next level falls back to the
                            // global stereotype of the property type.
                            relationPathsToProjectUser.Push(new NavigationInfo(property, propertyType));
                            foreach (var result in GetRelationPathsToProjectUser(session, propertyType, null,
                                         navigationPathTypes, relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                                yield return result;
                            relationPathsToProjectUser.Pop();
                        }
                    }
                    else if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) &&
                             property.GetCustomAttributes(typeof(SubsetsAttribute), false).Any())
                    {
                        // DomainEntityWrapper liegen zumeist als "Composition" vor.
                        // Sie können aber geführt sein, da sie einen Subset auf ein IElement vollziehen.
                        // Somit werden sie hier nur gesondert behandelt.
                        var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(propertyType);
                        if (domainEntityWrapperAttribute == null)
                        {
                            // Der gefundene DomainEntityWrapper kann auch abstract sein. Dann wird über den
                            // Subtyp des Subsets der konkrete Wrapper ermittelt.
                            if (subsetsAttribute == null)
                            {
                                // DomainWrapper, die nicht geeignet gekennzeichnet wurden, werden einfach ignoriert.
                                continue;
                            }

                            // For an abstract wrapper, the concrete wrapper is the known wrapper
                            // type whose full name equals the subset's SubTypeName. If there is
                            // none, the property is skipped.
                            propertyType = EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(t => t.FullName == subsetsAttribute.SubTypeName);
                            if (propertyType == null)
                            {
                                continue;
                            }

                            domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(propertyType);
                            if (domainEntityWrapperAttribute == null)
                            {
                                continue;
                            }
                        }

                        // Only wrappers over domain elements or domain dependencies are followed.
                        if (!typeof(IDomainElement).IsAssignableFrom(domainEntityWrapperAttribute.EntityType)
                            && 
                            !typeof(IDomainDependency).IsAssignableFrom(domainEntityWrapperAttribute.EntityType))
                        {
                            continue;
                        }

                        // The owner subset of a domain dependency points back to the owning
                        // element, so it is not followed.
                        if (typeof(IDomainDependency).IsAssignableFrom(domainEntityWrapperAttribute.EntityType) &&
                            subsetsAttribute != null &&
                            subsetsAttribute.PropertyName == "Owner" &&
                            subsetsAttribute.ElementType == typeof(IElement))
                        {
                            continue;
                        }

                        relationPathsToProjectUser.Push(
                            new NavigationInfo(property, propertyType));
                        foreach (var result in GetRelationPathsToProjectUser(session, propertyType, null, navigationPathTypes,
                                     relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                            yield return result;
                        relationPathsToProjectUser.Pop();                            
                    }
                }

                // DomainEntityWrapperElemente sind zwar IElemente, enthalten aber selbst keine (zu untersuchenden weiteren) Informationen
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
                {
                    // The wrapped entity type is searched as well, with the same path stack. Paths
                    // through it appear with this wrapper as their last type.
                    var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                    if (domainEntityWrapperAttribute != null)
                    {
                        foreach (var result in GetRelationPathsToProjectUser(session, domainEntityWrapperAttribute.EntityType, null,
                                     navigationPathTypes, relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                            yield return result;
                    }
                }

                // Artifact navigation needs both a persisted entity type and an explicit
                // stereotype. Reflection alone never enters the artifact branches.
                if (TryGetPersistentEntityType(contextType, out var contextEntityType) && artifactStereoType != null)
                {
                    // Diese Stopper sind wichtig, da über Artefaktbeziehungen-Abfragen Elemente/Artefakte erneut untersucht
                    // werden.
                    bool isArtifact = typeof(Artifact).IsAssignableFrom(contextType);
                    bool isArtifactRelationship = typeof(ArtifactRelationship).IsAssignableFrom(contextType);

                    if (isArtifact || isArtifactRelationship)
                    {
                        // Es wird eine Untersuchung auf die gültigen ArtifactAggregations vollzogen.
                        // Was aber nur dann durchzuführen ist, wenn der Kontext auch tatsächlich auch mit einem
                        // Artefakt hantiert
                        var availableArtifactParentAggregations =
                            artifactStereoType.GetAvailableArtifactParentAggregations(elementContext);
                        foreach (var availableArtifactParentAggregation in availableArtifactParentAggregations)
                        {
                            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                                    availableArtifactParentAggregation.ParentElementStereoType.GetObjectifType(),
                                    out var parentType))
                            {
                                // Artifacts and artifact relationships keep their parent under
                                // differently named properties.
                                var anchorArtifactRelationship =
                                    isArtifact ? "ArtifactParent" : "ArtifactRshipParent";
                                // The step stores the parent stereotype name. Resolving a dotted
                                // path can then restore the stereotype for the next step.
                                relationPathsToProjectUser.Push(new NavigationInfo(
                                    contextEntityType.GetProperty(anchorArtifactRelationship),
                                    typeof(IElement),
                                    availableArtifactParentAggregation.ParentElementStereoType.Name));
                                // The parent is searched with its own stereotype, so its
                                // stereotype-specific user properties are found.
                                foreach (var result in GetRelationPathsToProjectUser(session, parentType, availableArtifactParentAggregation.ParentElementStereoType,
                                             navigationPathTypes, relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                                    yield return result;
                                relationPathsToProjectUser.Pop();
                            }
                        }
                    }

                    // The source and target stereotypes are defined only for relationship
                    // stereotypes, so this part runs only for those.
                    if (isArtifactRelationship)
                    {
                        // Hier werden die Client und die Serverelemente, zu denen ein Artefakt über Rships
                        // (ArtifactRelationship) in Bezug steht untersucht.
                        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                                artifactStereoType.RshipSourceStereoType.GetObjectifType(), out var clientType))
                        {
                            // The client end is typed as IElement. Its real type and stereotype
                            // come from the relationship stereotype's source.
                            relationPathsToProjectUser.Push(new NavigationInfo(
                                contextEntityType.GetProperty("ArtifactRshipClient"),
                                typeof(IElement),
                                artifactStereoType.RshipSourceStereoType.Name));
                            foreach (var result in GetRelationPathsToProjectUser(session, clientType, artifactStereoType.RshipSourceStereoType,
                                         navigationPathTypes, relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                                yield return result;
                            relationPathsToProjectUser.Pop();
                        }

                        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                                artifactStereoType.RshipTargetStereotype.GetObjectifType(), out var serverType))
                        {
                            relationPathsToProjectUser.Push(new NavigationInfo(
                                contextEntityType.GetProperty("ArtifactRshipServer"),
                                typeof(IElement),
                                artifactStereoType.RshipTargetStereotype.Name));
                            foreach (var result in GetRelationPathsToProjectUser(session, serverType, artifactStereoType.RshipTargetStereotype,
                                         navigationPathTypes, relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                                yield return result;
                            relationPathsToProjectUser.Pop();
                        }
                    }

                    // Relationship fan-out grows quickly, so it is only explored while at most two
                    // types are on the path, this one included.
                    if (navigationPathTypes.Count <= 2)
                    {
                        // Client-Server-Beziehung: Für alle möglichen Rship/Artifact-Stereotype lege mal ein entsprechendes "Network" über
                        // die vorhandene Client-Server-Beziehung und rade weiter, wenn der Maximal erlaubte Level
                        // noch nicht erreicht wurde.
                        var availableArtifactClients =
                            artifactStereoType.GetAvailableArtifactClients(elementContext);
                        foreach (var stereo in availableArtifactClients)
                        {
                            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                                    stereo.GetObjectifType(), out var serverType))
                            {
                                // An artifact reaches related artifacts through its relationship
                                // collections. The stereotype name identifies which relationship
                                // kind the step means.
                                relationPathsToProjectUser.Push(new NavigationInfo(
                                    contextEntityType.GetProperty("ClientArtifactRelationships"),
                                    typeof(ArtifactRelationship),
                                    stereo.Name));
                                foreach (var result in GetRelationPathsToProjectUser(session, serverType, stereo,
                                             navigationPathTypes, relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                                    yield return result;
                                relationPathsToProjectUser.Pop();
                            }
                        }

                        var availableArtifactServers =
                            artifactStereoType.GetAvailableArtifactServers(elementContext);
                        foreach (var stereo in availableArtifactServers)
                        {
                            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                                    stereo.GetObjectifType(), out var clientType))
                            {
                                // Each server-side stereotype is searched with its own stereotype,
                                // in the same way as the clients above.
                                relationPathsToProjectUser.Push(new NavigationInfo(
                                    contextEntityType.GetProperty("ServerArtifactRelationships"),
                                    typeof(ArtifactRelationship),
                                    stereo.Name));
                                foreach (var result in GetRelationPathsToProjectUser(session, clientType, stereo,
                                             navigationPathTypes, relationPathsToProjectUser, forbiddenEntityTypes, elementContext))
                                    yield return result;
                                relationPathsToProjectUser.Pop();
                            }
                        }
                    }
                }

                // Damit zur vorhergehenden Ebene des Algorithmus wieder zurückgespult wird.
                navigationPathTypes.Pop();
            }
        }

        /// <summary>
        /// Gibt den Navigationsabschnitt zurück.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextType"></param>
        /// <param name="navigationPathPart"></param>
        /// <param name="artifactStereoType"></param>
        /// <param name="elementContext"></param>
        /// <param name="forbiddenEntityTypes"></param>
        /// <returns></returns>
        private INavigationInfo GetNavigationInfo(
            RiaSession session,
            Type contextType,
            string navigationPathPart,
            IStereoType? artifactStereoType,
            IElement elementContext,
            IEnumerable<string> forbiddenEntityTypes)
        {
            if (contextType == null)
            {
                // Navigationspfad zum Typ nicht möglich, da eigentlich Typabhängigkeit vorliegt und aber kein Typ
                // kann hier über den in der Objectif-Metase enthaltenen Fullname nicht gefunden werden konnte.
                return null;
            }

            // The same property filters as in the path search apply, so that only steps the search
            // could produce are matched. There are no depth limits here, because a single step is
            // resolved.
            INavigationInfo returnInfo = null;

            var stereoType = artifactStereoType;
            if (stereoType == null)
                stereoType = TryGetGlobalStereoTypeByType(session, contextType);

            if (stereoType != null &&
                !typeof(IDomainElement).IsAssignableFrom(contextType) &&
                !typeof(IDomainDependency).IsAssignableFrom(contextType))
            {
                // The first candidate whose text equals the path part is returned. The order of
                // checks decides the winner when two candidates print the same way.
                foreach (var stereoTypeWithSubTypes in GetStereoTypeWithAllSubStereoTypes(session, elementContext, stereoType))
                {
                    var opProjectUsers = stereoTypeWithSubTypes.PropertyTypes
                        .Where(pt => pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY &&
                                     pt.AcceptedStereoType.GetObjectifType() == typeof(ProjectUser).FullName);
                    foreach (var pt in opProjectUsers)
                    {
                        returnInfo = new ReferencePropertyNavigationInfo(contextType, pt.Name, typeof(ProjectUser));
                        // A match is exact and case-sensitive on the step's ToString form.
                        if (returnInfo.ToString() == navigationPathPart)
                        {
                            return returnInfo;
                        }
                    }

                    // Abfrage absichtlich eingefügt.
                    // Sollten noch einmal andere Entitäten mit der gleichen Semantik
                    // hinzukommen, ist hier zusätzlicher Bedarf.
                    var opProjectGroups = stereoTypeWithSubTypes.PropertyTypes
                        .Where(pt => pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY &&
                                     pt.AcceptedStereoType.GetObjectifType() == typeof(ProjectGroup).FullName);
                    foreach (var pt in opProjectGroups)
                    {
                        returnInfo = new ReferencePropertyNavigationInfo(contextType, pt.Name, typeof(ProjectGroup));
                        if (returnInfo.ToString() == navigationPathPart)
                        {
                            return returnInfo;
                        }
                    }
                }
            }

            // Nachfolgend werden alle Beziehungen nach links und rechts aufgesucht.
            foreach (var property in contextType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.Name == "ArtifactRshipClient" ||
                    property.Name == "ArtifactRshipServer" ||
                    property.Name == "ArtifactRshipParent")
                {
                    // Statt "Client" und "Server" wird zum einen der Stereotype des Artefakts heran gezogen
                    // (für alle zulässigen in Frage kommenden Rships, die mit dem Artefakt von links (als Parent) und
                    // von rechts (als Client bzw. Server) in Verbindung stehen.
                    continue;
                }

                // Neben der oben angesprochenen Optimierung wird hier auch noch ein weiter Ast ausgeblendet.
                if (typeof(Activity).IsAssignableFrom(contextType) &&
                    (property.Name == "ActivityPorts" ||
                     property.Name == "TargetActivityPorts" ||
                     property.Name == "ActivityCosts" ||
                     property.Name == "ActivityResourceWorkingTimes" ||
                     property.Name == "ActivityWorkingTimes" ||
                     property.Name == "InputControlFlows" ||
                     property.Name == "OutputControlFlows" ||
                     property.Name == "ActivityRealizePackageRships" ||
                     property.Name == "ActivityRealizeUseCaseRships" ||
                     property.Name == "ChildActivityRealizePackageRships" ||
                     property.Name == "ChildActivityRealizeUseCaseRships"))
                {
                    continue;
                }

                // Hier werden Reviews einfach ausgeschlossen.
                if (typeof(ActivityResource).IsAssignableFrom(contextType) &&
                    (property.Name == "ElementReviewComments" ||
                     property.Name == "Reviews"))
                {
                    continue;
                }

                if (typeof(IElement).IsAssignableFrom(contextType) &&
                    (property.Name == "VariationAssets" ||
                     property.Name == "VariationConfigurations" ||
                     property.Name == "AssignedVariations" ||
                     property.Name == "ActivityPorts" ||
                     property.Name == "ChildDiagramElements" ||
                     property.Name == "ConsumedVariations" ||
                     property.Name == "AssociatedCustomizedViewTypes" ||
                     property.Name == "Clients" ||
                     property.Name == "Dependencies" ||
                     property.Name == "Servers" ||
                     property.Name == "DomainElements" ||
                     property.Name == "ModelActivityPartitionElement"))
                {
                    continue;
                }

                var subsetsAttribute = SubsetsAttribute.GetFromType(property);
                if (subsetsAttribute != null &&
                    subsetsAttribute.PropertyName == "Dependencies" &&
                    subsetsAttribute.ElementType == typeof(IElement))
                {
                    continue;
                }

                if (typeof(IDependsRelationship).IsAssignableFrom(contextType) &&
                    subsetsAttribute != null &&
                    subsetsAttribute.PropertyName == "Owner" &&
                    subsetsAttribute.ElementType == typeof(IElement))
                {
                    continue;
                }

                // Der Typ des Attributs
                var propertyType = property.PropertyType;

                // Unlike the path search, collections are matched at any position, because the
                // path string already fixes the route.
                if (propertyType.IsGenericType)
                {
                    // Generische Typen müssen, wegen nicht möglicher voller Auflösung, hier auch
                    // noch einmal betrachtet werden.
                    var genericArgument = propertyType.GetGenericArguments();
                    if (genericArgument.Length == 1)
                        propertyType = genericArgument.First();
                }

                // Verbotene Typen werden von Vorherein aus dem Rennen geschmissen.
                if (forbiddenEntityTypes.Contains(propertyType.FullName))
                {
                    continue;
                }

                if (typeof(IElement).IsAssignableFrom(propertyType))
                {
                    // Artifakte oder auch Artifaktrelationships sind mit der
                    // aktuellen Wrapperstruktur in dieser Auflistung nicht möglich.
                    // Sie werden weiter unten über die Stereotypen behandelt.
                    if (!typeof(Artifact).IsAssignableFrom(propertyType) &&
                        !typeof(ArtifactRelationship).IsAssignableFrom(propertyType) &&
                        // Domain-Wrapperelemente werden ausgeschlossen.
                        // Also DomainWrapper die (insbesondere) auf IDomainElements basieren.
                        (!typeof(IDomainEntityWrapper).IsAssignableFrom(contextType) ||
                         subsetsAttribute != null && subsetsAttribute.PropertyName != property.Name))
                    {
                        // returnInfo is reused for each candidate. A non-matching candidate is
                        // overwritten and never returned.
                        returnInfo = new NavigationInfo(property, propertyType);
                        if (returnInfo.ToString() == navigationPathPart)
                        {
                            return returnInfo;
                        }
                    }
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) &&
                         property.GetCustomAttributes(typeof(SubsetsAttribute), false).Any())
                {
                    // DomainEntityWrapper liegen zumeist als "Composition" vor.
                    // Sie können aber geführt sein, da sie einen Subset auf ein IElement vollziehen.
                    // Somit werden sie hier nur gesondert behandelt.
                    var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(propertyType);
                    if (domainEntityWrapperAttribute == null)
                    {
                        // Der gefundene DomainEntityWrapper kann auch abstract sein. Dann wird über den
                        // Subtyp des Subsets der konkrete Wrapper ermittelt.
                        if (subsetsAttribute == null)
                        {
                            // DomainWrapper, die nicht geeignet gekennzeichnet wurden, werden einfach ignoriert.
                            continue;
                        }

                        propertyType = EntityService.GetKnownEntityWrapperTypes()
                            .FirstOrDefault(t => t.FullName == subsetsAttribute.SubTypeName);
                        if (propertyType == null)
                        {
                            continue;
                        }

                        domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(propertyType);
                        if (domainEntityWrapperAttribute == null)
                        {
                            continue;
                        }
                    }

                    if (!typeof(IDomainElement).IsAssignableFrom(domainEntityWrapperAttribute.EntityType)
                        &&
                        !typeof(IDomainDependency).IsAssignableFrom(domainEntityWrapperAttribute.EntityType))
                    {
                        continue;
                    }

                    if (typeof(IDomainDependency).IsAssignableFrom(domainEntityWrapperAttribute.EntityType) &&
                        subsetsAttribute != null &&
                        subsetsAttribute.PropertyName == "Owner" &&
                        subsetsAttribute.ElementType == typeof(IElement))
                    {
                        continue;
                    }

                    returnInfo = new NavigationInfo(property, propertyType);
                    if (returnInfo.ToString() == navigationPathPart)
                    {
                        return returnInfo;
                    }
                }
            }

            // DomainEntityWrapperElemente sind zwar IElemente, enthalten aber selbst keine (zu untersuchenden weiteren) Informationen
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (domainEntityWrapperAttribute != null)
                {
                    // This looks in the wrapped entity type without a stereotype. A step found
                    // there is returned as the wrapper's own step.
                    returnInfo = GetNavigationInfo(session, domainEntityWrapperAttribute.EntityType, navigationPathPart,
                        null, elementContext, forbiddenEntityTypes);
                    if (returnInfo != null && returnInfo.ToString() == navigationPathPart)
                    {
                        return returnInfo;
                    }
                }
            }

            // Artifact steps can only match when the caller passed a stereotype. In a dotted path
            // that happens only after a step that named one.
            if (TryGetPersistentEntityType(contextType, out var contextEntityType) && artifactStereoType != null)
            {
                // Diese Stopper sind wichtig, da über Artefaktbeziehungen-Abfragen Elemente/Artefakte erneut untersucht
                // werden.
                bool isArtifact = typeof(Artifact).IsAssignableFrom(contextType);
                bool isArtifactRelationship = typeof(ArtifactRelationship).IsAssignableFrom(contextType);

                if (isArtifact || isArtifactRelationship)
                {
                    // Es wird eine Untersuchung auf die gültigen ArtifactAggregations vollzogen.
                    // Was aber nur dann durchzuführen ist, wenn der Kontext auch tatsächlich auch mit einem
                    // Artefakt hantiert
                    var availableArtifactParentAggregations =
                        artifactStereoType.GetAvailableArtifactParentAggregations(elementContext);
                    foreach (var availableArtifactParentAggregation in availableArtifactParentAggregations)
                    {
                        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                                availableArtifactParentAggregation.ParentElementStereoType.GetObjectifType(),
                                out var parentType))
                        {
                            var anchorArtifactRelationship =
                                isArtifact ? "ArtifactParent" : "ArtifactRshipParent";
                            returnInfo = new NavigationInfo(contextEntityType.GetProperty(anchorArtifactRelationship),
                                typeof(IElement),
                                availableArtifactParentAggregation.ParentElementStereoType.Name);
                            if (returnInfo.ToString() == navigationPathPart)
                            {
                                return returnInfo;
                            }
                        }
                    }
                }

                if (isArtifactRelationship)
                {
                    // Hier werden die Client und die Serverelemente, zu denen ein Artefakt über Rships
                    // (ArtifactRelationship) in Bezug steht untersucht.
                    if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                            artifactStereoType.RshipSourceStereoType.GetObjectifType(), out var clientType))
                    {
                        returnInfo = new NavigationInfo(contextEntityType.GetProperty("ArtifactRshipClient"),
                            typeof(IElement),
                            artifactStereoType.RshipSourceStereoType.Name);
                        if (returnInfo.ToString() == navigationPathPart)
                        {
                            return returnInfo;
                        }
                    }

                    if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                            artifactStereoType.RshipTargetStereotype.GetObjectifType(), out var serverType))
                    {
                        returnInfo = new NavigationInfo(contextEntityType.GetProperty("ArtifactRshipServer"),
                            typeof(IElement),
                            artifactStereoType.RshipTargetStereotype.Name);
                        if (returnInfo.ToString() == navigationPathPart)
                        {
                            return returnInfo;
                        }
                    }
                }

                // Client-Server-Beziehung: Für alle möglichen Rship/Artifact-Stereotype lege mal ein entsprechendes "Network" über
                // die vorhandene Client-Server-Beziehung.
                var availableArtifactClients =
                    artifactStereoType.GetAvailableArtifactClients(elementContext);
                foreach (var stereo in availableArtifactClients)
                {
                    if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                            stereo.GetObjectifType(), out var serverType))
                    {
                        returnInfo = new NavigationInfo(contextEntityType.GetProperty("ClientArtifactRelationships"),
                            typeof(ArtifactRelationship),
                            stereo.Name);
                        if (returnInfo.ToString() == navigationPathPart)
                        {
                            return returnInfo;
                        }
                    }
                }

                var availableArtifactServers =
                    artifactStereoType.GetAvailableArtifactServers(elementContext);
                foreach (var stereo in availableArtifactServers)
                {
                    if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                            stereo.GetObjectifType(), out var clientType))
                    {
                        returnInfo = new NavigationInfo(contextEntityType.GetProperty("ServerArtifactRelationships"),
                            typeof(ArtifactRelationship),
                            stereo.Name);
                        if (returnInfo.ToString() == navigationPathPart)
                        {
                            return returnInfo;
                        }
                    }
                }
            }

            // null means the part matched no candidate. The caller skips that part.
            return null;
        }

        /// <summary>
        /// Diese Methode soll als Cache für die Stereotypehierarchie fungieren.
        /// Diese ist naturgemäß statisch und da ihr Aufbau aufwendig ist, können die
        /// Ergebnisse entsprechend aufbewahrt werden.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextStereoType"></param>
        /// <returns></returns>
        private IEnumerable<IStereoType> GetStereoTypeWithAllSubStereoTypes(RiaSession session, IElement elementContext, IStereoType contextStereoType)
        {
            // Entries are keyed by stereotype Id and are never refreshed during this instance's
            // lifetime. Stereotype changes made later in the session are not seen.
            if (!_stereotypesWithHierarchy.TryGetValue(contextStereoType.Id, out var aggs))
            {
                aggs = contextStereoType.GetStereoTypeWithAllSubStereoTypes(session, elementContext);
                _stereotypesWithHierarchy.Add(contextStereoType.Id, aggs);
            }

            return aggs;
        }

        /// <summary>
        /// Elements are their own persisted type. Wrappers resolve to their wrapped domain element
        /// or dependency type, and anything else has no persisted type.
        /// </summary>
        private static bool TryGetPersistentEntityType(Type objectifType, out Type entityType)
        {
            entityType = null;
            if (typeof(IElement).IsAssignableFrom(objectifType))
            {
                entityType = objectifType;
                return true;
            }

            var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(objectifType);
            if (domainEntityWrapperAttribute == null)
            {
                return false;
            }

            if (!typeof(IDomainElement).IsAssignableFrom(domainEntityWrapperAttribute.EntityType) &&
                !typeof(IDomainDependency).IsAssignableFrom(domainEntityWrapperAttribute.EntityType))
            {
                return false;
            }

            entityType = domainEntityWrapperAttribute.EntityType;
            return true;
        }

        /// <summary>
        /// Erzeugt einen Queryinstanzbasierten Pfad, Alle <see cref="ProjectUser"/>-Elemente
        /// am definierten Ende des Pfades zurück, wobei vorher die <see cref="Element"/>-Instanz
        /// am aktuellen Zustand-Automat gebunden wird.
        /// </summary>
        /// <param name="session">Spezifische Session im Reportkontext</param>
        /// <param name="entityOrWrapper">Instanz des Element, ausgehende Stelle im Navigationpfad auf die Users</param>
        /// <param name="contextStereoType">Spezifischer Stereotype</param>
        /// <param name="navigationPath">QueryInstance-basierter letzter Navigationspfad, der für den jeweiligen
        /// Ausgangstyp gültig ist.</param>
        /// <returns>Mögliche User</returns>
        internal IEnumerable<ProjectUser> GetProjectUsers(RiaSession session, object entityOrWrapper,
            IStereoType? contextStereoType, Queue<INavigationInfo> navigationPath)
        {
            // Es wird ein Query-Mechanismus in Gang gesetzt, der alle Users zurückgibt.
            return GetNavigationTargets(session, entityOrWrapper, contextStereoType, navigationPath).OfType<ProjectUser>();
        }

        /// <summary>
        /// Erzeugt einen Queryinstanzbasierten Pfad, Alle <see cref="ProjectGroup"/>-Elemente
        /// am definierten Ende des Pfades zurück, wobei vorher die <see cref="Element"/>-Instanz
        /// am aktuellen Zustand-Automat gebunden wird.
        /// </summary>
        /// <param name="session">Spezifische Session im Reportkontext</param>
        /// <param name="entityOrWrapper">Instanz des Element, ausgehende Stelle im Navigationpfad auf die Users</param>
        /// <param name="contextStereoType">Spezifischer Stereotype</param>
        /// <param name="navigationPath">QueryInstance-basierter letzter Navigationspfad, der für den jeweiligen
        /// Ausgangstyp gültig ist.</param>
        /// <returns>Mögliche Gruppen</returns>
        internal IEnumerable<ProjectGroup> GetProjectGroups(RiaSession session, object entityOrWrapper,
            IStereoType? contextStereoType, Queue<INavigationInfo> navigationPath)
        {
            // Es wird ein Query-Mechanismus in Gang gesetzt, der alle Gruppen zurückgibt.
            return GetNavigationTargets(session, entityOrWrapper, contextStereoType, navigationPath).OfType<ProjectGroup>();
        }

        internal void GetProjectUsersAndGroups(RiaSession session, object entityOrWrapper,
            IStereoType? contextStereoType, Queue<INavigationInfo> navigationPath,
            out IEnumerable<ProjectUser> projectUsers, out IEnumerable<ProjectGroup> projectGroups)
        {
            // The targets are evaluated once. Both outputs filter the same list, so users and
            // groups come from a single query pass.
            var returnList = GetNavigationTargets(session, entityOrWrapper, contextStereoType, navigationPath).ToList();
            projectUsers = returnList.OfType<ProjectUser>();
            projectGroups = returnList.OfType<ProjectGroup>();
        }

        /// <summary>
        /// Follows the navigation path from the start object: each step reads its value (one
        /// element or a collection) from every object the steps before it reached. A step that
        /// names a stereotype keeps only the elements of that stereotype or one below it.
        /// </summary>
        private IEnumerable<object> GetNavigationTargets(RiaSession session, object entityOrWrapper,
            IStereoType? contextStereoType, Queue<INavigationInfo> navigationPath)
        {
            if (entityOrWrapper == null || !CheckContextStereoType(entityOrWrapper, contextStereoType))
            {
                return Enumerable.Empty<object>();
            }

            var startElement = entityOrWrapper as IElement ?? (entityOrWrapper as IDomainEntityWrapper)?.GetInstance() as IElement;
            IElement? elementContext = null;
            startElement?.TryGetElementContext(session, out elementContext);

            IEnumerable<object> current = new[] { entityOrWrapper };
            foreach (var info in navigationPath)
            {
                IStereoType? stepStereoType = null;
                if (!string.IsNullOrWhiteSpace(info.StereoTypeName))
                {
                    session.TryGetContextOrGlobalStereoType(info.StereoTypeName, elementContext, out stepStereoType);
                }

                var next = new List<object>();
                foreach (var item in current)
                {
                    foreach (var target in GetElements(info.GetValue(session, GetStepSource(session, info, item))))
                    {
                        if (CheckContextStereoType(target, stepStereoType) && !next.Contains(target))
                        {
                            next.Add(target);
                        }
                    }
                }

                current = next;
            }

            return current;
        }

        /// <summary>
        /// The object a step is read from: the item itself, the entity a wrapper wraps when the
        /// step belongs to the wrapped type, or the wrapper of a domain entity when the step
        /// belongs to the wrapper type.
        /// </summary>
        private static object GetStepSource(RiaSession session, INavigationInfo info, object item)
        {
            if (info.DeclaringType == null || info.DeclaringType.IsInstanceOfType(item))
            {
                return item;
            }

            if (item is IDomainEntityWrapper wrapper && info.DeclaringType.IsInstanceOfType(wrapper.GetInstance()))
            {
                return wrapper.GetInstance();
            }

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(info.DeclaringType) && TryGetWrapperInstance(session, info.DeclaringType, item, out var wrapperInstance))
            {
                return wrapperInstance;
            }

            return item;
        }

        /// <summary>
        /// Bindet den DomänenWrapper an die lokale EntityService.
        /// </summary>
        /// <returns>Wenn tatsächlich verbunden wurde <see langword="true"/>, ansonsten <see langword="false"/>.</returns>
        private static bool TryGetWrapperInstance(RiaSession session, Type contextWrapperType, object domainEntity, out IDomainEntityWrapper wrapperInstance)
        {
            wrapperInstance = null;
            IDomainElement domainElement = domainEntity as IDomainElement;

            // A wrapper is created only for domain entities that report a subtype name. Any other
            // input gives false with a null wrapper.
            string? subTypeName = null;
            if (domainEntity is IDomainElement)
            {
                subTypeName = (domainEntity as IDomainElement)?.SubtypeName;
            }
            else if (domainEntity is IDomainDependency)
            {
                subTypeName = (domainEntity as IDomainDependency)?.SubtypeName;
            }

            if (subTypeName == null)
            {
                return false;
            }

            wrapperInstance = EntityService.GetWrapperInstance(session, contextWrapperType.FullName, domainEntity);
            if (wrapperInstance == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stellt z. Zt. sicher, daß nur Projektbenutzer-Elemente an die Evaluierungterminalen des Navigationspfades
        /// zurückgegeben werden.
        /// </summary>
        /// <param name="context">Kontextinformationen.</param>
        /// <returns>Mögliche Userliste.</returns>
        private static IEnumerable<ProjectUser> GetProjectUsers(object context)
        {
            // Single values and collections are both accepted. Non-user items are dropped
            // silently, and null yields nothing.
            if (context is IEnumerable enumerable)
            {
                foreach (var user in enumerable.OfType<ProjectUser>())
                {
                    yield return user;
                }
            }
            else if (context is ProjectUser)
            {
                yield return context as ProjectUser;
            }
        }

        /// <summary>
        /// Stellt sicher, daß nur <see cref="IElement"/>-Objekte aus dem Kontext
        /// zurückgegeben werden.
        /// </summary>
        private static IEnumerable<IElement> GetElements(object context)
        {
            // A string is also IEnumerable, but OfType removes its characters, so it yields
            // nothing.
            if (context is IEnumerable enumerable)
            {
                foreach (var element in enumerable.OfType<IElement>())
                {
                    yield return element;
                }
            }
            else if (context is IElement)
            {
                yield return context as IElement;
            }
        }

        /// <summary>
        /// Prüft, ob das zu prüfende Element (bzw. das Element hinter einem DomainEntityWrapper) einen Stereotype
        /// besitzt, der in der Hierarchie des übergebenen Stereotypes liegt.
        /// </summary>
        /// <param name="itemToCheck">Das zu prüfende Element oder der zu prüfende Wrapper.</param>
        /// <param name="stereoType">Zu checkender Stereotype.</param>
        /// <returns>Ist kein Stereotype angegeben oder passt der Stereotype des Elements,
        /// gibt die Methode <see langword="true"/>, anderfalls <see langword="false"/> zurück.</returns>
        private static bool CheckContextStereoType(object itemToCheck, IStereoType? stereoType)
        {
            // No stereotype means no filter, and every item passes.
            if (stereoType == null)
                return true;
            IElement? element = itemToCheck as IElement;
            // A wrapper is checked through its wrapped instance. If that is not an IElement, the
            // check fails.
            if (element == null && itemToCheck is IDomainEntityWrapper)
            {
                element = (itemToCheck as IDomainEntityWrapper).GetInstance() as IElement;
            }
            // This is a prefix match on the hierarchical id, so sub-stereotypes match their
            // ancestors. For example, "1000.1005-Activity" matches a stereotype with id "1000".
            return element != null &&
                   //In der Datenbank wird der HierarchicalSuperStereotypeId am Ende der Id noch um den
                   //StereoType Namen erweitert. Beispiel: HierarchicalSuperStereotypeId = "1000.1005-Activity"
                   element.StereoType != null &&
                   element.StereoType.HierarchicalSuperStereotypeId.StartsWith(stereoType.HierarchicalSuperStereotypeId);
        }

        /// <summary>
        /// Diese Methode wird für die Query benötigt und die ausgeben, welche Entitätstypen in der aktuellen
        /// Objekttypsicht nicht berücksichtigt werden.
        /// </summary>
        /// <param name="session">Sitzung</param>
        /// <returns>Liste der nicht behandelte Entitätstypen, mit der sich die Query eingrenzen lässt.</returns>
        private static IEnumerable<string> GetForbiddenEntityTypes(RiaSession session)
        {
            var objectifSessionInfo = session.SessionInfo as ObjectifSessionInfo;
            var nhSession = session.GetNHibernateSession();

            // Without an Objectif session or NHibernate session, nothing is forbidden and the
            // whole type graph is searched.
            if (objectifSessionInfo == null || nhSession == null)
            {
                return Enumerable.Empty<string>();
            }

            // The profile clause is added only when a profile is set. Built-in global profiles are
            // always included.
            string profileIdClause = string.Empty; 
            if (objectifSessionInfo.ProfileEntityId != null)
            {
                profileIdClause = "[Profile].ProfileID = :profileId OR ";
            }

            string sqlQueryForObjectifTypesWhereAnInterpreterMethodIsApplied =
                $@"SELECT IStereoType.ObjectiFType FROM IStereoType " +
                $@"INNER JOIN ProfileStereoType ON IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID " +
                $@"INNER JOIN [Profile] ON [Profile].ProfileID = ProfileStereoType.ProfileID " +
                $@"WHERE NULLIF(IStereoType.ObjectiFType, '') IS NOT NULL AND " +
                $@"({profileIdClause}([Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL));";
            // The profile id is bound as a query parameter and is not concatenated into the SQL.
            var sqlQuery = nhSession.CreateSQLQuery(sqlQueryForObjectifTypesWhereAnInterpreterMethodIsApplied);
            if (objectifSessionInfo.ProfileEntityId != null)
            {
                sqlQuery.SetParameter("profileId", objectifSessionInfo.ProfileEntityId.Id);
            }
            // The query runs on every call. There is no caching of the forbidden list.
            return sqlQuery.List<string>();
        }

        /// <summary>
        /// Zuerst wird auf einen Cache zugegriffen, um zu erfahren, ob Informationen zum Stereotyp
        /// bereits vorliegen. Ist dies nicht der Fall, wird über den Höchsten Aggregat Stereotyp versucht,
        /// einegn Einstiegspunkt in den Stereotyp-Zweig der allgemein gültigen Stereotypen zu erfahren.
        /// </summary>
        private static IStereoType? TryGetGlobalStereoTypeByType(RiaSession session, Type contextType)
        {
            // Throws exception, when Id is retrived from cache, but stereotype is deleted.
            if (_stereotypeByContextType.TryGetValue(contextType, out var id))
            {
                // A cached id whose stereotype cannot be loaded is ignored. The lookup then falls
                // through to the global search.
                try
                {
                    return EntityService.QueryEntity<IStereoType>(session, id);
                }
                catch
                {
                    // Der Cache wird erst einmal nicht ausgewertet.
                }
            }

            // Diese Methode nimmt eine allgemeine Betrachtung der Stereotypen in der gesamten Datenbank vor.
            var globalStereoType = session.TryGetGlobalStereoTypeByType(contextType);
            // A type without a global stereotype is not cached, so it is looked up again next
            // time.
            if (globalStereoType == null)
            {
                return null;
            }

            // The indexer overwrites a stale id. The cache is static and shared by all instances
            // of the service.
            _stereotypeByContextType[contextType] = globalStereoType.Id;
            return globalStereoType;
        }
    }

}
