/*
 * Checks the context-menu configuration embedded in the client's component assemblies against the
 * client's own types and against the provider's merge. The test reads each component's
 * configuration XML through Cecil. It then merges the documents and computes command
 * availabilities by calling the built assembly's helper and provider methods through reflection.
 * Finally it requires every listed command to name a defined group and a concrete command class.
 * IsCommand walks a Cecil type's base chain looking for the command interface.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Mono.Cecil;
using Xunit;

namespace ClientComponent.Tests
{
    /// <summary>
    /// A right-click shows a command only where 049's ContextMenuConfigurationProvider finds it in the
    /// configuration the client parts embed (ContextMenuConfigurationPath of their ResourceExtension or ConfigurationExtension).
    /// </summary>
    public class ContextMenuConfigurationTests
    {
        /// <summary>
        /// Namespace prefix shared by the helper and provider types fetched by reflection below.
        /// </summary>
        private const string Configuration = "Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration.";

        [Fact]
        public void TheClientPartsListTheirCommandsInDefinedGroupsAndAvailableOnTheirElements()
        {
            var layout = new ClientLayout();
            // Indexes every type of every module by full name. GroupBy with First keeps one entry
            // when the same name appears in several modules, which ToDictionary alone would reject
            // as a duplicate key.
            var types = layout.Modules.SelectMany(m => m.GetTypes()).GroupBy(t => t.FullName).ToDictionary(g => g.Key, g => g.First());

            // A re-implementation of ResourceLoaderBase.LoadExternalConfigurationFromAssembly's filter (Mono can't load the loader's WPF base): it tests nothing of the loader.
            var documents = new Dictionary<string, XmlDocument>();
            foreach (var (_, module) in layout.Components)
            {
                // && binds tighter than ||, so the constructor-argument check applies only to
                // ResourceExtension attributes. Those whose first argument is 2 are skipped, and
                // every ConfigurationExtension attribute is kept.
                foreach (var attribute in module.Assembly.CustomAttributes.Where(a => a.AttributeType.Name == "ConfigurationExtensionAttribute" || a.AttributeType.Name == "ResourceExtensionAttribute" && (int)a.ConstructorArguments[0].Value != 2))
                {
                    // This is null when the attribute sets no path, which makes the resource
                    // filter below match nothing.
                    string path = attribute.Properties.Where(p => p.Name == "ContextMenuConfigurationPath").Select(p => p.Argument.Value as string).FirstOrDefault();
                    // The match is by substring, so a resource name only has to contain the path
                    // somewhere.
                    foreach (var resource in module.Resources.OfType<EmbeddedResource>().Where(r => path != null && r.Name.Contains(path)))
                    {
                        var document = new XmlDocument();
                        document.Load(resource.GetResourceStream());
                        // Keyed by assembly, so a later matching resource from the same assembly
                        // replaces an earlier one and each assembly contributes at most one
                        // document.
                        documents[module.Assembly.FullName] = document;
                    }
                }
            }

            // The provider's own static steps merge them (its GetConfiguration takes them from that loader).
            var uiConfiguration = Assembly.LoadFrom(Path.Combine(layout.Client, "UiConfiguration.dll"));
            var helpers = uiConfiguration.GetType(Configuration + "XmlConfigurationHelpers");
            // Kept as a named array because Invoke writes ref and out results back into it. The
            // join below passes on whatever arguments[0] holds after this call.
            var arguments = new object[] { null, "ContextMenuConfiguration", "ContextMenuGroups" };
            var merged = (XmlDocument)helpers.GetMethod("PrepareResultConfigGroups").Invoke(null, arguments);
            // Picks the non-public overload by name and by its five parameters, since a lookup by
            // name alone could be ambiguous. Afterwards the merged document holds the commands
            // under its groups, which the count check below relies on.
            helpers.GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Single(m => m.Name == "JoinAndSortXmlConfigurations" && m.GetParameters().Length == 5)
                .Invoke(null, new object[] { documents.Values, merged, arguments[0], "ContextMenuCommand", false });
            // Keys join a command's full name and five further parts with '|', the same way the
            // lookups below build them.
            var availability = (IDictionary)uiConfiguration.GetType(Configuration + "ContextMenuConfigurationProvider")
                .GetMethod("GetContextMenuContextAvailabilities", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { documents.Values });

            // Only group names defined in the merged result count as valid targets for a command's
            // Group attribute.
            var groups = new HashSet<string>(merged.SelectNodes("//Group").Cast<XmlElement>().Select(g => g.GetAttribute("Name")));
            var listed = documents.Values.SelectMany(d => d.SelectNodes("//ContextMenuCommand").Cast<XmlElement>()).ToList();
            // Both kinds of fault are collected before asserting, so one failing run lists every
            // command without a group and every name without a concrete command class.
            var problems = listed.Where(c => !groups.Contains(c.GetAttribute("Group"))).Select(c => $"{c.GetAttribute("Name")}: no group {c.GetAttribute("Group")}")
                .Concat(listed.Where(c => !IsCommand(types, c.GetAttribute("Name"))).Select(c => $"{c.GetAttribute("Name")}: no command type of that name"))
                .ToList();
            Assert.True(problems.Count == 0, $"{documents.Count} configurations, {listed.Count} commands, {problems.Count} problems:\n" + string.Join("\n", problems));
            // Each distinct command name must appear exactly once under the merged groups. Fewer
            // means the merge dropped some, and more means duplicates survived.
            Assert.Equal(listed.Select(c => c.GetAttribute("Name")).Distinct().Count(), merged.SelectNodes("//Group/ContextMenuCommand").Count);

            // A package of the system browser's tree (SystemPackageViewModel, an Entity): with no narrower rule the provider's lookup ends at Name|*|*|*|*|Entity.
            const string create = "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands.SystemPackageViewCreateDelegateCommand";
            const string save = "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands.BlockDialogSaveCommand";
            // A missing key reads as null through the non-generic indexer, which fails this
            // comparison with true.
            Assert.Equal(true, availability[create + "|*|*|*|*|Entity"]);
            Assert.True(IsCommand(types, save));
            // The save command is a real command class, yet no availability key of any shape may
            // start with its name.
            Assert.DoesNotContain(availability.Keys.Cast<string>(), k => k.StartsWith(save + "|"));
        }

        /// <summary>A class of the client's, not abstract, that implements IViewModelCommand itself or through a base.</summary>
        private static bool IsCommand(Dictionary<string, TypeDefinition> types, string name)
        {
            // Unknown names and abstract classes are rejected up front. The loop then checks the
            // type itself and each of its bases.
            if (!types.TryGetValue(name, out TypeDefinition type) || type.IsAbstract) return false;
            for (; type != null; )
            {
                // The interface is matched by simple name only, so an interface of that name from
                // any namespace counts.
                if (type.Interfaces.Any(i => i.InterfaceType.Name == "IViewModelCommand")) return true;
                // BaseType is null at the root of the chain, which ends the loop. A base in an
                // assembly the resolver cannot find counts as not a command.
                try { type = type.BaseType?.Resolve(); } catch (AssemblyResolutionException) { return false; }
            }
            return false;
        }
    }
}
