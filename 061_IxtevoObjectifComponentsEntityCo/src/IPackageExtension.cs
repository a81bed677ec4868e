using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using MSBuildConstants = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IPackageExtension
    {
        public static bool ShowInPimPackage(this IPackage package, Project system, IStereoType pimStereoType, Profile pimProfile)
        {
            if (package.StereoType == null || pimProfile == null || pimStereoType == null || system == null)
            {
                return false;
            }

            if (package.IsPimPackage(system, pimStereoType))
            {
                return true;
            }

            // A package counts only if its stereotype appears by name in the profile and a PIM
            // package encloses it. Matching is by name, not by stereotype identity.
            if (pimProfile.ProfileStereoTypes.Any(s => s.StereoType.Name == package.StereoType.Name) &&
                package.ContainsInPimPackage(system, pimStereoType))
            {
                return true;
            }

            // Otherwise it is shown when any package below it would be shown. This checks the
            // whole subtree, so the cost grows with the size of the tree.
            if (package.Packages.Any(p => p.ShowInPimPackage(system, pimStereoType, pimProfile)))
            {
                return true;
            }

            return false;
        }

        public static bool IsPimPackage(this IPackage package, Project system, IStereoType pimStereoType)
        {
            if (pimStereoType == null || system == null || package.StereoType == null)
            {
                return false;
            }

            // Both conditions are required: a PIM stereotype, or one derived from it, and an
            // AssignedLanguage that starts with LANGUAGE.MODELING. This overload does not use
            // pimStereoType beyond its null check.
            bool hasPimStereotype = package.StereoType.IsStereotypeOrSubStereotypeOf(STEREOTYPE.PIM);
            bool hasModelingLanguage = HasModelingLanguage(package);

            return hasPimStereotype && hasModelingLanguage;
        }

        public static bool ContainsInPimPackage(this IPackage package, Project system, IStereoType pimStereoType)
        {
            if (pimStereoType == null || system == null)
            {
                return false;
            }

            IPackage parentPackage = package.ParentAsPackage;
            if (parentPackage == null)
            {
                return false;
            }

            if (parentPackage.IsPimPackage(system, pimStereoType))
            {
                return true;
            }

            // Recurses through every ancestor and returns true at the first PIM one. The package
            // itself is never tested.
            return parentPackage.ContainsInPimPackage(system, pimStereoType);
        }

        public static bool IsPimPackage(this IPackage package)
        {
            // This overload needs only the language to start with LANGUAGE.MODELING, so extended
            // language names match. A null language counts as not PIM.
            var assignedLangage = package.GetAssignedLanguage() ?? string.Empty;
            return assignedLangage.StartsWith(LANGUAGE.MODELING);
        }

        public static bool IsPsmPackage(this IPackage package, RiaSession session)
        {
            string assignedLangage = package.GetAssignedLanguage();
            // PSM is the exact opposite of the prefix check: any package without a language, or
            // with an empty one, counts as PSM.
            return !(!string.IsNullOrEmpty(assignedLangage) && assignedLangage.StartsWith(LANGUAGE.MODELING));
        }

        public static bool IsSpecificationPackage(this IPackage package, RiaSession session, Profile specificationProfile)
        {
            if (specificationProfile == null)
            {
                return false;
            }

            var criteria = session.GetNHibernateSession().CreateCriteria(typeof(IElement));
            // HierarchicalOwnerId is matched as a prefix, so the query takes in the package itself
            // and every element beneath it.
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", package.HierarchicalOwnerId, MatchMode.Start));
            criteria.Add(Restrictions.In("StereoType", specificationProfile.ProfileStereoTypes
                .Select(s => s.StereoType)
                .ToList()));
            // Only whether any match exists is needed, so a single row is fetched.
            criteria.SetMaxResults(1);

            return criteria.List().Count > 0;
        }

        private static bool HasModelingLanguage(IPackage package)
        {
            return package.AssignedLanguage != null && package.AssignedLanguage.StartsWith(LANGUAGE.MODELING);
        }

        public static IPackage LanguageRootPackage(this IPackage package)
        {
            IPackage pkg = package;

            // Walks upward until some package has a non-empty AssignedLanguage, starting with this
            // package; returns null when no ancestor has one.
            while (pkg != null)
            {
                if (!string.IsNullOrEmpty(pkg.AssignedLanguage))
                {
                    return pkg;
                }

                // A package owned by a pattern has no package parent of its own. The walk goes
                // through the pattern's parent package so the search can continue above the
                // pattern.
                pkg = pkg.ParentAsPattern != null ? pkg.ParentAsPattern.ParentAsPackage : pkg.ParentAsPackage;
            }

            return null;
        }

        public static bool IsLanguageRootPackage(this IPackage package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            return !string.IsNullOrEmpty(package.AssignedLanguage);
        }

        /// <summary>
        /// Create a Package Import for a package using qualified package name.
        /// </summary>
        /// <param name="package">Base package the Import shall be created on.</param>
        /// <param name="session">The model session.</param>
        /// <param name="qualifiedPackageName">The qualified package name. e.g. MSBuild.Components</param>
        public static void CreatePackageImport(this IPackage package, RiaSession session, string qualifiedPackageName)
        {
            IPackage packageToImport = package.GetProject().LocatePackage(qualifiedPackageName);

            if (packageToImport == null)
            {
                throw new Exception(string.Format("Creating package import failed. Package \"{0}\" not found.",
                    qualifiedPackageName));
            }

            CreatePackageImport(package, session, packageToImport);
        }

        /// <summary>
        /// Create a Package Import for a package.
        /// </summary>
        /// <param name="package">Base package the Import shall be created on.</param>
        /// <param name="session">The model session.</param>
        /// <param name="packageToImport">The package to import.</param>
        public static void CreatePackageImport(this IPackage package, RiaSession session, IPackage packageToImport)
        {
            if (packageToImport == null)
            {
                throw new ArgumentNullException("packageToImport");
            }

            // Importing a package into itself is ignored quietly, not treated as an error.
            if (package == packageToImport)
            {
                return;
            }

            // Creating an import is idempotent: if this package already imports the target,
            // nothing is created.
            if (package.PackageImports.FirstOrDefault(import => import.ExportedPackage == packageToImport) != null)
            {
                return;
            }

            var import = new Import();
            import.Name = import.Uuid.ToString();
            import.Owner = package;
            import.PackageImportingPackage = package;
            import.ExportedPackage = packageToImport;
            import.Kind = ImportKind.PACKAGE_IMPORT;
            import.SetTargetStereoType(session, "Import");

            session.SaveOrUpdate(import);
        }

        /// <summary>
        /// Create a Type Import for a package.
        /// </summary>
        /// <param name="package">Base package the Import shall be created on.</param>
        /// <param name="session">The model session.</param>
        /// <param name="type">The type to import.</param>
        public static void CreateTypeImport(this IPackage package, RiaSession session, IType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Same as for package imports: a type that is already imported is not imported a
            // second time.
            if (package.TypeImports.FirstOrDefault(import => import.ExportedType == type) != null)
            {
                return;
            }

            var import = new Import();
            import.Owner = package;
            import.Name = import.Uuid.ToString();
            import.TypeImportingPackage = package;
            import.ExportedType = type;
            import.Kind = ImportKind.TYPE_IMPORT;
            import.SetTargetStereoType(session, "Import");

            session.SaveOrUpdate(import);
        }

        /// <summary>
        /// Locate a package by examining the packages caption like package1/package2.
        /// </summary>
        /// <param name="startPackage">Package to start from.</param>
        /// <param name="packageToLocate">Caption of the package to locate.</param>
        /// <returns>The instance of the package found. Return null if package not found.</returns>
        public static IPackage LocatePackage(this IPackage startPackage, string packageToLocate)
        {
            return LocatePackage(startPackage, packageToLocate, ".", true);
        }
        /// <summary>
        /// Locate a package by examining the packages caption like package1/package2.
        /// </summary>
        /// <param name="startPackage">Package to start from.</param>
        /// <param name="packageToLocate"></param>
        /// <param name="seperator"></param>
        /// <param name="searchByTechnicalName"></param>
        /// <returns>The instance of the package found. Return null if package not found.</returns>
        public static IPackage LocatePackage(this IPackage startPackage, string packageToLocate, string seperator, bool searchByTechnicalName)
        {
            // Splits on the first separator only. "A.B.C" is looked up as "A", then as "B.C" under
            // it, and so on recursively.
            string currentPackageCaption;
            string restCaption = "";

            // Cut first package caption + rest caption
            int nIndexOfSeparator = packageToLocate.IndexOf(seperator);
            if (nIndexOfSeparator < 0)
            {
                currentPackageCaption = packageToLocate;
            }
            else
            {
                currentPackageCaption = packageToLocate.Substring(0, nIndexOfSeparator);
                // The rest is cut one character after the separator, so a separator longer than
                // one character leaves its remaining characters at the front of the rest.
                restCaption = packageToLocate.Substring(nIndexOfSeparator + 1);
            }

            // Paranoia check
            if (String.IsNullOrEmpty(currentPackageCaption))
            {
                return null;
            }

            IPackage locatedPackage = searchByTechnicalName ? 
                    startPackage.Packages.FirstOrDefault(p => p.TechnicalName == currentPackageCaption) : 
                    startPackage.Packages.FirstOrDefault(p => p.Name == currentPackageCaption);

            if (locatedPackage == null)
            {
                return null;
            }
            // End of package path reached
            if (restCaption.Length == 0)
            {
                return locatedPackage;
            }
            // Continue
            return LocatePackage(locatedPackage, restCaption, seperator, searchByTechnicalName);
        }
        /// <summary>
        /// Search for a type with the given name in the package.
        /// Search for the type also in imports and in the imports of the parent packages.
        /// </summary>
        /// <param name="package">Package the Type located in.</param>
        /// <param name="typeName">The typename to find.</param>
        /// <returns>The IType on success. Null otherwise.</returns>
        public static IType FindTypeByName(this IPackage package, string typeName)
        {
            // Search for type in package: check classes, enumerations and delegates
            IElement element = null;
            element = package.OwnedElements.OfType<IType>().FirstOrDefault(type => type.TechnicalName == typeName);

            // Additionally check imports and return first type found with this name
            if (element == null)
            {
                foreach (Import import in package.PackageImports)
                {
                    // An import of a single type is returned without checking its name, so the
                    // first type import ends the search even when it is not typeName. Package
                    // imports are checked in the order they are listed.
                    if (import.ExportedType != null)
                    {
                        element = import.ExportedType;
                    }
                    else if (import.ExportedPackage != null)
                    {
                        element = import.ExportedPackage.OwnedElements.OfType<IType>().FirstOrDefault(type => type.TechnicalName == typeName);
                    }

                    if (element != null)
                    {
                        break;
                    }
                }
            }

            // The parent is searched only after both the package and its imports fail, so a nearer
            // match wins. The parent's imports are searched the same way.
            if (element == null && package.ParentAsPackage != null)
            {
                element = package.ParentAsPackage.FindTypeByName(typeName);
            }

            return element as IType;
        }

        /// <summary>
        /// Create a class owned by the package.
        /// </summary>
        /// <param name="parentPackage">Package this type is owned by.</param>
        /// <param name="session">The model session.</param>
        /// <param name="semanticName">The semantic name.</param>
        /// <param name="technicalName">The technical name.</param>
        /// <param name="typeScope">The type scope.</param>
        /// <returns>The created IClass.</returns>
        public static IClass CreateClass(this IPackage parentPackage, RiaSession session, string semanticName,
                                         string technicalName, TypeScope typeScope)
        {
            if (string.IsNullOrEmpty(semanticName))
            {
                throw new ArgumentException("semanticName must not be null or empty");
            }

            if (string.IsNullOrEmpty(technicalName))
            {
                throw new ArgumentException("technicalName must not be null or empty");
            }

            // Check if class already exists
            if (parentPackage.Classes.FirstOrDefault(c => c.Name == semanticName) != null)
            {
                throw new Exception(string.Format("Class '{0}' already exists.", semanticName));
            }

            var newClass = new IClass();
            newClass.Name = semanticName;
            newClass.TechnicalName = technicalName;
            newClass.Scope = typeScope;
            // Private scope maps to private access; every other scope maps to public access.
            newClass.AccessType = typeScope == TypeScope.TYPE_LOCAL ? AccessRight.ACCESS_PRIVATE : AccessRight.ACCESS_PUBLIC;
            newClass.ParentAsPackage = parentPackage;
            newClass.SetTargetStereoType(session, "Class");
            // Have to initialize the classKey
            newClass.ClassKey = "class";

            // Save and create code for the new class
            session.SaveOrUpdate(newClass);

            newClass.CreateCode();

            return newClass;
        }

        /// <summary>
        /// Create a package.
        /// </summary>
        /// <param name="parentPackage">Base path of new package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="semanticName">The semantic name.</param>
        /// <param name="technicalName">The technical name.</param>
        /// <param name="typeScope">Type Scope, available in UML</param>
        /// <returns>The created IPackage.</returns>
        public static IPackage CreatePackage(this IPackage parentPackage, RiaSession session, string semanticName, 
                                             string technicalName, TypeScope typeScope)
        {
            if (String.IsNullOrEmpty(semanticName))
            {
                throw new ArgumentException("semanticName must not be null or empty");
            }

            if (String.IsNullOrEmpty(technicalName))
            {
                throw new ArgumentException("technicalName must not be null or empty");
            }

            // Check if package already exists
            if (parentPackage.Packages.FirstOrDefault(p => p.Name == semanticName) != null)
            {
                throw new Exception("Package already exist.");
            }

            // Create package
            IPackage newPackage = new IPackage();
            newPackage.Name = semanticName;
            newPackage.TechnicalName = technicalName;
            // A new package is relative and opens a namespace, so it adds to both GetPath and
            // GetNamespaceName.
            newPackage.IsRelativePath = true;
            newPackage.NameSpace = true;
            newPackage.ParentAsPackage = parentPackage;
            newPackage.SetTargetStereoType(session, "Package");

            // Save the new package
            session.SaveOrUpdate(newPackage);

            return newPackage;
        }

        /// <summary>
        /// Get existing package or create a package.
        /// </summary>
        /// <param name="parentPackage">Base path of new package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="semanticName">The semantic name.</param>
        /// <param name="technicalName">The technical name.</param>
        /// <param name="typeScope">Type Scope, available in UML</param>
        public static IPackage GetOrCreatePackage(this IPackage parentPackage, RiaSession session, string semanticName,
                                             string technicalName, TypeScope typeScope)
        {
            if (String.IsNullOrEmpty(semanticName))
            {
                throw new ArgumentException("semanticName must not be null or empty");
            }

            if (String.IsNullOrEmpty(technicalName))
            {
                throw new ArgumentException("technicalName must not be null or empty");
            }

            // Check if package already exists
            var p = parentPackage.Packages.FirstOrDefault(x => x.Name == semanticName);
            if (p != null)
            {
                return p;
            }

            // Create package
            return CreatePackage(parentPackage, session, semanticName, technicalName, typeScope);
        }

        /// <summary>
        /// Get existing package.
        /// </summary>
        /// <param name="parentPackage">Base path of new package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="semanticName">The semantic name.</param>
        /// <param name="technicalName">The technical name.</param>
        public static IPackage GetPackage(this IPackage parentPackage, RiaSession session, string semanticName,
            string technicalName)
        {
            if (string.IsNullOrEmpty(semanticName))
            {
                throw new ArgumentException("semanticName must not be null or empty");
            }

            if (string.IsNullOrEmpty(technicalName))
            {
                throw new ArgumentException("technicalName must not be null or empty");
            }

            // Return existing package if it already exists
            return parentPackage.Packages.FirstOrDefault(x => x.Name == semanticName);
        }

        /// <summary>
        /// Create a sourcefile with stereotype codefile.
        /// </summary>
        /// <param name="parentPackage">The owning package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stereoType">Stereotype to use for file</param>
        /// <returns>The created SourceFile.</returns>
        public static SourceFile CreateCodeFile(this IPackage parentPackage, RiaSession session, String fileName,
            IStereoType stereoType)
        {
            return CreateFile(parentPackage, session, fileName, stereoType, STEREOTYPE.CODE_FILE);
        }

        /// <summary>
        /// Create a sourcefile with stereotype codefile.
        /// </summary>
        /// <param name="parentPackage">The owning package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stereoTypeName">Stereotype name to use for file</param>
        /// <returns>The created SourceFile.</returns>
        public static SourceFile CreateCodeFile(this IPackage parentPackage, RiaSession session, String fileName,
            String stereoTypeName)
        {
            IStereoType stereoType = parentPackage.GetProject().GetStereoTypeByName(session, stereoTypeName);

            return CreateFile(parentPackage, session, fileName, stereoType, STEREOTYPE.CODE_FILE);
        }

        /// <summary>
        /// Create a sourcefile with stereotype file.
        /// </summary>
        /// <param name="parentPackage">The owning package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stereoType">Stereotype to use for file</param>
        /// <returns>The created SourceFile.</returns>
        public static SourceFile CreateFile(this IPackage parentPackage, RiaSession session, String fileName,
            IStereoType stereoType)
        {
            return CreateFile(parentPackage, session, fileName, stereoType, STEREOTYPE.FILE);
        }

        /// <summary>
        /// Create a sourcefile with stereotype file.
        /// </summary>
        /// <param name="parentPackage">The owning package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stereoTypeName">Stereotype name to use for file</param>
        /// <returns>The created SourceFile.</returns>
        public static SourceFile CreateFile(this IPackage parentPackage, RiaSession session, String fileName,
            String stereoTypeName)
        {
            IStereoType stereoType = parentPackage.GetProject().GetStereoTypeByName(session, stereoTypeName);

            return CreateFile(parentPackage, session, fileName, stereoType, STEREOTYPE.FILE);
        }

        /// <summary>
        /// Create a sourcefile owned by the package.
        /// </summary>
        /// <param name="parentPackage">The owning package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stereoType">Stereotype to use for file</param>
        /// <param name="baseStereoTypeName">Name of the base stereotype.</param>
        /// <returns>The created SourceFile.</returns>
        public static SourceFile CreateFile(this IPackage parentPackage, RiaSession session, String fileName,
            IStereoType stereoType, String baseStereoTypeName)
        {
            // A null or empty fileName is rejected with ArgumentNullException, the same as a null
            // one.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (stereoType == null)
            {
                throw new ArgumentNullException("stereoType");
            }

            if (String.IsNullOrEmpty(baseStereoTypeName))
            {
                throw new ArgumentNullException("baseStereoTypeName");
            }

            // Only the given stereoType is set on the file. baseStereoTypeName is checked for
            // content but not used further.
            SourceFile newFile = new SourceFile { Owner = parentPackage, Name = fileName };
            newFile.StereoType = stereoType;

            session.SaveOrUpdate(newFile);

            return newFile;
        }

        /// <summary>
        /// Create a Enumeration.
        /// </summary>
        /// <param name="package">IPackage the Enumeration shall be created on.</param>
        /// <param name="session">The model session.</param>
        /// <param name="name">Name of the Enumeration.</param>
        /// <param name="declaration">Declaration of the Enumeration.</param>
        /// <param name="typeScope">The type scope.</param>
        /// <returns>The created Enumeration.</returns>
        public static IEnumeration CreateEnumeration(this IPackage package, RiaSession session, string name,
                                                     string declaration, TypeScope typeScope)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name must not be null or empty.");
            }
            if (String.IsNullOrEmpty(declaration))
            {
                throw new ArgumentException("Declaration must not be null or empty.");
            }

            // Create enumeration
            IEnumeration newEnumeration = new IEnumeration();
            newEnumeration.Owner = package;
            newEnumeration.Name = name;
            newEnumeration.Scope = typeScope;
                        
            newEnumeration.SetTargetStereoType(session, "Enumeration");
            // The stereotype is set before the declaration is written, and the enumeration is
            // saved after both.
            newEnumeration.SetDeclaration(session, declaration);

            // Save the new enumeration            
            session.SaveOrUpdate(newEnumeration);            
            
            return newEnumeration;
        }

        /// <summary>
        /// Get the complete path of a multipart package structure.
        /// </summary>
        /// <param name="package">Package to determine path for.</param>
        /// <returns>The path.</returns>
        public static string GetTopMostPath(this IPackage package, out IPackage topmostPackage)
        {
            string path = String.Empty;
            topmostPackage = null;

            while (package != null)
            {
                // Unlike GetPath, this does not stop at the first absolute path. The path kept is
                // the one from the highest absolute package with a non-empty Path, and
                // topmostPackage is always the root of the package chain.
                if (!package.IsRelativePath && !String.IsNullOrEmpty(package.Path))
                {
                    path = package.Path;
                }
                topmostPackage = package;
                package = package.ParentAsPackage;
            }

            return path;
        }

        public static string GetModelPath(this IPackage package)
        {
            string path = String.Empty;

            while (package != null)
            {
                // Builds the path from Names up to the root, with no regard to IsRelativePath or
                // Path. For example, "B" under "A" gives "A\B" on Windows.
                path = Path.Combine(package.Name, path);
                package = package.ParentAsPackage;
            }

            return path;
        }

        /// <summary>
        /// Get the complete path of a multipart package structure.
        /// </summary>
        /// <param name="package">Package to determine path for.</param>
        /// <returns>The path.</returns>
        public static string GetPath(this IPackage package)
        {
            return GetPath(package, false);
        }

        /// <summary>
        /// Get the complete path of a multipart package structure.
        /// </summary>
        /// <param name="package">Package to determine path for.</param>
        /// <param name="removeInvalidPathCharacters"></param>
        /// <returns>The path.</returns>
        public static string GetPath(this IPackage package, bool removeInvalidPathCharacters)
        {
            string path = String.Empty;

            while (package != null)
            {
                // The first package with an absolute path ends the walk. Its Path is put in front
                // of the relative names collected below it, and nothing above it is added.
                if (!package.IsRelativePath)
                {
                    // An absolute package without a Path ends the walk and keeps only the relative
                    // part gathered so far.
                    if (package.Path == null)
                    {
                        break;
                    }

                    path = Path.Combine(package.Path, path);
                    break;
                }

                // Relative packages add their Name, not their TechnicalName, so the path follows
                // the names shown in the model.
                path = Path.Combine(removeInvalidPathCharacters ? StringValueConversion.GetValidFileName(package.Name) : package.Name, path);
                package = package.ParentAsPackage;
            }

            return path;
        }

        /// <summary>
        /// Adds a library import to package lanaguage '.NET' property 'LibraryImports' if it's not already defined.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="library">The library.</param>
        /// <param name="contextProjectOrOrganization">The project or organization containing the package.</param>
        public static void AddLibraryImport(this IPackage package, RiaSession session, string library, IElement contextProjectOrOrganization)
        {
            // The library name is matched as a whole entry with surrounding whitespace allowed, so
            // " System.Xml " counts as present. Only dots are escaped here, so any other regex
            // metacharacter in the name is read as pattern syntax.
            string libraryStringPattern = string.Format("^(\\s)*{0}(\\s)*$", library.Replace(".", "\\."));
            // LibraryImports is kept as one '|'-separated string; a missing value is treated as
            // empty, and empty entries such as those from "a||b" are dropped when it is split.
            List<string> libraryImports = (package.GetPropertyValueAsString("LibraryImports", contextProjectOrOrganization) ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!libraryImports.Any(li => Regex.IsMatch(li, libraryStringPattern)))
            {
                libraryImports.Add(library);
            }

            package.SetPropertyValueAsString(session, "LibraryImports", libraryImports.Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc += st : acc += "|" + st), contextProjectOrOrganization);
        }

        /// <summary>
        /// Removes a library import from package lanaguage '.NET' property 'LibraryImports' if it's already defined.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="session">The model session.</param>
        /// <param name="library">The library.</param>
        /// <param name="contextProjectOrOrganization">The project or organization containing the package.</param>
        public static void RemoveLibraryImport(this IPackage package, RiaSession session, string library, IElement contextProjectOrOrganization)
        {
            string libraryStringPattern = string.Format("^(\\s)*{0}(\\s)*$", library.Replace(".", "\\."));
            List<string> libraryImports = (package.GetPropertyValueAsString("LibraryImports", contextProjectOrOrganization) ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // Every entry that matches is removed, so duplicates that differ only in surrounding
            // whitespace all go at once.
            libraryImports.RemoveAll(li => Regex.IsMatch(li, libraryStringPattern));

            package.SetPropertyValueAsString(session, "LibraryImports", libraryImports.Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc += st : acc += "|" + st), contextProjectOrOrganization);
        }

        public static void AddLibraryReference(this IPackage package, RiaSession session, string library, bool isSystemReference, IElement contextProjectOrOrganization)
        {
            // Escape library path
            string libraryStringPattern = string.Format("^(\\s)*{0}(\\s)*$",
                ((isSystemReference ? "0" : "1") + "#" + library).Replace("\\", "\\\\").Replace(".", "\\."));
            List<string> libraryReferences = (package.GetPropertyValueAsString("LibraryReferences", contextProjectOrOrganization) ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!libraryReferences.Any(li => Regex.IsMatch(li, libraryStringPattern)))
            {
                // The entry is stored with the same flag prefix the pattern checks, so the same
                // library can be held once as a system reference and once as a non-system
                // reference.
                libraryReferences.Add((isSystemReference ? "0" : "1") + "#" + library);
            }

            package.SetPropertyValueAsString(session, "LibraryReferences", libraryReferences.Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc += st : acc += "|" + st), contextProjectOrOrganization);
        }

        public static void RemoveLibraryReference(this IPackage package, RiaSession session, string library, bool isSystemReference, IElement contextProjectOrOrganization)
        {
            // The pattern is built exactly as in AddLibraryReference, so only an entry with the
            // same system flag is removed.
            string libraryStringPattern = string.Format("^(\\s)*{0}(\\s)*$",
                ((isSystemReference ? "0" : "1") + "#" + library).Replace("\\", "\\\\").Replace(".", "\\."));
            List<string> libraryReferences = (package.GetPropertyValueAsString("LibraryReferences", contextProjectOrOrganization) ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            libraryReferences.RemoveAll(li => Regex.IsMatch(li, libraryStringPattern));

            package.SetPropertyValueAsString(session, "LibraryReferences", libraryReferences.Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc += st : acc += "|" + st), contextProjectOrOrganization);
        }

        public static string GetNamespaceName(this IPackage package, IElement contextProjectOrOrganization)
        {
            string namespaceName = null;

            IPackage processedPackage = package;

            while (processedPackage != null)
            {
                if (processedPackage.NameSpace)
                {
                    // Names are added in front, because the walk goes from the package up toward
                    // the root. For example, "Ui" under "My-App" gives "My_App.Ui". Hyphens become
                    // underscores, since they cannot appear in a namespace identifier.
                    namespaceName = processedPackage.TechnicalName.Replace('-', '_') +
                                    (String.IsNullOrEmpty(namespaceName) ? String.Empty : "." + namespaceName);
                }

                // A package flagged IsRootNamespace closes the namespace. Its own name is still
                // included when NameSpace is set, but nothing above it is.
                if (processedPackage.GetPropertyValueAsBool("IsRootNamespace", contextProjectOrOrganization))
                {
                    break;
                }

                processedPackage = processedPackage.ParentAsPackage;
            }

            // When no package on the path contributes, the package's own TechnicalName is used
            // unchanged, with no hyphen replacement.
            if (String.IsNullOrEmpty(namespaceName))
            {
                namespaceName = package.TechnicalName;
            }

            return namespaceName;
        }

        public static bool IsSubPackageOf(this IPackage package, IPackage superPackage)
        {
            // A package is not a sub-package of itself; any ancestor at any depth counts.
            if (package.Equals(superPackage))
            {
                return false;
            }

            if (package.ParentAsPackage == null)
            {
                return false;
            }

            if (package.ParentAsPackage.Equals(superPackage))
            {
                return true;
            }

            return package.ParentAsPackage.IsSubPackageOf(superPackage);
        }

        public static IEnumerable<IPackage> GetPackageImportReferencedPackagesRecursive(this IPackage package)
        {
            // Imports of the package and of all its sub-packages, at any depth, are collected
            // without removing duplicates. Evaluation is deferred, so the import collections are
            // read when the result is enumerated.
            IEnumerable<IPackage> result = package.PackageImports.Select(import => import.ExportedPackage);

            foreach (IPackage pkg in package.Packages)
            {
                result = result.Concat(pkg.GetPackageImportReferencedPackagesRecursive());
            }

            return result;
        }

        public static IEnumerable<IPackage> GetPackageImportDependentPackagesRecursive(this IPackage package)
        {
            // This is the reverse of the referenced direction: the packages that import this
            // package or any package below it. Duplicates are kept, and evaluation is deferred.
            IEnumerable<IPackage> result =
                package.ExportedPackageImports.Select(import => import.PackageImportingPackage);
                

            foreach (IPackage pkg in package.Packages)
            {
                result = result.Concat(pkg.GetPackageImportDependentPackagesRecursive());
            }
            return result;
        }

        /// <summary>
        /// Gets the MSBuild component package for a particular package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <returns>The MSBuild component package.</returns>
        public static IPackage GetComponentPackage(this IPackage package)
        {
            if (package == null)
            {
                return null;
            }
            if (package.IsComponent())
            {
                return package;
            }
            // When no package on the path is a component, the walk reaches a package with no
            // parent. It then calls this method with null, which returns null.
            return package.ParentAsPackage.GetComponentPackage();
        }

        public static void GetComponentPackages(this IPackage package, ref List<IPackage> components)
        {
            // The search stops at the first matching package on each branch, so a component nested
            // inside a matching package is not collected. StereoType must not be null for any
            // package visited.
            if (package.StereoType.Name == MSBuildConstants.STEREOTYPE.PLATFORM_SPECIFIC_COMPONENT ||
                package.StereoType.Name == MSBuildConstants.STEREOTYPE.PLATFORM_SPECIFIC_TRANSFORMATION ||
                package.StereoType.Name == MSBuildConstants.STEREOTYPE.FRAMEWORK_COMPONENT ||
                package.StereoType.Name == MSBuildConstants.STEREOTYPE.THIRD_PARTY_COMPONENT ||
                package.StereoType.Name == MSBuildConstants.STEREOTYPE.FRAMEWORK_LIBRARY_COMPONENT ||
                package.StereoType.Name == MSBuildConstants.STEREOTYPE.RESOURCE_COMPONENT)
            {
                components.Add(package);
                return;
            }

            foreach (IPackage pkg in package.Packages)
            {
                pkg.GetComponentPackages(ref components);
            }
        }

        /// <summary>
        /// Gets the MSBuild project package for a particular package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <returns>The MSBuild project package.</returns>
        public static IPackage GetProjectPackage(this IPackage package)
        {
            if (package == null)
            {
                return null;
            }
            if (package.IsProject())
            {
                return package;
            }
            // Returns null once the walk runs past the root without finding a project.
            return package.ParentAsPackage.GetProjectPackage();
        }

        public static void GetPackagesWithStereotypeRecursive(this IPackage package, HashSet<IStereoType> stereotypesToCheck, HashSet<IPackage> foundPackages)
        {
            if (package == null)
            {
                return;
            }

            // The set already ignores duplicates; the Contains test only skips that second add.
            if (package.StereoType != null && stereotypesToCheck.Contains(package.StereoType) && !foundPackages.Contains(package))
            {
                foundPackages.Add(package);
            }

            foreach (IPackage subPackage in package.Packages)
            {
                subPackage.GetPackagesWithStereotypeRecursive(stereotypesToCheck, foundPackages);
            }
        }

        /// <summary>
        /// Determines whether a particular package is a component binary package.
        /// </summary>
        /// <param name="package">The package to check.</param>
        /// <returns>If the package is a platform specific component binary package.</returns>
        public static bool IsComponentBin(this IPackage package)
        {
            return package != null &&
                   package.Name == MSBuildConstants.PATH.RELATIVE_COMPONENT_BINARY_PATH &&
                   package.ParentAsPackage != null &&
                   package.ParentAsPackage.IsComponent();
        }

        /// <summary>
        /// Determines whether a particular package is a MSBuild project.
        /// </summary>
        /// <param name="package">The package to check.</param>
        /// <returns>If the package is a MSBuild project.</returns>
        public static bool IsProject(this IPackage package)
        {
            // Only the outermost package with a project stereotype counts. A project nested inside
            // another project returns false. Every ancestor must have a non-null StereoType.
            if (package != null && package.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.PROJECT))
            {
                IPackage parentPkg = package.ParentAsPackage;
                while (parentPkg != null)
                {
                    if (parentPkg.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.PROJECT))
                    {
                        return false;
                    }
                    parentPkg = parentPkg.ParentAsPackage;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether a particular package is a MSBuild application project.
        /// </summary>
        /// <param name="package">The package to check.</param>
        /// <returns>If the package is a MSBuild application project.</returns>
        public static bool IsAppProject(this IPackage package)
        {
            // Same outermost rule as IsProject, applied to the app stereotype.
            if (package != null && package.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.APP))
            {
                IPackage parentPkg = package.ParentAsPackage;
                while (parentPkg != null)
                {
                    if (parentPkg.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.APP))
                    {
                        return false;
                    }
                    parentPkg = parentPkg.ParentAsPackage;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether a particular package is a MSBuild web application project.
        /// </summary>
        /// <param name="package">The package to check.</param>
        /// <returns>If the package is a MSBuild web application project.</returns>
        public static bool IsWebApplication(this IPackage package)
        {
            // Same outermost rule as IsProject, applied to the web client stereotype.
            if (package != null && package.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.APPLICATION_WEB_CLIENT))
            {
                IPackage parentPkg = package.ParentAsPackage;
                while (parentPkg != null)
                {
                    if (parentPkg.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.APPLICATION_WEB_CLIENT))
                    {
                        return false;
                    }
                    parentPkg = parentPkg.ParentAsPackage;
                }
                return true;
            }
            return false;
        }

        public static bool IsWebProjectFolder(this IPackage package)
        {
            return package.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.WEB_PROJECT_FOLDER);
        }

        public static bool IsComponent(this IPackage package)
        {
            // Only the outermost component counts, so a component nested inside another component
            // is not a component here. The stereotype-name checks below all rely on this.
            if (package != null && package.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.COMPONENT))
            {
                IPackage parentPkg = package.ParentAsPackage;
                while (parentPkg != null)
                {
                    if (parentPkg.StereoType.IsStereotypeOrSubStereotypeOf(MSBuildConstants.STEREOTYPE.COMPONENT))
                    {
                        return false;
                    }
                    parentPkg = parentPkg.ParentAsPackage;
                }
                return true;
            }
            return false;
        }

        public static bool IsComponentWithStereotypeName(this IPackage package, List<string> stereotypeNames)
        {
            // The name in the list must match exactly; a derived stereotype matches only when its
            // own name is in the list.
            if (package != null && stereotypeNames.Contains(package.StereoType.Name))
            {
                return package.IsComponent();
            }
            return false;
        }

        /// <summary>
        /// Determines whether a particular package is a MSBuild code component (platform specific or framework).
        /// </summary>
        /// <param name="package">The package to check.</param>
        public static bool IsCodeComponent(this IPackage package)
        {
            // Matches exact stereotype names, not derived ones, and then also requires the
            // outermost-component rule.
            if (package != null && (package.StereoType.Name == MSBuildConstants.STEREOTYPE.PLATFORM_SPECIFIC_COMPONENT ||
                                    package.StereoType.Name == MSBuildConstants.STEREOTYPE.PLATFORM_SPECIFIC_TRANSFORMATION ||
                                    package.StereoType.Name == MSBuildConstants.STEREOTYPE.FRAMEWORK_COMPONENT))
            {
                return package.IsComponent();
            }
            return false;
        }

        /// <summary>
        /// Determines whether a particular package is a MSBuild resource component
        /// </summary>
        /// <param name="package">The package to check.</param>
        public static bool IsResourceComponent(this IPackage package)
        {
            // Matches exact stereotype names, the same way as IsCodeComponent.
            if (package != null && (package.StereoType.Name == MSBuildConstants.STEREOTYPE.THIRD_PARTY_COMPONENT ||
                                    package.StereoType.Name == MSBuildConstants.STEREOTYPE.FRAMEWORK_LIBRARY_COMPONENT ||
                                    package.StereoType.Name == MSBuildConstants.STEREOTYPE.RESOURCE_COMPONENT))
            {
                return package.IsComponent();
            }
            return false;
        }

        /// <summary>
        /// Determines whether a particular package is a MSBuild application component
        /// </summary>
        /// <param name="package">The package to check.</param>
        public static bool IsAppComponent(this IPackage package)
        {
            if (package != null && package.StereoType.Name == MSBuildConstants.STEREOTYPE.APP_COMPONENT)
            {
                return package.IsComponent();
            }
            return false;
        }

        public static IEnumerable<IType> GetTypes(this IPackage package)
        {
            var types = new List<IType>();

            // Types are returned in this order: classes, then enumerations, then delegates.
            types.AddRange(package.Classes.Cast<IType>());
            types.AddRange(package.Enumerations.Cast<IType>());
            types.AddRange(package.Delegates.Cast<IType>());

            return types;
        }

        /// <summary>
        /// Get other packages from parent (or parent's parent and so on bases on each package).
        /// </summary>
        /// <param name="package">The package.</param>
        /// <returns>List of packages on the same level.</returns>
        public static IEnumerable<IPackage> GetSiblings(this IPackage package)
        {
	        // Owners are checked in a fixed order, and the first non-null one decides the
	        // siblings. A package without any owner has no siblings.
	        if (package.ParentAsProject != null)
	        {
	    		return from p in package.ParentAsProject.Packages
                       where p != package
                       select p;
	        }

	        if (package.ParentAsOrganization != null)
	        {
		        return from p in package.ParentAsOrganization.Packages
                       where p != package
                       select p;
	        }

	        if (package.ParentAsPackage != null)
	        {
		        return from p in package.ParentAsPackage.Packages
                       where p != package
                       select p;
	        }

	        if (package.ParentAsPattern != null)
	        {
		        // Inside a pattern the siblings come from PatternPackages, not from Packages.
		        return from p in package.ParentAsPattern.PatternPackages
                       where p != package
                       select p;
	        }

            return Enumerable.Empty<IPackage>();
        }

        /// <summary>
        /// If the package has a parent that is sorted by package/name, this method sets the correct position of the package so that the parent
        /// is still sorted. That means that the package needs to be saved afterwards.
        /// </summary>
        public static void SetPositionIfParentSortable(this IPackage package)
        {
            // Only a package parent sorted PackageThenName is adjusted. For any other parent the
            // position is left alone.
            if(package.ParentAsPackage == null || package.ParentAsPackage.PackageSortKind != PackageSortKind.Default)
            {
                return;
            }

            long maxPackagePosition = package.ParentAsPackage.GetMaxElementPosition<IPackage>();
            long maxDirectoryProductPosition = package.ParentAsPackage.GetMaxElementPosition<DirectoryProduct>();

            package.SetPosition(Math.Max(maxPackagePosition, maxDirectoryProductPosition) + 1);
        }
    }
}
