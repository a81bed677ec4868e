/*
 * Generates the starter JavaScript files for an extension and stores them as file entities in the
 * session. GenerateStarterFiles creates index.js, response.js and types.js through
 * CreateFileProduct. CreateFileProduct persists each entity, streams into its content the lines
 * yielded by one of the Generate…Lines iterators, and records the size and MD5 checksum. The
 * iterators are lazy, so the text is produced only while CreateFileProduct writes it, including
 * the parameter list read from the extension. The stereotype and initial state resolved in the
 * constructor are shared by every file created. index.js requires the other two files by their
 * relative names, so the names given to CreateFileProduct and the require paths must stay in step.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.CodeGeneration
{
    internal class ExtensionJavascriptCodeGenerator
    {
        /// <summary>
        /// Stereotype of FileProduct, looked up once per generator instance and assigned to every
        /// file this class creates.
        /// </summary>
        private readonly IStereoType _fileProductStereoType;
        /// <summary>
        /// Initial state of that stereotype's state machine in the session's current context, given
        /// to each new file as its starting state.
        /// </summary>
        private readonly IState _fileProductInitialState;

        /// <summary>
        /// Export line templates where {0} takes a suffix, so "Error" yields exports.printError =
        /// printError; and "Message" exports the base function printMessage itself.
        /// </summary>
        private static readonly string PrintMessageExportString = "exports.print{0} = print{0};";
        private static readonly string UpdateSourceAndPrintMessageExportString = "exports.updateSourceAndPrint{0} = updateSourceAndPrint{0};";
        private static readonly string CopySourceAndPrintMessageExportString = "exports.copySourceAndPrint{0} = copySourceAndPrint{0};";

        /// <summary>
        /// Resolves both shared fields from this session's global stereotypes and current context,
        /// and files created later through another session still get these values.
        /// </summary>
        public ExtensionJavascriptCodeGenerator(RiaSession session)
        {
            _fileProductStereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct));
            _fileProductInitialState = _fileProductStereoType.GetContextStateMachine(session, session.GetContext()).GetInitialState();
        }

        /// <summary>
        /// Creates the three starter files, places each in the extension's deployment package,
        /// makes index.js the extension's main script and then saves the extension.
        /// </summary>
        public void GenerateStarterFiles(RiaSession session, DirectoryProduct parentDirectory, Extension contextExtension)
        {
            var indexFile = CreateIndexFile(session);
            indexFile.ParentDirectoryProduct = contextExtension.ExtensionDeploymentPackage;

            var responseUtilsFile = CreateResponseUtilsFile(session);
            responseUtilsFile.ParentDirectoryProduct = contextExtension.ExtensionDeploymentPackage;

            var typeDefinitionFile = CreateTypeDefinitionsFile(session, contextExtension);
            typeDefinitionFile.ParentDirectoryProduct = contextExtension.ExtensionDeploymentPackage;

            // MainScript points at the entry file, whose exports.handler holds the generated
            // handler function.
            contextExtension.MainScript = indexFile;

            session.SaveOrUpdate(contextExtension);
        }

        private FileProduct CreateIndexFile(RiaSession session)
        {
            return CreateFileProduct(session, "index.js", GenerateIndexLines());
        }

        private FileProduct CreateResponseUtilsFile(RiaSession session)
        {
            return CreateFileProduct(session, "response.js", GenerateResponseUtilsLines());
        }

        private FileProduct CreateTypeDefinitionsFile(RiaSession session, Extension contextExtension)
        {
            return CreateFileProduct(session, "types.js", GenerateTypeDefinitionLines(contextExtension));
        }

        /// <summary>
        /// Persists a new FileProduct named name, writes fileContentLines into its content stream
        /// one per line, and then fills in the size and checksum. The entity starts with size 0 and
        /// an empty checksum, and both are replaced once the content exists.
        /// </summary>
        private FileProduct CreateFileProduct(RiaSession session, string name, IEnumerable<string> fileContentLines)
        {
            // One timestamp serves creation, access and modification, so all three are identical
            // on a fresh file.
            DateTime currentDateTime = DateTime.UtcNow;

            FileProduct fileProduct = new FileProduct
            {
                Name = name,
                StereoType = _fileProductStereoType,
                CurrentState = _fileProductInitialState,
                FileCreationDate = currentDateTime,
                FileAccessDate = currentDateTime,
                FileModificationDate = currentDateTime,
                FileSizeInBytes = 0,
                Checksum = string.Empty
            };

            // Save and Flush run before the content stream is requested, so the stream is opened
            // for an entity already written through the session.
            session.Save(fileProduct);
            session.Flush();

            using (Stream fileContent = fileProduct.GetContentFileStream(FileAccess.ReadWrite))
            {
                // Disposing the writer at the end of this block also closes the content stream.
                using (StreamWriter writer = new StreamWriter(fileContent))
                {
                    // Enumerating here drives the lazy generator, so each line is produced just
                    // before it is written, and WriteLine ends every line, the last one included,
                    // with a newline.
                    foreach (string fileContentLine in fileContentLines)
                    {
                        writer.WriteLine(fileContentLine);
                    }

                    // Flush pushes the writer's buffered text into the stream and Seek rewinds it
                    // to the start. Without both, ComputeHash would miss the buffered text or
                    // start reading from the end and hash nothing.
                    writer.Flush();
                    fileContent.Seek(0, SeekOrigin.Begin);

                    using (MD5 md5PM = MD5.Create())
                    {
                        // BitConverter.ToString renders the 16 MD5 bytes as uppercase hex pairs
                        // joined by hyphens, in the form XX-XX-…, which is 47 characters in all.
                        fileProduct.Checksum = BitConverter.ToString(md5PM.ComputeHash(fileContent));
                    }

                    // Length is read after writing, so it counts the encoded bytes including the
                    // newline characters.
                    fileProduct.FileSizeInBytes = fileContent.Length;
                }
            }

            return fileProduct;
        }

        /// <summary>
        /// Lines of index.js: a banner, requires of the response and types modules, and an async
        /// handler(source, params, env) whose body is only commented examples of the return shapes
        /// defined in response.js.
        /// </summary>
        private IEnumerable<string> GenerateIndexLines()
        {
            yield return "// #######################################################################";
            yield return "// #                                                                     #";
            yield return "// #  This file contains the main entry point of the extension function  #";
            yield return "// #                                                                     #";
            yield return "// #######################################################################";
            yield return string.Empty;
            // './response' and './types' resolve to response.js and types.js, which
            // GenerateStarterFiles creates alongside this file, so renaming either file breaks
            // these requires.
            yield return "const Response = require('./response');";
            yield return "const Types = require('./types');";
            yield return string.Empty;
            yield return "/**";
            yield return " * @param {Object} source - The context element on which the extension function is executed with all properties defined by the request schema";
            yield return " * @param {ExtensionParameters} params - An object containing all defined parameters of the extension function";
            yield return " * @param {ExtensionEnvironment} env - An object containing additional properties that belong to the Node.js environment";
            yield return " * @return {Object} A messsage to show, an object to use for an update or an object containing further processing instructions";
            yield return " */";
            // The handler's three parameters match the JSDoc above, where ExtensionParameters and
            // ExtensionEnvironment are the typedefs emitted into types.js.
            yield return "exports.handler = async function(source, params, env) {";
            yield return string.Empty;
            yield return "    // Main Entry Point";
            yield return "    // ToDo: Implement here!";
            yield return string.Empty;
            yield return "    // Update the source for example";
            yield return "    //source.name = 'New name';";
            yield return string.Empty;
            yield return "    //return source; // Update values in the database";
            yield return "    //return 'Any message'; // Show an info in the output window";
            yield return "    //return Response.printMessage('Any message.', Response.MessageType.Warning); // Show a warning in the output window with base function (other options: Response.MessageType.Info, Response.MessageType.Error)";
            yield return "    //return Response.printWarning('Any message.'); // Show a warning in the output window with dedicated function (other options: Response.printInfo, Response.printError)";
            yield return "    //return Response.updateSourceAndPrintMessage(source, 'Any message.', Response.MessageType.Info); // Update values in the database and show an info in the output window with base function (other options: Response.MessageType.Warning, Response.MessageType.Error)";
            yield return "    //return Response.updateSourceAndPrintInfo(source, 'Any message.'); // Update values in the database and show an info in the output window with dedicated function (other options: Response.printError, Response.printWarning)";
            yield return "    //return Response.copySourceAndPrintMessage(source, 'Any message.', Response.MessageType.Info); // Creates a copy of source in the database and show an info in the output window with base function (other options: Response.MessageType.Warning, Response.MessageType.Error)";
            yield return "    //return Response.copySourceAndPrintInfo(source, 'Any message.'); // Creates a copy of source in the database and show an info in the output window with dedicated function (other options: Response.printError, Response.printWarning)";
            yield return "}";
        }

        /// <summary>
        /// Lines of response.js, in order: the MessageType object, a base printMessage with
        /// printError, printInfo and printWarning wrappers, then the two action-list builders with
        /// their per-type wrappers, and finally the exports.
        /// </summary>
        private IEnumerable<string> GenerateResponseUtilsLines()
        {
            yield return "// ##############################################################################";
            yield return "// #                                                                            #";
            yield return "// #  This file contains utility functions to create valid execution responses  #";
            yield return "// #                                                                            #";
            yield return "// ##############################################################################";
            yield return string.Empty;
            yield return "/**";
            yield return " * Defines available message kinds.";
            yield return " */";
            yield return "const MessageType = {";

            // Error and Info are followed by a blank line, while Warning comes last and passes
            // false, so no empty line sits before the closing brace.
            foreach (string line in GenerateMassageTypeEnumValue("Error", true))
            {
                yield return line;
            }

            foreach (string line in GenerateMassageTypeEnumValue("Info", true))
            {
                yield return line;
            }

            foreach (string line in GenerateMassageTypeEnumValue("Warning", false))
            {
                yield return line;
            }

            yield return "};";
            yield return string.Empty;
            yield return "/**";
            yield return " * @param {string} message - The message to display in the output window";
            yield return " * @param {string} type - The message type supporting <info>, <warning> and <error>";
            yield return " * @return {Object} An instance to respond with to show a message in the output window";
            yield return " */";
            // A plain response is a { message, messageType } object, and the action builders below
            // reuse the same shape as the data of a printMessage action.
            yield return "function printMessage(message, type) {";
            yield return "    return {";
            yield return "        message: message,";
            yield return "        messageType: type,";
            yield return "    };";
            yield return "}";
            yield return string.Empty;

            foreach (string line in GeneratePrintContextMessageFunction("Error"))
            {
                yield return line;
            }

            foreach (string line in GeneratePrintContextMessageFunction("Info"))
            {
                yield return line;
            }

            foreach (string line in GeneratePrintContextMessageFunction("Warning"))
            {
                yield return line;
            }

            yield return "/**";
            yield return " * @param {Object} update - The object containing properties with updated values that will be written to the database (taking the response schema into account)";
            yield return " * @param {string} message - The message to display in the output window";
            yield return " * @param {string} type - The message type supporting <info>, <warning> and <error>";
            yield return " * @return {Object} An instance to respond with to update the database and show a message in the output window afterwards";
            yield return " */";
            // Returns two actions in order, updateSource with the given object first and
            // printMessage second, which matches the "afterwards" in the JSDoc.
            yield return "function updateSourceAndPrintMessage(update, message, type) {";
            yield return "    return {";
            yield return "        actions: [";
            yield return "            {";
            yield return "                actionType: 'updateSource',";
            yield return "                data: update,";
            yield return "            },";
            yield return "            {";
            yield return "                actionType: 'printMessage',";
            yield return "                data: {";
            yield return "                    message: message,";
            yield return "                    messageType: type,";
            yield return "                },";
            yield return "            }";
            yield return "        ]";
            yield return "    };";
            yield return "}";
            yield return string.Empty;
            yield return "/**";
            yield return " * @param {Object} copy - The object to copy that will be written to the database (taking the response schema into account)";
            yield return " * @param {string} message - The message to display in the output window";
            yield return " * @param {string} type - The message type supporting <info>, <warning> and <error>";
            yield return " * @return {Object} An instance to respond with to create a copy in the database and show a message in the output window afterwards";
            yield return " */";
            // Same two-action shape as the update builder but with a copySource action, so only
            // actionType differs between the two builders.
            yield return "function copySourceAndPrintMessage(copy, message, type) {";
            yield return "    return {";
            yield return "        actions: [";
            yield return "            {";
            yield return "                actionType: 'copySource',";
            yield return "                data: copy,";
            yield return "            },";
            yield return "            {";
            yield return "                actionType: 'printMessage',";
            yield return "                data: {";
            yield return "                    message: message,";
            yield return "                    messageType: type,";
            yield return "                },";
            yield return "            }";
            yield return "        ]";
            yield return "    };";
            yield return "}";
            yield return string.Empty;

            // Each wrapper passes its own MessageType key, so updateSourceAndPrintInfo(update,
            // message) calls updateSourceAndPrintMessage(update, message, MessageType.Info).
            foreach (string line in GenerateUpdateSourceAndPrintContextMessageFunction("Error"))
            {
                yield return line;
            }

            foreach (string line in GenerateUpdateSourceAndPrintContextMessageFunction("Info"))
            {
                yield return line;
            }

            foreach (string line in GenerateUpdateSourceAndPrintContextMessageFunction("Warning"))
            {
                yield return line;
            }

            foreach (string line in GenerateCopySourceAndPrintContextMessageFunction("Error"))
            {
                yield return line;
            }

            foreach (string line in GenerateCopySourceAndPrintContextMessageFunction("Info"))
            {
                yield return line;
            }

            foreach (string line in GenerateCopySourceAndPrintContextMessageFunction("Warning"))
            {
                yield return line;
            }

            // Each exported name must match a function declared above, because exporting an
            // undeclared name would throw a ReferenceError when response.js loads. The Message
            // suffix exports the three base functions and the other suffixes export their
            // wrappers, twelve functions in all plus MessageType.
            yield return "exports.MessageType = MessageType;";
            yield return string.Format(PrintMessageExportString, "Message");
            yield return string.Format(PrintMessageExportString, "Error");
            yield return string.Format(PrintMessageExportString, "Info");
            yield return string.Format(PrintMessageExportString, "Warning");
            yield return string.Format(UpdateSourceAndPrintMessageExportString, "Message");
            yield return string.Format(UpdateSourceAndPrintMessageExportString, "Error");
            yield return string.Format(UpdateSourceAndPrintMessageExportString, "Info");
            yield return string.Format(UpdateSourceAndPrintMessageExportString, "Warning");
            yield return string.Format(CopySourceAndPrintMessageExportString, "Message");
            yield return string.Format(CopySourceAndPrintMessageExportString, "Error");
            yield return string.Format(CopySourceAndPrintMessageExportString, "Info");
            yield return string.Format(CopySourceAndPrintMessageExportString, "Warning");
        }

        private IEnumerable<string> GenerateMassageTypeEnumValue(string messageType, bool addEmptyLine)
        {
            string lowerCaseMessageType = messageType.ToLowerInvariant();

            yield return "    /**";
            yield return string.Format("     * {0} message.", messageType);
            yield return "     */";
            yield return string.Format("    {0}: \"{1}\",", messageType, lowerCaseMessageType);

            if (addEmptyLine)
            {
                yield return string.Empty;
            }
        }

        private IEnumerable<string> GeneratePrintContextMessageFunction(string messageType)
        {
            string lowerCaseMessageType = messageType.ToLowerInvariant();

            yield return "/**";
            yield return string.Format(" * @param {{string}} message - The {0} message to display in the output window", lowerCaseMessageType);
            yield return " * @return {Object} An instance to respond with to show a message in the output window";
            yield return " */";
            yield return string.Format("function print{0}(message) {{", messageType);
            yield return string.Format("    return printMessage(message, MessageType.{0});", messageType);
            yield return "};";
            yield return string.Empty;
        }

        /// <summary>
        /// Same pattern for updateSourceAndPrintMessage: for "Error" it emits function
        /// updateSourceAndPrintError(update, message), which returns
        /// updateSourceAndPrintMessage(update, message, MessageType.Error).
        /// </summary>
        private IEnumerable<string> GenerateUpdateSourceAndPrintContextMessageFunction(string messageType)
        {
            string lowerCaseMessageType = messageType.ToLowerInvariant();

            yield return "/**";
            yield return " * @param {Object} update - The object containing properties with updated values that will be written to the database (taking the response schema into account)";
            yield return string.Format(" * @param {{string}} message - The {0} message to display in the output window", lowerCaseMessageType);
            yield return " * @return {Object} An instance to respond with to update the database and show a message in the output window afterwards";
            yield return " */";
            yield return string.Format("function updateSourceAndPrint{0}(update, message) {{", messageType);
            yield return string.Format("    return updateSourceAndPrintMessage(update, message, MessageType.{0});", messageType);
            yield return "};";
            yield return string.Empty;
        }

        /// <summary>
        /// Same pattern for copySourceAndPrintMessage, naming the wrapper copySourceAndPrint plus
        /// the type, for example copySourceAndPrintInfo(copy, message).
        /// </summary>
        private IEnumerable<string> GenerateCopySourceAndPrintContextMessageFunction(string messageType)
        {
            string lowerCaseMessageType = messageType.ToLowerInvariant();

            yield return "/**";
            yield return " * @param {Object} copy - The object to copy that will be written to the database (taking the response schema into account)";
            yield return string.Format(" * @param {{string}} message - The {0} message to display in the output window", lowerCaseMessageType);
            yield return " * @return {Object} An instance to respond with to create a copy in the database and show a message in the output window afterwards";
            yield return " */";
            yield return string.Format("function copySourceAndPrint{0}(copy, message) {{", messageType);
            yield return string.Format("    return copySourceAndPrintMessage(copy, message, MessageType.{0});", messageType);
            yield return "};";
            yield return string.Empty;
        }

        private IEnumerable<string> GenerateTypeDefinitionLines(Extension contextExtension)
        {
            yield return "// ########################################################################";
            yield return "// #                                                                      #";
            yield return "// #  This file contains type definitions to provide IntelliSense support  #";
            yield return "// #                                                                      #";
            yield return "// ########################################################################";
            yield return string.Empty;
            yield return "/**";
            yield return " * Info about the handler's execution environment.";
            yield return " * @typedef {Object} ExtensionEnvironment";
            yield return " * @property {string} tempDir - Path to a directory exclusive to this extension function that can be used to generate temporary files which will be deleted after execution.";
            yield return " */";
            yield return string.Empty;
            yield return "/**";
            yield return " * Parameters that have been defined for the extension function.";
            yield return " * @typedef {Object} ExtensionParameters";

            foreach (ExtensionParameter extensionParameter in contextExtension.ExtensionParameters)
            {
                string extensionParameterDescription = extensionParameter.SemanticName;

                // A built-in parameter takes the description of the entry with the same Name from
                // ExtensionParameterService.GetBuiltInParameters(), and First throws
                // InvalidOperationException if no entry matches. Any other parameter keeps its
                // SemanticName.
                if (extensionParameter.IsBuiltIn)
                {
                    extensionParameterDescription = ExtensionParameterService.GetBuiltInParameters().First(builtIn => builtIn.Name == extensionParameter.Name).Description;
                }

                // The triple braces print a literal brace on each side of the type. For example, a
                // Number parameter named count with SemanticName "Item count" becomes " *
                // @property {number} count - Item count."
                yield return string.Format(" * @property {{{0}}} {1} - {2}.", FormatExtensionParameterType(extensionParameter), extensionParameter.Name, extensionParameterDescription);
            }

            yield return " */";
        }

        /// <summary>
        /// Maps a parameter type to a JSDoc type name: Element and File become string, Number
        /// becomes number and Bool becomes boolean.
        /// </summary>
        private string FormatExtensionParameterType(ExtensionParameter extensionParameter)
        {
            switch (extensionParameter.Type)
            {
                case ExtensionParameterType.Element:
                case ExtensionParameterType.File:
                    return "string";
                case ExtensionParameterType.Number:
                    return "number";
                case ExtensionParameterType.Bool:
                    return "boolean";
                // Any other type falls back to JSDoc's any-type "*".
                default:
                    return "*";
            }
        }
    }
}
