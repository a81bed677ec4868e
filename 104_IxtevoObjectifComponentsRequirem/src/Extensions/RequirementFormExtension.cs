/*
 * Builds prefilled Requirement templates and form settings for create forms opened from a context
 * entity. A '|'-separated context tag drives this, and its first segment names the action. The
 * three public overrides parse the tag the same way. Each falls back to the base class for an
 * empty tag, for a segment count other than two or three, or for an unknown action. The template
 * builders look up the context element by the id in the tag and create a new Requirement with a
 * link object tying it to that element. GetNewRequirementName keeps its name from colliding within
 * the target package. A builder returns null when the context element is not found.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    /// <summary>
    /// All three overrides share the same tag parsing. A new action therefore needs a case in each
    /// switch to get a template, a stereotype restriction and requested properties.
    /// </summary>
    public class RequirementFormExtension : FormExtensionBase<Requirement>
    {
        /// <summary>
        /// Returns the object the create form starts from. For the tag "CreateContainedReq|S|7",
        /// the split gives three segments and the switch calls CreateContainedReqTemplate with id
        /// "7". contextEntity is passed as the target package, which becomes null when it is not an
        /// IPackage.
        /// </summary>
        public override object GetTemplateForCreateElement(RiaSession session, object contextEntity, string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return base.GetTemplateForCreateElement(session, contextEntity, contextTag);
            }

            // Split keeps empty entries, so "A||7" still counts as three segments with an empty
            // middle one.
            string[] splittedContextTag = contextTag.Split(new char[] { '|' });
            // Only two- or three-segment tags are handled here. Anything else, including a tag
            // with no '|' at all, goes to the base implementation.
            if (splittedContextTag.Length != 3 && splittedContextTag.Length != 2)
            {
                return base.GetTemplateForCreateElement(session, contextEntity, contextTag);
            }

            switch (splittedContextTag[0])
            {
                // "CreateBugWithForm" takes the id from segment 1 and "DeriveReqFromGoal" from the
                // last segment. The other actions take it from segment 2, so a two-segment tag for
                // them throws IndexOutOfRangeException.
                case "CreateBugWithForm":
                    return CreateBugTemplate(session, splittedContextTag[1]);
                case "DeriveReqFromGoal":
                    // Taking the last segment lets both "DeriveReqFromGoal|7" and
                    // "DeriveReqFromGoal|S|7" resolve goal id "7".
                    return CreateDeriveReqFromGoalTemplate(session, splittedContextTag[splittedContextTag.Length - 1], contextEntity as IPackage);
                case "CreateContainedReq":
                    return CreateContainedReqTemplate(session, splittedContextTag[2], contextEntity as IPackage);
                case "CreateDependentReq":
                    return CreateDependentReqTemplate(session, splittedContextTag[2], contextEntity as IPackage);
                case "CreateDependOnReq":
                    return CreateDependOnReqTemplate(session, splittedContextTag[2], contextEntity as IPackage);
                case "CreateDerivedReq":
                    return CreateDerivedReqTemplate(session, splittedContextTag[2], contextEntity as IPackage);
                case "DeriveReqFromUseCase":
                    return CreateDeriveReqFromUseCaseTemplate(session, splittedContextTag[2], contextEntity as IPackage);
                default:
                    return base.GetTemplateForCreateElement(session, contextEntity, contextTag);
            }
        }

        /// <summary>
        /// Returns the stereotype the form is restricted to. A bug always gets the global "Bug"
        /// stereotype. Every other action resolves segment 1 as a stereotype name through
        /// GetContextOrGlobalStereoType, using the context of contextEntity. For
        /// "DeriveReqFromGoal|7", segment 1 is "7", the same value the template code reads as the
        /// goal id.
        /// </summary>
        public override IStereoType GetStereoTypeRestriction(RiaSession session, object contextEntity, string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return base.GetStereoTypeRestriction(session, contextEntity, contextTag);
            }

            string[] splittedContextTag = contextTag.Split(new char[] { '|' });
            // This is the same length check as in GetTemplateForCreateElement, so both methods
            // accept exactly the same tags.
            if (splittedContextTag.Length != 3 && splittedContextTag.Length != 2)
            {
                return base.GetStereoTypeRestriction(session, contextEntity, contextTag);
            }

            switch (splittedContextTag[0])
            {
                case "CreateBugWithForm":
                    return session.GetGlobalStereoTypeByName("Bug");
                case "CreateContainedReq":
                    return IStereoTypeExtension.GetContextOrGlobalStereoType(session, splittedContextTag[1], session.GetContext(contextEntity.CastToIElement()));
                case "DeriveReqFromGoal":
                    return IStereoTypeExtension.GetContextOrGlobalStereoType(session, splittedContextTag[1], session.GetContext(contextEntity.CastToIElement()));
                case "CreateDependOnReq":
                    return IStereoTypeExtension.GetContextOrGlobalStereoType(session, splittedContextTag[1], session.GetContext(contextEntity.CastToIElement()));
                case "CreateDependentReq":
                    return IStereoTypeExtension.GetContextOrGlobalStereoType(session, splittedContextTag[1], session.GetContext(contextEntity.CastToIElement()));
                case "CreateDerivedReq":
                    return IStereoTypeExtension.GetContextOrGlobalStereoType(session, splittedContextTag[1], session.GetContext(contextEntity.CastToIElement()));
                case "DeriveReqFromUseCase":
                    return IStereoTypeExtension.GetContextOrGlobalStereoType(session, splittedContextTag[1], session.GetContext(contextEntity.CastToIElement()));
                default:
                    return base.GetStereoTypeRestriction(session, contextEntity, contextTag);
            }
        }

        /// <summary>
        /// Lists the properties the form always requests for each action. The four
        /// requirement-to-requirement actions also request Content, ApproachAndReason and
        /// PlannedWorkload, the fields their templates copy from the context requirement. The goal
        /// and use-case actions request only Name and their link.
        /// </summary>
        public override IEnumerable<RequestedProperty> GetAlwaysRequestedProperties(RiaSession session, object contextEntity, string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
            }

            string[] splittedContextTag = contextTag.Split(new char[] { '|' });
            if (splittedContextTag.Length != 3 && splittedContextTag.Length != 2)
            {
                return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
            }

            switch (splittedContextTag[0])
            {
                // BugTestRship is requested as Outgoing, matching CreateBugTemplate, where the new
                // requirement is client and the test is server.
                case "CreateBugWithForm":
                    return new List<RequestedProperty>()
                    {
                        new RequestedProperty("BugTestRship", RelationshipType.Outgoing, true),
                    };
                case "DeriveReqFromGoal":
                    return new List<RequestedProperty>()
                    {
                        new RequestedProperty("GoalDeriveReqRshps", RelationshipType.SelfRelationship, true),
                        new RequestedProperty("Name"),
                    };
                // The link property follows the new requirement's role in the template. An
                // Incoming property with false is used where it is target or server
                // (CreateContainedReq, CreateDependOnReq). An Outgoing property with true is used
                // where it is source or client (CreateDependentReq, CreateDerivedReq).
                case "CreateContainedReq":
                    return new List<RequestedProperty>()
                    {
                        new RequestedProperty("IncomingContainsReqRship", RelationshipType.SelfRelationship, false),
                        new RequestedProperty("Name"),
                        new RequestedProperty("Content"),
                        new RequestedProperty("ApproachAndReason"),
                        new RequestedProperty("PlannedWorkload")
                    };
                case "CreateDependentReq":
                    return new List<RequestedProperty>()
                    {
                        new RequestedProperty("OutgoingDependsReqRships", RelationshipType.SelfRelationship, true),
                        new RequestedProperty("Name"),
                        new RequestedProperty("Content"),
                        new RequestedProperty("ApproachAndReason"),
                        new RequestedProperty("PlannedWorkload")
                    };
                case "CreateDependOnReq":
                    return new List<RequestedProperty>()
                    {
                        new RequestedProperty("IncomingDependsReqRships", RelationshipType.SelfRelationship, false),
                        new RequestedProperty("Name"),
                        new RequestedProperty("Content"),
                        new RequestedProperty("ApproachAndReason"),
                        new RequestedProperty("PlannedWorkload")
                    };
                case "CreateDerivedReq":
                    return new List<RequestedProperty>()
                    {
                        new RequestedProperty("OutgoingDerivedReqRships", RelationshipType.SelfRelationship, true),
                        new RequestedProperty("Name"),
                        new RequestedProperty("Content"),
                        new RequestedProperty("ApproachAndReason"),
                        new RequestedProperty("PlannedWorkload")
                    };
                case "DeriveReqFromUseCase":
                    return new List<RequestedProperty>()
                    {
                        new RequestedProperty("UseCaseDerivedReqRshp", RelationshipType.SelfRelationship, true),
                        new RequestedProperty("Name"),
                    };

                default:
                    return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
            }
        }

        /// <summary>
        /// Builds a bug template linked to the ArtifactRelationship whose id is segment 1. Both
        /// global stereotypes are fetched before the null check, so they are looked up even when
        /// the test is missing and null is returned. The bug gets no name here.
        /// </summary>
        private Requirement CreateBugTemplate(RiaSession session, string contextTestId)
        {
            EntityId contextTestEntityId = new EntityId(typeof(ArtifactRelationship), contextTestId, 0);

            ArtifactRelationship contextTest = session.QueryEntity<ArtifactRelationship>(contextTestEntityId);
            IStereoType bugRelationshipStereoType = session.GetGlobalStereoTypeByName("BugTestRship");
            IStereoType bugStereoType = session.GetGlobalStereoTypeByName("Bug");

            if (contextTest == null)
            {
                return null;
            }

            Requirement requirement = new Requirement(session);

            // The new requirement's Instance is both parent and client and the test is the server.
            // The link is made without the session and is attached to the requirement's Instance
            // through AddItemToServers.
            ArtifactRelationship artifactRelationship = new ArtifactRelationship();
            artifactRelationship.StereoType = bugRelationshipStereoType;
            artifactRelationship.ArtifactRshipParent = requirement.Instance;
            artifactRelationship.ArtifactRshipClient = requirement.Instance;
            artifactRelationship.ArtifactRshipServer = contextTest;

            requirement.Instance.AddItemToServers(artifactRelationship);

            return requirement;
        }

        /// <summary>
        /// Queries the element as IDomainElement and wraps it as the goal wrapper named by its full
        /// type name, returning null when the wrapper is null. The new requirement takes the goal's
        /// name, made unique in targetPackage. It is both parent and requirement of a
        /// GoalDerivedReqRshp whose Goal is the context goal.
        /// </summary>
        private Requirement CreateDeriveReqFromGoalTemplate(RiaSession session, string contextGoalId, IPackage targetPackage)
        {
            var contextGoalEntityId = new EntityId(typeof(IDomainElement), contextGoalId, 0);
            var contextGoal = session.GetWrapperInstance("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", session.QueryEntity<IDomainElement>(contextGoalEntityId));
            var goalDerivedReqRshpStereoType = session.GetGlobalStereoTypeByName("GoalDerivedReqRshp");
            if (contextGoal == null)
            {
                return null;
            }
            var requirement = new Requirement(session) { Name = GetNewRequirementName(session, contextGoal.CastToIElement().Name, targetPackage) };
            var goalDerivedReqRshp = new GoalDerivedReqRshp(session)
            {
                StereoType = goalDerivedReqRshpStereoType,
                ParentRequirement = requirement,
                Requirement = requirement,
                Goal = contextGoal
            };
            return requirement;
        }

        /// <summary>
        /// The wrapper is cast with as, so a wrapper that is not a Requirement also ends as null
        /// and makes the method return null; the three builders below do the same.
        /// </summary>
        private Requirement CreateContainedReqTemplate(RiaSession session, string contextRequirementId, IPackage targetPackage)
        {
            var contextRequirementEntityId = new EntityId(typeof(IDomainElement), contextRequirementId, 0);
            var contextRequirement = session.GetWrapperInstance("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", session.QueryEntity<IDomainElement>(contextRequirementEntityId)) as Requirement;
            var containsReqRshpStereoType = session.GetGlobalStereoTypeByName("ContainsReqRship");
            if (contextRequirement == null)
            {
                return null;
            }
            // The name is made unique in targetPackage. Content, ApproachAndReason and
            // PlannedWorkload are copied from the context requirement, as in the dependent,
            // depend-on and derived builders.
            var requirement = new Requirement(session) { Name = GetNewRequirementName(session, contextRequirement.Name, targetPackage), Content = contextRequirement.Content, ApproachAndReason = contextRequirement.ApproachAndReason, PlannedWorkload = contextRequirement.PlannedWorkload };
            // The context requirement is parent and source and the new one is target. On save,
            // ContainsReqRshipExtension passes the context requirement to the revision service.
            var containsReqRship = new ContainsReqRship(session)
            {
                StereoType = containsReqRshpStereoType,
                Parent = contextRequirement,
                SourceRequirement = contextRequirement,
                TargetRequirement = requirement
            };
            return requirement;
        }

        /// <summary>
        /// Builds a requirement that depends on the context requirement.
        /// </summary>
        private Requirement CreateDependentReqTemplate(RiaSession session, string contextRequirementId, IPackage targetPackage)
        {
            var contextRequirementEntityId = new EntityId(typeof(IDomainElement), contextRequirementId, 0);
            var contextRequirement = session.GetWrapperInstance("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", session.QueryEntity<IDomainElement>(contextRequirementEntityId)) as Requirement;
            var dependsReqRshpStereoType = session.GetGlobalStereoTypeByName("DependsReqRship");
            if (contextRequirement == null)
            {
                return null;
            }
            var requirement = new Requirement(session) { Name = GetNewRequirementName(session, contextRequirement.Name, targetPackage), Content = contextRequirement.Content, ApproachAndReason = contextRequirement.ApproachAndReason, PlannedWorkload = contextRequirement.PlannedWorkload };
            // The new requirement is parent and client and the context requirement is server.
            // DependsReqRshipExtension passes the client, here the new requirement, to the
            // revision service.
            var dependsReqRship = new DependsReqRship(session)
            {
                StereoType = dependsReqRshpStereoType,
                ParentRequirement = requirement,
                ClientRequirement = requirement,
                ServerRequirement = contextRequirement
            };
            return requirement;
        }

        /// <summary>
        /// Mirror of CreateDependentReqTemplate: the context requirement becomes the client that
        /// depends on the new one.
        /// </summary>
        private Requirement CreateDependOnReqTemplate(RiaSession session, string contextRequirementId, IPackage targetPackage)
        {
            var contextRequirementEntityId = new EntityId(typeof(IDomainElement), contextRequirementId, 0);
            var contextRequirement = session.GetWrapperInstance("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", session.QueryEntity<IDomainElement>(contextRequirementEntityId)) as Requirement;
            var dependsReqRshpStereoType = session.GetGlobalStereoTypeByName("DependsReqRship");
            if (contextRequirement == null)
            {
                return null;
            }
            var requirement = new Requirement(session) { Name = GetNewRequirementName(session, contextRequirement.Name, targetPackage), Content = contextRequirement.Content, ApproachAndReason = contextRequirement.ApproachAndReason, PlannedWorkload = contextRequirement.PlannedWorkload };
            // The context requirement is parent and client here. On save, DependsReqRshipExtension
            // therefore passes the existing context requirement, not the new one, to the revision
            // service.
            var dependsReqRship = new DependsReqRship(session)
            {
                StereoType = dependsReqRshpStereoType,
                ParentRequirement = contextRequirement,
                ClientRequirement = contextRequirement,
                ServerRequirement = requirement
            };
            return requirement;
        }

        /// <summary>
        /// Builds a requirement derived from the context requirement.
        /// </summary>
        private Requirement CreateDerivedReqTemplate(RiaSession session, string contextRequirementId, IPackage targetPackage)
        {
            var contextRequirementEntityId = new EntityId(typeof(IDomainElement), contextRequirementId, 0);
            var contextRequirement = session.GetWrapperInstance("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", session.QueryEntity<IDomainElement>(contextRequirementEntityId)) as Requirement;
            var derivedReqRshpStereoType = session.GetGlobalStereoTypeByName("DerivedReqRship");
            if (contextRequirement == null)
            {
                return null;
            }
            var requirement = new Requirement(session) { Name = GetNewRequirementName(session, contextRequirement.Name, targetPackage), Content = contextRequirement.Content, ApproachAndReason = contextRequirement.ApproachAndReason, PlannedWorkload = contextRequirement.PlannedWorkload };
            // The new requirement is parent and source and the context requirement is target, the
            // reverse of the contains link. DerivedReqRshipExtension therefore passes the new
            // requirement on.
            var derivedReqRship = new DerivedReqRship(session)
            {
                StereoType = derivedReqRshpStereoType,
                Parent = requirement,
                SourceRequirement = requirement,
                TargetRequirement = contextRequirement
            };
            return requirement;
        }

        /// <summary>
        /// Unlike the goal builder, this queries IUseCase directly without a wrapper and names the
        /// requirement after the use case.
        /// </summary>
        private Requirement CreateDeriveReqFromUseCaseTemplate(RiaSession session, string contextUseCaseId, IPackage targetPackage)
        {
            EntityId contextUseCaseEntityId = new EntityId(typeof(IUseCase), contextUseCaseId, 0);
            IUseCase contextUseCase = session.QueryEntity<IUseCase>(contextUseCaseEntityId);
            IStereoType useCaseDerivedReqRshpStereoType = session.GetGlobalStereoTypeByName("UseCaseDerivedReqRshp");

            if (contextUseCase == null)
            {
                return null;
            }
            Requirement requirement = new Requirement(session) { Name = GetNewRequirementName(session, contextUseCase.Name, targetPackage) };
            UseCaseDerivedReqRshp useCaseDerivedReqRshp = new UseCaseDerivedReqRshp(session)
            {
                StereoType = useCaseDerivedReqRshpStereoType,
                ParentRequirement = requirement,
                Requirement = requirement,
                UseCase = contextUseCase
            };

            return requirement;
        }

        /// <summary>
        /// Collects the names of the requirements in targetPackage and makes sourceName unique
        /// among them. With a null package the list is empty and sourceName is returned unchanged.
        /// </summary>
        private static string GetNewRequirementName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            var existingNames = targetPackage != null ? targetPackage.GetRequirements(session).Select((req) => req.Name).ToList() : new List<string>();
            return GetUniqueName(existingNames, sourceName);
        }

        /// <summary>
        /// Returns the candidate if it is unused. Otherwise it appends " (n)" with the smallest
        /// free n counting up from 1, comparing names exactly and case-sensitively. With "Login"
        /// and "Login (1)" taken, "Login" becomes "Login (2)". A candidate "Login (1)" becomes
        /// "Login (1) (1)", since the suffix is added to the whole candidate.
        /// </summary>
        private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            var retVal = newNameCandidate;
            if (!existingNames.Contains(retVal))
            {
                return retVal;
            }

            // The loop ends at the first numbered name missing from existingNames. Since that list
            // is finite, a free name is always reached.
            long appendix = 1;
            retVal = String.Format("{0} ({1})", newNameCandidate, appendix);
            while (existingNames.Contains(retVal))
            {
                appendix++;
                retVal = String.Format("{0} ({1})", newNameCandidate, appendix);
            }

            return retVal;
        }
    }
}
