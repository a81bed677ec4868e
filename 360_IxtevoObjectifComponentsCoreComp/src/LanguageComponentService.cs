/*
 * Serves a fixed set of named operations on model elements that stand for files: reading a class's
 * or source file's content and timestamps out of the repository, writing edited content or syntax
 * trees back, importing a batch of files from disk into packages, pruning a component binary
 * folder, and telling a client which of its files are stale. ExecuteCommand routes an operation id
 * to one public method, and each method receives the session, a context entity (class, source
 * file, binary file or package) and input view data. Code files travel as syntax trees handed to
 * LCServer, text files as a named code called "Body", and binaries as raw bytes. Staleness is
 * found by comparing the RepositoryTimeStamp a client holds with the newest timestamp
 * GetRepositoryTimeStamp finds across the file, its items and, through raw SQL, the elements they
 * contain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Constants = Ixtevo.Objectif.Components.UtilsComponent.Constants;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Holds no fields, so every operation works only from its arguments and the session; the
    /// private timestamp helpers are instance methods but read no instance state.
    /// </summary>
    public class LanguageComponentService : IModelService
    {
        /// <summary>
        /// Matches operationId against twelve names by exact, case-sensitive string equality and
        /// returns whatever the chosen method returns, which may be null: ClearComponentBinFolder
        /// and UpdateBinaryFileContent never return anything else, and GetSourceFilePath does so
        /// for unsupported contexts. An id that matches none of the names, null included, reaches
        /// the final branch and throws instead of returning.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Stays null only if the chosen method itself returns null, because the final branch
            // throws instead of leaving it unset.
            ViewData result = null;
            if (operationId == "GetCodeOrTextFileInfo") 
            { result = GetCodeOrTextFileInfo(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "SetCodeOrTextFileInfo") 
            { result = SetCodeOrTextFileInfo(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "SynchronizeSyntaxTree") 
            { result = SynchronizeSyntaxTree(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "GetMddInfo") 
            { result = GetMddInfo(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "ReverseFiles") 
            { result = ReverseFiles(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "GetSourceFileInfos") 
            { result = GetSourceFileInfos(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "GetSourceFilePath") 
            { result = GetSourceFilePath(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "GetSyntaxTreeList") 
            { result = GetSyntaxTreeList(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "ClearComponentBinFolder") 
            { result = ClearComponentBinFolder(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "GetFileMergeInfo") 
            { result = GetFileMergeInfo(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "GetBinaryFileInfo") 
            { result = GetBinaryFileInfo(session, contextEntity, inputViewDatas, filter); }
            else if (operationId == "UpdateBinaryFileContent") 
            { result = UpdateBinaryFileContent(session, contextEntity, inputViewDatas, filter); }
            else 
            {throw new Exception(string.Format("Unknown operation id: {0}", operationId));}
            return result;
        }

        /// <summary>
        /// Builds the client view of one file from repository data. A class is mapped to the first
        /// source file assigned to it. A source file whose stereotype is the code-file stereotype
        /// or derives from it gets its text generated by LCServer.ConstructCode. Any other source
        /// file returns the stored Body named code. inputViewDatas and filter are never read, so
        /// GetFileMergeInfo can pass null for them. A context that is neither a class nor a source
        /// file passes the null check, matches neither branch and yields null.
        /// </summary>
        public ViewData GetCodeOrTextFileInfo(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null) 
            { throw new ArgumentNullException("contextEntity"); }

            ViewData result = null;

            // The language is looked up before the type test and is used only by the ConstructCode
            // calls. This cast to IElement runs for every non-null context, including ones that
            // later fall through both branches.
            ILanguage language = LC.GetLanguage(((IElement)contextEntity).GetAssignedLanguage());

            if (contextEntity is IClass)
            {
                // A class can be assigned to more than one source file, but only the first
                // returned is used; a class with none is treated as an error rather than an empty
                // result.
                SourceFile sf = (contextEntity as IClass).GetAssignedSourceFiles().FirstOrDefault();
                if (sf == null) 
                { throw new Exception(string.Format("'{0}' is not contained in any source file.",((IClass)contextEntity).Name)); }

                // Every branch requires the extension property on the file to be non-empty and
                // throws otherwise, even though the value is only copied into the result's
                // Extension.
                string extension = sf.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                if (string.IsNullOrEmpty(extension))
                { throw new Exception(string.Format("sourcefile {0} has not set property {1}.", sf.Name, UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION)); }

                DateTime repositoryTimeStamp;
                // ConstructCode renders the whole compilation unit of the file. Through its out
                // parameter it reports the timestamp stored in RepositoryTimeStamp, the value a
                // caller later hands back to GetFileMergeInfo for the staleness comparison. In
                // this class branch the source file sf is passed to ConstructCode, while the
                // source-file branch below passes the context entity itself.
                result = new CodeFileInfoData()
                {
                    EntityId = EntityService.GetEntityId(session, sf),
                    SyntaxTreeView = new SyntaxTreeViewData(),
                    Content = LCServer.ConstructCode(session, LanguageElementType.COMPILATION_UNIT, sf, language, TreeWalkerConstructOptions.PrepareSynchronize, true, out repositoryTimeStamp),
                    CodePage = sf.CodePage,
                    RepositoryTimeStamp = repositoryTimeStamp,
                    AbsolutePath = sf.GetEnclosingPackage().GetPath(),
                    Name = sf.Name,
                    Extension = extension
                };
                ((CodeFileInfoData)result).SyntaxTreeView.SourceFileInfoView = new SourceFileInfoViewData()
                {
                    Path = sf.GetPath(),
                    CodePage = sf.CodePage
                };
            }
            else if (contextEntity is SourceFile)
            {
                SourceFile sf = contextEntity as SourceFile;

                // The stereotype alone decides between generated code and plain stored text. A
                // file of a sub-stereotype of the code-file stereotype is also treated as code.
                if (sf.StereoType.IsStereotypeOrSubStereotypeOf(UtilsComponent.Constants.STEREOTYPE.CODE_FILE))
                {
                    string extension = sf.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                    if (string.IsNullOrEmpty(extension))
                    { throw new Exception(string.Format("sourcefile {0} has not set property {1}.", sf.Name, UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION)); }

                    DateTime repositoryTimeStamp;
                    result = new CodeFileInfoData()
                    {
                        EntityId = EntityService.GetEntityId(session, sf),
                        SyntaxTreeView = new SyntaxTreeViewData(),
                        Content = LCServer.ConstructCode(session, LanguageElementType.COMPILATION_UNIT, contextEntity, language, TreeWalkerConstructOptions.PrepareSynchronize, true, out repositoryTimeStamp),
                        CodePage = sf.CodePage,
                        RepositoryTimeStamp = repositoryTimeStamp,
                        AbsolutePath = sf.GetEnclosingPackage().GetPath(),
                        Name = sf.Name,
                        Extension = extension
                    };
                }
                else
                {
                    // Text files must carry the extension property just like code files, and they
                    // throw the same way without it.
                    string extension = sf.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                    if (string.IsNullOrEmpty(extension))
                    { throw new Exception(string.Format("sourcefile {0} has not set property {1}.", sf.Name, UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION)); }

                    // The result is typed as ViewData, so every field set after the initializer
                    // needs the cast back to TextFileInfoData.
                    result = new TextFileInfoData()
                    {
                        EntityId = EntityService.GetEntityId(session, sf)
                    };
                    // A source file without a Body named code reads as an empty string rather than
                    // failing, so a text file that has never been written gives empty content with
                    // a valid timestamp.
                    INamedCode namedCode = (contextEntity as IElement).GetNamedCode("Body");
                    ((TextFileInfoData)result).Content = namedCode != null ? namedCode.String : string.Empty;
                    ((TextFileInfoData)result).CodePage = sf.CodePage;
                    // The timestamp is the latest of up to three values: the file's own, its
                    // Code's when present, and the Body's when present. For example, a file at
                    // 10:00 with Code at 10:05 and Body at 09:50 gives 10:05. This is a narrower
                    // walk than GetRepositoryTimeStamp, which also scans every named code, text
                    // field and file item.
                    DateTime timeStamp = sf.TimeStamp;
                    if (sf.Code != null && timeStamp < sf.Code.TimeStamp) 
                    { timeStamp = sf.Code.TimeStamp; }
                    if (namedCode != null && timeStamp < namedCode.TimeStamp)
                    { timeStamp = namedCode.TimeStamp; }
                    ((TextFileInfoData)result).RepositoryTimeStamp = timeStamp;
                    ((TextFileInfoData)result).AbsolutePath = sf.GetEnclosingPackage().GetPath();
                    ((TextFileInfoData)result).Name = sf.Name;
                    ((TextFileInfoData)result).Extension = extension;
                }    
            }

            return result;
        }

        /// <summary>
        /// Produces the same content as GetCodeOrTextFileInfo but leaves EntityId and
        /// SyntaxTreeView unset, and it throws for a context that is neither a class nor a source
        /// file instead of returning null. In the code branch ConstructCode receives contextEntity
        /// itself, so for a class context the class, not its source file, is passed to it.
        /// </summary>
        public ViewData GetCodeOrTextFileInfoWithContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null) 
            { throw new ArgumentNullException("contextEntity"); }

            ILanguage language = LC.GetLanguage(((IElement)contextEntity).GetAssignedLanguage());

            SourceFile sf;
            if (contextEntity is IClass)
            {
                sf = (contextEntity as IClass).GetAssignedSourceFiles().FirstOrDefault();
                if (sf == null) 
                { throw new Exception(string.Format("'{0}' is not contained in any source file.",((IClass)contextEntity).Name)); }
            }
            else
            { sf = contextEntity as SourceFile; }

            // Reached with null when the context is neither a class nor a source file, because the
            // as-cast in the else branch yields null for any other type.
            if (sf == null) 
            { throw new Exception(string.Format("ContextEntity must be of type IClass or SourceFile")); }

            if (sf.StereoType.IsStereotypeOrSubStereotypeOf(UtilsComponent.Constants.STEREOTYPE.CODE_FILE))
            {
                // Same extension requirement as in GetCodeOrTextFileInfo: an unset or empty
                // property stops the call before any code is constructed.
                string extension = sf.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                if (string.IsNullOrEmpty(extension))
                { throw new Exception(string.Format("sourcefile {0} has not set property {1}.", sf.Name, UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION)); }

                DateTime repositoryTimeStamp;
                return new CodeFileInfoData()
                {
                    Content = LCServer.ConstructCode(session, LanguageElementType.COMPILATION_UNIT, contextEntity, language, TreeWalkerConstructOptions.PrepareSynchronize, true, out repositoryTimeStamp),
                    CodePage = sf.CodePage,
                    RepositoryTimeStamp = repositoryTimeStamp,
                    AbsolutePath = sf.GetEnclosingPackage().GetPath(),
                    Name = sf.Name,
                    Extension = extension
                };
            }
            else
            {
                string extension = sf.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                if (string.IsNullOrEmpty(extension))
                { throw new Exception(string.Format("sourcefile {0} has not set property {1}.", sf.Name, UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION)); }

                ViewData result = new TextFileInfoData();
                INamedCode namedCode = (contextEntity as IElement).GetNamedCode("Body");
                ((TextFileInfoData)result).Content = namedCode != null ? namedCode.String : string.Empty;
                ((TextFileInfoData)result).CodePage = sf.CodePage;
                // Same three-way maximum of file, Code and Body timestamps as the text branch of
                // GetCodeOrTextFileInfo, so both methods report identical stamps for the same text
                // file.
                DateTime timeStamp = sf.TimeStamp;
                if (sf.Code != null && timeStamp < sf.Code.TimeStamp) 
                { timeStamp = sf.Code.TimeStamp; }
                if (namedCode != null && timeStamp < namedCode.TimeStamp)
                { timeStamp = namedCode.TimeStamp; }
                ((TextFileInfoData)result).RepositoryTimeStamp = timeStamp;
                ((TextFileInfoData)result).AbsolutePath = sf.GetEnclosingPackage().GetPath();
                ((TextFileInfoData)result).Name = sf.Name;
                ((TextFileInfoData)result).Extension = extension;

                return result;
            }
        }

        /// <summary>
        /// Writes one client-edited file back to the repository. Only the first input item is read.
        /// A CodeFileInfoData is fed through LCServer.ReverseEngineering with its syntax tree, and
        /// a TextFileInfoData replaces the Body text, but only when the context is a source file.
        /// Both paths set the code page if it differs, stamp the file, and echo the client's
        /// AbsolutePath with the new timestamp so the client can keep it for later merge checks.
        /// Any other input, or text data on a class context, returns an empty container.
        /// </summary>
        public ViewData SetCodeOrTextFileInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas == null) 
            { throw new ArgumentNullException("inputViewDatas"); }

            ViewDataCollection<CodeFileInfoData> outputCodeFileInfoData = new ViewDataCollection<CodeFileInfoData>();
            ViewDataCollection<TextFileInfoData> outputTextFileInfoData = new ViewDataCollection<TextFileInfoData>();

            // An empty input list gives null here, which matches neither branch, so the caller
            // gets a container with two empty collections and nothing is written.
            ViewData inputViewData = inputViewDatas.FirstOrDefault();
            if (inputViewData is CodeFileInfoData) 
            {
                // For a code file the language of the context element drives how
                // LCServer.ReverseEngineering interprets the incoming tree.
                ILanguage language = LC.GetLanguage(((IElement)contextEntity).GetAssignedLanguage());
                SourceFile sf = null;
                if (contextEntity is IClass) 
                { sf = (contextEntity as IClass).GetAssignedSourceFiles().FirstOrDefault(); }
                else if (contextEntity is SourceFile) 
                { sf = contextEntity as SourceFile; }

                if (sf == null) 
                { throw new Exception(string.Format("'{0}' is not contained in any source file.",((IClass)contextEntity).Name)); }

                // The model under the file's compilation unit is rebuilt from the client's tree
                // before the code page is updated and the file is stamped. The stamp taken
                // afterwards is the one reported back, so it is later than every change this call
                // made.
                LCServer.ReverseEngineering(session, LanguageElementType.COMPILATION_UNIT, sf, language, (inputViewData as CodeFileInfoData).SyntaxTreeView.SyntaxTree);

                // Code files keep the code page as Int64. It is assigned only when it differs from
                // the stored value.
                Int64 codePage = (inputViewData as CodeFileInfoData).CodePage;
                if (sf.CodePage != codePage)
                { sf.CodePage = codePage; }

                sf.SetTimeStamp();

                // Only AbsolutePath and the new stamp are returned. The client is expected to pair
                // this entry with its own file by path.
                outputCodeFileInfoData.Add(new CodeFileInfoData()
                {
                    AbsolutePath = (inputViewData as CodeFileInfoData).AbsolutePath,
                    RepositoryTimeStamp = sf.TimeStamp
                });
            }
            else if (inputViewData is TextFileInfoData && contextEntity is SourceFile) 
            {
                if (contextEntity is SourceFile)
                {
                    SourceFile sf = contextEntity as SourceFile;

                    // The text path casts the incoming code page to int before comparing it with
                    // the stored value, unlike the Int64 used by the code path.
                    int codePage = (int)(inputViewData as TextFileInfoData).CodePage;
                    if (codePage != sf.CodePage)
                    { sf.CodePage = codePage; }

                    // The Body named code is created on demand with Index 0. ReverseFiles uses the
                    // same get-or-create step, and the readers above look up the same literal
                    // name.
                    INamedCode namedCode = sf.GetNamedCode("Body");
                    if(namedCode == null)
                    {
                        namedCode = sf.CreateNamedCode("Body");
                        namedCode.Index = 0;
                    }
                    String content = (inputViewData as TextFileInfoData).Content;
                    // The text is assigned only when it differs. The file is still stamped below
                    // either way, so saving unchanged text still advances the timestamp.
                    if(content != namedCode.String)
                    { namedCode.String = content; }
                    
                    sf.SetTimeStamp();
                    
                    outputTextFileInfoData.Add(new TextFileInfoData()
                    {
                        AbsolutePath = (inputViewData as TextFileInfoData).AbsolutePath,
                        RepositoryTimeStamp = sf.TimeStamp
                    });
                }
            } 

            return new FileInfoContainerViewData()
            {
                CodeFileInfos = outputCodeFileInfoData,
                TextFileInfos = outputTextFileInfoData
            };
        }

        /// <summary>
        /// A two-step round trip for a code file. LCServer.Synchronize merges the client's tree
        /// with the repository and returns a tree, the session is flushed, and then
        /// LCServer.GetMddInfo annotates that returned tree before it is sent back with the file's
        /// code page. The first input item must be a CodeFileInfoData, or the cast fails. A context
        /// that is neither a class nor a source file returns an output whose SyntaxTreeView holds
        /// no tree.
        /// </summary>
        public ViewData SynchronizeSyntaxTree(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) 
        {

            // The output is created before the argument check. An early exception therefore leaves
            // nothing behind except this unused object.
            CodeFileInfoData outputCodeFileInfoData = new CodeFileInfoData();
            outputCodeFileInfoData.SyntaxTreeView = new SyntaxTreeViewData();

            if (inputViewDatas == null) 
            { throw new ArgumentNullException("inputViewDatas"); }

            ViewData inputViewData = inputViewDatas.FirstOrDefault();
            ILanguage language = LC.GetLanguage(((IElement)contextEntity).GetAssignedLanguage());
            if (contextEntity is IClass) 
            {
                SourceFile sf = ((IClass)contextEntity).GetAssignedSourceFiles().FirstOrDefault();
                if (sf == null) 
                { throw new Exception(string.Format("'{0}' is not contained in any source file.",((IClass)contextEntity).Name)); }

                // For a class the synchronization runs against its first assigned source file, not
                // the class, so the whole compilation unit containing the class is merged.
                outputCodeFileInfoData.SyntaxTreeView.SyntaxTree = 
                    (List<object>)LCServer.Synchronize(
                        session,
                        LanguageElementType.COMPILATION_UNIT,
                        sf,
                        language,
                        ((CodeFileInfoData)inputViewData).SyntaxTreeView.SyntaxTree);

                // This flush sits between the two LCServer calls, so the pending changes from
                // Synchronize reach the database before GetMddInfo runs. Keep that order if the
                // calls are moved.
                session.Flush();

                // GetMddInfo receives the tree Synchronize just returned, not the client's input
                // tree, and its result replaces the field.
                outputCodeFileInfoData.SyntaxTreeView.SyntaxTree = 
                    (List<object>)LCServer.GetMddInfo(
                        LanguageElementType.COMPILATION_UNIT,
                        sf,
                        language,
                        outputCodeFileInfoData.SyntaxTreeView.SyntaxTree);

                outputCodeFileInfoData.CodePage = sf.CodePage;
            }
            else if (contextEntity is SourceFile) 
            {
                outputCodeFileInfoData.SyntaxTreeView.SyntaxTree = 
                    (List<object>)LCServer.Synchronize(
                        session, 
                        LanguageElementType.COMPILATION_UNIT, 
                        contextEntity, 
                        language,
                        ((CodeFileInfoData)inputViewData).SyntaxTreeView.SyntaxTree);

                session.Flush();

                outputCodeFileInfoData.SyntaxTreeView.SyntaxTree = 
                    (List<object>)LCServer.GetMddInfo(
                        LanguageElementType.COMPILATION_UNIT,
                        contextEntity,
                        language,
                        outputCodeFileInfoData.SyntaxTreeView.SyntaxTree);

                outputCodeFileInfoData.CodePage = (contextEntity as SourceFile).CodePage;
            }

            return outputCodeFileInfoData;
        }

        /// <summary>
        /// A read-only counterpart of the second step of SynchronizeSyntaxTree: it asks
        /// LCServer.GetMddInfo to annotate a tree the client sends, without synchronizing or
        /// flushing. The first input item must be a SyntaxTreeViewData rather than a
        /// CodeFileInfoData. An empty list makes the cast yield null, and reading SyntaxTree from
        /// it then throws.
        /// </summary>
        public ViewData GetMddInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) 
        {

            SyntaxTreeViewData outputSyntaxTreeViewData = new SyntaxTreeViewData();

            if (inputViewDatas == null) 
            { throw new ArgumentNullException("inputViewDatas"); }

            ILanguage language = LC.GetLanguage(((IElement)contextEntity).GetAssignedLanguage());
            // A class is again mapped to its first source file. A context of any other type
            // returns an empty SyntaxTreeViewData.
            if (contextEntity is IClass) 
            {
                SourceFile sf = ((IClass)contextEntity).GetAssignedSourceFiles().FirstOrDefault();
                if(sf == null) 
                { throw new Exception(string.Format("'{0}' is not contained in any source file.",((IClass)contextEntity).Name)); }

                outputSyntaxTreeViewData.SyntaxTree = 
                    (List<object>)LCServer.GetMddInfo(
                        LanguageElementType.COMPILATION_UNIT,
                        sf,
                        language,
                        ((SyntaxTreeViewData)inputViewDatas.FirstOrDefault()).SyntaxTree);
            }
            else if (contextEntity is SourceFile) 
            {
                outputSyntaxTreeViewData.SyntaxTree = 
                    (List<object>)LCServer.GetMddInfo(
                        LanguageElementType.COMPILATION_UNIT,
                        contextEntity,
                        language,
                        ((SyntaxTreeViewData)inputViewDatas.FirstOrDefault()).SyntaxTree);
            }

            return outputSyntaxTreeViewData;
        }

        /// <summary>
        /// Removes every binary file and source file under packageToClear whose built path is
        /// missing from the matching keep set, then recurses into each sub-package. Paths are the
        /// parent path, plus the sub-package names added level by level, plus name and extension
        /// property, for example Path.Combine("Bin", "Lib" + ".dll"). Keys must be formatted
        /// exactly like the ones ClearComponentBinFolder builds, because HashSet&lt;string&gt;
        /// compares with the default ordinal, case-sensitive comparer. Packages themselves are
        /// never removed, only the files in them.
        /// </summary>
        private static void ClearFolderRecursive(IPackage packageToClear, string packageModelPath, HashSet<string> binaryFilePaths, HashSet<string> sourceFilePaths) 
        {
            // Binary files are checked only against binaryFilePaths and source files only against
            // sourceFilePaths. A file listed in the wrong set is removed.
            foreach (var binaryFile in packageToClear.BinaryFiles) 
            {
                string extension = binaryFile.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                string path = Path.Combine(packageModelPath, binaryFile.Name + extension);
                if (!binaryFilePaths.Contains(path))
                { binaryFile.Remove(); }
            }

            foreach (var sourceFile in packageToClear.SourceFiles) 
            {
                string extension = sourceFile.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                string path = Path.Combine(packageModelPath, sourceFile.Name + extension);
                if (!sourceFilePaths.Contains(path))
                { sourceFile.Remove(); }
            }

            foreach (var subPackage in packageToClear.Packages) 
            {
                // Each recursion level extends the path with the sub-package name, so a file two
                // levels down is compared as Path.Combine(Path.Combine(root, a), b) plus its file
                // name.
                ClearFolderRecursive(subPackage, Path.Combine(packageModelPath, subPackage.Name), binaryFilePaths, sourceFilePaths);
            }
        }

        /// <summary>
        /// Prunes the one child of the context package whose name equals
        /// RELATIVE_COMPONENT_BINARY_PATH. Files listed in the first input container are kept, and
        /// every other source or binary file below that child is removed. If no such child exists,
        /// nothing happens and null is returned. More than one such child is an error. The method
        /// returns null in every non-throwing case.
        /// </summary>
        public ViewData ClearComponentBinFolder(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas == null) { throw new ArgumentNullException("notDeleteViewDatas"); }
            if (contextEntity == null) { throw new ArgumentNullException("contextEntity"); }

            // The first input item must be a FileInfoContainerViewData. All three of its
            // collections are enumerated below, so a null CodeFileInfos, TextFileInfos or
            // BinaryFileInfos fails at its foreach.
            FileInfoContainerViewData notDeleteViewDatas = inputViewDatas.FirstOrDefault() as FileInfoContainerViewData;
            if (notDeleteViewDatas == null) { throw new ArgumentException("FileInfoContainerViewData as type of first listelement is expected.", "notDeleteViewDatas"); }

            IPackage package = contextEntity as IPackage;
            if (package == null) { throw new ArgumentException("ClearFolder as not a package as context."); }

            // Only direct children are matched, by exact name. The binary folder must sit
            // immediately under the context package.
            IPackage[] subPackages = package.Packages.Where<IPackage>((IPackage p) => p.Name == UtilsComponent.Constants.MSBuild.PATH.RELATIVE_COMPONENT_BINARY_PATH).ToArray<IPackage>();
            if (subPackages.Length > 1)
            { throw new Exception(string.Format("package {0} has more than one {1}-package", package.Name, UtilsComponent.Constants.MSBuild.PATH.RELATIVE_COMPONENT_BINARY_PATH)); }
            if (subPackages.Length == 0)
            { return null; }
            
            // Code and text infos both go into the source set and binary infos into the binary
            // set, mirroring the two loops in ClearFolderRecursive.
            var binaryFilePaths = new HashSet<string>();
            var sourceFilePaths = new HashSet<string>();
            foreach (var sourceFileInfo in notDeleteViewDatas.CodeFileInfos.Items) 
            {
                // Each key is RelativePath combined with Name plus Extension. To match,
                // RelativePath must use the same form as the model path ClearFolderRecursive
                // starts from, subPackages[0].GetModelPath(), extended by the sub-package names.
                sourceFilePaths.Add(Path.Combine(sourceFileInfo.RelativePath, sourceFileInfo.Name + sourceFileInfo.Extension));
            }
            foreach (var sourceFileInfo in notDeleteViewDatas.TextFileInfos.Items) 
            {
                sourceFilePaths.Add(Path.Combine(sourceFileInfo.RelativePath, sourceFileInfo.Name + sourceFileInfo.Extension));
            }
            foreach (var binaryFileInfo in notDeleteViewDatas.BinaryFileInfos.Items) 
            {
                binaryFilePaths.Add(Path.Combine(binaryFileInfo.RelativePath, binaryFileInfo.Name + binaryFileInfo.Extension));
            }

            // The walk starts at the binary-folder package itself. Files sitting directly in the
            // context package, outside that child, are never touched.
            ClearFolderRecursive(subPackages[0], subPackages[0].GetModelPath(), binaryFilePaths, sourceFilePaths);

            return null;
        }

        /// <summary>
        /// Imports a batch of files from disk into the model under the context package. For each
        /// input item it works out a folder path relative to the package, walks or creates the
        /// matching chain of sub-packages, and checks ReverseAllowed for the item's stereotype. It
        /// then stores code files by reverse-engineering their syntax tree into a source file, text
        /// files as the Body named code, and binaries as a BinaryFile. Every stored file is
        /// reported in the output with its model path, and source files also with their new
        /// timestamp. Items refused by ReverseAllowed are skipped without a report.
        /// </summary>
        public ViewData ReverseFiles(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas == null) { throw new ArgumentNullException("inputViewDatas"); }
            if (contextEntity == null) { throw new ArgumentNullException("contextEntity"); }

            IPackage package = contextEntity as IPackage;
            if (package == null) { throw new ArgumentException("ReverseFiles as not a package as context."); }

            FileInfoContainerViewData outputData = new FileInfoContainerViewData();
            outputData.CodeFileInfos = new ViewDataCollection<CodeFileInfoData>();
            outputData.TextFileInfos = new ViewDataCollection<TextFileInfoData>();
            outputData.BinaryFileInfos = new ViewDataCollection<BinaryFileInfoData>();

            Project project = session.GetProject();
            // A package without an assigned language is accepted and leaves language null. Text
            // and binary items still import, and only a code item then fails at the check inside
            // the loop.
            string packageLanguage = package.GetAssignedLanguage();
            ILanguage language = string.IsNullOrEmpty(packageLanguage)
                ? null
                : LC.GetLanguage(packageLanguage);
            // The package's disk path is the first reference used below to turn an absolute file
            // path into a folder path relative to the package.
            string referencePath = package.GetPath();

            // The input is copied into a list so each slot can be overwritten at the end of its
            // iteration without touching the caller's sequence.
            List<ViewData> inputViewDataList = inputViewDatas.ToList();
            for (int j = 0; j < inputViewDataList.Count; j++)
            {
                string absolutePath;
                string name;
                string extension;
                string stereotype;
                string absoluteFilePath;
                SyntaxTreeViewData syntaxTreeView = null;
                string content = null;
                byte[] contentAsBinary = null;
                Int64 codePage = 0;

                // The item type decides which one of syntaxTreeView, content or contentAsBinary is
                // set, and that in turn picks the storage branch below. A code item with a null
                // SyntaxTreeView, a text item with null Content or a binary item with null Content
                // reaches none of the branches and is not stored. A null item or an unsupported
                // type throws and ends the batch at that item.
                if (inputViewDataList[j] is CodeFileInfoData) 
                {
                    var codeFileInfo = inputViewDataList[j] as CodeFileInfoData;
                    stereotype = codeFileInfo.StereotypeName;
                    absolutePath = codeFileInfo.AbsolutePath;
                    name = codeFileInfo.Name;
                    extension = codeFileInfo.Extension;
                    absoluteFilePath = Path.Combine(codeFileInfo.AbsolutePath, codeFileInfo.Name + codeFileInfo.Extension);
                    syntaxTreeView = codeFileInfo.SyntaxTreeView;
                    codePage = codeFileInfo.CodePage;
                }
                else if (inputViewDataList[j] is TextFileInfoData) 
                {
                    var txtFileInfo = inputViewDataList[j] as TextFileInfoData;
                    stereotype = txtFileInfo.StereotypeName;
                    absolutePath = txtFileInfo.AbsolutePath;
                    name = txtFileInfo.Name;
                    extension = txtFileInfo.Extension;
                    absoluteFilePath = Path.Combine(txtFileInfo.AbsolutePath, txtFileInfo.Name + txtFileInfo.Extension);
                    content = txtFileInfo.Content;
                    codePage = txtFileInfo.CodePage;
                }
                else if (inputViewDataList[j] is BinaryFileInfoData) 
                {
                    var binFileInfo = (inputViewDataList[j] as BinaryFileInfoData);
                    stereotype = binFileInfo.StereotypeName;
                    absolutePath = binFileInfo.AbsolutePath;
                    name = binFileInfo.Name;
                    extension = binFileInfo.Extension;
                    absoluteFilePath = Path.Combine(binFileInfo.AbsolutePath, binFileInfo.Name + binFileInfo.Extension);
                    contentAsBinary = binFileInfo.Content;
                }
                else if (inputViewDataList[j] == null)
                {   throw new ArgumentException("InputViewDatas must not contain null-pointers.", "inputViewDatas"); }
                else
                {   throw new ArgumentException(string.Format("ViewData of type '{0}' not supported.", inputViewDataList[j].GetType().FullName), "inputViewDatas"); }
                
                // The first attempt takes the file's directory and, if it starts with the
                // package's disk path, keeps the remainder. For example, package path D:\Work\App
                // and file D:\Work\App\Ui\Main.cs give \Ui. StartsWith compares characters as
                // given, so a different casing of the same folder falls through to the second
                // attempt.
                string relativePath;
                if (Path.GetDirectoryName(absoluteFilePath).StartsWith(referencePath))
                {   relativePath = Path.GetDirectoryName(absoluteFilePath).Substring(referencePath.Length); }
                else
                {
                    // The fallback searches for the package's model path anywhere in the full file
                    // path and keeps what follows it, minus the file name. For example, model path
                    // App and file X:\copy\App\Ui\Main.cs give \Ui. IndexOf takes the first
                    // occurrence. If neither attempt matches, the empty result places the file
                    // directly in the context package.
                    string modelPath = package.GetModelPath();
                    if (absoluteFilePath.Contains(modelPath))
                    {
                        int startIndex = absoluteFilePath.IndexOf(modelPath) + modelPath.Length;
                        relativePath = Path.GetDirectoryName(absoluteFilePath.Substring(startIndex, absoluteFilePath.Length - startIndex));
                    }
                    else
                    {   relativePath = string.Empty; }
                }

                IPackage destinationPackage;
                if (string.IsNullOrEmpty(relativePath))
                {   destinationPackage = package;   }
                else
                {
                    // Splitting on backslash with empty entries dropped turns \Ui\Forms into Ui
                    // and Forms, and forward slashes are not split. Each level is fetched or
                    // created under the previous one. Every package on the chain, existing or new,
                    // ends up with no assigned language and with IsRelativePath set.
                    var pathParts = relativePath.Split(new char[]{'\\'}, StringSplitOptions.RemoveEmptyEntries).ToList();
                    destinationPackage = package;
                    foreach (string packageName in pathParts)
                    {
                        destinationPackage = destinationPackage.GetOrCreatePackage(session, packageName, packageName, TypeScope.TYPE_GLOBAL);
                        if (destinationPackage.AssignedLanguage != null) { destinationPackage.AssignedLanguage = null; }
                        if (!destinationPackage.IsRelativePath) { destinationPackage.IsRelativePath = true; }
                    }
                }

                // The permission check uses the destination package, so for build files it is that
                // package's enclosing project package whose flag counts.
                if (ReverseAllowed(session, project, stereotype, destinationPackage))
                {
                    // The stereotype is resolved through the destination package's project. A name
                    // unknown there aborts the batch, and files stored by earlier iterations are
                    // not undone here.
                    IStereoType stereoType = destinationPackage.GetProject().GetStereoTypeByName(session, stereotype);
                    if (stereoType == null)
                    { throw new Exception(string.Format("Stereotype '{0}' not found.", stereotype)); }

                    string fileName = Path.GetFileName(absoluteFilePath);
                    // The file name is shortened by the length of the stereotype's default
                    // Extension, not the item's own Extension, and the characters are not
                    // compared. Main.designer.cs with a stereotype extension of .cs gives
                    // Main.designer. A stereotype extension longer than the file name makes
                    // Substring throw ArgumentOutOfRangeException.
                    string stereotypeExtension = stereoType.GetPropertyTypeByName("Extension").DefaultValue.ValueAsString;
                    string filenameWithoutExtension = fileName.Substring(0, fileName.Length - stereotypeExtension.Length);
                    // When more than one payload is set, the syntax tree takes priority over text,
                    // and text over binary content. In practice only one is set, because each
                    // input type fills exactly one.
                    if(syntaxTreeView != null) 
                    {
                        if(language == null)
                        { throw new Exception("Codefile found but no language is specified!"); }
                        // An existing source file is reused when name and stereotype name both
                        // match in the destination package, so re-importing the same file updates
                        // it instead of adding a duplicate.
                        SourceFile sf = GetOrCreateSourceFile(session, destinationPackage, stereotype, filenameWithoutExtension, project);
                        IList<object> syntaxTree = syntaxTreeView.SyntaxTree;
                        // The tree replaces the model content of the compilation unit. The code
                        // page is set and the file stamped only afterwards, so the reported stamp
                        // covers this import.
                        LCServer.ReverseEngineering(session, LanguageElementType.COMPILATION_UNIT, sf, language, syntaxTree);
                        if (sf.CodePage != codePage)
                        { sf.CodePage = codePage; }
                        sf.SetTimeStamp();
                        // The output pairs the model path with the client's own absolute path,
                        // name and extension so the caller can match each result to its input
                        // item.
                        outputData.CodeFileInfos.Add(new CodeFileInfoData()
                            {
                                RelativePath = sf.GetModelPath(),
                                AbsolutePath = absolutePath,
                                Name = name,
                                Extension = extension,
                                RepositoryTimeStamp = sf.TimeStamp
                            });
                    }
                    else if(content != null)
                    {
                        SourceFile sf = GetOrCreateSourceFile(session, destinationPackage, stereotype, filenameWithoutExtension, project);
                        INamedCode namedCode = sf.GetNamedCode("Body");
                        if (namedCode == null) 
                        {
                            namedCode = sf.CreateNamedCode("Body");
                            namedCode.Index = 0;
                        }
                        // Unlike SetCodeOrTextFileInfo, the text is assigned without a comparison.
                        // An import always rewrites the Body even when the text is unchanged.
                        namedCode.String = content;
                        if(sf.CodePage != codePage)
                        {   sf.CodePage = codePage; }
                        sf.SetTimeStamp();
                        outputData.TextFileInfos.Add(new TextFileInfoData()
                            {
                                RelativePath = sf.GetModelPath(),
                                AbsolutePath = absolutePath,
                                Name = name,
                                Extension = extension,
                                RepositoryTimeStamp = sf.TimeStamp
                            });
                    }
                    else if(contentAsBinary != null) 
                    {
                        // Binary content is replaced on an existing match or stored in a new
                        // BinaryFile. Binary outputs carry no RepositoryTimeStamp.
                        BinaryFile bf = CreateOrUpdateBinaryFile(session, destinationPackage, stereotype, filenameWithoutExtension, project, contentAsBinary);
                        outputData.BinaryFileInfos.Add(new BinaryFileInfoData()
                            {
                                RelativePath = bf.GetModelPath(),
                                AbsolutePath = absolutePath,
                                Name = name,
                                Extension = extension
                            });
                    }
                    inputViewDataList[j] = null;
                }
            }

            return outputData;
        }

        /// <summary>
        /// A build-file stereotype, meaning BUILD_FILE or any stereotype derived from it, is
        /// allowed only when the package has an enclosing project package whose
        /// USE_EXISTING_PROJECTFILE property is true. Every other stereotype is allowed
        /// unconditionally. Example: a C# build file under a project package with the flag false is
        /// refused, so ReverseFiles skips it.
        /// </summary>
        private static bool ReverseAllowed(RiaSession session, Project project, string fileStereoTypeName, IPackage currentPackage)
        {
            if (project.GetStereoTypeByName(session, fileStereoTypeName).IsStereotypeOrSubStereotypeOf(UtilsComponent.Constants.MSBuild.STEREOTYPE.BUILD_FILE))
            {
                IPackage projectPackage = currentPackage.GetProjectPackage();
                return projectPackage != null && projectPackage.GetPropertyValueAsBool(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.USE_EXISTING_PROJECTFILE);
            }
            return true;
        }

        /// <summary>
        /// Looks for a source file directly in parentPackage whose name and stereotype name both
        /// equal the arguments, using ordinal, case-sensitive string.Equals. Otherwise it creates
        /// one, sets owner, name and stereotype, and registers it with SaveOrUpdate. Because the
        /// key includes the stereotype name, the same name under another stereotype produces a
        /// second file.
        /// </summary>
        private static SourceFile GetOrCreateSourceFile(RiaSession session, IPackage parentPackage, string fileStereoTypeName, string fileNameWithoutExtension, Project project)
        {
            SourceFile foundSourceFile = parentPackage.SourceFiles.FirstOrDefault(sf => sf.Name.Equals(fileNameWithoutExtension) && sf.StereoType.Name.Equals(fileStereoTypeName));
            if (foundSourceFile == null)
            {
                IStereoType fileStereoType = project.GetStereoTypeByName(session, fileStereoTypeName);
                SourceFile sourceFile = new SourceFile();
                sourceFile.Owner = parentPackage;
                sourceFile.Name = fileNameWithoutExtension;
                sourceFile.StereoType = fileStereoType;
                foundSourceFile = sourceFile;
                session.SaveOrUpdate(foundSourceFile);
            }
            return foundSourceFile;
        }

        /// <summary>
        /// Applies the same name and stereotype-name match as GetOrCreateSourceFile but never
        /// creates anything, returning null when nothing matches, which GetFileMergeInfo treats as
        /// "no repository copy".
        /// </summary>
        private static SourceFile GetSourceFile(IPackage parentPackage, string fileStereoTypeName, string fileNameWithoutExtension, Project system)
        {
            SourceFile foundSourceFile = parentPackage.SourceFiles.FirstOrDefault(sf => sf.Name.Equals(fileNameWithoutExtension) && sf.StereoType.Name.Equals(fileStereoTypeName));
            return foundSourceFile;
        }

        /// <summary>
        /// Uses the same name and stereotype-name key as the source-file lookup. An existing binary
        /// file gets its Content replaced wholesale, a new one is created with it, and both paths
        /// call SaveOrUpdate, so the caller always gets a persisted entity back.
        /// </summary>
        private static BinaryFile CreateOrUpdateBinaryFile(RiaSession session, IPackage parentPackage, string fileStereoTypeName, string fileNameWithoutExtension, Project project, byte[] contentAsBinary) 
        {
            BinaryFile foundBinaryFile = parentPackage.BinaryFiles.FirstOrDefault(bf => bf.Name.Equals(fileNameWithoutExtension) && bf.StereoType.Name.Equals(fileStereoTypeName));
            if(foundBinaryFile == null) 
            {
                IStereoType fileStereoType = project.GetStereoTypeByName(session, fileStereoTypeName);
                BinaryFile binaryFile = new BinaryFile();
                binaryFile.Owner = parentPackage;
                binaryFile.Name = fileNameWithoutExtension;
                binaryFile.StereoType = fileStereoType;
                binaryFile.Content = contentAsBinary;
                foundBinaryFile = binaryFile;
                session.SaveOrUpdate(foundBinaryFile);
            }
            else 
            {
                foundBinaryFile.Content = contentAsBinary;
                session.SaveOrUpdate(foundBinaryFile);
            }
            return foundBinaryFile;
        }

        /// <summary>
        /// Lists the file kinds a client may offer for import. Every selectable sub-stereotype of
        /// FILE in the project context is listed, except build-file stereotypes, each with its
        /// default extension, whether it is parsed (code-file) and whether it is binary. When the
        /// context element has USE_EXISTING_PROJECTFILE set, one build-file entry is appended and
        /// marked neither parsed nor binary. A selectable sub-stereotype without a default
        /// extension throws and aborts the whole list.
        /// </summary>
        public ViewData GetSourceFileInfos(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) 
        {

            Project project = session.GetProject();
            IStereoType stereoTypeBinaryFile = project.GetStereoTypeByName(session, UtilsComponent.Constants.STEREOTYPE.FILE);
            if (stereoTypeBinaryFile == null) 
            { throw new Exception(string.Format("stereotype {0} not found",UtilsComponent.Constants.STEREOTYPE.FILE)); }

            SourceFileInfoListViewData outputViewData = new SourceFileInfoListViewData();
            outputViewData.SourceFileInfoViews = new ViewDataCollection<SourceFileInfoViewData>();
            // Only stereotypes flagged Selectable are offered. Build files are filtered out here
            // and can come back only through the project-file branch below.
            foreach(IStereoType subType in stereoTypeBinaryFile.GetAllSubStereoTypesForContext(session, project).Where(st => st.Selectable))
            {
                if(!subType.IsStereotypeOrSubStereotypeOf(UtilsComponent.Constants.MSBuild.STEREOTYPE.BUILD_FILE))
                {
                    // The default extension of the property type on the stereotype is used, not a
                    // value on any file, since no file exists yet at this point.
                    string extension = subType.GetPropertyTypeDefaultValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION);
                    if(string.IsNullOrEmpty(extension))
                    { throw new Exception(string.Format("property Extension on stereotype {0} not found or has no value.",subType.Name)); }

                    SourceFileInfoViewData viewData = new SourceFileInfoViewData()
                    {
                        StereotypeName = subType.Name,
                        Extension = extension,
                        Parse = subType.IsStereotypeOrSubStereotypeOf(UtilsComponent.Constants.STEREOTYPE.CODE_FILE),
                        Binary = subType.IsStereotypeOrSubStereotypeOf(UtilsComponent.Constants.STEREOTYPE.BINARY_FILE)
                    };
                    outputViewData.SourceFileInfoViews.Add(viewData);
                }
            }

            // A null or non-element context skips the build-file entry entirely, so the returned
            // list then holds only the selectable file kinds.
            IElement element = contextEntity as IElement;
            if(element != null && element.GetPropertyValueAsBool(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.USE_EXISTING_PROJECTFILE)) 
            {
                IStereoType stereoType;
                // The project stereotype is compared by exact name, so only that stereotype
                // selects the VB.NET build file. Any other project, including a derived
                // stereotype, gets the C# build file.
                if(element.StereoType.Name == UtilsComponent.Constants.MSBuild.STEREOTYPE.VB_NET_PROJECT)
                {
                    stereoType = project.GetStereoTypeByName(session, UtilsComponent.Constants.MSBuild.STEREOTYPE.VB_NET_BUILD_FILE);
                    if (stereoType == null)
                    {   throw new Exception(string.Format("Cannot use existing project file, because stereotype '{0}' does not exist.", UtilsComponent.Constants.MSBuild.STEREOTYPE.VB_NET_BUILD_FILE));   }
                }
                else
                {
                    stereoType = project.GetStereoTypeByName(session, UtilsComponent.Constants.MSBuild.STEREOTYPE.CSHARP_BUILD_FILE);
                    if (stereoType == null)
                    {   throw new Exception(string.Format("Cannot use existing project file, because stereotype '{0}' does not exist.", UtilsComponent.Constants.MSBuild.STEREOTYPE.CSHARP_BUILD_FILE));   }
                }
                // The build-file entry's extension is not checked for emptiness, unlike the
                // entries in the loop above.
                SourceFileInfoViewData viewData = new SourceFileInfoViewData()
                {
                    StereotypeName = stereoType.Name,
                    Extension = stereoType.GetPropertyTypeDefaultValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION),
                    Parse = false,
                    Binary = false
                };
                outputViewData.SourceFileInfoViews.Add(viewData);
            }
            return outputViewData;
        }

        /// <summary>
        /// Returns path, extension and parse flag for the first source file of a class, or for a
        /// source file itself. A class without a source file, or any other context, yields null
        /// rather than an exception. The extension is passed through as read, even when empty.
        /// </summary>
        public ViewData GetSourceFilePath(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            SourceFile sourceFile = null;
            if (contextEntity is IClass) 
            { sourceFile = (contextEntity as IClass).GetAssignedSourceFiles().FirstOrDefault(); }
            else if (contextEntity is SourceFile) 
            { sourceFile = (SourceFile)contextEntity; }

            if (sourceFile != null)
            {
                return new SourceFileInfoViewData()
                {
                    Path = sourceFile.GetPath(),
                    Extension = sourceFile.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION),
                    Parse = sourceFile.StereoType.IsStereotypeOrSubStereotypeOf(UtilsComponent.Constants.STEREOTYPE.CODE_FILE),
                };
            }
            return null;
        }

        /// <summary>
        /// For a package context, builds one syntax tree per entry in package.SourceFiles, all with
        /// the package's language, without descending into package.Packages. Any other context
        /// returns an empty list. Each tree comes with the file's path and code page so the client
        /// can map it back to disk.
        /// </summary>
        public ViewData GetSyntaxTreeList(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            SyntaxTreeListViewData result = new SyntaxTreeListViewData();
            result.SyntaxTreeViews = new ViewDataCollection<SyntaxTreeViewData>();

            DateTime repositoryTimeStamp;
            string assignedLanguage;
            ILanguage syntaxTreeLanguage;
            if(contextEntity is IPackage)
            {
                IPackage package = (IPackage)contextEntity;

                assignedLanguage = package.GetAssignedLanguage();
                syntaxTreeLanguage = LC.GetLanguage(assignedLanguage);

                foreach(SourceFile sf in package.SourceFiles)
                {
                    // ConstructTreeAsList uses the same element type and PrepareSynchronize option
                    // as the ConstructCode calls above, so these trees are in the form
                    // SynchronizeSyntaxTree later expects back.
                    List<object> syntaxTree = (List<object>)LCServer.ConstructTreeAsList(
                        LanguageElementType.COMPILATION_UNIT,
                        sf,
                        syntaxTreeLanguage,
                        TreeWalkerConstructOptions.PrepareSynchronize,
                        true,
                        out repositoryTimeStamp);

                    result.SyntaxTreeViews.Add(new SyntaxTreeViewData()
                    {
                        AssignedLanguage = assignedLanguage,
                        SyntaxTree = syntaxTree,
                        SourceFileInfoView = new SourceFileInfoViewData()
                        {
                            Path = sf.GetPath(),
                            CodePage = sf.CodePage
                        }
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Reports which files the client holds a stale copy of. The client sends file infos
        /// carrying the RepositoryTimeStamp it last received, and each file's current value comes
        /// from GetRepositoryTimeStamp. A fresh GetCodeOrTextFileInfo result is returned only when
        /// the repository value is strictly later; equal stamps mean up to date. A file or class
        /// context expects exactly one input item, while a package context matches any number of
        /// items by path, name and stereotype.
        /// </summary>
        public ViewData GetFileMergeInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewDataCollection<CodeFileInfoData> retCodeInfos = new ViewDataCollection<CodeFileInfoData>();
            ViewDataCollection<TextFileInfoData> retTextInfos = new ViewDataCollection<TextFileInfoData>();

            //codefile,file
            if(contextEntity is SourceFile || contextEntity is IClass)
            {
                if(inputViewDatas == null || inputViewDatas.Count() != 1)
                { throw new ArgumentException("List of inputViewDatas must contain exactly item."); }
                // A class with no source file gives null here, which GetRepositoryTimeStamp
                // rejects with ArgumentNullException.
                SourceFile sf = (contextEntity as SourceFile) ?? (contextEntity as IClass).GetAssignedSourceFiles().FirstOrDefault();
                DateTime repositoryTimeStamp = GetRepositoryTimeStamp(session, sf);
                if (inputViewDatas.First() is CodeFileInfoData)
                {
                    CodeFileInfoData inputCodeFileInfoData = inputViewDatas.First() as CodeFileInfoData;
                    // CompareTo greater than zero means the repository changed after the client's
                    // copy. For example, repository 10:07 against client 10:05 triggers a refresh,
                    // while 10:05 against 10:05 does not.
                    if (repositoryTimeStamp.CompareTo(inputCodeFileInfoData.RepositoryTimeStamp) > 0)
                    {
                        // The refresh is built from contextEntity, so a class context goes through
                        // the class branch of GetCodeOrTextFileInfo and also fills SyntaxTreeView.
                        retCodeInfos.Add(GetCodeOrTextFileInfo(session, contextEntity, null, filter) as CodeFileInfoData);
                    }
                }
                else if (inputViewDatas.First() is TextFileInfoData)
                {
                    TextFileInfoData inputTextFileInfoData = inputViewDatas.First() as TextFileInfoData;
                    if (repositoryTimeStamp.CompareTo(inputTextFileInfoData.RepositoryTimeStamp) > 0)
                    {
                        retTextInfos.Add(GetCodeOrTextFileInfo(session, contextEntity, null, filter) as TextFileInfoData);
                    }
                }
                else 
                {throw new ArgumentException("First InputViewData must describe a code file or a text file."); }
                
            }
            else if (contextEntity is IPackage) 
            {
                // In the package branch every input item is resolved independently. Items that are
                // neither code nor text infos are skipped rather than rejected.
                Project project = session.GetProject();
                IPackage package = contextEntity as IPackage;
                string referencePath = package.GetPath();
                foreach (var inputData in inputViewDatas) 
                {
                    string absolutePath = null;
                    string name = null;
                    string stereotypeName = null;
                    DateTime repositoryTimeStamp;
                    string extension;
                    if(inputData is CodeFileInfoData)
                    {
                        CodeFileInfoData inputCodeFileInfoData = inputData as CodeFileInfoData;
                        absolutePath = inputCodeFileInfoData.AbsolutePath;
                        name = inputCodeFileInfoData.Name;
                        extension = inputCodeFileInfoData.Extension;
                        stereotypeName = inputCodeFileInfoData.StereotypeName;
                        repositoryTimeStamp = inputCodeFileInfoData.RepositoryTimeStamp;
                    }
                    else if (inputData is TextFileInfoData)
                    {
                        TextFileInfoData inputTextFileInfoData = inputData as TextFileInfoData;
                        absolutePath = inputTextFileInfoData.AbsolutePath;
                        name = inputTextFileInfoData.Name;
                        extension = inputTextFileInfoData.Extension;
                        stereotypeName = inputTextFileInfoData.StereotypeName;
                        repositoryTimeStamp = inputTextFileInfoData.RepositoryTimeStamp;
                    }
                    else { continue; }

                    string relativePath;
                    // Uses the same two-step relative-path rule as ReverseFiles, except that the
                    // item's AbsolutePath is used as the folder directly, so no file name is
                    // stripped. For example, package path D:\Work\App and AbsolutePath
                    // D:\Work\App\Ui give \Ui.
                    if (absolutePath.StartsWith(referencePath))
                    {   relativePath = absolutePath.Substring(referencePath.Length); }
                    else
                    {
                        string modelPath = package.GetModelPath();
                        if (absolutePath.Contains(modelPath))
                        {
                            int startIndex = absolutePath.IndexOf(modelPath) + modelPath.Length;
                            relativePath = absolutePath.Substring(startIndex, absolutePath.Length - startIndex);
                        }
                        else
                        {   relativePath = string.Empty; }
                    }

                    IPackage subPackage;
                    if (string.IsNullOrEmpty(relativePath))
                    {   subPackage = package;   }
                    else
                    {
                        // The package chain is only looked up, never created. A level that does
                        // not exist stops the walk with null, and the item is then skipped
                        // silently.
                        var pathParts = relativePath.Split(new char[]{'\\'}, StringSplitOptions.RemoveEmptyEntries).ToList();
                        subPackage = package;
                        foreach (var packageName in pathParts)
                        {
                            subPackage = subPackage.GetPackage(session, packageName, packageName);
                            if (subPackage == null)
                            {   break; }
                        }
                    }

                    if (subPackage != null)
                    {
                        // An unknown stereotype name throws even though the following lookup only
                        // compares names, so a single bad item fails the whole request.
                        if (subPackage.GetProject().GetStereoTypeByName(session, stereotypeName) == null)
                        {   throw new Exception(string.Format("Stereotype '{0}' not found.", stereotypeName));  }
                        // The file is matched by the item's Name and stereotype name inside the
                        // resolved package. An item with no repository counterpart produces no
                        // entry.
                        SourceFile sourceFile = GetSourceFile(subPackage, stereotypeName, name, project);
                        if (sourceFile != null) 
                        {
                            DateTime timestampRepo = GetRepositoryTimeStamp(session, sourceFile);
                            // Same strict later-than rule as the single-file branch. The item's
                            // type, not the file's stereotype, decides which output collection
                            // receives the refreshed info.
                            if(timestampRepo.CompareTo(repositoryTimeStamp) > 0) 
                            {
                                if(inputData is CodeFileInfoData)
                                { retCodeInfos.Add(GetCodeOrTextFileInfo(session, sourceFile, null, filter) as CodeFileInfoData); }
                                else if(inputData is TextFileInfoData)
                                { retTextInfos.Add(GetCodeOrTextFileInfo(session, sourceFile, null, filter) as TextFileInfoData); }
                            }
                        }
                    }
                }
            }

            return new FileInfoContainerViewData()
            {
                CodeFileInfos = retCodeInfos,
                TextFileInfos = retTextInfos
            };
        }

        /// <summary>
        /// Computes the newest timestamp in any repository content that makes up a source file: the
        /// file itself, its Code and each of its named codes, each uninterpreted text field, and
        /// each file item together with the element behind it, through one of four helpers. An item
        /// whose element is not a class, delegate, enumeration or uninterpreted text field throws,
        /// which aborts the whole merge check.
        /// </summary>
        private DateTime GetRepositoryTimeStamp(RiaSession session, SourceFile sourceFile)
        {
            if (sourceFile == null) 
            {throw new ArgumentNullException("sourceFile"); }

            // The search starts from DateTime.MinValue marked UTC, so any real stamp wins.
            // DateTime.CompareTo compares ticks only and ignores Kind, so the UTC mark does not
            // affect any comparison here.
            DateTime result = new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc);
            if (result.CompareTo(sourceFile.TimeStamp) < 0) 
            { result = sourceFile.TimeStamp; }
            if (sourceFile.Code != null && result.CompareTo(sourceFile.Code.TimeStamp) < 0) 
            { result = sourceFile.Code.TimeStamp; }
            // Every named code of the Code is scanned, not only Body, so a change to any named
            // code marks the file stale.
            if (sourceFile.Code != null)
            {
                foreach (INamedCode nc in sourceFile.Code.NamedCodes)
                {
                    if (result.CompareTo(nc.TimeStamp) < 0) 
                    { result = nc.TimeStamp; }
                }
            }
            foreach (IUninterpretedTextField uninterpretedTextField in sourceFile.UninterpretedTextFields)
            {
                if (result.CompareTo(uninterpretedTextField.TimeStamp) < 0) 
                { result = uninterpretedTextField.TimeStamp; }
            }
            // Each item contributes its own stamp and then its element's, so a change to the item
            // link itself also counts.
            foreach (var sourceFileItem in sourceFile.SourceFileItems)
            {
                if (result.CompareTo(sourceFileItem.TimeStamp) < 0) 
                { result = sourceFileItem.TimeStamp; }
                // The four helpers below each run their own SQL query, so a file with many items
                // costs one query per item, and more for classes with embedded classes.
                if (sourceFileItem.Element is IClass)
                {
                    IClass cls = sourceFileItem.Element as IClass;
                    DateTime timeStampClass = GetClassTimeStamp(session, cls);
                    if (result.CompareTo(timeStampClass) < 0)
                    { result = timeStampClass; }
                }
                else if (sourceFileItem.Element is IDelegate)
                {
                    IDelegate _delegate = sourceFileItem.Element as IDelegate;
                    DateTime timeStampClass = GetDelegateTimeStamp(session, _delegate);
                    if (result.CompareTo(timeStampClass) < 0)
                    { result = timeStampClass; }
                }
                else if (sourceFileItem.Element is IEnumeration)
                {
                    IEnumeration enumeration = sourceFileItem.Element as IEnumeration;
                    DateTime timeStampClass = GetEnumerationTimeStamp(session, enumeration);
                    if (result.CompareTo(timeStampClass) < 0)
                    { result = timeStampClass; }
                }
                else if (sourceFileItem.Element is IUninterpretedTextField)
                {
                    IUninterpretedTextField utf = sourceFileItem.Element as IUninterpretedTextField;
                    DateTime timeStampClass = GetUtfTimeStamp(session, utf);
                    if (result.CompareTo(timeStampClass) < 0)
                    { result = timeStampClass; }
                }
                else { throw new Exception(string.Format("File item is of unsupported type '{0}'. File name is '{1}'.", sourceFileItem.Element.GetType().Name, sourceFile.Name)); }                
            }
            return result;
        }

        /// <summary>
        /// Runs one native SQL query that returns the latest stamp among the class row and the rows
        /// owned by it: attributes, events, uninterpreted text fields, methods with their
        /// parameters and type parameters, properties with their parameters, delegates with
        /// parameters, enumerations with values, generalisations and type parameters. It then
        /// recurses into EmbeddedClasses and keeps the latest result overall.
        /// </summary>
        private DateTime GetClassTimeStamp(RiaSession session, IClass cls)
        {
            // inprecise, excludes reference and code changes of generalisations and type parameters with owner-class "cls"
            // as context
            StringBuilder sb = new StringBuilder();
            // The nested CASE picks, per joined row, the greatest of the e, c, nc and ep
            // timestamps, and the "or ... is null" tests let another value win where an outer join
            // left a column NULL. MAX then takes the largest over all rows. Example: e=10:05,
            // c=NULL, nc=10:07, ep=10:03 passes the first test (ep older) and the second (c null),
            // fails the innermost (nc newer), and yields 10:07.
            sb.AppendLine("select");
            sb.AppendLine("max(");
            sb.AppendLine("  case");
            sb.AppendLine("  when e.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when e.timestamp > c.timestamp or c.timestamp is null then");
            sb.AppendLine("      case");
            sb.AppendLine("      when e.timestamp > nc.timestamp or nc.timestamp is null then e.timestamp");
            sb.AppendLine("      else nc.timestamp");
            sb.AppendLine("      end");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when c.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when nc.timestamp > ep.timestamp or ep.timestamp is null then nc.timestamp");
            sb.AppendLine("  else ep.timestamp");
            sb.AppendLine("  end");
            sb.AppendLine(") as timestamp");
            // The inner union lists the class and each owned element as id plus timestamp, and
            // UNION drops duplicate rows. Each row is then outer-joined to its code, that code's
            // named codes and its position row, so one element can produce several rows, one per
            // named code.
            sb.AppendLine("from (");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e where e.ielementid = :ElementID");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, iattribute a");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = a.iattributeid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, iclassevent ce");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = ce.iclasseventid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, iuninterpretedtextfield utf");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = utf.iuninterpretedtextfieldid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, imethod m");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = m.imethodid");
            sb.AppendLine("  union");
            sb.AppendLine("  select pe.ielementid, pe.timestamp from ielement e, imethod m, ielement pe, iparameter p");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = m.imethodid");
            sb.AppendLine("    and m.imethodid = pe.ownerid");
            sb.AppendLine("    and pe.ielementid = p.iparameterid");
            sb.AppendLine("  union");
            sb.AppendLine("  select tpe.ielementid, tpe.timestamp from ielement e, imethod m, ielement tpe, typeparameter tp");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = m.imethodid");
            sb.AppendLine("    and m.imethodid = tpe.ownerid");
            sb.AppendLine("    and tpe.ielementid = tp.typeparameterid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, iclassproperty cp");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = cp.iclasspropertyid");
            sb.AppendLine("  union");
            sb.AppendLine("  select pe.ielementid, pe.timestamp from ielement e, iclassproperty cp, ielement pe, iparameter p");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = cp.iclasspropertyid");
            sb.AppendLine("    and cp.iclasspropertyid = pe.ownerid");
            sb.AppendLine("    and pe.ielementid = p.iparameterid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, idelegate d");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = d.idelegateid");
            sb.AppendLine("  union");
            sb.AppendLine("  select ee.ielementid, ee.timestamp from ielement e, idelegate d, ielement ee, iparameter p");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = d.idelegateid");
            sb.AppendLine("    and d.idelegateid = ee.ownerid");
            sb.AppendLine("    and ee.ielementid = p.iparameterid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, ienumeration en");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = en.ienumerationid");
            sb.AppendLine("  union");
            sb.AppendLine("  select ee.ielementid, ee.timestamp from ielement e, ienumeration en, ielement ee, ienumerationvalue ev");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = en.ienumerationid");
            sb.AppendLine("    and en.ienumerationid = ee.ownerid");
            sb.AppendLine("    and ee.ielementid = ev.ienumerationvalueid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, igeneralisation g");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = g.igeneralisationid");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, typeparameter tp");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = tp.typeparameterid");
            sb.AppendLine(") e");
            sb.AppendLine("left outer join icode c on (e.ielementid = c.elementid)");
            sb.AppendLine("left outer join inamedcode nc on (c.icodeid = nc.codeid)");
            sb.AppendLine("left outer join elementposition ep on (e.ielementid = ep.elementid)");

            // The SQL goes directly to the NHibernate ISession behind the platform session, so
            // this cast requires an NHibernateSession. The element id is bound as a named
            // parameter, not concatenated into the text.
            NHibernate.ISQLQuery query = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession.CreateSQLQuery(sb.ToString());
            query.SetParameter<long>("ElementID", cls.Id);

            System.Collections.IList result = EntityService.ExecuteSQLQuery(session, query);

            DateTime timeStamp;
            // When the result list is empty, its first value is null or it is not a DateTime, the
            // cast or index throws and the catch falls back to DateTime.MinValue marked UTC, the
            // same floor GetRepositoryTimeStamp starts from.
            try
            { timeStamp = (DateTime)result[0]; }
            catch
            { timeStamp = new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc); }

            // Embedded classes are not covered by the query, so each one is handled by a recursive
            // call with its own query. The query count grows with the number of nested classes.
            foreach (IClass embeddedClass in cls.EmbeddedClasses)
            {
                DateTime embeddedClassTimeStamp = GetClassTimeStamp(session, embeddedClass);
                if (timeStamp.CompareTo(embeddedClassTimeStamp) < 0) 
                { timeStamp = embeddedClassTimeStamp; }
            }

            return timeStamp;
        }

        /// <summary>
        /// Uses the same CASE and MAX selection as GetClassTimeStamp, applied to the delegate row
        /// and the parameter rows it owns, with the same fallback to UTC MinValue and no recursion.
        /// </summary>
        private DateTime GetDelegateTimeStamp(RiaSession session, IDelegate _delegate)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select");
            sb.AppendLine("max(");
            sb.AppendLine("  case");
            sb.AppendLine("  when e.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when e.timestamp > c.timestamp or c.timestamp is null then");
            sb.AppendLine("      case");
            sb.AppendLine("      when e.timestamp > nc.timestamp or nc.timestamp is null then e.timestamp");
            sb.AppendLine("      else nc.timestamp");
            sb.AppendLine("      end");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when c.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when nc.timestamp > ep.timestamp or ep.timestamp is null then nc.timestamp");
            sb.AppendLine("  else ep.timestamp");
            sb.AppendLine("  end");
            sb.AppendLine(") as timestamp");

            sb.AppendLine("from (");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e where e.ielementid = :ElementID");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, iparameter p");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = p.iparameterid");
            sb.AppendLine(") e");
            sb.AppendLine("left outer join icode c on (e.ielementid = c.elementid)");
            sb.AppendLine("left outer join inamedcode nc on (c.icodeid = nc.codeid)");
            sb.AppendLine("left outer join elementposition ep on (e.ielementid = ep.elementid)");

            NHibernate.ISQLQuery query = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession.CreateSQLQuery(sb.ToString());
            query.SetParameter<long>("ElementID", _delegate.Id);

            System.Collections.IList result = EntityService.ExecuteSQLQuery(session, query);

            // Any failure to read a DateTime from the first row returns the UTC MinValue floor, so
            // a delegate with no readable stamp never raises the file's timestamp.
            try
            { return (DateTime)result[0]; }
            catch
            { return new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc); }
        }

        /// <summary>
        /// Uses the same CASE and MAX selection, applied to the enumeration row and the
        /// enumeration-value rows it owns, falling back to UTC MinValue when no DateTime comes
        /// back.
        /// </summary>
        private DateTime GetEnumerationTimeStamp(RiaSession session, IEnumeration enumeration)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select");
            sb.AppendLine("max(");
            sb.AppendLine("  case");
            sb.AppendLine("  when e.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when e.timestamp > c.timestamp or c.timestamp is null then");
            sb.AppendLine("      case");
            sb.AppendLine("      when e.timestamp > nc.timestamp or nc.timestamp is null then e.timestamp");
            sb.AppendLine("      else nc.timestamp");
            sb.AppendLine("      end");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when c.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when nc.timestamp > ep.timestamp or ep.timestamp is null then nc.timestamp");
            sb.AppendLine("  else ep.timestamp");
            sb.AppendLine("  end");
            sb.AppendLine(") as timestamp");
            sb.AppendLine("from (");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e where e.ielementid = :ElementID");
            sb.AppendLine("  union");
            sb.AppendLine("  select e.ielementid, e.timestamp from ielement e, ienumerationvalue ev");
            sb.AppendLine("    where e.ownerid = :ElementID");
            sb.AppendLine("    and e.ielementid = ev.ienumerationvalueid");
            sb.AppendLine(") e");
            sb.AppendLine("left outer join icode c on (e.ielementid = c.elementid)");
            sb.AppendLine("left outer join inamedcode nc on (c.icodeid = nc.codeid)");
            sb.AppendLine("left outer join elementposition ep on (e.ielementid = ep.elementid)");

            NHibernate.ISQLQuery query = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession.CreateSQLQuery(sb.ToString());
            query.SetParameter<long>("ElementID", enumeration.Id);

            System.Collections.IList result = EntityService.ExecuteSQLQuery(session, query);

            try
            { return (DateTime)result[0]; }
            catch
            { return new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc); }
        }

        /// <summary>
        /// Covers only the single field: there is no union, and the where clause limits the outer
        /// joins to that element's own code, named codes and position row.
        /// </summary>
        private DateTime GetUtfTimeStamp(RiaSession session, IUninterpretedTextField utf)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select");
            sb.AppendLine("max(");
            sb.AppendLine("  case");
            sb.AppendLine("  when e.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when e.timestamp > c.timestamp or c.timestamp is null then");
            sb.AppendLine("      case");
            sb.AppendLine("      when e.timestamp > nc.timestamp or nc.timestamp is null then e.timestamp");
            sb.AppendLine("      else nc.timestamp");
            sb.AppendLine("      end");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when c.timestamp > ep.timestamp or ep.timestamp is null then");
            sb.AppendLine("    case");
            sb.AppendLine("    when c.timestamp > nc.timestamp or nc.timestamp is null then c.timestamp");
            sb.AppendLine("    else nc.timestamp");
            sb.AppendLine("    end");
            sb.AppendLine("  when nc.timestamp > ep.timestamp or ep.timestamp is null then nc.timestamp");
            sb.AppendLine("  else ep.timestamp");
            sb.AppendLine("  end");
            sb.AppendLine(") as timestamp");
            sb.AppendLine("from ielement e");
            sb.AppendLine("left outer join icode c on (e.ielementid = c.elementid)");
            sb.AppendLine("left outer join inamedcode nc on (c.icodeid = nc.codeid)");
            sb.AppendLine("left outer join elementposition ep on (e.ielementid = ep.elementid)");
            sb.AppendLine("where e.ielementid = :ElementID");

            NHibernate.ISQLQuery query = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession.CreateSQLQuery(sb.ToString());
            query.SetParameter<long>("ElementID", utf.Id);

            System.Collections.IList result = EntityService.ExecuteSQLQuery(session, query);

            try
            { return (DateTime)result[0]; }
            catch
            { return new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc); }
        }

        /// <summary>
        /// Packs one binary file for the client: the entity id that UpdateBinaryFileContent later
        /// uses to find it, the owning package's disk path, the raw bytes and the extension
        /// property. RelativePath is always empty here. inputViewDatas and filter are not read.
        /// </summary>
        public ViewData GetBinaryFileInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) 
        {

            if (contextEntity == null) 
            { throw new ArgumentNullException("contextEntity"); }

            BinaryFile binaryFile = contextEntity as BinaryFile;
            if (binaryFile == null) 
            { throw new ArgumentException("Expected was instance of binary file.", "contextEntity"); }

            IPackage package = binaryFile.Package;
            return new BinaryFileInfoData()
            {
                EntityId = EntityService.GetEntityId(session, binaryFile),
                AbsolutePath = package.GetPath(),
                Content = binaryFile.Content,
                Extension = binaryFile.GetPropertyValueAsString(UtilsComponent.Constants.MSBuild.PROPERTY_TYPE.EXTENSION),
                Name = binaryFile.Name,
                RelativePath = "",
                StereotypeName = binaryFile.Name
            };
        }
        /// <summary>
        /// Writes client bytes back to the binary file named by EntityId in the first input item,
        /// which must be a BinaryFileInfoData. When no entity is found for that id, a
        /// MultiUserException of kind EntityDeleted is thrown; otherwise Content is replaced
        /// wholesale and SaveOrUpdate is called. The result is always null.
        /// </summary>
        public ViewData UpdateBinaryFileContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) 
        {
            BinaryFileInfoData binaryFileInfoData = (inputViewDatas != null 
                ? inputViewDatas.FirstOrDefault()
                : null) as BinaryFileInfoData;
            if (binaryFileInfoData == null) 
            { throw new ArgumentException("Binary file info not defined.", "inputViewDatas"); }
            
            // The target is found only by the id sent back from GetBinaryFileInfo. The context
            // entity is not used here.
            BinaryFile binaryFile = EntityService.QueryEntity<BinaryFile>(session, binaryFileInfoData.EntityId);
            if (binaryFile == null) 
            { throw new MultiUserException(MultiUserExceptionKind.EntityDeleted); }

            binaryFile.Content = binaryFileInfoData.Content;
            session.SaveOrUpdate(binaryFile);
            return null;
        }
    }
}
