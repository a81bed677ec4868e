/*
 * Packages a stored directory tree into a zip archive in a temporary file, deletes such temporary
 * files on request, and turns file products into view data by Uuid or by locator. ExecuteCommand
 * routes each operation id to one public method. For a download, DownloadDirectoryAndFileProducts
 * picks an Ionic ZipFile or a ZipPackager and hides it behind an IZipPacker. CreateZipPackage then
 * chooses the revision walk or the live-tree walk, and each walk recursively adds files and
 * mirrors the tree into nested QueryDirectoryProductViewData. The live walk can also check files
 * out, sharing one CheckOutInfo across the recursion to collect files held by other users. The
 * result carries the temporary file path, which a later DeleteTempFile call takes back to remove
 * the file.
 */
using Ionic.Zip;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
	public class DownloadProductService : IModelService
	{
		#region IModelService Members

		/// <summary>
		/// Full type name compared with EntityTypeId in CreateZipPackage to choose between the
		/// revision walk and the live-tree walk.
		/// </summary>
		private static readonly string directoryProductRevisionType = typeof(DirectoryProductRevision).FullName;

		/// <summary>
		/// Operation ids are matched exactly and case-sensitively. The first two operations cast
		/// the first input directly, so an input of the wrong type throws InvalidCastException. The
		/// last two use "as" and handle a mismatch themselves. An unknown id throws.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData resultViewData = null;
			if (operationId == "DeleteTempFile")
				resultViewData = DeleteTempFile(session, contextEntity, (QueryProductsViewData)inputViewDatas.FirstOrDefault(), filter);
			else if (operationId == "DownloadDirectoryAndFileProducts")
				resultViewData = DownloadDirectoryAndFileProducts(session, contextEntity, (QueryDownloadDirectoryAndFilesViewData)inputViewDatas.FirstOrDefault(), filter);
			else if (operationId == "GetFileProductViewFromUuid")
				resultViewData = GetFileProductViewFromUuid(session, contextEntity, inputViewDatas, filter);
			else if (operationId == "LocateFileProductAndQueryContext")
				resultViewData = LocateFileProductAndQueryContext(session, contextEntity, inputViewDatas, filter);
			else
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));

			// Can be null, because DeleteTempFile and the locator operations return null.
			return resultViewData;
		}

		/// <summary>
		/// Deletes only when the input, its TempFile and its path are all non-null, the path
		/// resolves inside the system temp folder, and the file exists. In every other case it does
		/// nothing silently. It returns null in all cases.
		/// </summary>
		public ViewData DeleteTempFile(RiaSession session, object contextEntity, QueryProductsViewData inputViewData, IEnumerable<Filter> filter)
		{
			if (inputViewData != null && inputViewData.TempFile != null && inputViewData.TempFile.FilePath != null && IsInTempFolder(inputViewData.TempFile.FilePath) && File.Exists(inputViewData.TempFile.FilePath))
			{
				File.Delete(inputViewData.TempFile.FilePath);
			}
			return null;
		}

		/// <summary>
		/// Both paths go through GetFullPath, so segments such as ".." are resolved before the
		/// prefix test. A separator is appended to the temp folder so that "C:\Temp" cannot match
		/// "C:\Temp2\a.zip": the test becomes "C:\Temp2\a.zip".StartsWith("C:\Temp\"), which is
		/// false.
		/// </summary>
		private static bool IsInTempFolder(string filePath)
		{
			try
			{
				var tempFolder = Path.GetFullPath(Path.GetTempPath());
				if (!tempFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
					tempFolder += Path.DirectorySeparatorChar;

				var fullPath = Path.GetFullPath(filePath);
				return fullPath.StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				// An invalid or null path makes GetFullPath throw, and that is reported as not in
				// the temp folder.
				return false;
			}
		}
		
		/// <summary>
		/// The caller gets back the archive's path and size, and is expected to read the file and
		/// then call DeleteTempFile with that path.
		/// </summary>
		public ViewData DownloadDirectoryAndFileProducts(RiaSession session, object contextEntity, QueryDownloadDirectoryAndFilesViewData inputViewData, IEnumerable<Filter> filter)
		{
			if (inputViewData == null)
				throw new ArgumentNullException("inputViewData");

			// GetTempFileName creates an empty file on disk. Both branches below reopen it with
			// FileMode.Create, so it is overwritten rather than appended.
			var tempFile = new FileInfo(Path.GetTempFileName());

			var resultViewData = new QueryProductsViewData();

			if (inputViewData != null && inputViewData.UseClassicZip)
			{
				// Entries are registered by CreateZipPackage first, and Save then writes the whole
				// archive to the stream. Saving before packaging would produce an empty zip.
				using (var writer = new FileStream(tempFile.FullName, FileMode.Create))
				{
					using (var zipFile = new ZipFile(System.Text.Encoding.UTF8))
					{
						// UTF-8 is set as both the default and the alternate encoding so that
						// entry names with non-ASCII characters keep their spelling.
						zipFile.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
						zipFile.AlternateEncoding = System.Text.Encoding.UTF8;
						zipFile.AlternateEncodingUsage = ZipOption.AsNecessary;
						// In DotNetZip, -1 turns parallel deflate off, so compression runs on the
						// calling thread. Zip64 is used only when size or entry count needs it.
						zipFile.ParallelDeflateThreshold = -1;
						zipFile.UseZip64WhenSaving = Ionic.Zip.Zip64Option.AsNecessary;

						var ionicZipPackager = new IonicZipWrapper(zipFile);

						// do the packaging
						CreateZipPackage(session, inputViewData, ionicZipPackager, ref resultViewData);

						zipFile.Save(writer);
					}
				}
			}
			else
			{
				// This packager writes to the temp path itself, and the using block must close it
				// before the file's length is read below.
				using (var zipPackager = new ZipPackager(tempFile.FullName, FileMode.Create, FileAccess.ReadWrite))
				{
					var zipPackagerWrapper = new ZipPackagerWrapper(zipPackager);

					// do the packaging
					CreateZipPackage(session, inputViewData, zipPackagerWrapper, ref resultViewData);
				}
			}

			// Set after both using blocks have closed, so the length reflects the finished
			// archive.
			resultViewData.TempFile = new FileInfoViewData()
			{
				FilePath = tempFile.FullName,
				FileSizeInBytes = tempFile.Length
			};

			return resultViewData;
		}

		/// <summary>
		/// Fills resultViewData with one root QueryDirectoryProductViewData whose nested children
		/// mirror the zipped tree. If Recursive is false and EmptyDirectories is true, the
		/// immediate subdirectories go in as empty entries. If Recursive is true, every level is
		/// walked whatever EmptyDirectories says.
		/// </summary>
		private static void CreateZipPackage(
			RiaSession session, QueryDownloadDirectoryAndFilesViewData inputViewData, IZipPacker zipPackager, ref QueryProductsViewData resultViewData)
		{
			var entityId = inputViewData.EntityIdOfElementToDownload;

			// err on the side of safety: do not download subdirectories unless the user really wants them
			var recursive = inputViewData.Recursive;

			// always download top level directories if the user wants them
			var addEmptyTopLevelDirectories = recursive || inputViewData.EmptyDirectories;

			// Loaded once. The casts below throw if the loaded entity does not match the branch
			// chosen by EntityTypeId.
			var entity = EntityService.QueryEntity(session, entityId);

			var dbUser = session.GetDatabaseUser();

			// Revisions are zipped as stored, with no working folders and no checkout.
			if (entityId.EntityTypeId == directoryProductRevisionType)
			{
				// creating the direct zip version of the tree
				var rootDirectoryProductRevision = (DirectoryProductRevision)entity;
				var directoryProductRevisionViewData = new QueryDirectoryProductViewData();
				directoryProductRevisionViewData.WorkingFolderPath = null;
				resultViewData.QueryDirectoryProducts = new ViewDataCollection<QueryDirectoryProductViewData>();
				resultViewData.QueryDirectoryProducts.Add(directoryProductRevisionViewData);

				// "./" is the root prefix, so a root named Docs yields entries under "./Docs/".
				CreateDirectoryRevisionHierarchy(session, rootDirectoryProductRevision, dbUser, "./", zipPackager, directoryProductRevisionViewData, recursive, addEmptyTopLevelDirectories);
			}
			else
			{
				// creating the normal binary version of the tree
				var rootDirectoryProduct = (DirectoryProduct)entity;
				var directoryProductViewData = new QueryDirectoryProductViewData();
				// The live tree carries the user's working folder for the root.
				directoryProductViewData.WorkingFolderPath = rootDirectoryProduct.GetUserWorkingFolderPath(dbUser);
				resultViewData.QueryDirectoryProducts = new ViewDataCollection<QueryDirectoryProductViewData>();
				resultViewData.QueryDirectoryProducts.Add(directoryProductViewData);

				// get qualified name of the root directory for checkout file paths
				// we are not able to generarte the final checkout path just with this information as we need to know where dependencies (which are also checkouted)
				// will be, and they are for now not relative to the checkout root
				// so we use a temporary path and will generate the checkout paths afterwards
				var checkoutTemporaryWorkingFolder = inputViewData.CheckOutPath;
				// A null checkoutInfo switches off all checkout handling in
				// CreateDirectoryHierarchy.
				var checkoutInfo = inputViewData.IsCheckOut ? new CheckOutInfo(inputViewData.UseWorkingFoldersForCheckout, inputViewData.CheckOutMachine) : null;
				
				// The root name starts the backslash path used to report checkout conflicts, and
				// each recursion level appends "\" plus the subdirectory name.
				CreateDirectoryHierarchy(session, rootDirectoryProduct, dbUser, "./", zipPackager, directoryProductViewData, recursive, addEmptyTopLevelDirectories, checkoutTemporaryWorkingFolder, rootDirectoryProduct.Name, checkoutInfo);

				var notCheckedOutFiles = new List<CheckOutFileInfoViewData>();
				if (checkoutInfo != null)
				{
					// CheckedOutFiles holds the files that the recursion found checked out by
					// another user. They become view data so the caller can tell the user which
					// files it did not get.
					foreach (CheckedOutFileInfo notcheckedoutInfo in checkoutInfo.CheckedOutFiles)
					{
						var notCheckedoutViewData = new CheckOutFileInfoViewData()
						{
							RelativeFilePath = notcheckedoutInfo.FileHierarchy,
							CheckOutUser = notcheckedoutInfo.DatabaseUserLogin
						};

						notCheckedOutFiles.Add(notCheckedoutViewData);
					}
				}

				resultViewData.NotCheckedOutFiles = new ViewDataCollection<CheckOutFileInfoViewData>(notCheckedOutFiles);
			}

		}

		/// <summary>
		/// When read access is denied, the whole subtree is skipped with no directory entry. A null
		/// id counts as readable. A directory with no files gets an explicit directory entry.
		/// Otherwise the file paths imply the directory, and QueryFileProducts is created only in
		/// that case.
		/// </summary>
		private static void CreateDirectoryRevisionHierarchy(RiaSession session, DirectoryProductRevision directoryProductRevision, DatabaseUser databaseUser, string relativeDirectory, IZipPacker zipPackager, QueryDirectoryProductViewData resultViewData, bool recursive, bool addEmptyTopLevelDirectories)
		{
			var idOfContainer = EntityService.GetEntityId(session, directoryProductRevision);

			if (idOfContainer != null && !idOfContainer.HasReadAccessKind())
				return;

			if (directoryProductRevision.FileProducts.Count == 0)
			{
				// try to create at least the final directory, even if empty
				zipPackager.AddDirectory(directoryProductRevision.Name, relativeDirectory);
			}
			else
			{
				resultViewData.QueryFileProducts = new ViewDataCollection<QueryFileProductViewData>();
				foreach (var fileProduct in directoryProductRevision.FileProducts)
				{
					var idOfContain = EntityService.GetEntityId(session, fileProduct);
					// Unreadable files are left out of both the zip and the view data, while their
					// siblings are still added.
					if (idOfContain != null && !idOfContain.HasReadAccessKind())
						continue;

					var fileProductViewData = new QueryFileProductViewData()
					{
						Name = fileProduct.Name,
						Checksum = fileProduct.Checksum,
						FileAttributes = fileProduct.FileAttributes,
						WorkingFolderPath = null					
					};
					resultViewData.QueryFileProducts.Add(fileProductViewData);

					// One content stream is opened read-only per file and closed after its entry
					// is added.
					using (var fileStream = fileProduct.GetFileStream("Content", FileAccess.Read))
					{
						zipPackager.AddFile(fileProduct.Name, relativeDirectory + directoryProductRevision.Name + "/", fileStream);
					}
				}
			}

			// Always replaced, so it is an empty collection when subdirectories are not walked.
			resultViewData.QueryDirectoryProducts = new ViewDataCollection<QueryDirectoryProductViewData>();
			if (addEmptyTopLevelDirectories)
			{
				foreach (var subDirectoryProductRevision in directoryProductRevision.SubDirectoryProducts)
				{
					var directoryProductViewData = new QueryDirectoryProductViewData()
					{
						Name = subDirectoryProductRevision.Name,
						WorkingFolderPath = null
					};
					resultViewData.QueryDirectoryProducts.Add(directoryProductViewData);

					if (recursive)
					{
						// Passes true for both flags, so every deeper level is walked. Example:
						// "./" plus Docs plus Img puts Img's files in "./Docs/Img/".
						CreateDirectoryRevisionHierarchy(session, subDirectoryProductRevision, databaseUser, relativeDirectory + directoryProductRevision.Name + "/", zipPackager, directoryProductViewData, true, true);
					}
					else
					{
						// Without recursion, the subdirectory is listed in view data and zipped as
						// an empty directory.
						zipPackager.AddDirectory(subDirectoryProductRevision.Name, relativeDirectory + directoryProductRevision.Name + "/");
					}
				}
			}
		}

		/// <summary>
		/// Mirrors CreateDirectoryRevisionHierarchy and adds per-user working folders and optional
		/// checkout. overideWorkingFolderPath is the checkout target when working folders are not
		/// used, and qualifiedPathForCheckoutFiles is the backslash path used for conflict reports.
		/// </summary>
		private static void CreateDirectoryHierarchy(RiaSession session, DirectoryProduct directoryProduct, DatabaseUser databaseUser, string relativeDirectory, IZipPacker zipPackager, QueryDirectoryProductViewData resultViewData, bool recursive, bool addEmptyTopLevelDirectories, string overideWorkingFolderPath, string qualifiedPathForCheckoutFiles, CheckOutInfo checkoutInfo)
		{
			var idOfContain = EntityService.GetEntityId(session, directoryProduct);

			if (idOfContain != null && !idOfContain.HasReadAccessKind())
				return;

			if (directoryProduct.FileProducts.Count == 0)
			{
				// try to create at least the final directory, even if empty
				zipPackager.AddDirectory(directoryProduct.Name, relativeDirectory);
			}
			else
			{
				resultViewData.QueryFileProducts = new ViewDataCollection<QueryFileProductViewData>();
				foreach (var fileProduct in directoryProduct.FileProducts)
				{
					var idOfCont = EntityService.GetEntityId(session, fileProduct);
					if (idOfCont != null && !idOfCont.HasReadAccessKind())
						continue;

					// for now get real working folder path from database, will be modified afterwards if we download more than one product
					var workingFolderPath = fileProduct.GetUserWorkingFolderPath(databaseUser);
					string checkoutPath = null;

					// determinate if file is already checked out by current user
					bool isAlreadyCheckedOutByCurrentUser = fileProduct.CheckOutUser != null && fileProduct.CheckOutUser.Id == databaseUser.Id;

					// if not already check out by current user, have to checkout if user asked
					if (!isAlreadyCheckedOutByCurrentUser && checkoutInfo != null)
					{
						// check out time will be db server query time
						// check if file is not already checked out by someone else
						if (fileProduct.CheckOutUser == null)
						{
							// declare file as checked out
							// use working directory if we do not override
							checkoutPath = checkoutInfo.UseWorkingFoldersForCheckout ? workingFolderPath : overideWorkingFolderPath;
							// checkoutPath must be non-null here, because Path.Combine throws on
							// null. The properties are set before the lock is taken.
							CheckOutService.SetCheckoutProperties(fileProduct, databaseUser, checkoutInfo.CheckoutMachine, Path.Combine(checkoutPath, fileProduct.Name), checkoutInfo.CheckoutTime);

							// lock the file
							CheckOutService.LockElement(session, fileProduct);
						}
						else if (fileProduct.CheckOutUser.Id != databaseUser.Id)
						{
							// too late, file can't be checked out by the user, let the main entry service handle the download and tell user
							// not check checkout machine, the checkout info will be reset by the web front
							checkoutInfo.CheckedOutFiles.Add(new CheckedOutFileInfo(string.Format("{0}\\{1}", qualifiedPathForCheckoutFiles, fileProduct.Name), fileProduct.CheckOutUser.Login));
						}
					}
					else if (isAlreadyCheckedOutByCurrentUser)
					{
						checkoutPath = fileProduct.CheckOutPath;
					}

					// CheckOutPath stays null for files that were not checked out by this user.
					var fileProductViewData = new QueryFileProductViewData()
					{
						Name = fileProduct.Name,
						Checksum = fileProduct.Checksum,
						FileAttributes = fileProduct.FileAttributes,
						WorkingFolderPath = fileProduct.GetUserWorkingFolderPath(databaseUser),
						IsAlreadyCheckedOutByCurrentUser = isAlreadyCheckedOutByCurrentUser,
						CheckOutPath = checkoutPath
					};

					resultViewData.QueryFileProducts.Add(fileProductViewData);

					using (var fileStream = fileProduct.GetFileStream("Content", false, FileAccess.Read))
					{
						zipPackager.AddFile(fileProduct.Name, relativeDirectory + directoryProduct.Name + "/", fileStream);
					}
				}
			}

			resultViewData.QueryDirectoryProducts = new ViewDataCollection<QueryDirectoryProductViewData>();
			if (addEmptyTopLevelDirectories)
			{
				foreach (var subDirectoryProduct in directoryProduct.SubDirectoryProducts)
				{
					var directoryProductViewData = new QueryDirectoryProductViewData();

					directoryProductViewData.Name = subDirectoryProduct.Name;
					directoryProductViewData.WorkingFolderPath = subDirectoryProduct.GetUserWorkingFolderPath(databaseUser);

					resultViewData.QueryDirectoryProducts.Add(directoryProductViewData);

					if (recursive)
					{
						// The target folder is extended only while checking out with a non-null
						// target, for example "C:\co" becomes "C:\co\Sub". Otherwise it is passed
						// on unchanged. The qualified path is always extended, for example "Root"
						// becomes "Root\Sub".
						var checkoutTemporaryWorkingFolder = overideWorkingFolderPath;
						if (checkoutInfo != null && checkoutTemporaryWorkingFolder != null)
							checkoutTemporaryWorkingFolder = Path.Combine(checkoutTemporaryWorkingFolder, subDirectoryProduct.Name);

						var checkoutQualifiedWorkingFolder = string.Format("{0}\\{1}", qualifiedPathForCheckoutFiles, subDirectoryProduct.Name);

						CreateDirectoryHierarchy(session, subDirectoryProduct, databaseUser, relativeDirectory + directoryProduct.Name + "/", zipPackager, directoryProductViewData, true, true, checkoutTemporaryWorkingFolder, checkoutQualifiedWorkingFolder, checkoutInfo);
					}
					else
					{
						zipPackager.AddDirectory(subDirectoryProduct.Name, relativeDirectory + directoryProduct.Name + "/");
					}
				}
			}
		}
		
		/// <summary>
		/// The first input must be a ResultViewData whose StringResult parses as a Guid, or
		/// ArgumentException is thrown. The product is fetched by Uuid with UniqueResult. Any
		/// exception during the query or the view-data build returns null, including the one
		/// NHibernate throws when more than one row matches.
		/// </summary>
		public ViewData GetFileProductViewFromUuid(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var resultViewData = inputViewDatas.FirstOrDefault() as ResultViewData;
			if (resultViewData == null)
			{
				throw new ArgumentException();
			}

			Guid uuid;
			if (!Guid.TryParse(resultViewData.StringResult, out uuid))
			{
				throw new ArgumentException();
			}

			try
			{
				var nHibSession = session.GetNHibernateSession();

				FileProduct fileProduct = nHibSession.CreateCriteria<FileProduct>()
						.Add(Restrictions.Eq("Uuid", uuid))
					.UniqueResult<FileProduct>();

				return ViewDataServiceFactory.QueryViewData<FileProductViewData>(session, fileProduct, 0);
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// Returns null when the first input is not an ElementLocatorViewData or no FileProduct is
		/// found. Otherwise the located entity is used as the context for building a
		/// GetFileProductViewData.
		/// </summary>
		public ViewData LocateFileProductAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var elementLocatorViewData = inputViewDatas.FirstOrDefault() as ElementLocatorViewData;

			if (elementLocatorViewData == null)
			{
				return null;
			}

			// Reassigns only the local parameter, so the caller's contextEntity is unchanged.
			contextEntity = LocateElementsServices.QueryEntity<FileProduct>(session, elementLocatorViewData);
			if (contextEntity == null)
			{
				return null;
			}

			return ViewDataServiceFactory.QueryViewData<GetFileProductViewData>(session, contextEntity, 0);
		}

		#endregion
	}
}
