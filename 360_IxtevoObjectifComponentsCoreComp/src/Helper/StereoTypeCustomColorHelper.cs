/*
 * Resolves the display colour of an element's stereotype as a signed 32-bit ARGB value. For
 * existing elements and element revisions, the public overloads find the element's project or
 * organization context and call GetStereoTypeCustomColorLoop. That method climbs the
 * super-stereotype chain looking for a colour setting stored for the context and can fall back to
 * a colour named in a caller-supplied root-name map. GetPreSelectedStereoTypeCustomColor walks the
 * chain against a given context element and otherwise falls back to the static colour tables here.
 * Any path that finds nothing yields null.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public static class StereoTypeCustomColorHelper
    {
        /// <summary>
        /// Keys are ObjectiFType full names; values are bare eight-digit hex ARGB strings without
        /// '#', the form GetColorFromDefaultColor parses, e.g. "FF175183".
        /// </summary>
        public static readonly Dictionary<string, string> StereoTypesWithCustomColor = new Dictionary<string, string>()
        {
            { "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", "FFE8622D" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block", "FF917C34" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", "FF5E3719" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface", "FF88A366" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType", "FFE0BF20" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", "FF5E3719" },
            { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", "FF175183" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit", "FFCDB231" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind", "FFE0BF20" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification", "FF175183" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal", "FF3E7592" },
            { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", "FF8F960B" },
            { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", "FF8F960B" },
            { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder", "FFC4365F" },
            { "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", "FFA7C77D" },
            { "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", "FFA7C77D" },
            { "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "FFC5CCCF" },
            { "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", "FFA1ACB1" },
            { "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram", "FFBB352A" },
            { "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona", "FFCCC602" },
            { "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", "FFC995BF" },
            { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem", "FFC4365F" },
            { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram","FFC4365F"},
            { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement","FFE95F96"},
            { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule","FFFECC0B"},
            { "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor", "FF7B9422" },
            { "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", "FF8CBDD6" },
            { "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", "FF8CBDD6" },
            { "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario", "FFCCC602" },
            { "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass", "FF175183" },
            { "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact", "00000000" }
        };

        /// <summary>
        /// Colours for stereotypes named here whose direct super-stereotype has the IClass
        /// ObjectiFType; consulted only by GetPreSelectedStereoTypeCustomColor.
        /// </summary>
        public static readonly Dictionary<string, string> ClassSubStereoTypesWithCustomColor = new Dictionary<string, string>()
        {
            {"BusinessService","FFC9DC96"},
            {"BusinessView","FF92938D"},
            {"BusinessEntity","FF175183"},
        };

        /// <summary>
        /// Same as the overload below with no root-name map, so only context colour settings along
        /// the super-stereotype chain count.
        /// </summary>
        public static long? GetStereoTypeCustomColor(this IElement element, RiaSession session)
        {
            return GetStereoTypeCustomColor(element, null, session);
        }


        public static long? GetStereoTypeCustomColor(this IElement element, Dictionary<string, string> rootStereoTypeNames, RiaSession session)
        {
            long? customColor = null;
            var stereoType = element?.StereoType;

            if (stereoType == null)
            {
                return customColor;
            }

            // Without a resolvable context there is no Uuid to match settings against, so null is
            // returned.
            var context = session.GetContext(element);

            if (context == null)
            {
                return customColor;
            }

            customColor = GetStereoTypeCustomColorLoop(stereoType, context.Uuid, rootStereoTypeNames);

            return customColor;
        }

        public static long? GetStereoTypeCustomColor(this IElementRevision elementRevision, RiaSession session)
        {
            return GetStereoTypeCustomColor(elementRevision, null, session);
        }

        public static long? GetStereoTypeCustomColor(this IElementRevision elementRevision, Dictionary<string, string> rootStereoTypeNames, RiaSession session)
        {
            long? customColor = null;
            var stereoType = elementRevision?.StereoType;

            if (stereoType == null)
            {
                return customColor;
            }

            // The revision supplies its own context, and its stereotype is resolved to an
            // IStereoType through GetStereoType(session) before the walk.
            var context = elementRevision.GetElementContext();

            if (context == null)
            {
                return customColor;
            }

            customColor = GetStereoTypeCustomColorLoop(stereoType.GetStereoType(session), context.Uuid, rootStereoTypeNames);

            return customColor;
        }


        /// <summary>
        /// Climbs from stereoType towards the root and returns the first colour found. A root-name
        /// colour is used only after the walk has stepped up into that root from a child. When the
        /// starting stereotype is itself a root name, the result is null unless it has its own
        /// setting. Example: child C has no setting and its super R maps to "#FFC9DC96"; C sets
        /// found and moves to R, R has no setting, so ColorConverter gives -3548010.
        /// </summary>
        public static long? GetStereoTypeCustomColorLoop(IStereoType stereoType, Guid contextUuid, Dictionary<string, string> rootStereoTypeNames)
        {
            bool found = false;
            long? customColor = null;
            do
            {
                // Settings match either a project or an organization whose Uuid equals
                // contextUuid; only the first match is used.
                var stereotypeSettings = stereoType.StereotypeSettings.FirstOrDefault(s => (s.Project != null && s.Project.Uuid == contextUuid) || (s.Organization != null && s.Organization.Uuid == contextUuid));
                if (stereotypeSettings != null)
                {
                    if (stereotypeSettings.Color != null)
                    {
                        customColor = stereotypeSettings.Color;
                        // continue jumps to the while test, which now sees a colour and ends the
                        // loop, so a context setting on a lower stereotype always wins over
                        // anything above it.
                        continue;
                    }
                }

                if (rootStereoTypeNames != null && rootStereoTypeNames.ContainsKey(stereoType.Name))
                {
                    // Reaching a root name without found set means the walk started on it, so
                    // there is nothing inherited to take.
                    if (!found)
                    {
                        break;
                    }

                    // A null value in the map stops the walk with no colour.
                    if (rootStereoTypeNames[stereoType.Name] == null)
                    {
                        break;
                    }
                    else
                    {
                        // ToArgb returns a signed int, so opaque colours become negative, matching
                        // the int.Parse result in GetColorFromDefaultColor.
                        customColor = ((System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(rootStereoTypeNames[stereoType.Name])).ToArgb();

                    }
                }
                else
                {
                    if (stereoType.SuperStereotype != null)
                    {
                        // found is set one step before the move, so the root check above knows the
                        // root was reached from below; once set it stays true for the rest of the
                        // walk.
                        if (rootStereoTypeNames != null && rootStereoTypeNames.ContainsKey((stereoType.SuperStereotype.Name)))
                        {
                            found = true;
                        }
                        stereoType = stereoType.SuperStereotype;
                    }

                    else
                    {
                        // Top of the chain with no setting and no root colour: the result stays
                        // null.
                        break;
                    }
                }
            }
            while (customColor == null);

            return customColor;
        }

        /// <summary>
        /// Walks from stereoType upwards and returns the first colour setting stored for context,
        /// otherwise a table colour. The nearest non-blank ObjectiFType is remembered. A stereotype
        /// listed in ClassSubStereoTypesWithCustomColor directly under an IClass-typed super
        /// replaces defaultColor and ends the walk. Example: BusinessEntity under such a super,
        /// with no settings, gives "FF175183" and so -15249021.
        /// </summary>
        public static long? GetPreSelectedStereoTypeCustomColor(IStereoType stereoType, IElement context, string defaultColor)
        {
            string customColorName = null;

            while (stereoType != null)
            {
                // Unlike the loop above, settings are compared with context itself rather than by
                // Uuid.
                var stereotypeSettings = stereoType.StereotypeSettings.FirstOrDefault(s => (s.Project != null && s.Project == context) || (s.Organization != null && s.Organization == context));
                if (stereotypeSettings != null)
                {
                    if (stereotypeSettings.Color != null)
                    {
                        return stereotypeSettings.Color;
                    }
                }

                // Only the first non-blank ObjectiFType is kept, so the nearest typed stereotype
                // decides the table lookup.
                if (customColorName == null && !string.IsNullOrWhiteSpace(stereoType.ObjectiFType))
                {
                    customColorName = stereoType.ObjectiFType;
                }

                string subStereoTypeColor;
                if (stereoType.SuperStereotype != null && stereoType.SuperStereotype.ObjectiFType == "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass" && ClassSubStereoTypesWithCustomColor.TryGetValue(stereoType.Name, out subStereoTypeColor))
                {
                    defaultColor = subStereoTypeColor;
                    // Setting stereoType to null ends the while loop; a passed-in defaultColor is
                    // overridden here.
                    stereoType = null;
                }
                else
                {
                    stereoType = stereoType.SuperStereotype;
                }
            }

            // Reached only when no context setting was found along the chain.
            return GetColorFromDefaultColor(defaultColor, customColorName);
        }

        /// <summary>
        /// Uses defaultColor when it is not blank, otherwise looks objectifType up in
        /// StereoTypesWithCustomColor; TryGetValue leaves defaultColor null on a miss, which then
        /// returns null.
        /// </summary>
        private static long? GetColorFromDefaultColor(string defaultColor, string objectifType)
        {
            if (string.IsNullOrWhiteSpace(defaultColor) && !string.IsNullOrWhiteSpace(objectifType))
            {
                StereoTypesWithCustomColor.TryGetValue(objectifType, out defaultColor);
            }

            if (string.IsNullOrWhiteSpace(defaultColor))
            {
                return null;
            }

            try
            {
                // HexNumber accepts bare hex only, so "FFA7C77D" parses as a negative signed int,
                // while a leading '#' throws and returns null; "00000000" yields 0, not null.
                return int.Parse(defaultColor, NumberStyles.HexNumber);
            }
            catch
            {
                return null;
            }
        }
    }
}
