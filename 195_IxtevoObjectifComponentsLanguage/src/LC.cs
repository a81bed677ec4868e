using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAssemblyService;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
using TypeInfo = Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Facade for specific language services
    /// </summary>
    public static class LC
    {
        #region Basic services, constants & defines

        /// <summary>
        /// Bind all available language components and languages available for it to the appropriate dictionaries
        /// </summary>
        static LC()
        {
            // Components and languages are discovered once per process, when LC is first used.
            LoadLanguagesAndLanguageComponents();
        }

        /// <summary>
        /// TestMethod to force class initialization
        /// </summary>
        public static void ForceInitialize() { }

        private static readonly object _loadedComponentsLockObject = new object();
        private static readonly IDictionary<string, ILanguageComponent> _loadedComponents = new Dictionary<string, ILanguageComponent>();
        private static readonly object _availableLanguagesLockObject = new object();
        private static readonly IDictionary<string, string> _availableLanguages = new Dictionary<string, string>();

        private static void LoadLanguagesAndLanguageComponents()
        {
            lock (_loadedComponentsLockObject)
            {
                lock (_availableLanguagesLockObject)
                {
                    // Only exported, non-abstract classes that implement one of the three
                    // interfaces are returned.
                    var exportedInterfacesAndClasses = AssemblyReader.GetExportedNonAbstractClasses(new Type[] { typeof(ILanguageComponent), typeof(ILanguage), typeof(ILanguageComponentsServerWrapper) }, AssemblySearchOption.ApplicationDirectory);
                    // If several server wrapper types exist only the first is created; if none
                    // exists, GetLanguageComponentsServerWrapper throws.
                    TypeInfo lcServerWrapperTypeInfo = exportedInterfacesAndClasses.FirstOrDefault(ti => typeof(ILanguageComponentsServerWrapper).IsAssignableFrom(ti.Type));
                    if (lcServerWrapperTypeInfo != null)
                        _lcServerWrapper = (ILanguageComponentsServerWrapper)Activator.CreateInstance(lcServerWrapperTypeInfo.Type);
                    var lcs = exportedInterfacesAndClasses.Where(ti => typeof(ILanguageComponent).IsAssignableFrom(ti.Type));
                    var languages = exportedInterfacesAndClasses.Where(ti => typeof(ILanguage).IsAssignableFrom(ti.Type));

                    foreach (TypeInfo lcType in lcs)
                    {
                        LanguageComponentNameAttribute lcName = (LanguageComponentNameAttribute)lcType.Type.GetCustomAttributes(typeof(LanguageComponentNameAttribute), false).FirstOrDefault();
                        if (lcName != null)
                        {
                            // Add throws on a duplicate component name, which then fails the
                            // static constructor and makes LC unusable for the process.
                            _loadedComponents.Add(lcName.Value, (ILanguageComponent)Activator.CreateInstance(lcType.Type));

                            AvailableLanguagesAttribute availableLanguages = (AvailableLanguagesAttribute)lcType.Type.GetCustomAttributes(typeof(AvailableLanguagesAttribute), false).FirstOrDefault();
                            if (availableLanguages != null)
                            {
                                foreach (TypeInfo lType in languages)
                                {
                                    // Every discovered language class is expected to carry a
                                    // LanguageNameAttribute; one without it makes languageName
                                    // null and the lookup throws.
                                    LanguageNameAttribute languageName = (LanguageNameAttribute)lType.Type.GetCustomAttributes(typeof(LanguageNameAttribute), false).FirstOrDefault();
                                    // Keys are "Component.Language", e.g. "Scripts.Basic"; the
                                    // same language offered by two components gets one key per
                                    // component.
                                    if (availableLanguages.Names.Any(l => l.Equals(languageName.Value)))
                                    { _availableLanguages.Add(String.Format("{0}.{1}", lcName.Value, languageName.Value), languageName.DisplayValue); }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Provide LanguageComponents and Lanuages

        /// <summary>
        /// Retrieve a loaded <see cref="ILanguageComponent"/> instance.
        /// </summary>
        /// <param name="languageComponentName">The name of the language component.</param>
        /// <returns>The <see cref="ILanguageComponent"/> instance.</returns>
        public static ILanguageComponent GetLanguageComponent(string languageComponentName)
        {
            ILanguageComponent component;
            lock (_loadedComponentsLockObject)
            {
                // An unknown name leaves component null.
                _loadedComponents.TryGetValue(languageComponentName, out component);
            }
            return component;
        }

        /// <summary>
        /// Provide an <see cref="ILanguage"/> instance from a fully qualified language name.
        /// </summary>
        /// <param name="fullyQualifiedLanguageName">The fully qualified name of the language.</param>
        /// <returns>The <see cref="ILanguage"/> instance.</returns>
        public static ILanguage GetLanguage(string fullyQualifiedLanguageName)
        {
            // An unknown component name makes GetLanguageComponent return null, so this call
            // throws rather than returning null.
            return GetLanguageComponent(ExtractLanguageComponentName(fullyQualifiedLanguageName)).GetLanguage(ExtractLanguageName(fullyQualifiedLanguageName));
        }

        private static string ExtractLanguageComponentName(string fullyQualifiedLanguageName)
        {
            if (String.IsNullOrEmpty(fullyQualifiedLanguageName))
                throw new Exception("Qualified language name must not be null or empty.");
            // Only the part before the first dot is used; a name without a dot is taken whole as
            // the component name.
            return fullyQualifiedLanguageName.Split(new[] { '.' })[0];
        }

        private static string ExtractLanguageName(string fullyQualifiedLanguageName)
        {
            if (String.IsNullOrEmpty(fullyQualifiedLanguageName))
                throw new Exception("Qualified language name must not be null or empty.");
            string[] splitted = fullyQualifiedLanguageName.Split(new[] { '.' });
            // For "A.B.C" only "B" is returned; for a name without a dot the whole name serves as
            // both component and language name.
            return splitted.Length <= 1 ? splitted[0] : splitted[1];
        }

        /// <summary>
        /// Provide all available <see cref="ILanguage"/> instance.
        /// </summary>
        /// <returns>The key is the fully qualified name, the value is the display name</returns>
        public static IEnumerable<KeyValuePair<string, string>> GetAvailableLanguages()
        {
            lock (_availableLanguagesLockObject)
            {
                // The live dictionary is returned, so the lock only covers handing out the
                // reference, not later enumeration.
                return _availableLanguages;
            }
        }
        #endregion

        #region Extensions

        /// <summary>
        /// Cache of resolved methods, locked on itself for each access.
        /// </summary>
        private static Dictionary<string, MethodInfo> invokedExtensionMethods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Checks the current assembly for an extension method of with given name, type of type to be extended and count of method parameters  
        /// </summary>
        /// <param name="methodName">The name of the potential extension method</param>
        /// <param name="extendedType">The type of object to be extended</param>
        /// <param name="parameters">Optional method parameters</param>
        /// <returns>The value of the called extension method</returns>
        public static object InvokeExtensionMethod(string methodName, Type extendedType, params object[] parameters)
        {
            // create unique extension name
            var extensionName = String.Format("{0}#{1}#{2}", extendedType.ToString(), methodName, parameters != null ? parameters.Count().ToString() : "0");
            // The key includes the parameter count, e.g. "System.String#Foo#2", so overloads
            // differing in arity are cached separately.
            MethodInfo methodInfo = null;

            // check 'already invoked' list
            lock (invokedExtensionMethods)
            {
                if (invokedExtensionMethods.ContainsKey(extensionName))
                    methodInfo = invokedExtensionMethods[extensionName];
            }

            // if unknown method, look for it and add to list
            if (methodInfo == null)
            {
                // parameters.Length throws for null parameters even though the key above allows
                // null; an extension method always has at least the extended argument, so a count
                // of zero finds nothing.
                methodInfo = GetExtensionMethods(typeof(LC).Assembly, extendedType, methodName, parameters.Length).FirstOrDefault();
                if(methodInfo != null)
                    lock (invokedExtensionMethods)
                        invokedExtensionMethods[extensionName] = methodInfo;
            }
            
            // no method found
            if (methodInfo == null)
                throw new Exception(String.Format("Could not find method '{0}' in type '{1}'.", methodName, extendedType));

            // Static method, so the target is null; the first entry of parameters is the extended
            // object.
            return methodInfo.Invoke(null, parameters);
        }

        /// <summary>
        /// Reusable method for iterating over all methods of an assembly.
        /// </summary>
        private static IEnumerable<MethodInfo> GetExtensionMethods(Assembly assembly, Type extendedType, string methodName, int paramCount)
        {
            return assembly.GetTypes()
                .Where(type => type.IsSealed && !type.IsGenericType && !type.IsNested)
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic), (type, method) => new { type, method })
                .Where(l => l.method.IsDefined(typeof(ExtensionAttribute), false))
                .Where(l => l.method.Name == methodName)
                .Where(l => l.method.GetParameters().Length == paramCount)
                .Where(l => l.method.GetParameters()[0].ParameterType == extendedType)
                .Select(l => l.method);
        }
        #endregion

        #region Component services
        private static ILanguageComponentsServerWrapper _lcServerWrapper;

        /// <summary>
        /// Provide the <see cref="ILanguageComponentsServerWrapper"/> instance of the current location.
        /// </summary>
        /// <returns>The <see cref="ILanguageComponentsServerWrapper"/> instance.</returns>
        public static ILanguageComponentsServerWrapper GetLanguageComponentsServerWrapper()
        {
            if (_lcServerWrapper == null)
                throw new Exception("LCServerWrapperTypeInfo cannot be found.");

            return _lcServerWrapper;
        }
        #endregion

        #region Stopwatch services

        private static Dictionary<string, Stopwatch> stopwatches = new Dictionary<string, Stopwatch>();
        private static List<String> history = new List<String>();

        private static Dictionary<string, long> startCount = new Dictionary<string, long>();

        /// <summary>
        /// Starting and stopping are ignored while inactive, but reset, read and clear still act.
        /// </summary>
        private static bool isStopwatchActive = false;
        /// <summary>
        /// set activeness of stopwatch
        /// </summary>
        /// <param name="value"></param>
        public static void StopwatchSetActive(bool value)
        {
            isStopwatchActive = value;
        }
        /// <summary>
        /// Retrieves a stopwatch by given name
        /// </summary>
        /// <param name="swName"></param>
        /// <returns></returns>
        private static Stopwatch StopwatchGet(string swName)
        {
            return stopwatches.ContainsKey(swName) ? stopwatches[swName] : null;
        }

        /// <summary>
        /// clear all stopwatches
        /// </summary>
        public static void StopwatchClearAll()
        {
            stopwatches.Clear();
            history.Clear();
            startCount.Clear();
        }

        /// <summary>
        /// clear stopwatch by given name
        /// </summary>
        /// <param name="swName"></param>
        public static void StopwatchClear(string swName)
        {
            if (stopwatches.ContainsKey(swName))
                stopwatches.Remove(swName);
        }

        /// <summary>
        /// Initalizes a new stopwatch with a new name.
        /// </summary>
        /// <param name="swName">Name of the stopwatch</param>
        public static void StopwatchInit(string swName)
        {
            if (StopwatchGet(swName) == null)
                stopwatches[swName] = new Stopwatch();
        }

        /// <summary>
        /// Start a stopwatch 
        /// </summary>
        /// <param name="swName">Name of the stopwatch</param>
        public static void StopwatchStart(string swName)
        {
            if (!isStopwatchActive)
                return;

            // Stopwatches are created on demand, so starting needs no prior Init.
            StopwatchInit(swName);

            if (!startCount.ContainsKey(swName))
                startCount[swName] = 0;

            // Counts starts per name, whether or not the watch was already running; a repeated
            // Start does not restart timing.
            startCount[swName] ++;

            StopwatchGet(swName).Start();
        }

        /// <summary>
        /// Stop a stopwatch
        /// </summary>
        /// <param name="swName">Name of the stopwatch</param>
        public static void StopwatchStop(string swName)
        {
            StopwatchStop(swName, false);
        }

        /// <summary>
        /// Stop a stopwatch
        /// </summary>
        /// <param name="swName">Name of the stopwatch</param>
        /// <param name="writeElapsedMillisecondsToHistory">If true, the elapsed milliseconds will be added to a history</param>
        public static void StopwatchStop(string swName, bool writeElapsedMillisecondsToHistory)
        {
            if (!isStopwatchActive)
                return;

            // Stopping a name that was never started throws, because StopwatchGet returns null.
            StopwatchGet(swName).Stop();
            if (writeElapsedMillisecondsToHistory)
            { history.Add(string.Format("{0}: {1}ms", swName, StopwatchElapsedMilliseconds(swName))); }
        }

        /// <summary>
        /// reset a stopwatch
        /// </summary>
        /// <param name="swName"></param>
        public static void StopwatchReset(string swName)
        {
            StopwatchInit(swName);
            // Reset stops the watch and sets elapsed time to zero but leaves its start count
            // unchanged.
            StopwatchGet(swName).Reset();
        }

        /// <summary>
        /// Retrieve the elapsed time of a stopwatch in milliseconds
        /// </summary>
        /// <param name="swName"></param>
        /// <returns>Milliseconds elapsed</returns>
        public static long StopwatchElapsedMilliseconds(string swName)
        {
            StopwatchInit(swName);
            return StopwatchGet(swName).ElapsedMilliseconds;
        }

        /// <summary>
        /// write all elapsed stopwatch-times to there file 
        /// </summary>
        /// <param name="filePath">write all elapsed stopwatch-times to there file</param>
        public static void StopwatchWriteToFile(string filePath)
        {
            // A bare file name has no directory part, so nothing is created and the file goes to
            // the current directory.
            if (!String.IsNullOrEmpty(Path.GetDirectoryName(filePath)) && !Directory.Exists(Path.GetDirectoryName(filePath)))
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            // The existing file is overwritten rather than appended to.
            StreamWriter writer = new StreamWriter(filePath, false, Encoding.Default);
            try
            {
                foreach (string name in stopwatches.Keys)
                { writer.WriteLine(string.Format("{0}: {1}ms", name, stopwatches[name].ElapsedMilliseconds)); }

                writer.WriteLine();
                writer.WriteLine("Starts");
                foreach (string name in startCount.Keys)
                { 
                    // Start counts survive StopwatchClear, so a name may appear here without a
                    // timing line above.
                    writer.WriteLine("{0}: {1}", name, startCount[name]); }

                if (history.Count > 0)
                {
                    writer.WriteLine();
                    writer.WriteLine("History");
                    foreach (string line in history)
                    { writer.WriteLine(line); }
                }
            }
            finally { writer.Close(); }
        }
        #endregion

        #region Speech 
        /// <summary>
        /// scans the code for bodies and anonymous codeblocks in a given code repository tree and transfers it to language specific tree structure
        /// </summary>
        /// <param name="treeToBeScanned">The tree of the repository code</param>
        public static void ScanTreeFromRepositoryForBodies(ITree treeToBeScanned, ILanguage language)
        {
            // An explicit stack avoids recursion depth limits on deep trees; children are pushed
            // in reverse so they are visited left to right.
            Stack<ITree> todo = new Stack<ITree>();
            todo.Push(treeToBeScanned);
            while (todo.Count > 0)
            {
                ITree node = todo.Pop();
                if (node.Type == language.GetParserTokenType("TN_CODEBLOCKS"))
                {
                    // Bodies are ordered before anonymous blocks are renamed.
                    ScanCodeblocksFromRepositoryForBodies(new CodeblocksTreeWalker(node, language));
                    ScanCodeblocksFromRepositoryForAnonymousBlocks(new CodeblocksTreeWalker(node, language));
                }

                // Place all our children on the stack.
                for (int i = node.ChildCount - 1; i >= 0; i--)
                { todo.Push(node.GetChild(i)); }
            }
        }

        private static void ScanCodeblocksFromRepositoryForBodies(CodeblocksTreeWalker walker)
        {
            // IMPORTANT: DO NOT INFLUENCE THE ORDER OF BODY, BEFOREBODY AND AFTERBODY!!!

            // get codeblocks
            var codeblocks = walker.Codeblocks;

            // get all bodies
            CodeblockTreeWalker bodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "Body");
            CodeblockTreeWalker beforeBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");
            CodeblockTreeWalker afterBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");

            // if beforeBody exists and is in falso position, relocate it
            if (beforeBodyWalker != null && bodyWalker != null)
            {
                // Each swap invalidates the earlier indices, so the codeblocks are read again
                // after every swap.
                int beforeBodyIndex = codeblocks.IndexOf(beforeBodyWalker);
                int bodyIndex = codeblocks.IndexOf(bodyWalker);

                // The three checks together bring the blocks into the order BeforeBody, Body,
                // AfterBody by swapping their subtrees.
                if (beforeBodyIndex > bodyIndex)
                {
                    TreeWalker.SwapSubTrees(walker.Tree, bodyIndex, beforeBodyIndex);

                    codeblocks = walker.Codeblocks;
                    bodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "Body");
                    beforeBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");
                    afterBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");
                }


            }


            // if beforeBody is behind afterBody, relocate it
            if (beforeBodyWalker != null && afterBodyWalker != null)
            {
                int beforeBodyIndex = codeblocks.IndexOf(beforeBodyWalker);
                int afterBodyIndex = codeblocks.IndexOf(afterBodyWalker);

                if (beforeBodyIndex > afterBodyIndex)
                {
                    TreeWalker.SwapSubTrees(walker.Tree, beforeBodyIndex, afterBodyIndex);

                    codeblocks = walker.Codeblocks;
                    bodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "Body");
                    beforeBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");
                    afterBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");
                }
            }

            // if after body exists and is in falso position, relocate it
            if (bodyWalker != null && afterBodyWalker != null)
            {
                int bodyIndex = codeblocks.IndexOf(bodyWalker);
                int afterBodyIndex = codeblocks.IndexOf(afterBodyWalker);

                if (bodyIndex > afterBodyIndex)
                {
                    TreeWalker.SwapSubTrees(walker.Tree, bodyIndex, afterBodyIndex);

                    codeblocks = walker.Codeblocks;
                    bodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "Body");
                    beforeBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");
                    afterBodyWalker = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");
                }
            }

            // add body if necessary, but only after beforeBody and before afterBody
            if (walker.Codeblocks.Count > 0)
            {
                if (bodyWalker == null && (beforeBodyWalker != null || afterBodyWalker != null))
                {
                    // The inserted Body has no tree node of its own and empty code.
                    CodeblockTreeWalker newBodyWalker = new CodeblockTreeWalker(null, walker.Language);
                    newBodyWalker.Name = "Body";
                    newBodyWalker.Code = String.Empty;
                    var codeBlocks = walker.Codeblocks;
                    // Index 1 assumes BeforeBody is now first, which the swaps above guarantee
                    // relative to the other named blocks.
                    codeBlocks.Insert(beforeBodyWalker != null ? 1 : 0, newBodyWalker);
                    walker.Codeblocks = codeBlocks;
                }
            }

            // unset special codeblock names
            foreach (CodeblockTreeWalker codeblockTreeWalker in walker.Codeblocks)
            {
                // Names are compared ignoring case here, while the lookups above require exact
                // case.
                if ("BeforeBody".Equals(codeblockTreeWalker.Name, StringComparison.OrdinalIgnoreCase) ||
                    "AfterBody".Equals(codeblockTreeWalker.Name, StringComparison.OrdinalIgnoreCase))
                { codeblockTreeWalker.Name = null; }
            }

            // last codeblock Body still to be named BODY, so unset
            if (walker.Codeblocks.Count == 1 && walker.Codeblocks[0].Name == "Body")
            { walker.Codeblocks[0].Name = null; }
        }

        /// <summary>
        /// scans the codeblocks aquired from reposity for anonymous codeblocks to be translated into language specific tree structure
        /// </summary>
        public static void ScanCodeblocksFromRepositoryForAnonymousBlocks(CodeblocksTreeWalker walker)
        {
            // get codeblocks
            var codeblocks = walker.Codeblocks;

            // Rename anonymous codeblocks to nameless
            foreach (CodeblockTreeWalker codeblockTreeWalker in codeblocks)
            {
                // Prefix matching is case-sensitive.
                if ((codeblockTreeWalker.Name != null) && (codeblockTreeWalker.Name.StartsWith("Anonymous_")))
                { codeblockTreeWalker.Name = null; }
            }
        }

        #endregion
    }
}
