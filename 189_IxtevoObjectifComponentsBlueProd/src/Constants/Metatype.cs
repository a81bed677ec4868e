namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants
{
    /// <summary>
    /// The labels must match the repository's metatype names exactly, as stored.
    /// </summary>
    internal class Metatype
    {
        /// <summary>
        /// Metatype for the product increment root in READ
        /// </summary>
        public const string ProductRevision = "PRODUCTREVISION";

        /// <summary>
        /// Label of metatype for the products with file.
        /// </summary>
        public const string InStepDocument = "IN-STEP DOCUMENT";

        /// <summary>
        /// Label of metatype for the products with requirement.
        /// </summary>
        public const string RequirementsSpecification = "REQUIREMENTS SPECIFICATION";

        /// <summary>
        /// Label of metatype for referenced products.
        /// </summary>
        public const string InStepProductReference = "IN-STEP PRODUCT REFERENCE";

        /// <summary>
        /// Label of metatype for requirement.
        /// </summary>
        public const string Requirement = "REQUIREMENT";
    }
}
