/*
 * Finds the built client next to the test output and reads its assemblies, and every component's
 * Bin assemblies, with Mono.Cecil without loading them into the process. One resolver searches the
 * client folder first and then every Bin folder, so references between those assemblies resolve.
 * Components keeps each component module together with its file path. Modules holds the client's
 * own dll and exe modules followed by the same component modules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Cecil;

namespace ClientComponent.Tests
{
    /// <summary>
    /// The laid-out client (077's LayoutClientParts) read with Mono.Cecil: its folder's assemblies, then its
    /// components' (AvailableComponentsAssemlbies with the client's settings: the Bin folders of Objectif/Components/*).
    /// </summary>
    internal class ClientLayout
    {
        public readonly string Client;
        public readonly List<(string File, ModuleDefinition Module)> Components;
        public readonly List<ModuleDefinition> Modules;

        public ClientLayout()
        {
            var testDirectory = new DirectoryInfo(Path.GetDirectoryName(typeof(ClientLayout).Assembly.Location));
            // Climbs five folders from the test's output folder to the solution level and mirrors
            // the last two folder names. For example, a test folder ending in bin\Debug\x reads
            // the client's bin\Debug\x.
            Client = Path.Combine(testDirectory.Parent.Parent.Parent.Parent.Parent.FullName, "077_IxtevoObjectifComponentsClientCo", "bin", testDirectory.Parent.Name, testDirectory.Name);
            string[] bins = Directory.GetDirectories(Path.Combine(Client, "Objectif", "Components")).Select(d => Path.Combine(d, "Bin")).ToArray();
            var resolver = new DefaultAssemblyResolver();
            foreach (string folder in bins.Prepend(Client)) resolver.AddSearchDirectory(folder);
            // Files that are not managed assemblies throw BadImageFormatException. They become
            // null and are filtered out, while any other read error still fails the constructor.
            Func<string, ModuleDefinition> read = f => { try { return ModuleDefinition.ReadModule(f, new ReaderParameters { AssemblyResolver = resolver }); } catch (BadImageFormatException) { return null; } };
            Components = bins.SelectMany(b => Directory.GetFiles(b, "*.dll")).Select(f => (File: f, Module: read(f))).Where(c => c.Module != null).ToList();
            Modules = Directory.GetFiles(Client, "*.dll").Concat(Directory.GetFiles(Client, "*.exe")).Select(read).Where(m => m != null).Concat(Components.Select(c => c.Module)).ToList();
        }
    }
}
