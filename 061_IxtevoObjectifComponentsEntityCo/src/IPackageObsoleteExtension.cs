using System;
using System.Linq;
using System.Text.RegularExpressions;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions {
    public static class IPackageObsoleteExtension {

        /// <summary>
        /// Appends a library import to the existing ones of the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="library">The name of the library to append to the import list of the package.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void AddLibraryImport ( this IPackage package, RiaSession session, string library ) {
            // Dots are escaped but other regex characters in the library name are not, so names
            // containing them may match wrongly. Surrounding whitespace is ignored when comparing.
            string libraryStringPattern = $"^(\\s)*{library.Replace(".", "\\.")}(\\s)*$";

            // The stored value is a list separated by '|'. Empty entries are dropped, so a value
            // such as "a||b" is written back as "a|b".
            var packageLibraryImports = (package.GetPropertyValueAsString( "LibraryImports" ) ?? string.Empty)
                                        .Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ).ToList();

            //don't overwrite an existing library import
            if ( !packageLibraryImports.Any( li => Regex.IsMatch( li, libraryStringPattern ) ) ) {
                // The name is appended exactly as given, while the comparison above ignores
                // whitespace around existing entries.
                packageLibraryImports.Add( library );
            }
            package.SetPropertyValueAsString( session, "LibraryImports",
                                              packageLibraryImports.Aggregate( string.Empty, ( acc, st ) =>
                                                        acc += acc != string.Empty ? '|' + st : st ) );
        }

        /// <summary>
        /// Removes a library import from the existing ones of the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="library">The name of the library to remove from the import list of the package.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void RemoveLibraryImport ( this IPackage package, RiaSession session, string library ) {
            // Built the same way as in AddLibraryImport, so the same entries count as equal for
            // adding and for removing.
            string libraryStringPattern = $"^(\\s)*{library.Replace(".", "\\.")}(\\s)*$";

            var packageLibraryImports = (package.GetPropertyValueAsString( "LibraryImports" ) ?? string.Empty)
                                        .Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ).ToList();

            //to be safe: remove all occurrences of the given libray from the library import string
            packageLibraryImports.RemoveAll( li => Regex.IsMatch( li, libraryStringPattern ) );

            package.SetPropertyValueAsString( session, "LibraryImports",
                                              packageLibraryImports.Aggregate( string.Empty, ( acc, st ) =>
                                                        acc += acc != string.Empty ? '|' + st : st ) );
        }

        /// <summary>
        /// Appends a library reference to the existing ones of the package. Reference can either be marked as a system or non-system reference.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="library">The name of the library to append to the reference list of the package.</param>
        /// <param name="isSystemReference">Flag indicating whether the reference should be added as system(true) or non-system(false) reference.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void AddLibraryReference ( this IPackage package, RiaSession session, string library, bool isSystemReference ) {
            // The stored form is a flag, '#', then the name. A system reference gets '0' and any
            // other gets '1', e.g. "0#System.Xml".
            string libraryReference = $"{(isSystemReference ? '0' : '1')}#{library}";
            // Regex.Escape quotes the whole reference including '#', so only the exact flag and
            // name match, apart from surrounding whitespace.
            string libraryStringPattern = $"^(\\s)*{Regex.Escape( libraryReference )}(\\s)*$";

            var packageLibraryReferences = (package.GetPropertyValueAsString( "LibraryReferences" ) ?? string.Empty)
                                           .Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ).ToList();

            //don't overwrite an existing library reference
            if ( !packageLibraryReferences.Any( li => Regex.IsMatch( li, libraryStringPattern ) ) ) {
                packageLibraryReferences.Add( libraryReference );
            }
            package.SetPropertyValueAsString( session, "LibraryReferences",
                                              packageLibraryReferences.Aggregate( string.Empty, ( acc, st ) =>
                                                        acc += acc != string.Empty ? '|' + st : st ) );
        }

        /// <summary>
        /// Removes a library reference from the existing ones of the package. Reference can either be marked as a system or non-system reference.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="library">The name of the library to remove from the reference list of the package.</param>
        /// <param name="isSystemReference">Flag indicating whether the reference is marked as system(true) or non-system(false) reference.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void RemoveLibraryReference ( this IPackage package, RiaSession session, string library, bool isSystemReference ) {
            string libraryReference = $"{(isSystemReference ? '0' : '1')}#{library}";
            // The flag is part of the pattern, so removing a system reference leaves a non-system
            // entry with the same name in place.
            string libraryStringPattern = $"^(\\s)*{Regex.Escape( libraryReference )}(\\s)*$";

            var packageLibraryReferences = (package.GetPropertyValueAsString( "LibraryReferences" ) ?? string.Empty)
                                           .Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ).ToList();

            //to be safe: remove all occurrences of the given libray from the library import string
            packageLibraryReferences.RemoveAll( li => Regex.IsMatch( li, libraryStringPattern ) );

            package.SetPropertyValueAsString( session, "LibraryReferences",
                                              packageLibraryReferences.Aggregate( string.Empty, ( acc, st ) =>
                                                        acc += acc != string.Empty ? '|' + st : st ) );
        }

        /// <summary>
        /// Gets the namespace name from the namespace packages of the package hierarchy. Stops at the root namespace package.
        /// </summary>
        /// <returns>The namespace name of this package.</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static string GetNamespaceName ( this IPackage package ) {
            string result = null;

            // Walks from this package up to the root. Each namespace package is put in front, so B
            // inside A gives "A.B".
            for ( IPackage curPackage = package; curPackage != null; curPackage = curPackage.ParentAsPackage ) {
                if ( curPackage.NameSpace ) {
                    // Hyphens are not valid in namespace identifiers, so "my-lib" becomes
                    // "my_lib".
                    result = curPackage.TechnicalName.Replace( '-', '_' )
                             + ( string.IsNullOrEmpty( result ) ? string.Empty : '.' + result );
                }
                // Checked after the package's own name is added, so a root namespace package is
                // still part of the result before the walk stops.
                if ( curPackage.GetPropertyValueAsBool( "IsRootNamespace" ) ) {
                    break;
                }
            }
            // Return the name of this package if no namespace package was found.
            if ( string.IsNullOrEmpty( result ) ) {
                // The fallback keeps the package's raw technical name, without the hyphen
                // replacement.
                result = package.TechnicalName;
            }
            return result;
        }
    }
}
