namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Options an organization sets for what follows a change of its model.
    /// </summary>
    public class GenerationOptions
    {
        /// <summary>
        /// Whether a copy into the organization may update the dependent (info architect) data
        /// automatically; unset means no.
        /// </summary>
        public bool? AllowAutoImpact { get; set; }
    }
}
