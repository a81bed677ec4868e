/*
 * Customizes the create-element form for use cases when the context tag reads
 * "DeriveUseCaseFromGoal|<goalId>": it supplies a prefilled use case template, restricts the
 * stereotype to "UseCase" and adds the goal relationship and Name to the always-requested
 * properties. Any other tag, whether null, empty, without exactly two pipe-separated parts or with
 * a different prefix, falls back to the base class. Each override parses the tag on its own in the
 * same way. The template takes the goal's name, made unique among the use cases of the goal's
 * owner package, and links use case and goal through a new GoalDerivedUseCaseRshp.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions {
    public class UseCaseFormExtension : FormExtensionBase<IUseCase> {
        public override object GetTemplateForCreateElement(RiaSession session, object contextEntity, string contextTag) {
            if (string.IsNullOrEmpty(contextTag))
                return base.GetTemplateForCreateElement(session, contextEntity, contextTag);

            // "A|B|C" yields three parts and falls back to the base class, while
            // "DeriveUseCaseFromGoal|" yields two parts with an empty id that is passed on
            // unchanged.
            var splittedByPipeTag = contextTag.Split('|');
            if (splittedByPipeTag.Length != 2)
                return base.GetTemplateForCreateElement(session, contextEntity, contextTag);

            // The prefix comparison is exact and case-sensitive.
            return splittedByPipeTag[0] == "DeriveUseCaseFromGoal"
                       ? CreateDeriveUseCaseFromGoalTemplate(session, splittedByPipeTag[1])
                       : base.GetTemplateForCreateElement(session, contextEntity, contextTag);
        }

        public override IStereoType GetStereoTypeRestriction(RiaSession session, object contextEntity, string contextTag) {
            if (string.IsNullOrEmpty(contextTag))
                return base.GetStereoTypeRestriction(session, contextEntity, contextTag);

            var splittedByPipeTag = contextTag.Split('|');
            if (splittedByPipeTag.Length != 2)
                return base.GetStereoTypeRestriction(session, contextEntity, contextTag);

            return splittedByPipeTag[0] == "DeriveUseCaseFromGoal"
                       ? session.GetGlobalStereoTypeByName("UseCase")
                       : base.GetStereoTypeRestriction(session, contextEntity, contextTag);
        }

        public override IEnumerable<RequestedProperty> GetAlwaysRequestedProperties(RiaSession session, object contextEntity, string contextTag) {
            if (string.IsNullOrEmpty(contextTag))
                return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);

            var splittedByPipeTag = contextTag.Split('|');
            if (splittedByPipeTag.Length != 2)
                return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);

            return splittedByPipeTag[0] == "DeriveUseCaseFromGoal"
                       ? new List<RequestedProperty>
                         {
                             new RequestedProperty("GoalDerivedUseCaseRshps", RelationshipType.IncomingRole, true),
                             new RequestedProperty("Name")
                         }
                       : base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
        }

        private IUseCase CreateDeriveUseCaseFromGoalTemplate(RiaSession session, string contextGoalId) {
            var goalEntityId = new EntityId(typeof(IDomainElement), contextGoalId, 0L);
            // The queried domain element is wrapped by its full Goal wrapper type name, and a null
            // result makes the whole template null.
            var contextGoal = EntityService.GetWrapperInstance(session, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", EntityService.QueryEntity<IDomainElement>(session, goalEntityId));
            var goalDerivedUseCaseRshpStereotype = session.GetGlobalStereoTypeByName("GoalDerivedUseCaseRshp");
            // The stereotype lookup above runs even when this returns null.
            if (contextGoal == null)
                return null;

            var useCase = new IUseCase {
                                           Name = GetNewGoalName(session, contextGoal.CastToIElement().Name, contextGoal.CastToIElement().Owner as IPackage)
                                       };
            // Both ParentUseCase and UseCase point at the new use case, Goal points at the context
            // goal, and only the use case is returned.
            var goalDerivedUseCaseRshp = new GoalDerivedUseCaseRshp(session) {
                                                                                 StereoType = goalDerivedUseCaseRshpStereotype,
                                                                                 ParentUseCase = useCase,
                                                                                 UseCase = useCase,
                                                                                 Goal = contextGoal
                                                                             };
            return useCase;
        }

        private static string GetNewGoalName(RiaSession session, string sourceName, IPackage targetPackage) {
            // When the goal has no owning package, the existing-name list is empty, so the goal's
            // name is used unchanged.
            return GetUniqueName(targetPackage != null ? targetPackage.UseCases.Select(uc => uc.Name).ToList() : new List<string>(), sourceName);
        }

        /// <summary>
        /// Example: with existing names {"Pay", "Pay (1)"} and candidate "Pay", the first check
        /// fails, then "Pay (1)" is taken, so the result is "Pay (2)". Matching uses the list's
        /// default string equality, so it is case-sensitive.
        /// </summary>
        private static string GetUniqueName(IList<string> existingNames, string newNameCandidate) {
            var name = newNameCandidate;
            if (!existingNames.Contains(name))
                return name;

            long i = 1;
            // Numbering starts at 1 and goes up by one until a free name is found, and each step
            // is a linear Contains scan.
            name = $"{newNameCandidate} ({i})";
            while (existingNames.Contains(name)) {
                i++;
                name = $"{newNameCandidate} ({i})";
            }
            return name;
        }
    }
}
