/*
 * Provides fixed sets of StereoTypeContextKind values: Project and Organization each pair Global
 * with one narrower kind, and All lists all three.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public static class GlobalStereoTypeContextKind
    {
        /// <summary>
        /// Static arrays created once, so the same array instances are returned on every access.
        /// </summary>
        public static readonly StereoTypeContextKind[] Project = { StereoTypeContextKind.Global, StereoTypeContextKind.Project }; 
        public static readonly StereoTypeContextKind[] Organization = { StereoTypeContextKind.Global, StereoTypeContextKind.Organization };
        public static readonly StereoTypeContextKind[] All = { StereoTypeContextKind.Global, StereoTypeContextKind.Project, StereoTypeContextKind.Organization };
    }
}
