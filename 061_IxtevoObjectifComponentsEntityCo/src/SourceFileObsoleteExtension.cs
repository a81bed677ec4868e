using System;
using System.IO;
using System.Linq;
using System.Text;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions {
    public static class SourceFileObsoleteExtension {

        /// <summary>
        /// Returns the content of the soure file. If the file is represented inside database, it will be replaced by the file saved onto the hard disk.
        /// </summary>
        /// <param name="sourceFile">the source file instance</param>
        /// <returns>content of the source file</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static string GetStringFromHD ( this SourceFile sourceFile ) {
            string path = sourceFile.GetPath();
            string res = string.Empty;
            // Read the file on HardDisk(HD).
            try {
                // Encoding.Default is the system ANSI code page, so files saved in another
                // encoding may be decoded incorrectly.
                var sr = new StreamReader( path, Encoding.Default );
                res = sr.ReadToEnd();
                // The reader is closed only when reading succeeds. Any exception is wrapped in one
                // with a German message that keeps only the inner message.
                sr.Close();
            } catch ( Exception ex ) {
                throw new Exception( string.Format( "Die Datei kann nicht von der Festplatte gelesen werden!\n{0}", ex.Message ) );
            }
            return res;
        }

        /// <summary>
        /// Returns the absolute file path to the hard drive.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static string GetPath ( this SourceFile sourceFile ) {
            // The Extension property is appended directly, so it has to include its leading dot,
            // e.g. "Main" + ".cs".
            string fileName = sourceFile.Name + sourceFile.GetPropertyValueAsString( "Extension" );
            if ( sourceFile.ParentAsPackage != null ) {
                // Without a parent package the result is only the file name, which is then
                // resolved relative to the working directory.
                fileName = Path.Combine( sourceFile.ParentAsPackage.GetPath(), fileName );
            }
            return fileName;
        }

        /// <summary>
        /// Appends a library import to the existing ones of the source file.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="library">The name of the library to append to the import list of the source file.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void AddLibraryImport ( this SourceFile sourceFile, RiaSession session, string library ) {
            var sourceFileLibraryImports = (sourceFile.GetPropertyValueAsString( "LibraryImports" ) ?? string.Empty)
                                           .Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ).ToList();

            //don't overwrite an existing library import
            if ( !sourceFileLibraryImports.Contains( library ) ) {
                sourceFileLibraryImports.Add( library );
            }
            sourceFile.SetPropertyValueAsString( session, "LibraryImports",
                                                 sourceFileLibraryImports.Aggregate( string.Empty, ( acc, st )
                                                         => acc += acc != string.Empty ? '|' + st : st ) );
        }

    }
}
