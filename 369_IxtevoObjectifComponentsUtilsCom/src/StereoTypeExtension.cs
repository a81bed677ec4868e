/*
 * Extension methods that look up, assign and create stereotypes within a project through a
 * RiaSession. SetTargetStereoType resolves a stereotype by name and puts it on an element,
 * throwing when the name is unknown. CreateSubStereoType builds a project-scoped child of an
 * existing stereotype, then saves and flushes it before returning it. TryGetStereoTypeByName is
 * the lenient lookup: it returns null instead of failing.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
    public static class StereoTypeExtension
    {
        public static void SetTargetStereoType(this IElement element, RiaSession session,Project project, string stereoTypeName)
        {
            IStereoType stereoType = project.GetStereoTypeByName(session, stereoTypeName);
            // Unlike TryGetStereoTypeByName, a missing stereotype is an error here; the message
            // names the element by its dot-separated qualified technical name.
            if (stereoType == null)
            {
                throw new Exception(string.Format(
                    "Target stereotype <<{0}>> was not found while setting stereotype of target element '{1}'.", 
                    stereoTypeName, element.GetQualifiedTechnicalName(".")));
            }

            // The element is assigned only when it holds a different stereotype reference, so an
            // element that already carries it is left untouched.
            if (element.StereoType != stereoType)
            {
                element.StereoType = stereoType;
            }
        }

        public static IStereoType CreateSubStereoType(this IStereoType superStereoType, RiaSession session, Project project, string name)
        {
            IStereoType stereoType = new IStereoType();
            stereoType.Name = name;
            stereoType.SuperStereotype = superStereoType;
            // ObjectiFType and InStepType are set to empty strings rather than left unset.
            stereoType.ObjectiFType = "";
            stereoType.InStepType = "";
            stereoType.ContextKind = StereoTypeContextKind.Project;
            stereoType.ParentAsProject = project;

            session.SaveOrUpdate(stereoType);
            session.Flush();

            return stereoType;
        }

        public static IStereoType TryGetStereoTypeByName(this Project project, RiaSession session, string name)
        {
            IStereoType stereoType = null;
            // A null or empty name returns null without querying, and any exception thrown by the
            // lookup is swallowed, which also yields null.
            if (!string.IsNullOrEmpty(name))
            {
                try
                {
                    stereoType = project.GetStereoTypeByName(session, name);
                }
                catch { }
            }

            return stereoType;
        }
    }
}
