/*
 * Gathers the types a package can refer to: its own classes, then the classes of each enclosing
 * package up the owner chain, then those reached through its imports. Everything goes into one
 * list in that order with no duplicate removal, so a class can appear twice, for example when an
 * imported package is also an ancestor.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.ExcelImport
{
    public static class AvailableTypesHelper
    {
        public static List<IType> GetAllAvailableTypesFromHierarchy(IPackage contextPackage)
        {
            var types = new List<IType>();
            AddTypes(contextPackage, types);
            AddTypesFromHierachy(contextPackage, types);
            AddTypesFromImports(contextPackage, types);

            return types;
        }

        public static void AddTypesFromImports(IPackage contextPackage, List<IType> types)
        {
            foreach (var import in contextPackage.PackageImports)
            {
                // A package import adds only that package's direct classes, not its ancestors'
                // classes. A type import adds its single type, and other kinds are skipped.
                if (import.Kind == EntityEnums.ImportKind.PACKAGE_IMPORT)
                {
                    AddTypes(import.ExportedPackage, types);
                }
                else if (import.Kind == EntityEnums.ImportKind.TYPE_IMPORT)
                {
                    types.Add(import.ExportedType);
                }
            }
        }

        public static void AddTypesFromHierachy(IPackage contextPackage, List<IType> types)
        {
            var owner = contextPackage.Owner;
            while (owner != null)
            {
                // Owners that are not packages add nothing, but the walk continues through them
                // until an owner is null.
                if (owner is IPackage ownerAsPackage)
                    AddTypes(ownerAsPackage, types);
                owner = owner.Owner;
            }
        }

        private static void AddTypes(IPackage package, IList<IType> types)
        {
            foreach (var it in package.Classes)
            {
                types.Add(it);
            }
        }
    }
}
