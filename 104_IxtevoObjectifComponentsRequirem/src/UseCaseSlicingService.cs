/*
 * Turns a use case story into planned "slice" requirements, either by creating a new slice or by
 * linking the story to existing ones. ExecuteCommand routes an operation id to CreateSlice or
 * AssignUseCaseStoryToSlice. Both methods store the same pair of links on a slice: one to the
 * story and one to the story's use case. Both read the relationship stereotypes from the session
 * and return null, so callers get no view data back.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class UseCaseSlicingService : IModelService
    {
        /// <summary>
        /// Matching on operationId is exact and case-sensitive; any other id throws, so a caller
        /// never gets a silent null for a mistyped operation.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnValue = null;

            if (operationId == "CreateSlice")
            {
                returnValue = CreateSlice(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AssignUseCaseStoryToSlice")
            {
                returnValue = AssignUseCaseStoryToSlice(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnValue;
        }

        public ViewData CreateSlice(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The as-cast yields null for a null context or for any entity that is not a
            // UseCaseStory, so both cases reach the throw below.
            var contextUseCaseStory = contextEntity as UseCaseStory;

            if (contextUseCaseStory == null)
            {
                throw new ArgumentNullException("contextEntity", "context entity is null.");
            }

            var sliceStereoType = session.GetGlobalStereoTypeByName("UseCaseSlice");
            var sliceStoryRshpStereoType = session.GetGlobalStereoTypeByType(typeof(UseCaseSliceStoryRshp));
            var sliceDerivedReqRshpStereoType = session.GetGlobalStereoTypeByType(typeof(UseCaseDerivedReqRshp));
            IPackage package = null;
            // The first settings element with a non-null TargetId chooses the target package; a
            // target that does not resolve to an IPackage leaves package null.
            if (inputViewDatas != null)
            {
                var selectTargetSettings = inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>().FirstOrDefault();

                if (selectTargetSettings != null && selectTargetSettings.TargetId != null)
                {
                    package = session.QueryEntity(selectTargetSettings.TargetId) as IPackage;
                }
            }

            // Without a usable target, the slice goes into the package that holds the story's use
            // case.
            if (package == null)
            {
                package = contextUseCaseStory.UseCase.Parent;
            }

            // The unique name is computed against the chosen package, so the package must be
            // settled before this point.
            var newRequirement = new Requirement(session)
            {
                StereoType = sliceStereoType,
                Package = package,
                PlannedWorkload = 1440000000000,
                Name = CreateNewUniqueSliceName(session, contextUseCaseStory.Name, package, sliceStereoType),
                IsFixed = true,
            };

            // Identifier generation reads StereoType and Instance, so it runs only after the
            // initializer has set them.
            UpdateRequirementIdentifier(session, newRequirement);

            session.Save(newRequirement);

            // ParentRequirement and Requirement both point at the new slice, and the same holds
            // for the derived-requirement link below.
            var newsliceStoryRshp = new UseCaseSliceStoryRshp(session)
            {
                Name = string.Empty,
                StereoType = sliceStoryRshpStereoType,
                ParentRequirement = newRequirement,
                Requirement = newRequirement,
                UseCaseStory = contextUseCaseStory,
            };

            session.Save(newsliceStoryRshp);

            var newDerivedReqRshp = new UseCaseDerivedReqRshp(session)
            {
                Name = string.Empty,
                StereoType = sliceDerivedReqRshpStereoType,
                ParentRequirement = newRequirement,
                Requirement = newRequirement,
                UseCase = contextUseCaseStory.UseCase
            };

            session.Save(newDerivedReqRshp);

            return null;
        }

        private static void UpdateRequirementIdentifier(RiaSession session, Requirement requirement)
        {
            requirement.Identifier = IdentifierGeneration.GenerateIdentifier(session, requirement.StereoType, requirement.Instance, true);
            session.SaveOrUpdate(requirement);
        }

        /// <summary>
        /// Builds a slice name that is unique among requirements with the slice stereotype in
        /// sliceParent; names of other requirements are not compared.
        /// </summary>
        private static string CreateNewUniqueSliceName(RiaSession session, string useCaseStoryName, IPackage sliceParent, IStereoType sliceStereoType)
        {
            string candidate = $"{useCaseStoryName} Slice";
            // The query is deferred, so each Contains call below enumerates the package's
            // requirements again.
            var existingSliceNames = sliceParent.GetRequirements(session).Where(r => r.StereoType == sliceStereoType).Select(s => s.Name);
            if (!existingSliceNames.Contains(candidate))
            {
                return candidate;
            }
            // Example: for story "Login" with "Login Slice" and "Login Slice (1)" already present,
            // index 1 is taken, index 2 is free, and "Login Slice (2)" is returned.
            long index = 0;
            do
            {
                ++index;
                candidate = $"{useCaseStoryName} Slice ({index})";
            } while (existingSliceNames.Contains(candidate));
            return candidate;
        }

        public ViewData AssignUseCaseStoryToSlice(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextUseCaseStory = contextEntity as UseCaseStory;

            if (contextUseCaseStory == null)
            {
                throw new ArgumentException("context entity is null.", "contextEntity");
            }

            var sliceStoryRshpStereoType = session.GetGlobalStereoTypeByType(typeof(UseCaseSliceStoryRshp));
            var derivedReqRshpStereoType = session.GetGlobalStereoTypeByType(typeof(UseCaseDerivedReqRshp));

            // Only RequirementSliceViewData items count; other view data in the input is ignored.
            IEnumerable<RequirementSliceViewData> sliceViewDatas = inputViewDatas.OfType<RequirementSliceViewData>();

            foreach (RequirementSliceViewData data in sliceViewDatas)
            {
                // Ids that do not resolve to a Requirement are skipped without an error.
                var requirement = session.QueryEntity(data.EntityId) as Requirement;
                if (requirement != null)
                {
                    // Relinking a story that is already attached does nothing, so repeating the
                    // command adds no duplicate links.
                    var rshpAlreadyExists = requirement.UseCaseSliceStoryRshps.Any(rship => rship.UseCaseStory == contextUseCaseStory);

                    if (!rshpAlreadyExists)
                    {
                        var newSliceStoryRshp = new UseCaseSliceStoryRshp(session)
                        {
                            Name = string.Empty,
                            StereoType = sliceStoryRshpStereoType,
                            ParentRequirement = requirement,
                            Requirement = requirement,
                            UseCaseStory = contextUseCaseStory,
                        };

                        session.SaveOrUpdate(newSliceStoryRshp);

                        // The use-case link is checked separately because another story of the
                        // same use case may already have created it. Example: a slice holding
                        // story A of use case U gains story B of U with only a new story link and
                        // no second U link.
                        var derivedReqAlreadyExists = requirement.UseCaseDerivedReqRshp.Any(rship => rship.UseCase == contextUseCaseStory.UseCase);

                        if (!derivedReqAlreadyExists)
                        {
                            var newDerivedReqRshp = new UseCaseDerivedReqRshp(session)
                            {
                                Name = string.Empty,
                                StereoType = derivedReqRshpStereoType,
                                ParentRequirement = requirement,
                                Requirement = requirement,
                                UseCase = contextUseCaseStory.UseCase
                            };

                            session.SaveOrUpdate(newDerivedReqRshp);
                        }
                    }
                }
            }

            return null;
        }
    }
}
