// ReSharper disable CheckNamespace
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Activity duplication settings for child activities.
    /// </summary>
    public class SubActivityDuplicationSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether child activities should duplicate relevant predecessors.
        /// </summary>
        public bool DuplicatePredecessors { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether child activities should duplicate relevant successors.
        /// </summary>
        public bool DuplicateSuccessors { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether activity duplicate resources.
        /// </summary>
        public bool DuplicateResources { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to duplicate the requirement assignments of child activities.
        /// </summary>
        public bool DuplicateRequirementAssignments { get; set; }
    }
}
