using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions {
    public static class ITypeObsoleteExtension {

        /// <summary>
        /// Checks if a type is declared abstract.
        /// </summary>
        /// <returns><code>true</code> if the type is abstract, <code>false</code> otherwise.</returns>
        [System.Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static bool IsAbstract ( this IType type ) {
            // Only the exact lowercase string "yes" counts as abstract.
            return type.GetPropertyValueAsString( "abstract" ) == "yes";
        }

        /// <summary>
        /// Returns the namespace name of this type based on the Type names of the type hierarchy and their enclosing namespaces.
        /// </summary>
        /// <returns>The namespace of this type.</returns>
        [System.Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static string GetNamespaceName ( this IType type ) {
            string result = null;

            // Nested types are collected from the inside out, so a type Inner owned by type Outer
            // gives "Outer.Inner".
            for ( IType curType = type; curType != null; curType = curType.Owner as IType ) {
                result = curType.TechnicalName
                         + ( string.IsNullOrEmpty( result ) ? "" : '.' + result );
            }
            // Prepend the namespace name of the enclosing package.
            result = type.GetEnclosingPackage().GetNamespaceName()
                     + ( string.IsNullOrEmpty( result ) ? "" : '.' + result );

            // Return the name of this type if no namespace package was found.
            if ( string.IsNullOrEmpty( result ) ) {
                // This fallback is only reached when both the package namespace and the type names
                // are empty.
                result = type.TechnicalName;
            }
            return result;
        }
    }
}
