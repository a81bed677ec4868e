/*
 * Moves file models between the repository and the disk, in both directions. Generation starts
 * from a package, component or project, walks its text, binary, code, project and build files
 * under a root path, and writes each one. Code text comes either from the stored content or from
 * the language's generator. Reversing scans a directory, filters the files by directory blacklist,
 * configured extension and change state, and builds bare file models; FillFileInfoContent loads
 * their content in a later step. A checkout.ini file in each directory holds a last write time and
 * a repository timestamp for each file, and these decide whether a local file counts as changed.
 * One FileGenerationOptions object is passed through a whole generation run and updated by the
 * overwrite dialog. The class also has helpers to run NUnit, to map drives with subst, to diff and
 * merge files, and to copy component content for compile and setup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	/// <summary>
	/// Stateless static helpers. The only shared data are the readonly blacklists and the
	/// management file name, so calls are independent apart from what they leave on disk.
	/// </summary>
	public class CmdUtil
	{
        #region Fields and Constants

        /// <summary>
        /// MANAGEMENT_FILE_NAME is the name of the filemanagementdata file.
        /// This file contains the informations about all our files.
        /// </summary>
        private static readonly string MANAGEMENT_FILE_NAME = "checkout.ini";

        /// <summary>
        /// Filenames that should be ignored during the reverse/generate process.
        /// Must be in lower case.
        /// </summary>
        private static readonly string[] DefaultFileNameBlacklist = new string[] { MANAGEMENT_FILE_NAME };

        /// <summary>
        /// Directorynames that should be ignored during the reverse/generate process.
        /// Must be in lower case.
        /// For compatibility reasons we leave debug and release in the list.
        /// (COMETA does not ignore directories)
        /// </summary>
        private static readonly string[] DefaultDirectoryNameBlacklist = new string[] { "Debug", "Release" };

        #endregion Fields and Constants

        #region Nested Types

        /// <summary>
        /// Options that control how files are written during generation.
        /// </summary>
        public class FileGenerationOptions
        {
            /// <summary>
            /// With these defaults, writes record checkout entries, and a local file that changed
            /// since its last recorded write causes a dialog before it is overwritten.
            /// </summary>
            public FileGenerationOptions()
            {
                GenerateCheckoutInfo = true;
                AskForOverwrite = true;
                OverwriteNever = false;
                OverwriteAlways = false;
            }

            /// <summary>
            /// When true, text and code writes add or refresh this file's entry in its directory's
            /// checkout.ini. Build files and binary files never get an entry.
            /// </summary>
            public bool GenerateCheckoutInfo { get; set; }

            /// <summary>
            /// When false, changed local files are overwritten without a dialog, unless
            /// OverwriteNever is set.
            /// </summary>
            public bool AskForOverwrite { get; set; }

            /// <summary>
            /// Checked before AskForOverwrite and OverwriteAlways, so it wins if both flags are
            /// set. The dialog can set it partway through a run.
            /// </summary>
            public bool OverwriteNever { get; set; }

            /// <summary>
            /// Set from the dialog's answer, so one "always" choice applies to every later changed
            /// file in the same run.
            /// </summary>
            public bool OverwriteAlways { get; set; }
        }

        #endregion Nested Types

        #region Methods


        /// <summary>
        /// Generates an package and all its children to the filesystem
        /// </summary>
        /// <param name="packageInfo"></param>
        /// <param name="rootRelativeGeneratePath"></param>
        /// <param name="generateToRelativPath"></param>
        /// <param name="options"></param>
        public static void GeneratePackageToFileSystem(PackageInfoModel packageInfo, string rootRelativeGeneratePath, bool generateToRelativPath, bool mergeWithInternalProjectFile, FileGenerationOptions options)
        {
            // Stays null when the package holds only text and binary files. In that case no code
            // file will ever receive it.
            ILanguage assignedLanguage = null;

            // Check if Files have to be generated and a language is specified
            if (packageInfo.CodeFileInfos.Count > 0 || packageInfo.ProjectInfos.Count > 0)
            {
                // Any exception from LC.GetLanguage is replaced by one that names the package, and
                // the original exception is dropped.
                try // Try to load the language
                {
                    assignedLanguage = LC.GetLanguage(packageInfo.Language);
                }
                catch (Exception)
                {
                    throw new Exception(string.Format("Package {0} does not specify a language, but contains codefiles or projectfiles.", packageInfo.Name));
                }
            }

            // Writes in this order: text, binary, code, projects. A failure part way leaves the
            // earlier files already on disk.
            foreach (TextFileInfoModel textFileInfo in packageInfo.TextFileInfos)
            {
                GenerateTextFileToFileSystem(textFileInfo, rootRelativeGeneratePath, generateToRelativPath, options);
            }

            foreach (BinaryFileInfoModel binaryFileInfo in packageInfo.BinaryFileInfos)
            {
                GenerateBinaryFileToFileSystem(binaryFileInfo, rootRelativeGeneratePath, generateToRelativPath);
            }

            foreach (CodeFileInfoModel codeFileInfo in packageInfo.CodeFileInfos)
            {
                // Can be null only if there are no code files, because any code file forces the
                // language load above.
                GenerateCodeFileToFileSystem(codeFileInfo, assignedLanguage, rootRelativeGeneratePath, generateToRelativPath, options);
            }

            foreach (ProjectInfoModel projectInfo in packageInfo.ProjectInfos)
            {
                // Projects get the package root unchanged, and each project combines it with its
                // own RelativePath. Each project also loads its own language from
                // projectInfo.Language.
                GenerateProjectToFileSystem(projectInfo, rootRelativeGeneratePath, generateToRelativPath, mergeWithInternalProjectFile, options);
            }
        }


        /// <summary>
        /// Generats an component and all its children to the filesystem
        /// </summary>
        /// <param name="componentInfo"></param>
        /// <param name="rootRelativeGeneratePath"></param>
        /// <param name="generateToRelativPath"></param>
        /// <param name="options"></param>
        public static void GenerateComponentToFileSystem(ComponentInfoModel componentInfo, ComponentContentModel componentContent, string rootRelativeGeneratePath, bool generateToRelativPath, bool mergeWithInternalProjectFile, FileGenerationOptions options)
        {
            // Component files go under root plus ModelPath. For example, root "C:\gen" and
            // ModelPath "Comp\A" give "C:\gen\Comp\A". If ModelPath is rooted, Path.Combine drops
            // the root.
            string fileGeneratePath = Path.Combine(rootRelativeGeneratePath, componentInfo.ModelPath);

            ILanguage assignedLanguage = null;

            // Check if Files have to be generated and a language is specified
            if (componentContent.CodeFileInfos.Count > 0 || componentContent.ProjectInfos.Count > 0)
            {
                try // Try to load the language
                {
                    // The language comes from the component info, while the files to write come
                    // from the separate content model.
                    assignedLanguage = LC.GetLanguage(componentInfo.Language);
                }
                catch (Exception)
                {
                    throw new Exception(string.Format("Component {0} does not specify a language, but contains codefiles or projectfiles.", componentInfo.Name));
                }
            }

            // Same order as for a package: text, binary, code, then projects, all under the
            // component's path.
            foreach (TextFileInfoModel textFileInfo in componentContent.TextFileInfos)
            {
                GenerateTextFileToFileSystem(textFileInfo, fileGeneratePath, generateToRelativPath, options);
            }

            foreach (BinaryFileInfoModel binaryFileInfo in componentContent.BinaryFileInfos)
            {
                GenerateBinaryFileToFileSystem(binaryFileInfo, fileGeneratePath, generateToRelativPath);
            }

            foreach (CodeFileInfoModel codeFileInfo in componentContent.CodeFileInfos)
            {
                GenerateCodeFileToFileSystem(codeFileInfo, assignedLanguage, fileGeneratePath, generateToRelativPath, options);
            }

            foreach (ProjectInfoModel projectInfo in componentContent.ProjectInfos)
            {
                // Each project nests under the component path plus its own RelativePath.
                GenerateProjectToFileSystem(projectInfo, fileGeneratePath, generateToRelativPath, mergeWithInternalProjectFile, options);
            }
        }



        /// <summary>
        /// Generates an project and all its children to the filesystem
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="rootRelativeGeneratePath"></param>
        /// <param name="generateToRelativPath"></param>
        public static void GenerateProjectToFileSystem(ProjectInfoModel projectInfo, string rootRelativeGeneratePath, bool generateToRelativPath, bool mergeWithInternalProjectFile, FileGenerationOptions options)
        {
            // Only code files require a language here. The build file is written as text without
            // one.
            ILanguage assignedLanguage = null;

            // Check if the language is specified if codefiles have to be generated
            if (projectInfo.CodeFileInfos.Count > 0)
            {
                try // Try to load the language
                {
                    assignedLanguage = LC.GetLanguage(projectInfo.Language);
                }
                catch (Exception)
                {
                    throw new Exception(string.Format("Component {0} does not specify a language, but contains codefiles or projectfiles.", projectInfo.Name));
                }
            }

            // Unite the project path with the root path and use it as new generate root path
            string fileGeneratePath = Path.Combine(rootRelativeGeneratePath, projectInfo.RelativePath);

            // Unlike packages and components, code files are written first, then text, then
            // binary.
            foreach (CodeFileInfoModel codeFileInfo in projectInfo.CodeFileInfos)
            {
                GenerateCodeFileToFileSystem(codeFileInfo, assignedLanguage, fileGeneratePath, generateToRelativPath, options);
            }

            foreach (TextFileInfoModel textFileInfo in projectInfo.TextFileInfos)
            {
                GenerateTextFileToFileSystem(textFileInfo, fileGeneratePath, generateToRelativPath, options);
            }

            foreach (BinaryFileInfoModel binaryFileInfo in projectInfo.BinaryFileInfos)
            {
                GenerateBinaryFileToFileSystem(binaryFileInfo, fileGeneratePath, generateToRelativPath);
            }

            // A project without a build file ends here, after its other files are written. If the
            // build file exists but its content is empty, the exception below fires after all
            // other files are already written.
            if (projectInfo.BuildFileInfo == null)
                return;
            if (!string.IsNullOrEmpty(projectInfo.BuildFileInfo.Content))
            {
                string newFileName = projectInfo.BuildFileInfo.Name + projectInfo.BuildFileInfo.Extension;
                // In relative mode the path is fileGeneratePath plus the build file's
                // RelativePath. Otherwise the build file's AbsolutePath is used, and the file name
                // is appended in both cases.
                string newFilePath = Path.Combine(generateToRelativPath ? Path.Combine(fileGeneratePath, projectInfo.BuildFileInfo.RelativePath) : projectInfo.BuildFileInfo.AbsolutePath, newFileName);
                string fileContent = projectInfo.BuildFileInfo.Content;
                // The build file always uses the internal default code page, skips the overwrite
                // check, and records no checkout entry, whatever the options say.
                int codepage = UEncoding.InternalDefaultCodePage;
                bool generateCheckoutInfo = false;
                DateTime repositoryTimestamp = DateTime.MinValue;
                // The timestamp is only used when checkout info is written, and that is false
                // here.
                WriteTextFileToFileSystem(newFilePath, fileContent, codepage, generateCheckoutInfo, new DateTime(repositoryTimestamp.Ticks, DateTimeKind.Utc));
            }
            else
            {
                throw new Exception(string.Format("No BuildFile found or created for {0}", projectInfo.RelativePath));
            }
        }

        /// <summary>
        /// Generates a binaryfile to the filesystem, directory will be generated if needed
        /// </summary>
        /// <param name="binaryFileInfo"></param>
        /// <param name="rootGeneratePath"></param>
        /// <returns></returns>
        public static string GenerateBinaryFileToFileSystem(BinaryFileInfoModel binaryFileInfo, string rootGeneratePath, bool generateToRelativPath)
        {
            // Binary files skip the overwrite check and get no checkout entry, so an existing file
            // is replaced without asking.
            string newFilePath = GetFileGeneratePath(binaryFileInfo, rootGeneratePath, generateToRelativPath);

            WriteBinaryFileToFileSystem(newFilePath, binaryFileInfo.Content);

            return newFilePath;
        }

        /// <summary>
        /// generates a byte stream from the filesystem, specified by an BinaryFileInfo
        /// </summary>
        /// <param name="binaryFileInfo"></param>
        /// <returns></returns>
        public static byte[] ReadBinaryFileFromFileSystem(BinaryFileInfoModel binaryFileInfo, string rootGeneratePath, bool generateToRelativPath)
        {
            // Resolves the same path that generation would write to, so reading with the same
            // arguments reads the file that was generated.
            string newFilePath = GetFileGeneratePath(binaryFileInfo, rootGeneratePath, generateToRelativPath);

            return ReadBinaryFileFromFileSystem(newFilePath);
        }


        /// <summary>
        /// Generates a textfile to the filesystem, directory will be generated if needed
        /// </summary>
        /// <param name="textFileInfo"></param>
        /// <param name="rootGeneratePath"></param>
        public static string GenerateTextFileToFileSystem(TextFileInfoModel textFileInfo, string rootGeneratePath, bool generateToRelativPath, FileGenerationOptions options)
        {
            // The dialog can only appear when the local file differs from its last recorded write.
            // Files with no entry are written directly.
            string newFilePath = GetFileGeneratePath(textFileInfo, rootGeneratePath, generateToRelativPath);

            if (FileGenerationAskOverwrite(textFileInfo, newFilePath, options))
            {
                // The stored code page decides the writer's encoding. The model's repository
                // timestamp is recorded only when GenerateCheckoutInfo is set.
                WriteTextFileToFileSystem(newFilePath, textFileInfo.Content, (int)textFileInfo.CodePage, options.GenerateCheckoutInfo, textFileInfo.RepositoryTimeStamp);
            }

            // Returns the path even when the write was skipped, so callers cannot tell the two
            // cases apart from the result.
            return newFilePath;
        }

        /// <summary>
        /// generates a string from the filesystem, specified by an TextFileInfo
        /// </summary>
        /// <param name="textFileInfo"></param>
        /// <returns></returns>
        public static string ReadTextFileFromFileSystem(TextFileInfoModel textFileInfo, string rootGeneratePath, bool generateToRelativPath)
        {
            string newFilePath = GetFileGeneratePath(textFileInfo, rootGeneratePath, generateToRelativPath);

            string fileContent;
            int codepage;
            // The detected code page is read but thrown away; only the text is returned.
            ReadTextFileFromFileSystem(newFilePath, out fileContent, out codepage);

            return fileContent;
        }

        /// <summary>
        /// Generates a codefile to the filesystem, directory will be generated if needed
        /// </summary>
        /// <param name="codeFileInfo"></param>
        /// <param name="rootGeneratePath"></param>
        /// <param name="language"></param>
        public static string GenerateCodeFileToFileSystem(CodeFileInfoModel codeFileInfo, ILanguage language, string rootGeneratePath, bool generateToRelativPath, FileGenerationOptions options)
        {
            string newFilePath = GetFileGeneratePath(codeFileInfo, rootGeneratePath, generateToRelativPath);

            // The language is passed into the overwrite dialog as well.
            if (FileGenerationAskOverwrite(codeFileInfo, newFilePath, language, options))
            {
                string fileContent;
                // Stored content takes precedence. Only when it is null or empty is the text
                // generated from the syntax tree, after LCClient fills in the bodies for the given
                // language.
                if (!string.IsNullOrEmpty(codeFileInfo.Content))
                {
                    fileContent = codeFileInfo.Content;
                }
                else
                {
                    IList<object> syntaxTree = LCClient.ScanTreeFromRepositoryForBodies(codeFileInfo.SyntaxTreeView.SyntaxTree, language);
                    // Generation uses the whole tree as one compilation unit. A false result
                    // aborts the file with an exception.
                    if (!language.Generate(LanguageElementType.COMPILATION_UNIT, syntaxTree, out fileContent))
                        throw new Exception("Code could not be generated!");
                }
                // Catches generated output that came back empty. The stored content never reaches
                // here empty, because empty content sends the code to generation first.
                if (string.IsNullOrEmpty(fileContent))
                    throw new Exception(string.Format("Nothing to generate for file '{0}'", codeFileInfo.Name));
                // Written with the file's own code page and repository timestamp, so a later
                // change check compares against this write.
                WriteTextFileToFileSystem(newFilePath, fileContent, (int)codeFileInfo.CodePage, options.GenerateCheckoutInfo, codeFileInfo.RepositoryTimeStamp);
            }

            // Returned whether the file was written or skipped.
            return newFilePath;
        }


        /// <summary>
        /// Returns a string, which contains the complete path of the filesystem path of the textFileInfoModel.
        /// </summary>
        /// <param name="textFileInfo"></param>
        /// <param name="rootGeneratePath"></param>
        /// <returns></returns>
        public static string GetFileGeneratePath(TextFileInfoModel textFileInfo, string rootGeneratePath, bool generateToRelativPath)
        {
            // Example: Name "Main", Extension ".cs", RelativePath "src" and root "C:\gen" give
            // "C:\gen\src\Main.cs" in relative mode. In absolute mode the result is AbsolutePath
            // plus "Main.cs", and the root is ignored.
            string filename = textFileInfo.Name + textFileInfo.Extension;

            return Path.Combine(generateToRelativPath ? Path.Combine(rootGeneratePath, textFileInfo.RelativePath) : textFileInfo.AbsolutePath, filename);
        }

        /// <summary>
        /// Same rule as for text files: root plus RelativePath in relative mode, AbsolutePath
        /// otherwise, then Name plus Extension.
        /// </summary>
        public static string GetFileGeneratePath(BinaryFileInfoModel binaryFileInfo, string rootGeneratePath, bool generateToRelativPath)
        {
            string filename = binaryFileInfo.Name + binaryFileInfo.Extension;

            return Path.Combine(generateToRelativPath ? Path.Combine(rootGeneratePath, binaryFileInfo.RelativePath) : binaryFileInfo.AbsolutePath, filename);
        }

        /// <summary>
        /// Same rule for code files. Generation and reading both use it, so they agree on where a
        /// code file lives.
        /// </summary>
        public static string GetFileGeneratePath(CodeFileInfoModel codeFileInfo, string rootGeneratePath, bool generateToRelativPath)
        {
            string filename = codeFileInfo.Name + codeFileInfo.Extension;

            return Path.Combine(generateToRelativPath ? Path.Combine(rootGeneratePath, codeFileInfo.RelativePath) : codeFileInfo.AbsolutePath, filename);
        }

        #region SyStemExport

        /// <summary>
        /// Writes every system export file of every dev template first, then the product's system
        /// template update files. All of them go under the product's temporary path.
        /// </summary>
        public static void GenerateSystemExportToFileSystem( ProductInfoModel productInfo )
        {
            foreach ( DevTemplateInfoModel devTemplate in productInfo.DevTemplateInfos )
            {
                foreach ( BinaryFileInfoModel exportInfo in devTemplate.SystemExportFileInfos )
                {
                    WriteBinaryFileToFileSystem( productInfo, exportInfo );
                }
            }
            foreach ( BinaryFileInfoModel exportInfo in productInfo.SystemTemplateUpdateFileInfos )
            {
                WriteBinaryFileToFileSystem( productInfo, exportInfo );
            }
        }

        /// <summary>
        /// The path is AbsoluteTmpPath, then RelativePath, then Name plus Extension. The write
        /// skips the overwrite check and records no checkout entry.
        /// </summary>
        private static void WriteBinaryFileToFileSystem( ProductInfoModel productInfo, BinaryFileInfoModel exportInfo )
        {
            string newFileName = exportInfo.Name + exportInfo.Extension;
            string newFilePath = Path.Combine( Path.Combine( productInfo.AbsoluteTmpPath, exportInfo.RelativePath ), newFileName );

            WriteBinaryFileToFileSystem( newFilePath, exportInfo.Content );
        }

        #endregion SyStemExport

        #region BasicFileManipulation

        /// <summary>
        /// Generates a textfile from the filesystem, specified by the filepath.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="content"></param>
        public static void ReadTextFileFromFileSystem(string filePath, out string fileContent, out int internalCodepage)
        {
            // These defaults satisfy the out parameters before the file is opened.
            fileContent = string.Empty;
            internalCodepage = Encoding.UTF8.CodePage;

            // FileShare.Read lets other readers open the file during the read but blocks writers.
            using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The encoding is guessed from the file's own bytes rather than taken from a
                // model.
                Encoding fileEncoding = UEncoding.GuessEncodingFromFile(fileStream);

                // create an streamreader
                StreamReader streamReader = new StreamReader(fileStream, fileEncoding);

                // read the whole file
                fileContent = streamReader.ReadToEnd();
                // The reported code page is mapped to a supported encoding, so it can differ from
                // the detected one. WriteTextFileToFileSystem applies the same mapping when the
                // text is written back.
                internalCodepage = UEncoding.GetSupportedEncodingFromAnyCodePage(fileEncoding.CodePage).CodePage;

                streamReader.Close();
                fileStream.Close();
            }
        }
        /// <summary>
        /// generates an byte stream from the filesystem, on the specified
        /// filepath
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static byte[] ReadBinaryFileFromFileSystem(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Creates a textfile into the filesystem, specified by the filepath, the content of the file are
        /// specified by the filecontent. The codepage of that file is given as well. If "generateManagementInfo"
        /// is set to true, additional files will be generated, which contain information for COMETA or objectif.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileContent"></param>
        /// <param name="codepage"></param>
        /// <param name="generateCheckoutInfo"></param>
        public static void WriteTextFileToFileSystem(string filePath, string fileContent, int codepage, bool generateCheckoutInfo = false, DateTime repositoryTimestamp = default(DateTime))
        {
            // Only try to generate valid directories
            string directory = Path.GetDirectoryName(filePath);
            // Path.GetDirectoryName gives an empty string for a bare file name such as "a.txt" and
            // null for a root such as "C:\". Both cases are rejected here.
            if (string.IsNullOrEmpty(directory))
            {
                throw new Exception("WriteTextFileToFileSystem: Can't write file to an empty directory!");
            }
            // Missing parent directories, including nested ones, are created before the file is
            // opened.
            if (!Directory.Exists(directory))
            {// Create it, if it does not exist
                Directory.CreateDirectory(directory);
            }

            FileInfo fileInfo = new FileInfo(filePath);
            // A read-only file is left untouched and a localized notice goes to the output. With
            // checkout info on, only its LastWriteTime entry is refreshed (null timestamp), so the
            // file counts as unchanged later while its old repository timestamp stays.
            if (fileInfo.Exists && fileInfo.IsReadOnly)
            {
                if (generateCheckoutInfo)
                {
                    WriteManagementFileEntry(filePath, null);
                }
                string localizedMessage = LocalizationService.BuildMessage("PackageComponent_Messages_SkipFile_FileIsWriteProtected", filePath);
                OutputProvider.Instance.AddMessage(localizedMessage);
                return;
            }

            // create the file with the specified path
            using (FileStream fstream = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                // FileMode.Create truncates an existing file. The code page is mapped to a
                // supported encoding before the writer is created.
                using (StreamWriter writer = new StreamWriter(fstream, UEncoding.GetSupportedEncodingFromAnyCodePage(codepage))) // set the encoding of the writer like the encoding of the file
                {
                    writer.Write(fileContent); // write into the file

                    // flush operation clears all buffers and moves buffered data to the filesystem
                    // especially important when dealing with streams or similar security issues.
                    writer.Flush();

                    writer.Close(); // close the writer, so no acces is denied the next time this file is used.
                    fstream.Close();
                }
            }

            // The entry must be written after the stream is closed, so that the recorded
            // LastWriteTimeUtc matches this write. Recording it earlier would make the file look
            // changed right away.
            if (generateCheckoutInfo)
            {
                WriteManagementFileEntry(filePath, repositoryTimestamp);
            }
        }



        /// <summary>
        /// Encodes the string with the given encoding and writes the raw bytes. Encoding.GetBytes
        /// emits no byte order mark.
        /// </summary>
        public static void WriteBinaryFileToFileSystem(string filePath, string fileContent, Encoding enc)
        {
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            File.WriteAllBytes(filePath, enc.GetBytes(fileContent));
        }

        /// <summary>
        /// Creates the parent directory if needed, then replaces any existing file with the bytes.
        /// </summary>
        public static void WriteBinaryFileToFileSystem(string filePath, byte[] fileContent)
        {
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            File.WriteAllBytes(filePath, fileContent);
        }
        #endregion BasicFileManipulation


        #region IniFile

        /// <summary>
        /// IniGetFilePath
        /// </summary>
        private static string IniGetFilePath(string filePath)
        {
            // One checkout.ini per directory, with entries keyed by bare file name. For example,
            // "C:\gen\src\Main.cs" maps to "C:\gen\src\checkout.ini" with key "Main.cs".
            return Path.Combine(Path.GetDirectoryName(filePath), MANAGEMENT_FILE_NAME);
        }

        public static DateTime IniReadRepositoryTimeStamp(string filePath)
        {
            long repoTimestamp;
            // Reads the value of this file's key in the RepositoryTimeStamp section. A missing or
            // non-numeric value becomes DateTime.MinValue ticks.
            if (!long.TryParse(UIniFile.ReadValue(IniGetFilePath(filePath), "RepositoryTimeStamp", Path.GetFileName(filePath)), out repoTimestamp))
            {
                repoTimestamp = DateTime.MinValue.Ticks;
            }
            // Negative tick counts are clamped to DateTime.MinValue as well.
            if (repoTimestamp < DateTime.MinValue.Ticks)
            {
                repoTimestamp = DateTime.MinValue.Ticks;
            }

            // Always returned as UTC, to match the UTC ticks that WriteManagementFileEntry stores.
            return new DateTime(repoTimestamp, DateTimeKind.Utc);
        }
        public static DateTime IniReadLastWriteTime(string filePath)
        {
            long lastWriteTicks;
            // Same parsing as the repository timestamp, but from the LastWriteTime section.
            if (!long.TryParse(UIniFile.ReadValue(IniGetFilePath(filePath), "LastWriteTime", Path.GetFileName(filePath)), out lastWriteTicks))
            {
                lastWriteTicks = DateTime.MinValue.Ticks;
            }
            if (lastWriteTicks < DateTime.MinValue.Ticks)
            {
                lastWriteTicks = DateTime.MinValue.Ticks;
            }

            return new DateTime(lastWriteTicks, DateTimeKind.Utc);
        }

        /// <summary>
        /// Stores decimal tick strings under the file's name. A null timestamp updates only
        /// LastWriteTime, leaving any stored repository timestamp as it was.
        /// </summary>
        public static void WriteManagementFileEntry(string filePath, System.Nullable<DateTime> repositoryTimestamp)
        {
            string mgmntFilePath = IniGetFilePath(filePath);

            if (repositoryTimestamp.HasValue)
            {
                UIniFile.WriteValue(mgmntFilePath, "RepositoryTimeStamp", Path.GetFileName(filePath), repositoryTimestamp.Value.Ticks.ToString());
            }
            FileInfo fileInfo = new FileInfo(filePath);
            // Reads the file's current UTC write time, so it must be called after the last write
            // to the file.
            UIniFile.WriteValue(mgmntFilePath, "LastWriteTime", Path.GetFileName(filePath), fileInfo.LastWriteTimeUtc.Ticks.ToString());
        }
        /// <summary>
        /// After reversing, records both values for each code and text file, so those files count
        /// as unchanged until they are edited again. Binary files get no entry, and a null
        /// container does nothing.
        /// </summary>
        public static void WriteManagementFileEntriesForReversedFiles(FileInfoContainerViewModel reversedFiles)
        {
            if (reversedFiles == null)
                return;

            foreach (CodeFileInfoModel classInfo in reversedFiles.CodeFileInfos)
            {
                // The full path is rebuilt from AbsolutePath, Name and Extension, as set when the
                // model was created by GetFileInfo.
                WriteManagementFileEntry(Path.Combine(classInfo.AbsolutePath, classInfo.Name + classInfo.Extension), classInfo.RepositoryTimeStamp);
            }

            foreach (TextFileInfoModel textFileInfo in reversedFiles.TextFileInfos)
            {
                WriteManagementFileEntry(Path.Combine(textFileInfo.AbsolutePath, textFileInfo.Name + textFileInfo.Extension), textFileInfo.RepositoryTimeStamp);
            }
        }

        #endregion IniFile


        #region NUnit

        /// <summary>
        /// Appended as the last command line argument for every NUnit run.
        /// </summary>
        private const string NUnitDomainMultipleParameter = "/domain:Multiple";
        /// <summary>
        /// The incoming value of testResultFilePath is ignored and replaced. countOfFailures stays
        /// -1 unless a test-results element is found. The result reflects only the process exit
        /// code.
        /// </summary>
        public static bool RunNUnit(string nUnitExeFilePath, string nUnitProjectFilePath, ref string testResultFilePath, out int countOfFailures)
        {
            StringBuilder stdOut = new StringBuilder();
            countOfFailures = -1;
            try
            {
                // The XML result goes next to the project file. For example, "C:\t\p.nunit" gives
                // "C:\t\TestResult.xml".
                testResultFilePath = Path.Combine(Path.GetDirectoryName(nUnitProjectFilePath), "TestResult.xml");
                // Example: "\"C:\t\p.nunit\" /xml:\"C:\t\TestResult.xml\" /domain:Multiple". Both
                // paths are quoted so spaces survive.
                string arguments = String.Format("\"{0}\" /xml:\"{1}\" {2}", nUnitProjectFilePath, testResultFilePath, NUnitDomainMultipleParameter);

                // UseShellExecute must be false for standard output to be redirected.
                Process startInfoProcess = Process.Start(new ProcessStartInfo(nUnitExeFilePath, arguments)
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                });
                StreamReader s = startInfoProcess.StandardOutput;
                // Reads until the process closes its output. The lines are kept for the error
                // message below.
                while (!s.EndOfStream)
                {
                    stdOut.AppendLine(s.ReadLine());
                }
                // A missing result file raises an empty exception, which the catch below turns
                // into a message that includes the captured output.
                if (!File.Exists(testResultFilePath))
                {
                    throw new Exception();
                }
                XmlDocument testResultXml = new XmlDocument();
                // With no resolver, external DTDs and entities in the result file are not fetched.
                testResultXml.XmlResolver = null;
                testResultXml.Load(testResultFilePath);
                XmlNodeReader reader = new XmlNodeReader(testResultXml);
                // Stops at the first element named test-results, compared case-insensitively. If
                // its failures attribute is missing or not a number, TryParse sets the count to 0.
                while (reader.Read())
                {
                    if (reader.Name.ToLower() == "test-results")
                    {
                        Int32.TryParse(reader.GetAttribute("failures"), out countOfFailures);
                        break;
                    }
                }
                return startInfoProcess.ExitCode == 0;
            }
            catch (Exception)
            {
                // Every failure here, including a failed process start, is rethrown as a general
                // exception with the output gathered so far. The original exception is lost.
                throw new Exception(String.Format("Can't run tests with nUnit. \n {0}", stdOut));
            }
        }
        #endregion NUnit

        #region Subst

        /// <summary>
        /// Performs the subst command on the given path and drive.
        /// </summary>
        /// <example>CmdUtil.Subst(@"C:\somepath", @"Z:\\");</example>
        /// <param name="path">Path on which the subst command is performed (this path will be available on the given drive).</param>
        /// <param name="drive">Drive on which the target is mapped (This drive will show the given path as content).</param>
        /// <returns></returns>
        public static bool Subst(string path, string drive)
        {
            // Checks run in this order: the target exists, the target is absolute, the drive is
            // rooted, and the drive's root does not already exist as a directory.
            if (!Directory.Exists(path))
            {
                throw new Exception(String.Format("Path {0} to substitute not exist.", path));
            }
            if (!Path.IsPathRooted(path))
            {
                throw new Exception(String.Format("Path {0} to substitute is not absolute.", path));
            }
            if (!Path.IsPathRooted(drive))
            {
                throw new Exception(String.Format("Can't subst drive {0}, because it's an relative path.", drive));
            }
            // An existing root such as "Z:\" means the letter is already mapped, so it cannot be
            // used.
            if (Directory.Exists(Path.GetPathRoot(drive)))
            {
                throw new Exception(String.Format("Can't subst drive {0}, because it's already used.", drive));
            }
            // Only the first character of drive is used. For example, "Z:\\" and path
            // "C:\somepath" give the arguments "\"Z:\" \"C:\somepath\"".
            string arguments = String.Format("\"{0}\" \"{1}\"", drive[0] + ":", path);
            Process startProcess = Process.Start(new ProcessStartInfo("subst", arguments)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            });
            // Standard output is read to the end before the exit code is checked.
            var s = startProcess.StandardOutput;
            List<string> output = new List<string>();
            while (!s.EndOfStream)
            {
                output.Add(s.ReadLine());
            }
            return startProcess.ExitCode == 0;
        }

        /// <summary>
        /// Performs the subst command on the given path and returns the first free drive.
        /// </summary>
        /// <param name="path">Path on which the subst command is performed (this path will be available on the given drive).</param>
        /// <param name="drive">The first free drive found which could be substed.</param>
        /// <returns></returns>
        public static bool Subst(string path, out string drive)
        {
            if (!Directory.Exists(path))
            {
                throw new Exception(String.Format("Path {0} to substitute not exist.", path));
            }
            if (!Path.IsPathRooted(path))
            {
                throw new Exception(String.Format("Path {0} to substitute is not absolute.", path));
            }
            // GetFreeDriveLetter returns a form such as "D:\", and the backslash is stripped to
            // give "D:". An empty result means no letter is free.
            drive = GetFreeDriveLetter().Replace("\\", "");
            if (string.IsNullOrEmpty(drive))
            {
                throw new Exception(String.Format("No unused drive(letter) found for substitute path {0}.", path));
            }
            // The drive from the out parameter stays set even if subst then fails, so callers can
            // still see which letter was tried.
            string arguments = String.Format("\"{0}\" \"{1}\"", drive, path);
            Process startProcess = Process.Start(new ProcessStartInfo("subst", arguments)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            });
            var s = startProcess.StandardOutput;
            List<string> output = new List<string>();
            while (!s.EndOfStream)
            {
                output.Add(s.ReadLine());
            }
            return startProcess.ExitCode == 0;
        }

        /// <summary>
        /// Removes the substituted drive using the subst command: "subst /d {0}"
        /// </summary>
        /// <param name="drive">The drive to remove.</param>
        /// <returns></returns>
        public static bool UnSubst(string drive)
        {
            // The drive is passed unquoted, as given. Success is judged only by the exit code.
            string arguments = String.Format("/D {0}", drive);
            Process startProcess = Process.Start(new ProcessStartInfo("subst", arguments)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            });
            var s = startProcess.StandardOutput;
            List<string> output = new List<string>();
            while (!s.EndOfStream)
            {
                output.Add(s.ReadLine());
            }
            return startProcess.ExitCode == 0;
        }


        /// <summary>
        /// Returns the first letter in A to Z, skipping C, that no current DriveInfo.Name matches
        /// exactly. Example: if D:\ is absent, "D:\" is returned. An empty string means every
        /// letter is taken.
        /// </summary>
        public static string GetFreeDriveLetter()
        {
            string[] driveLetters = new []
            {
                "A:\\",
                "B:\\",
                "D:\\",
                "E:\\",
                "F:\\",
                "G:\\",
                "H:\\",
                "I:\\",
                "J:\\",
                "K:\\",
                "L:\\",
                "M:\\",
                "N:\\",
                "O:\\",
                "P:\\",
                "Q:\\",
                "R:\\",
                "S:\\",
                "T:\\",
                "U:\\",
                "V:\\",
                "W:\\",
                "X:\\",
                "Y:\\",
                "Z:\\",
            };

            // Takes one snapshot of the drives, so a drive mapped during the loop is not seen.
            var drives = DriveInfo.GetDrives();

            foreach (string letter in driveLetters)
            {
                if (!drives.Any(d => d.Name == letter))
                {
                    return letter;
                }
            }

            return String.Empty;
        }
        #endregion Subst

        #region Reversing

        /// <summary>
        /// Reverses the content of an directory and it´s subdirectories to Viewmodels.
        /// </summary>
        /// <param name="assignedLanguage">The Language which belongs to the datas in this directory.</param>
        /// <param name="absolutePath">The path which should be reversed.</param>
        /// <param name="sourceFileInfos">Datasourceinformations for the package.</param>
        /// <returns></returns>
        public static List<ViewModel> GetReverseFilesFromFileSystem(string assignedLanguage, string absolutePath, SourceFileInfoListViewModel sourceFileInfos)
        {
            // Parse the Language
            ILanguage language = String.IsNullOrEmpty(assignedLanguage) ? null : LC.GetLanguage(assignedLanguage);

            // Collects all files below the path, recursively, and drops those under a blacklisted
            // directory name. An empty or null language name leaves the language null.
            string[] filesToReverse = Directory.GetFiles(absolutePath, "*.*", SearchOption.AllDirectories).Where((file
                => !FileIsInBlacklistedDirectory(absolutePath, file))).ToArray();
            return GetReverseFilesFromFileSystem(language, filesToReverse, sourceFileInfos);
        }

        /// <summary>
        /// Same as the string overload, but takes the root path and language name from the package.
        /// </summary>
        public static List<ViewModel> GetReverseFilesFromFileSystem(SystemPackageViewModel package, SourceFileInfoListViewModel sourceFileInfos)
        {
            // Parse the Language
            ILanguage language = String.IsNullOrEmpty(package.AssignedLanguage) ? null : LC.GetLanguage(package.AssignedLanguage);

            string[] filesToReverse = Directory.GetFiles(package.AbsolutePath, "*.*", SearchOption.AllDirectories).Where((file
                => !FileIsInBlacklistedDirectory(package.AbsolutePath, file))).ToArray();
            return GetReverseFilesFromFileSystem(language, filesToReverse, sourceFileInfos);
        }

        /// <summary>
        /// Reverses the content of an directory and it´s subdirectories to Viewmodels.
        /// </summary>
        /// <param name="package">The Package that contains the root path and the AssignedLanguage information.</param>
        /// <param name="filesToReverse">A array containing the paths to the files which should be loaded into viewmodels.</param>
        /// <param name="sourceFileInfos">Datasourceinformations for the package.</param>
        /// <returns></returns>
        public static List<ViewModel > GetReverseFilesFromFileSystem(SystemPackageViewModel package, string[] filesToReverse, SourceFileInfoListViewModel sourceFileInfos)
        {
            // The caller supplies the file list, so no directory blacklist filtering happens here.
            ILanguage language = String.IsNullOrEmpty(package.AssignedLanguage) ? null : LC.GetLanguage(package.AssignedLanguage);
            return GetReverseFilesFromFileSystem(language, filesToReverse, sourceFileInfos);
        }

        public static List<ViewModel> GetReverseFilesFromFileSystem(ILanguage language, string absoluteReversePath, SourceFileInfoListViewModel sourceFileInfos)
        {
            // Same recursive scan and blacklist filter, with a language that is already resolved.
            string[] filesToReverse = Directory.GetFiles(absoluteReversePath, "*.*", SearchOption.AllDirectories).Where((file 
                => !FileIsInBlacklistedDirectory(absoluteReversePath, file))).ToArray();

            return GetReverseFilesFromFileSystem(language, filesToReverse, sourceFileInfos);
        }

        /// <summary>
        /// Each file passes three checks in order: a known extension, a name not in the file
        /// blacklist, and a change since its last recorded write. Any file that fails a check is
        /// skipped with a localized message.
        /// </summary>
        public static List<ViewModel> GetReverseFilesFromFileSystem(ILanguage language, string[] filesToReverse, SourceFileInfoListViewModel sourceFileInfos)
        {
            // Each file found in the filesystem is compared with the allowed file extensions
            Dictionary<string, SourceFileInfoViewModel> sourceInfosDict = new Dictionary<string, SourceFileInfoViewModel>();
            // Keys are lowercased. When two entries share an extension, the first one wins.
            foreach (SourceFileInfoViewModel sourceInfo in sourceFileInfos.SourceFileInfoViews)
            {
                if (!sourceInfosDict.ContainsKey(sourceInfo.Extension.ToLower()))
                {
                    sourceInfosDict.Add(sourceInfo.Extension.ToLower(), sourceInfo);
                }
            }
            // Longest extension first, so the most specific suffix matches. For example,
            // "Form.designer.cs" with keys ".cs" and ".designer.cs" gets ".designer.cs".
            var sourceInfoOrder = sourceInfosDict.Keys.OrderBy(ext => -ext.Length);

            List<ViewModel> reverseFiles = new List<ViewModel>();

            foreach (string file in filesToReverse)
            {
                SourceFileInfoViewModel currentStereotypeData;
                // EndsWith ignores case, so "MAIN.CS" matches ".cs". Because ext came from the
                // dictionary's keys, the lookup below succeeds whenever ext is not null.
                string ext = sourceInfoOrder.FirstOrDefault(extension => file.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
                if ((ext == null) || !sourceInfosDict.TryGetValue(ext, out currentStereotypeData))
                {
                    // When nothing matched, the message shows the file's own extension.
                    string localizedMessage = LocalizationService.BuildMessage(string.Format("PackageComponent_Messages_SkipFile_IgnoredExtension|{0}|{1}", file, ext ?? Path.GetExtension(file)));
                    OutputProvider.Instance.AddMessage(localizedMessage);
                    continue;
                }
                // A checkout.ini file can only get here if ".ini" is a configured extension. The
                // comparison uses the file name exactly as found on disk.
                if (DefaultFileNameBlacklist.Contains(Path.GetFileName(file)))
                {
                    string localizedMessage = LocalizationService.BuildMessage(string.Format("PackageComponent_Messages_SkipFile_FileIsBlacklisted|{0}", file));
                    OutputProvider.Instance.AddMessage(localizedMessage);
                    continue;
                }

                // With default true, a file that has no ini file or no entry counts as changed and
                // is reversed.
                if (!LocalFileHasChanged(file, true))
                {
                    string localizedMessage = LocalizationService.BuildMessage(string.Format("PackageComponent_Messages_SkipFile_FileIsUnchanged|{0}", file));
                    OutputProvider.Instance.AddMessage(localizedMessage);
                    continue;
                }

                
                ViewModel fileInfo = GetFileInfo(file, currentStereotypeData, language);
                if (fileInfo != null)
                {
                    reverseFiles.Add(fileInfo);
                }
            }

            return reverseFiles;
        }

        /// <summary>
        /// Returns false for a missing file. With no ini file or no entry it returns defaultResult.
        /// Otherwise it compares the stored tick string with the current write time as text.
        /// </summary>
        public static bool LocalFileHasChanged(string filePath, bool defaultResult)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            string iniFilePath = IniGetFilePath(filePath);

            if (!File.Exists(iniFilePath))
            {
                return defaultResult;
            }

            // Opened only after the ini file is known to exist.
            UIniFile iniFile = new UIniFile(iniFilePath);
            if (!iniFile.ValueExists("LastWriteTime", Path.GetFileName(filePath)))
            {
                return defaultResult;
            }
            
            string lastWriteTicks = iniFile.ReadString("LastWriteTime", Path.GetFileName(filePath), string.Empty);
            FileInfo fileInfo = new FileInfo(filePath);
            // This is a text comparison, so any difference counts as changed, an older write time
            // included. For example, stored "500" against current ticks 500 is unchanged.
            return lastWriteTicks != fileInfo.LastWriteTimeUtc.Ticks.ToString();
        }

        /// <summary>
        /// The Binary flag wins over Parse. Binary models get no repository timestamp, and code
        /// models get the language, which may be null. No content is read here; FillFileInfoContent
        /// does that later.
        /// </summary>
        private static ViewModel GetFileInfo(string filePath, SourceFileInfoViewModel currentStereotypeData, ILanguage language)
        {
            string absolutePath;
            string name;
            ParseFilePathForFileInfo(filePath, currentStereotypeData, out absolutePath, out name);

            if (currentStereotypeData.Binary)
            {
                BinaryFileInfoModel fileInfo = new BinaryFileInfoModel
                {
                    StereotypeName = currentStereotypeData.StereotypeName,
                    AbsolutePath = absolutePath,
                    Name = name,
                    Extension = currentStereotypeData.Extension,
                };

                fileInfo.InitNew();

                return fileInfo;
            }

            // Parsed files become code models and unparsed ones become text models. Both take
            // their repository timestamp from the directory's checkout.ini.
            if (currentStereotypeData.Parse)
            {
                CodeFileInfoModel fileInfo = new CodeFileInfoModel
                {
                    StereotypeName = currentStereotypeData.StereotypeName,
                    AbsolutePath = absolutePath,
                    Name = name,
                    Extension = currentStereotypeData.Extension,
                    RepositoryTimeStamp = IniReadRepositoryTimeStamp(filePath),
                    Language = language,
                };

                fileInfo.InitNew();

                return fileInfo;
            }
            else
            {
                TextFileInfoModel fileInfo = new TextFileInfoModel
                {
                    StereotypeName = currentStereotypeData.StereotypeName,
                    AbsolutePath = absolutePath,
                    Name = name,
                    Extension = currentStereotypeData.Extension,
                    RepositoryTimeStamp = IniReadRepositoryTimeStamp(filePath),
                };

                fileInfo.InitNew();
                
                return fileInfo;
            }
        }
        /// <summary>
        /// The name is the file name minus the length of the configured extension. For example,
        /// "Form.designer.cs" with ".designer.cs" gives "Form". The extension was matched ignoring
        /// case, so the lengths line up.
        /// </summary>
        public static void ParseFilePathForFileInfo(string filePath, SourceFileInfoViewModel currentStereotypeData, out string absolutePath, out string name)
        {
            absolutePath = Path.GetDirectoryName(filePath);
            string filename = Path.GetFileName(filePath);
            name = filename.Substring(0, filename.Length - currentStereotypeData.Extension.Length);
        }

        /// <summary>
        /// The model's type decides how the file is read. Code is tested before text, so a model
        /// that fits both is treated as code.
        /// </summary>
        public static void FillFileInfoContent(ViewModel fileInfo)
        {  
            // Fill the BinaryFileInfoViews
            if (fileInfo is BinaryFileInfoModel)
            {
                BinaryFileInfoModel binaryInfo = fileInfo as BinaryFileInfoModel;
                // Binary content is read in full as raw bytes.
                byte[] fileContent = File.ReadAllBytes(Path.Combine(binaryInfo.AbsolutePath, binaryInfo.Name + binaryInfo.Extension));
                binaryInfo.Content = fileContent;
            }

            // Fill the CodeFileInfoViews
            else if (fileInfo is CodeFileInfoModel)
            {
                CodeFileInfoModel codeInfo = fileInfo as CodeFileInfoModel;

                ILanguage language = codeInfo.Language;
                // A model created without a language cannot be parsed, so this throws before any
                // file access.
                if (language == null)
                {
                    throw new Exception("No language specified for code file!");
                }
                
                string fileContent;
                int codepage = -1;
                string fullFileName = Path.Combine(codeInfo.AbsolutePath, codeInfo.Name + codeInfo.Extension);
                ReadTextFileFromFileSystem(fullFileName, out fileContent, out codepage);

                IList<object> unit;
                // The file is parsed as one compilation unit, then named after the file and given
                // its bodies from disk. The cast to List<object> requires the returned list to be
                // a List.
                if (language.Parse(LanguageElementType.COMPILATION_UNIT, fileContent, out unit))
                {
                    unit = LCClient.SetCompilationUnitName(unit, language, codeInfo.Name);
                    unit = LCClient.ScanTreeFromDiskForBodies(unit, language);
                    SyntaxTreeViewModel stvm = new SyntaxTreeViewModel { SyntaxTree = (List<object>)unit};
                    stvm.InitNew();
                    codeInfo.SyntaxTreeView = stvm;
                    // The detected and mapped code page is stored, so a later write uses the same
                    // encoding.
                    codeInfo.CodePage = codepage;
                }
                else
                {
                    // A parse failure throws and leaves the model without a syntax tree.
                    throw new Exception(String.Format("Code could not be parsed for file '{0}'.", fullFileName));
                }
            }
            else if (fileInfo is TextFileInfoModel)
            {
                TextFileInfoModel textInfo = fileInfo as TextFileInfoModel;

                string fileContent;
                int codepage = -1;
                // The text and its mapped code page are stored on the model.
                ReadTextFileFromFileSystem(Path.Combine(textInfo.AbsolutePath, textInfo.Name + textInfo.Extension), out fileContent, out codepage);
                textInfo.Content = fileContent;
                textInfo.CodePage = codepage;
            }
        }

        #endregion Reversing

        #region EntityConverting

        /// <summary>
        /// Builds a new content model owned by the given product or package. It copies the
        /// structure and settings of projects and files, but no file content. Any other owner type
        /// throws.
        /// </summary>
        public static ComponentContentData CreateContentForCompileAndSetup(ViewModel owner, ComponentContentModel componentContent)
        {
            if (!(owner is ProductInfoModel || owner is PackageInfoModel))
            {
                throw new Exception("CreateContentForCompileAndSetup does not support the type of the owner Parameter.");
            }

            ComponentContentModel result = new ComponentContentModel();
            // The result is owned by owner's entity id, not by the source content.
            result.InitNew(owner.EntityId);

            foreach (ProjectInfoModel projectInfo in componentContent.ProjectInfos)
            {
                ProjectInfoModel newProjectInfo = result.CreateItemInProjectInfos(true);
                // Copies project settings one by one. A property added to project models must be
                // added here too, or it is lost in the copy.
                newProjectInfo.Name = projectInfo.Name;
                newProjectInfo.ProjectId = projectInfo.ProjectId;
                newProjectInfo.RelativePath = projectInfo.RelativePath;
                newProjectInfo.OutputPath = projectInfo.OutputPath;
                newProjectInfo.DeploymentTargetKind = projectInfo.DeploymentTargetKind;
                newProjectInfo.AssemblyOutputType = projectInfo.AssemblyOutputType;
                newProjectInfo.AssemblyExtension = projectInfo.AssemblyExtension;
                newProjectInfo.AssemblyName = projectInfo.AssemblyName;
                newProjectInfo.CopyOutputToRoot = projectInfo.CopyOutputToRoot;
                newProjectInfo.PreConditionXml = projectInfo.PreConditionXml;
                newProjectInfo.RegisterCustomExtensionXml = projectInfo.RegisterCustomExtensionXml;
                newProjectInfo.ProjectStereoTypeName = projectInfo.ProjectStereoTypeName;
                newProjectInfo.ShowInStartmenu = projectInfo.ShowInStartmenu;
                newProjectInfo.StartmenuShortcutName = projectInfo.StartmenuShortcutName;
                newProjectInfo.AppendProductShortNamePrefixToStartmenuShortcutName = projectInfo.AppendProductShortNamePrefixToStartmenuShortcutName;
                newProjectInfo.AppendVersionToStartmenuShortcutName = projectInfo.AppendVersionToStartmenuShortcutName;
                newProjectInfo.SetClientOrServerProjectIcon = projectInfo.SetClientOrServerProjectIcon;
                newProjectInfo.IsWindowsService = projectInfo.IsWindowsService;
                newProjectInfo.WindowsServiceDescription = projectInfo.WindowsServiceDescription;
                newProjectInfo.AppIconPath = projectInfo.AppIconPath;
                newProjectInfo.Action_AfterOrBefore = projectInfo.Action_AfterOrBefore;
                newProjectInfo.Action_AfterOrBeforeAction = projectInfo.Action_AfterOrBeforeAction;
                newProjectInfo.Action_CommandParameterString = projectInfo.Action_CommandParameterString;
                newProjectInfo.Action_ExecutionKind = projectInfo.Action_ExecutionKind;
                newProjectInfo.Action_Impersonate = projectInfo.Action_Impersonate;
                newProjectInfo.Action_ReturnBehaviour = projectInfo.Action_ReturnBehaviour;
                newProjectInfo.Action_Condition = projectInfo.Action_Condition;
                newProjectInfo.ProtectionKind = projectInfo.ProtectionKind;
                newProjectInfo.StrongNameFilePath = projectInfo.StrongNameFilePath;
                newProjectInfo.CopyOutputToInstallDirWebClient = projectInfo.CopyOutputToInstallDirWebClient;
                newProjectInfo.GenerateDocumentationFile = projectInfo.GenerateDocumentationFile;

                // Only variation names are carried over.
                foreach (VariationInfoModel variationInfo in projectInfo.AssignedVariations)
                {
                    VariationInfoModel newVariationInfo = newProjectInfo.CreateItemInAssignedVariations(true);
                    newVariationInfo.Name = variationInfo.Name;
                }

                // References keep their name, model path, assembly path and Uuid.
                foreach (ReferenceInfoModel referenceInfo in projectInfo.ReferenceInfos)
                {
                    ReferenceInfoModel newReferenceInfo = newProjectInfo.CreateItemInReferenceInfos(true);
                    newReferenceInfo.Name = referenceInfo.Name;
                    newReferenceInfo.ModelPath = referenceInfo.ModelPath;
                    newReferenceInfo.AssemblyPath = referenceInfo.AssemblyPath;
                    newReferenceInfo.Uuid = referenceInfo.Uuid;
                }

                // Files inside projects keep their AbsolutePath. The top-level files below copy
                // only the relative location.
                foreach (BinaryFileInfoModel fileInfo in projectInfo.BinaryFileInfos)
                {
                    BinaryFileInfoModel newBinaryFileInfo = newProjectInfo.CreateItemInBinaryFileInfos(true);
                    newBinaryFileInfo.Name = fileInfo.Name;
                    newBinaryFileInfo.Extension = fileInfo.Extension;
                    newBinaryFileInfo.RelativePath = fileInfo.RelativePath;
                    newBinaryFileInfo.AbsolutePath = fileInfo.AbsolutePath;
                    newBinaryFileInfo.CopyToInstallDirWebClient = fileInfo.CopyToInstallDirWebClient;
                }

                foreach (TextFileInfoModel fileInfo in projectInfo.TextFileInfos)
                {
                    TextFileInfoModel newTextFileInfo = newProjectInfo.CreateItemInTextFileInfos(true);
                    newTextFileInfo.Name = fileInfo.Name;
                    newTextFileInfo.Extension = fileInfo.Extension;
                    newTextFileInfo.RelativePath = fileInfo.RelativePath;
                    newTextFileInfo.AbsolutePath = fileInfo.AbsolutePath;
                    newTextFileInfo.CopyToInstallDirWebClient = fileInfo.CopyToInstallDirWebClient;
                }

                // Adding BuildFileInfo
                if (projectInfo.BuildFileInfo != null)
                {
                    // A new build file model gets only its name, extension and relative path, with
                    // no content.
                    newProjectInfo.BuildFileInfo = new BuildFileInfoModel();
                    newProjectInfo.BuildFileInfo.InitNew(newProjectInfo.EntityId);
                    newProjectInfo.BuildFileInfo.Name = projectInfo.BuildFileInfo.Name;
                    newProjectInfo.BuildFileInfo.Extension = projectInfo.BuildFileInfo.Extension;
                    newProjectInfo.BuildFileInfo.RelativePath = projectInfo.BuildFileInfo.RelativePath;
                }
            }

            // Top-level text files: name, extension, relative path and the web client copy flag.
            foreach (TextFileInfoModel fileInfo in componentContent.TextFileInfos)
            {
                TextFileInfoModel newTextFileInfo = result.CreateItemInTextFileInfos(true);
                newTextFileInfo.Name = fileInfo.Name;
                newTextFileInfo.Extension = fileInfo.Extension;
                newTextFileInfo.RelativePath = fileInfo.RelativePath;
                newTextFileInfo.CopyToInstallDirWebClient = fileInfo.CopyToInstallDirWebClient;
            }
            foreach (BinaryFileInfoModel fileInfo in componentContent.BinaryFileInfos)
            {
                BinaryFileInfoModel newBinaryFileInfo = result.CreateItemInBinaryFileInfos(true);
                newBinaryFileInfo.Name = fileInfo.Name;
                newBinaryFileInfo.Extension = fileInfo.Extension;
                newBinaryFileInfo.RelativePath = fileInfo.RelativePath;
                newBinaryFileInfo.CopyToInstallDirWebClient = fileInfo.CopyToInstallDirWebClient;
            }

            // The result is converted to view data, which is what callers receive.
            return result.GetViewData<ComponentContentData>();
        }

        #endregion EntityConverting


        #region DiffAndMerge
        /// <summary>
        /// The tool path comes from the DiffToolPath value of a per-user registry key. A missing
        /// key, an empty value or a missing file throws before anything is started.
        /// </summary>
        public static void DiffFiles(string leftFilePath, string rightFilePath, bool waitForExit = false)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\ixteVo GmbH\objectiF\Comparing");
            if (key == null)
            {
                throw new Exception("No DiffTool selected.");
            }
            string diffTool = (string)key.GetValue("DiffToolPath", null);
            if (string.IsNullOrEmpty(diffTool))
            {
                throw new Exception("No DiffTool selected.");
            }
            if (!File.Exists(diffTool))
            {
                throw new Exception(string.Format("DiffTool '{0}' does not exist.", diffTool));
            }
            Process process = new Process();
            // Both paths are quoted, left file first.
            process.StartInfo = new ProcessStartInfo(diffTool, string.Format("\"{0}\" \"{1}\"", leftFilePath, rightFilePath));
            process.Start();
            // MergeFiles passes true, so its confirmation question appears only after the diff
            // tool is closed.
            if (waitForExit)
            {
                process.WaitForExit();
            }
        }
        /// <summary>
        /// Identical path strings return true without reading anything, and a null or empty path
        /// returns false. Any error while opening or hashing also yields false.
        /// </summary>
        public static bool CompareMD5Sum(string firstFilePath, string secondFilePath)
        {
            if (firstFilePath == secondFilePath)
            {
                return true;
            }
            if (string.IsNullOrEmpty(firstFilePath) || string.IsNullOrEmpty(secondFilePath))
            {
                return false;
            }
            try
            {
                // One hash instance is used for both files, one after the other.
                System.Security.Cryptography.MD5 md5Sum = new System.Security.Cryptography.MD5CryptoServiceProvider();
                string firstFileMD5Sum = null;
                string secondFileMD5Sum = null;
                using (FileStream firstFileStream = new FileStream(firstFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (FileStream secondFileStream = new FileStream(secondFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // BitConverter.ToString gives dash-separated hex, so equal strings mean
                        // equal MD5 digests.
                        firstFileMD5Sum = BitConverter.ToString(md5Sum.ComputeHash(firstFileStream));
                        secondFileMD5Sum = BitConverter.ToString(md5Sum.ComputeHash(secondFileStream));
                    }
                }
                return (firstFileMD5Sum == secondFileMD5Sum);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the repository text to a temporary file, then compares bytes. If they match,
        /// nothing is merged and false is returned. Otherwise the diff tool runs until closed, and
        /// the user's confirmation becomes the result.
        /// </summary>
        public static bool MergeFiles(string localFilePath, string repositoryContent, int repositoryCodePage, DateTime repositoryTimeStamp)
        {
            // GetTempFileName creates an empty file, which the write below then replaces.
            string tempFileName = System.IO.Path.GetTempFileName();

            bool mergeSuccessful = false;
            try
            {
                // Writing with the repository code page makes the comparison byte-based. The same
                // text in a different encoding counts as different.
                WriteTextFileToFileSystem(tempFileName, repositoryContent, repositoryCodePage, false, new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc));
                if (CompareMD5Sum(localFilePath, tempFileName))
                {
                    string infoMessage = LocalizationService.BuildMessage("PackageComponent_Messages_FilesMatchWontReverse", localFilePath);
                    OutputProvider.Instance.AddMessage(infoMessage);

                    // With identical files, both timestamps are recorded for the local file, so it
                    // stops counting as changed.
                    WriteManagementFileEntry(localFilePath, repositoryTimeStamp);
                    return false;
                }
                DiffFiles(localFilePath, tempFileName, true);
                string confirmCaption = LocalizationService.Localize("CmdUtilMergeFilesCommand_ConfirmCaption_MergeSuccessfull");
                string confirmMessage = LocalizationService.Localize("CmdUtilMergeFilesCommand_ConfirmQuestion_MergeSuccessfull");
                // True only when the user confirms that the merge succeeded.
                mergeSuccessful = ViewModelService.ViewService.Confirm(confirmMessage, confirmCaption);

            }
            finally
            {
                // The temporary file is removed even when writing, diffing or the dialog throws.
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }  
            return mergeSuccessful;
        }

        #endregion DiffAndMerge

        #region Smartfile
        private static bool FileGenerationAskOverwrite(ViewModel contextViewModel, string filePath, FileGenerationOptions options)
        {
            // Overload for files that have no language, such as plain text files.
            return FileGenerationAskOverwrite(contextViewModel, filePath, null, options);
        }

        /// <summary>
        /// Decision order: an unchanged file (or one with no entry) is written; OverwriteNever
        /// skips; not asking or OverwriteAlways writes; otherwise a dialog decides. Example: an
        /// edited file with default options gets the dialog.
        /// </summary>
        private static bool FileGenerationAskOverwrite(ViewModel contextViewModel, string filePath, ILanguage assignedLanguage, FileGenerationOptions options)
        {
            // With default false, missing files and files without an entry count as unchanged and
            // are written without asking.
            if (!LocalFileHasChanged(filePath, false))
            {
                return true;
            }

            if (options.OverwriteNever)
            {
                return false;
            }

            if (!options.AskForOverwrite || options.OverwriteAlways)
            {
                return true;
            }

            FileGenerationAskOverwriteDialogModel dialog = new FileGenerationAskOverwriteDialogModel();
            // The dialog is tied to the entity and owner of the file model being generated.
            dialog.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId);

            dialog.FilePath = filePath;
            dialog.AssignedLanguage = assignedLanguage;

            bool dialogResult = false;
            // The dialog is shown through the view service's Dispatch, and the closure captures
            // its result.
            ViewModelService.ViewService.Dispatch(new Action(() =>
            {
                dialogResult = ViewModelService.ViewService.ShowDialog(dialog);
            }));

            // Copied into the shared options object, so choosing "never" or "always" applies to
            // every later file in the same run.
            options.OverwriteNever = dialog.OverwriteNever;
            options.OverwriteAlways = dialog.OverwriteAlways;

            return dialogResult;
        }

        /// <summary>
        /// Walks upward from the file's directory while the path is longer than the root, and
        /// checks each directory name against the blacklist, ignoring case. The root and its
        /// parents are never checked.
        /// </summary>
        private static bool FileIsInBlacklistedDirectory(string rootPath, string filename)
        {
            string currentDirectory = Path.GetDirectoryName(filename);

            while (currentDirectory.Length > rootPath.Length)
            {
                string currentSubDirectory = Path.GetFileName(currentDirectory);

                // Abort on the first occurence. We want to ignore the whole file.
                if (DefaultDirectoryNameBlacklist.FirstOrDefault(e => string.Equals(e, currentSubDirectory, StringComparison.OrdinalIgnoreCase)) != null)
                {
                    return true;
                }

                // Only the length is compared with the root, so the loop ends once it climbs to
                // the root's depth.
                currentDirectory = Path.GetDirectoryName(currentDirectory);
            }

            return false;
        }
        #endregion Smartfile

        #endregion Methods
    }
}
