/*
 * Maps a ProjectKind to a packed ARGB colour integer, with ordinary projects and any unlisted kind
 * getting ProjectColor.
 */
using System.Drawing;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    public static class DefaultColorConstants
    {
        /// <summary>
        /// These fields are not readonly, so assigning one changes what GetProjectDefaultColor
        /// returns; ToArgb sets alpha to 255, giving a negative int that widens to a negative long.
        /// </summary>
        public static int ProjectColor = Color.FromArgb(0, 98, 147).ToArgb();
        public static int TemplateProjectColor = Color.FromArgb(135, 152, 170).ToArgb(); // middle between gray and blue
        public static int TutorialProjectColor = Color.FromArgb(112, 177, 207).ToArgb();

        public static long GetProjectDefaultColor(ProjectKind projectKind)
        {
            switch (projectKind)
            {
                case ProjectKind.TemplateProject:
                    return TemplateProjectColor;
                case ProjectKind.Tutorial:
                    return TutorialProjectColor;
                case ProjectKind.Project:
                default:
                    return ProjectColor;
            }
        }
    }
}
