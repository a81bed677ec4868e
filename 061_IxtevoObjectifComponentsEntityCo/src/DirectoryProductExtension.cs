using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;
using static Ixtevo.RiaFramework.RiaFilter.Filter;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class DirectoryProductExtension
    {
        /// <summary>
        /// Recherche du répertoire de la ProductStructure en fonction du 
        /// DatabaseUser et du rootPath.
        /// </summary>
        /// <returns>Le chemin répertoire de la ProductStructure</returns>
        public static String GetUserDefaultWorkingFolderPath(this DirectoryProduct directoryProduct, DatabaseUser databaseUser)
        {
            if (directoryProduct.ParentDirectoryProduct != null)
            {
                return directoryProduct.GetUserDefaultWorkingFolderPath(databaseUser, directoryProduct.ParentDirectoryProduct);
            }
            else if (directoryProduct.ParentAsPattern != null)
            {
                return directoryProduct.GetUserDefaultWorkingFolderPath(databaseUser, directoryProduct.ParentAsPattern);
            }
            else if (directoryProduct.Extension != null)
            {
                return directoryProduct.GetUserDefaultWorkingFolderPath(databaseUser, directoryProduct.Extension);
            }
            else
            {
                return directoryProduct.GetUserDefaultWorkingFolderPath(databaseUser, directoryProduct.ParentAsPackage);
            }
        }

        /// <summary>
        /// Recherche du répertoire de la ProductStructure en fonction du 
        /// DatabaseUser et du rootPath.
        /// </summary>
        /// <returns>Le chemin répertoire de la ProductStructure</returns>
        public static String GetUserDefaultWorkingFolderPath(this DirectoryProduct directoryProduct, DatabaseUser databaseUser, Object parentEntity)
        {
            string directoryPath = directoryProduct.CalculateDirectoryPath(parentEntity, databaseUser);

            // A path that still starts with "%" is returned unexpanded and without a root, so
            // environment variables stay in the stored form.
            if( directoryPath.StartsWith("%") )
                return directoryPath;

            string environmentVariableReplaced = Environment.ExpandEnvironmentVariables(directoryPath);

            // Si le chemin obtenu est absolu, on retourne le chemin tel quel
            if( environmentVariableReplaced == Path.Combine(GetUserRootPath(directoryProduct, databaseUser), environmentVariableReplaced) )
                return directoryPath;

            // Relative paths hang under the user root, e.g. root "C:\\Work" and "Org\\Proj\\Docs"
            // give "C:\\Work\\Org\\Proj\\Docs".
            return Path.Combine(GetUserRootPath(directoryProduct, databaseUser), directoryPath);
        }

        /// <summary>
        /// Builds a path for an element with no directory product of its own; the chain starts at
        /// parentEntity with an empty name.
        /// </summary>
        public static String GetUserDefaultWorkingFolderPath(DatabaseUser databaseUser, IElement parentEntity)
        {
            return Path.Combine(DirectoryProductExtension.GetUserRootPath(parentEntity.GetElementContext(), databaseUser), DirectoryProductExtension.CalculateDirectoryPath(null, parentEntity, databaseUser));
        }
        
        /// <summary>
        /// Builds the path by climbing the owner chain, prefixing each ancestor's name. Example:
        /// directory "Docs" in project "P" in organisation "O" gives "O\\P\\Docs". The climb stops
        /// early at the first ancestor directory with a working folder for this user, or at a
        /// package with an absolute path.
        /// </summary>
        public static string CalculateDirectoryPath(this DirectoryProduct directoryProduct, object parentEntity, DatabaseUser databaseUser)
        {
            // With no directory product the climb starts at parentEntity itself, so its own name
            // is the first prefix.
            IElement currentParent = directoryProduct != null ? directoryProduct.Owner : parentEntity as IElement;
            string directoryPath = directoryProduct != null ? directoryProduct.Name.Trim() : string.Empty;
            
            // Parcours vers le haut de l'arbre pour construire le reste du chemin.
            while (currentParent != null)
            {
                // Cas d'une Extention, Pattern, Project ou Organization => mettre son nom dans le chemin sans le spécifier de la gestion des WorkingFolder.
                if (currentParent is Extension || currentParent is Pattern || currentParent is Project || currentParent is Organization)
                {
                    directoryPath = Path.Combine(StringValueConversion.GetValidFileName(currentParent.Name.Trim()), 
                                                 directoryPath);
                }
                // Cas d'une Directory product => vérification si il y a une valeur dans ses working folders.
                else if (currentParent is DirectoryProduct)
                {
                    DirectoryProduct parentAsDirectory = currentParent as DirectoryProduct;
                                        
                    // Only the first working folder for this user is used, even if several exist.
                    WorkingFolder userWorkingFolder = parentAsDirectory.UserWorkingFolders.FirstOrDefault(uwf => uwf.DatabaseUser == databaseUser);

                    if (userWorkingFolder != null)
                    {
                        // The saved working folder replaces the rest of the chain, so higher
                        // ancestors are ignored.
                        return Path.Combine(userWorkingFolder.Path, directoryPath);
                    }
                    
                    directoryPath = Path.Combine(parentAsDirectory.Name.Trim(), 
                                                 directoryPath);
                }
                // Cas d'un Package => mettre son nom dans le chemin sans le spécifier de la gestion des WorkingFolder
                else 
                {
                    IPackage parentAsPackage = currentParent as IPackage;
                    if (parentAsPackage != null)
                    {
                        // An absolute package path ends the climb; its drive root is stripped so
                        // the result can still be combined under a user root.
                        if (!parentAsPackage.IsRelativePath && !String.IsNullOrWhiteSpace(parentAsPackage.Path))
                        {
                            // Suppression de la racine si besoin
                            return UnRootPath(Path.Combine(parentAsPackage.Path, directoryPath));
                        }
                        else
                        {
                            // Relative packages add their TechnicalName, not their Name.
                            directoryPath = Path.Combine(StringValueConversion.GetValidFileName(parentAsPackage.TechnicalName),
                                                         directoryPath);
                        }
                    }
                }
                // Passage au parent suivant
                currentParent = currentParent.Owner;
            }
            return directoryPath;
        }
                
        public static String GetUserRootPath(this DirectoryProduct directoryProduct, DatabaseUser databaseUser)
        {
            return GetUserRootPath(directoryProduct.GetElementContext(), databaseUser);
        }

        /// <summary>
        /// Root precedence: the project user's RootPath, then the first organisation user's
        /// DefaultRootPath, then the product default, then "C:\\". Empty strings fall through to
        /// the next choice.
        /// </summary>
        public static String GetUserRootPath(IElement elementContext, DatabaseUser databaseUser)
        {
            Project project = elementContext as Project;
            if (project != null)
            {
                // Only a Project context uses per-project roots; any other context goes straight
                // to the organisation roots.
                ProjectUser projectUser = project.ProjectUsers.FirstOrDefault(cur => cur.User.DatabaseUser == databaseUser);
                if (projectUser != null && !String.IsNullOrEmpty(projectUser.RootPath))
                {
                    return projectUser.RootPath;
                }
            }

            if (databaseUser != null && databaseUser.OrganizationUsers.Count > 0)
            {
                // Only the first organisation membership is read; if it has no default root, later
                // memberships are not tried.
                String userRootPath = databaseUser.OrganizationUsers.First().DefaultRootPath;
                if (!String.IsNullOrEmpty(userRootPath))
                {
                    return userRootPath;
                }
            }

            String defaultRootPath = UserExtension.GetDefaultProductPath();
            if (!String.IsNullOrEmpty(defaultRootPath))
            {
                return defaultRootPath;
            }

            return "C:\\";
        }

        /// <summary>
        /// Cette méthode a pour effet de retourner un path qui n'est plus root, c'est à dire qu'il ne 
        /// doit plus contenir de lecteur dans son path. Dans l'algorithme l'essentiel est de rétirer 
        /// la partie qui correpond à un disque dans le path.
        /// </summary>
        private static String UnRootPath(String path)
        {
            // Example: "D:\\Proj\\Docs" has root "D:\\" of length 3 and becomes "Proj\\Docs". A
            // UNC root such as "\\\\srv\\share" is removed in the same way.
            int rootLength = Path.GetPathRoot(path).Length;
            if (rootLength > 0)
            {
                return path.Substring(rootLength);
            }
            else
            {
                return path;
            }
        }

        #region Implémentation des working folders
        
        /// <summary>
        /// Cette méthode récupère le working folder associé à un utilisateur sur un répertoire,
        /// si aucun working folder n'est associé pour cette utilisateur, on retourne réalise
        /// un calcul pour retourner un path du répertoire.
        /// </summary>
        /// <param name="directoryProduct">Le répertoire pour lequel on veut récupérer le working folder. Ce paramètre ne peut pas être null</param>
        /// <param name="databaseUser">L'utilisateur dont on veut récupérer le working politique. Ce paramètre ne peut pas être null</param>
        /// <returns>String</returns>
        public static string GetUserWorkingFolderPath(this DirectoryProduct directoryProduct, DatabaseUser databaseUser)
        {
            bool ignore;
            return GetUserWorkingFolderPath(directoryProduct, databaseUser, out ignore);
        }

        /// <summary>
        /// isRelative is true when no working folder exists for the user, or the saved one is
        /// relative. In both cases the path is computed from the owner chain instead of using the
        /// saved Path.
        /// </summary>
        public static string GetUserWorkingFolderPath(this DirectoryProduct directoryProduct, DatabaseUser databaseUser, out Boolean isRelative)
        {
            WorkingFolder userWorkingFolder = directoryProduct.UserWorkingFolders.FirstOrDefault(uwf => uwf.DatabaseUser == databaseUser);
            if (userWorkingFolder != null)
            {
                isRelative = userWorkingFolder.IsRelative;
                if (!userWorkingFolder.IsRelative)
                {
                    return userWorkingFolder.Path;
                }
                else
                {
                    return GetUserDefaultWorkingFolderPath(directoryProduct, databaseUser);
                }
            }
            else
            {
                isRelative = true;
                return GetUserDefaultWorkingFolderPath(directoryProduct, databaseUser);
            }
        }


        public static bool UserHasWorkingFolderPath(this DirectoryProduct directoryProduct, DatabaseUser databaseUser)
        {
            return directoryProduct.UserWorkingFolders.Any(uwf => uwf.DatabaseUser == databaseUser);
        }

        /// <summary>
        /// Cette méthode sauvegarde le path d'un working folder associé à un répertoire
        /// et à un utilisateur. Attention il s'agit d'un chemin absolu et non relatif.
        /// </summary>
        /// <param name="directoryProduct">Le répertoire dont on souhaite sauvegarder le working folder. Ce paramètre ne peut pas être null.</param>
        /// <param name="session">La session actuellement utilisée. Ce paramètre ne peut pas être null.</param>
        /// <param name="databaseUser">L'utilisateur pour lequel on souhaite sauvegarder le path</param>
        /// <param name="path">Chemin absolu</param>
        public static void SetUserWorkingFolder(this DirectoryProduct directoryProduct, RiaSession session, DatabaseUser databaseUser, String path)
        {
            WorkingFolder userWorkingFolder = directoryProduct.UserWorkingFolders.FirstOrDefault(uwf => uwf.DatabaseUser == databaseUser);
            if (userWorkingFolder == null) // le working folder n'existe pas, il faut l'ajouter au répertoire 
            {
                // The new folder is linked to the directory by its DirectoryProduct and
                // ParentDirectoryProduct, not by an explicit add to UserWorkingFolders.
                userWorkingFolder = new WorkingFolder()
                                    {
                                        Name = string.Empty,
                                        StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(WorkingFolder)),
                                        DatabaseUser = databaseUser, 
                                        DirectoryProduct = directoryProduct,
                                        ParentDirectoryProduct = directoryProduct
                                    };
            }

            // Paths set here are always stored as absolute, overriding any earlier relative flag.
            userWorkingFolder.IsRelative = false;
            userWorkingFolder.Path = path;
        }

        /// <summary>
        /// Supprime tous les working folders associés à un répertoire et à un utilisateur.
        /// On peut alors être amené à récupérer le default working folder qui est alors associé
        /// au répertoire au moment du run si il n'est pas encore défini.
        /// </summary>
        /// <param name="directoryProduct">Le répertoire. Ce paramètre ne peut pas être null.</param>
        /// <param name="databaseUser">L'utilisateur dont on souhaite supprimer les working folders. Ce paramètre ne peut pas être null.</param>
        public static void ResetUserWorkingFolder(this DirectoryProduct directoryProduct, DatabaseUser databaseUser)
        {
            // A null user is ignored, so no shared folder is removed.
            if (databaseUser == null)
                return;

            // Every matching folder is removed, including duplicates, so later lookups fall back
            // to the computed default path.
            foreach (WorkingFolder userWorkingFolder in directoryProduct.UserWorkingFolders.Where(uwf => uwf.DatabaseUser == databaseUser))
                userWorkingFolder.Remove();

        }

        #endregion

        /// <summary>
        /// Mise à jour de la position de l'élément dans le package Si le package parent est de kind sortable.
        /// </summary>
        /// <param name="directoryProduct">Entité concernée par cette action.</param>
        public static void SetPositionIfParentSortable(this DirectoryProduct directoryProduct)
        {
            // Si le delemnt n'est pas dans un Package ou le ParentAsPackage est pas sortable -> on ne fait rien
            if ((directoryProduct.ParentAsPackage == null) || (directoryProduct.ParentAsPackage.PackageSortKind != PackageSortKind.Position))
                return;

            // Recherche la max position parmi les éléments du packge.
            Int64 max = directoryProduct.ParentAsPackage.GetMaxElementPosition<IPackage>();
            // Both packages and directories share one position sequence, so the next position
            // follows the highest of either kind.
            Int64 maxDirectory = directoryProduct.ParentAsPackage.GetMaxElementPosition<DirectoryProduct>();

            directoryProduct.SetPosition(Math.Max(max, maxDirectory) + 1);
        }

        /// <summary>
        /// Liste de types de documents disponibles pour générer les documents pour un specifique répertoire.
        /// </summary>
        /// <param name="context">Répertoire choisi.</param>
        /// <param name="session">Session en cours</param>
        public static IList<AvailableDocumentTemplateForStereotype> GetAvailableDocumentTemplatesForStereotype(this DirectoryProduct context, ISession session)
        {
            // A null directory gives an empty list before the session is checked, so a null
            // session only throws when there is a directory to query.
            if (context == null)
                return new List<AvailableDocumentTemplateForStereotype>();

            if (session == null)
                throw new ArgumentNullException("session");
            
            return session.CreateCriteria(typeof(AvailableDocumentTemplateForStereotype))
                          .Add(Restrictions.Eq("TargetDirectoryProduct", context))
                          .List<AvailableDocumentTemplateForStereotype>();
        }
    }
}
