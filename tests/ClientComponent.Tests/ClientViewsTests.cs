using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Xunit;

namespace ClientComponent.Tests
{
    /// <summary>
    /// At its start the client merges the views into the application's resources (App's own
    /// dictionaries, then XamlResourceLoader.LoadResources over AssemblyReader's component
    /// assemblies), where ViewService (a Window for Show/ShowDialog) and WpfPaneService (an element
    /// that is not a Window for the panes) take them by the view model's type. Mono has no WPF
    /// (PresentationFramework can't load), so the loader can't run here: the test reads what it would
    /// merge from the laid-out client folder instead, the compiled dictionaries' BAML records (each
    /// type key and the element it keys), and checks them against the view-model types that the
    /// client's assemblies open by type (calls that pass a resource key of their own are left out).
    /// </summary>
    public class ClientViewsTests
    {
        private const string Window = "a Window", Element = "a WPF element that is not a Window";
        private static readonly string[] WindowCalls = { "Show", "ShowDialog", "ShowDialogAtPosition" };
        private static readonly string[] PaneCalls = { "OpenBrowserPane", "OpenFloatingPane", "OpenInDocumentContentHost", "OpenNavigationPane", "OpenOutputPane", "OpenPreviewPane", "ReplaceBrowserPane" };
        private static readonly ClientLayout Layout = new ClientLayout();
        private static readonly Dictionary<ModuleDefinition, Dictionary<string, byte[]>> Compiled = new Dictionary<ModuleDefinition, Dictionary<string, byte[]>>();

        [Fact]
        public void EveryViewModelTheClientOpensFindsAViewOfItsKind()
        {
            string client = Layout.Client;
            var components = Layout.Components;
            var modules = Layout.Modules;
            var problems = new List<string>();

            var dictionaries = ApplicationDictionaries(problems);
            // The client loads one assembly of a name (ResourceLoaderBase, XamlResourceLoader, /{assembly};component/ URIs).
            foreach (var shared in components.GroupBy(c => c.Module.Assembly.Name.Name).Where(g => g.Count() > 1))
                problems.Add($"{shared.Key}: {shared.Count()} component assemblies share the name, the client loads one of them ({string.Join(", ", shared.Select(c => c.File.Substring(client.Length)))})");

            // The views: each type key of the merged dictionaries (and of the dictionaries they merge)
            // with the kind of the element it keys.
            var views = new Dictionary<string, string>();
            var bound = new List<(string Key, Node Node, TypeDefinition View)>();
            foreach (var (module, path, data) in Merged(dictionaries, modules))
            {
                if (data == null) { problems.Add(module == null ? $"{path}: its assembly isn't in the client's folders" : $"{module.Name}: no dictionary {path}"); continue; }
                var nodes = ReadTree(data);
                foreach (var (key, view, _, position) in ReadDictionary(data).Where(d => d.Source == null))
                {
                    var viewModule = view.Assembly == module.Assembly.Name.Name ? module : modules.FirstOrDefault(m => m.Assembly.Name.Name == view.Assembly);
                    if (views.ContainsKey(key)) continue;
                    views[key] = view.Assembly == null ? view.Type : KindOf(viewModule?.GetType(view.Type)) ?? $"{view.Type}, which isn't in the client's folders";
                    if (nodes.TryGetValue(position, out Node node)) bound.Add((key, node, view.Assembly == null ? null : viewModule?.GetType(view.Type)));
                }
            }

            // The view-model types opened by type: the producer of each call's view-model argument.
            var opened = new Dictionary<string, HashSet<string>>();
            foreach (var method in modules.Where(m => m.AssemblyReferences.Any(r => r.Name == "RiaViewModel")).SelectMany(m => m.GetTypes()).SelectMany(t => t.Methods).Where(m => m.HasBody))
            {
                var instructions = method.Body.Instructions;
                for (int i = 0; i < instructions.Count; i++)
                {
                    var call = instructions[i].Operand as MethodReference;
                    if (call == null || !(instructions[i].OpCode.Code == Code.Call || instructions[i].OpCode.Code == Code.Callvirt) || !new[] { "IViewService", "ViewService", "IWpfPaneService", "WpfPaneService" }.Contains(call.DeclaringType.Name)) continue;
                    string kind = WindowCalls.Contains(call.Name) ? Window : PaneCalls.Contains(call.Name) ? Element : null;
                    if (kind == null || call.Parameters.Count == 0) continue;
                    MethodDefinition called = null;
                    try { called = call.Resolve(); } catch (AssemblyResolutionException) { }
                    var key = called?.Parameters.FirstOrDefault(p => p.Name == "resourceKey" || p.Name == "alternativeResourceKey");
                    if (key != null && Producer(method, i, call.Parameters.Count - 1 - key.Index)?.OpCode.Code != Code.Ldnull) continue;
                    int argument = call.Name == "ReplaceBrowserPane" ? 1 : 0;
                    var viewModel = TypeOf(method, Producer(method, i, call.Parameters.Count - 1 - argument), 3);
                    TypeDefinition definition = null;
                    try { definition = viewModel?.Resolve(); } catch (AssemblyResolutionException) { }
                    if (definition == null || definition.IsAbstract || definition.IsInterface || viewModel.FullName == call.Parameters[argument].ParameterType.FullName) continue;
                    string name = viewModel.FullName.Replace('/', '+');
                    if (!opened.ContainsKey(name)) opened[name] = new HashSet<string>();
                    opened[name].Add(kind);
                }
            }

            // In a view keyed by a view-model type (the dictionary's element and the XAML its class loads),
            // each binding whose source is the view model names a public member of it.
            // A view class keyed by several view models (its code-behind shows the parts of each) binds the members of any of them.
            int checkedBindings = 0;
            foreach (var (key, node, view) in bound)
            {
                var members = new HashSet<string>();
                foreach (string shown in view == null ? new[] { key } : bound.Where(b => b.View?.FullName == view.FullName).Select(b => b.Key).Distinct())
                    for (var type = modules.Select(m => m.GetType(shown)).FirstOrDefault(t => t != null); type != null; type = Resolve(type.BaseType))
                        members.UnionWith(type.Properties.Where(p => p.GetMethod?.IsPublic == true || p.SetMethod?.IsPublic == true).Select(p => p.Name).Concat(type.Fields.Where(f => f.IsPublic).Select(f => f.Name)));
                string uri = view?.Methods.FirstOrDefault(m => m.Name == "InitializeComponent" && m.HasBody)?.Body.Instructions.Select(x => x.Operand as string).FirstOrDefault(s => s?.Contains(";component/") == true);
                byte[] own = null;
                if (uri != null) Bamls(view.Module).TryGetValue(uri.Substring(uri.IndexOf(";component/") + 11).ToLowerInvariant().Replace(".xaml", ".baml"), out own);
                if (members.Count == 0) { problems.Add($"{view?.Name ?? key}: keyed by {key}, which isn't in the client's folders"); continue; }
                var paths = (own == null ? new[] { node } : new[] { node, ReadTree(own).OrderBy(n => n.Key).First().Value }).SelectMany(Bindings).ToList();
                checkedBindings += paths.Count;
                problems.AddRange(paths.Where(p => !members.Contains(p.Split('.', '[', '/', '(')[0].Trim())).Distinct().Select(p => $"{view?.Name ?? key}: binds {p}, which {key} lacks"));
            }

            foreach (var viewModel in opened.OrderBy(o => o.Key))
            {
                if (!views.TryGetValue(viewModel.Key, out string kind)) problems.Add($"{viewModel.Key}: no view");
                else if (viewModel.Value.Count > 1) problems.Add($"{viewModel.Key}: opened as {Window} and as a pane, its view is {kind}");
                else if (kind != viewModel.Value.Single()) problems.Add($"{viewModel.Key}: the view is {kind}, not {viewModel.Value.Single()}");
            }
            Assert.True(problems.Count == 0 && checkedBindings > 0, $"{opened.Count} view-model types opened, {views.Values.Count(v => v == Window || v == Element)} views registered, {checkedBindings} bindings checked, {problems.Count} problems:\n" + string.Join("\n", problems));
        }

        /// <summary>
        /// 283's EventManager hands an element's events to the state machines its StateMachineCollection lists
        /// (an element of the machine's type, or x:Static prefix:Machine.Member); 390's DiagramHandlerService finds the
        /// diagram add handlers (IDiagramAddHandler) by scan. Any other machine of the client that no laid-out XAML
        /// or configuration names never runs.
        /// </summary>
        [Fact]
        public void EveryHandlerOfTheClientIsNamedByAViewOrAConfiguration()
        {
            // The handlers that fit no view the client has: no view is written for them.
            var fitNoView = new[]
            {
                "Ixtevo.RiaFramework.RiaViewModel.Handler.KeyboardStateMachine", // empty (only the base's Escape cancel), with no adapter of its own
            };
            // The elements' types, x:Static members' types (by name) and the dictionaries' type keys (298's adapters are keyed by their machine).
            var bamls = Layout.Modules.SelectMany(m => Bamls(m).Values).ToList();
            var named = new HashSet<string>(bamls.SelectMany(b => ReadTree(b).Values).SelectMany(n => n.Values.Select(v => v.Value as string).Where(v => v?.Contains(':') == true).Select(v => v.Split(':').Last().Split('.')[0]).Append(n.TypeName))
                .Concat(bamls.SelectMany(b => ReadDictionary(b).Select(d => d.Key))));
            string configurations = string.Concat(Layout.Modules.SelectMany(m => m.Resources.OfType<EmbeddedResource>()).Where(r => r.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)).Select(r => new StreamReader(r.GetResourceStream()).ReadToEnd()));
            var unnamed = Layout.Modules.SelectMany(m => m.GetTypes()).Where(t => !t.IsAbstract && Chain(t).Skip(1).Any(b => b.FullName == "Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine")
                && !Chain(t).Any(b => b.Interfaces.Any(i => i.InterfaceType.Name == "IDiagramAddHandler")) && !named.Contains(t.FullName) && !named.Contains(t.Name) && !configurations.Contains($"\"{t.FullName}\"") && !fitNoView.Contains(t.FullName))
                .Select(t => t.FullName).Distinct().OrderBy(n => n).ToList();
            Assert.True(unnamed.Count == 0, $"{unnamed.Count} handlers named by no view or configuration:\n" + string.Join("\n", unnamed));
        }

        /// <summary>
        /// A control that sets DefaultStyleKey (DefaultStyleKeyProperty.OverrideMetadata, or the DefaultStyleKey property)
        /// takes its template from the style keyed by that type in the type's assembly's Themes/generic.xaml, which WPF
        /// finds through the assembly's ThemeInfo (SourceAssembly): without it, a control a view uses draws nothing.
        /// </summary>
        [Fact]
        public void EveryControlTheViewsUseFindsTheDefaultStyleItsKeyNames()
        {
            var used = new HashSet<string>(Layout.Modules.SelectMany(m => Bamls(m).Values).SelectMany(b => ReadTree(b).Values).Select(n => n.TypeName));
            var problems = new List<string>();
            foreach (var control in Layout.Modules.SelectMany(m => m.GetTypes()).Where(t => used.Contains(t.FullName)).GroupBy(t => t.FullName).Select(g => g.First()))
            {
                foreach (var method in control.Methods.Where(m => m.IsConstructor && m.HasBody))
                {
                    var instructions = method.Body.Instructions;
                    for (int i = 0; i < instructions.Count; i++)
                    {
                        var call = instructions[i].Operand as MethodReference;
                        if (call?.Name != "set_DefaultStyleKey" && (call?.Name != "OverrideMetadata" || (Producer(method, i, 2)?.Operand as FieldReference)?.Name != "DefaultStyleKeyProperty")) continue;
                        // The key: the type its last typeof names.
                        var key = instructions.Take(i).LastOrDefault(x => x.OpCode.Code == Code.Ldtoken)?.Operand as TypeReference ?? control;
                        var module = Layout.Modules.FirstOrDefault(m => m.GetType(key.FullName) != null);
                        // ThemeInfo's blob: the prolog, then its two ResourceDictionaryLocations as int32s (SourceAssembly: 1).
                        if (module?.Assembly.CustomAttributes.Any(a => a.AttributeType.Name == "ThemeInfoAttribute" && BitConverter.ToInt32(a.GetBlob(), 6) == 1) != true)
                            problems.Add($"{control.FullName}: its key {key.FullName}'s assembly has no ThemeInfo with its generic dictionary in it");
                        else if (!Merged(new[] { (module, "Themes/generic.xaml") }, Layout.Modules).Where(d => d.Baml != null).SelectMany(d => ReadDictionary(d.Baml)).Any(d => d.Key == key.FullName))
                            problems.Add($"{control.FullName}: no default style for {key.FullName} in {module.Name}'s Themes/generic.xaml");
                    }
                }
            }
            Assert.True(problems.Count == 0, $"{problems.Count} controls without their default style:\n" + string.Join("\n", problems.Distinct()));
        }

        /// <summary>
        /// The grids, the forms and the project plan look their templates and styles up by key, with
        /// Application.Current.TryFindResource or a view's, cell's or grid's TryFindResource, whose own elements hold none
        /// of them: each key must stand in a dictionary the client merges into the application's resources (or in one
        /// such a dictionary merges). A missing one leaves a cell, a form control or the Gantt chart empty or unstyled;
        /// the Gantt grid's type can't even initialise without its row focus brush.
        /// </summary>
        [Fact]
        public void EveryTemplateAndStyleTheGridsAndFormsLookUpByKeyStandsInTheApplicationResources()
        {
            var keys = new HashSet<string>(Merged(ApplicationDictionaries(new List<string>()), Layout.Modules).Where(d => d.Baml != null).SelectMany(d => ReadKeys(d.Baml)));
            var lookedUp = new[]
            {
                // 221's ExtendedGanttChartDataGrid (its row focus brush, its time scales) and cell selectors (GanttCellStyleSelector, the filter row)
                "Brushes.MediumGrayTwoAlpha50ColorBrush", "GanttChartScales.Years", "GanttChartScales.Quarters", "GanttChartScales.Months", "GanttChartScales.Weeks", "GanttChartScales.Days",
                "ReadOnlyIfHasChildActivitiesAndNotManuallyScheduledGanttCellStyle", "PercentageDoneGanttCellStyle", "SchedulingKindGanttCellStyle", "ReadOnlyIfNotEditableCellStyle",
                "EmptyColumnFilterTemplate", "ColumnFilterTemplate",
                // 274's Gantt cell selectors (CellReadOnlyDataTemplateSelector, CellEditorDataTemplateSelector) and DataGridUnboundColumn's style selectors
                "StateTypeNameTemplate", "CurrentStateIconConverterTemplate", "CurrentStateIconConverterDiffTemplate", "CurrentStateNameEditTemplate", "StereoTypeIdConverterTemplate",
                "DurationInTicksWithConverterTemplate", "DurationInTicksWithConverterDiffTemplate", "DurationInTicksWithConverterEditorTemplate", "DurationInTicksWithConverterEditorDiffTemplate",
                "WorkloadInResourceTicksWithConverterTemplate", "WorkloadInResourceTicksWithConverterDiffTemplate", "WorkloadInResourceTicksWithConverterEditorTemplate", "WorkloadInResourceTicksWithConverterEditorDiffTemplate",
                "FixedPlannedWorkloadInTicksWithConverterTemplate", "FixedPlannedWorkloadInTicksWithConverterDiffTemplate", "FixedPlannedWorkloadInTicksWithConverterEditorTemplate", "FixedPlannedWorkloadInTicksWithConverterEditorDiffTemplate",
                "WorkloadFromRequirementsWithConverterTemplate", "WorkloadFromRequirementsWithConverterDiffTemplate", "WorkloadFromRequirementsWithConverterEditorTemplate", "WorkloadFromRequirementsWithConverterEditorDiffTemplate",
                "GanttPercentageDoneTemplate", "GanttPercentageDoneDiffTemplate", "GanttPercentageDoneEditorTemplate", "GanttPercentageDoneEditorDiffTemplate", "GanttCostsTemplate", "GanttCostsDiffTemplate",
                "GanttIsCriticalPathTemplate", "GanttIsCriticalPathDiffTemplate", "GanttIsStartedTemplate", "GanttIsStartedDiffTemplate", "GanttIsFinishedTemplate", "GanttIsFinishedDiffTemplate",
                "GanttHasViolatedStartTemplate", "GanttHasViolatedStartDiffTemplate", "GanttHasViolatedEndTemplate", "GanttHasViolatedEndDiffTemplate",
                "WorkloadUnitTemplate", "WorkloadUnitDiffTemplate", "DurationUnitTemplate", "DurationUnitDiffTemplate",
                "DefaultTextBlockStyle", "DefaultTextBlockStyleForNumericValues", "DefaultTextBoxStyle", "DefaultTextBoxStyleForNumericValues", "DefaultXamComboEditorStyle",
                "DefaultXamDateTimeEditorStyle", "DefaultCheckBoxCellStyle", "DefaultRtfDisplayStyle", "DefaultDataGridHeaderTemplate",
                // 274's XamGrid cells (XamGridCellControlFactory, the cell style and group-by selectors, XamUnboundColumnsAdministrator's filter row)
                "DefaultXamGridTextBlockDisplayStyle", "DefaultXamGridTextBoxDisplayStyle", "DefaultXamGridRtfDisplayStyle", "DefaultNumericRightAlignedCellStyle",
                "DefaultNumericRightAlignedTextBoxCellStyle", "DefaultDateCellStyle", "DefaultDateTimeCellStyle", "DefaultXamDateEditorStyle", "CellControlStyle", "GroupByItemTemplate",
                "FilterRowCellTextBoxEditorTemplate",
                // 068's ControlFactory and its converters (forms), 221's activity resources form control
                "FormControlReferenceContentStyle", "FormControlReferringElementsContentStyle", "FormControlReferencesContentStyle", "FormDesignerStateControlTemplate",
                "FormControlVariationsContentStyle", "FormControlHistoryContentStyle", "FormControlCheckedListBoxListViewGridViewStyle", "TestCaseStepsControlTemplate",
                "FormControlGroupBoxStyle", "FormControlOpenGroupBoxStyle", "DefaultXamTimeEditorStyle", "DefaultXamDateEditorWithValidationStyle",
                "DefaultXamDateTimeEditorWithValidationStyle", "ActivityDialogActivityResourcesTemplate",
                // 111's backlog views and 221's user story board
                "BacklogActionColumnButtonStyle", "BacklogActionColumnButtonContentTemplate", "FillColumnCellTemplate", "UserStoryBoardActionColumnButtonContentTemplate",
                // 221's time recording and its reporting view
                "ActivityColumnHeaderStyle", "UnselectableCellStyle", "ActionColumnButtonStyle", "ActionColumnButtonContentTemplate", "SummaryColumnCellTemplate",
                "NameWithStereoTypeIconTimeRecordingTemplate", "DateColumnSummaryStyle", "CostCenterRowStyle", "CostCenterActionColumnStyle", "SummarySummaryColumnStyle",
                "EmptySummaryColumnStyle", "ActivitySummaryColumnStyle",
                // 382's presence recording
                "EmployeePresenceCellStyle", "EmployeePresenceEditableCellStyle", "EmployeePresenceActionCellStyle", "ActualWorkingTimeColumnCellTemplate", "OvertimeColumnCellTemplate",
                "DateColumnCellTemplate", "EmployeePresenceColumnHeaderStyle", "DateColumnStyle", "EmployeePresenceTimeFromDisplay", "EmployeePresenceTimeToDisplay",
                "EmployeePresenceBreakDisplay", "OvertimeSummaryColumnStyle", "ActualWorkingTimeSummaryColumnStyle", "ActionSummaryColumnStyle", "EmployeePresenceSummaryColumnStyle",
                // 269's query grid
                "XamCheckEditorStyle",
            };
            var missing = lookedUp.Where(k => !keys.Contains(k)).ToList();
            Assert.True(missing.Count == 0, $"{missing.Count} of {lookedUp.Length} keys stand in no dictionary of the application's resources:\n" + string.Join("\n", missing));
        }

        /// <summary>
        /// The dictionaries the client merges into the application's resources: App's own (App.xaml), those
        /// App.SetMandatoryXamlResources merges (its files' and pack URIs' strings, in order), then each component
        /// assembly's ResourceExtension (but Localization) with its ResourcePath; a resource initializer the load can't
        /// run is a problem.
        /// </summary>
        private static List<(ModuleDefinition Module, string Path)> ApplicationDictionaries(List<string> problems)
        {
            string client = Layout.Client;
            var components = Layout.Components;
            var app = Layout.Modules.First(m => m.Assembly.Name.Name == "ProductlineClient");
            var strings = app.GetTypes().Single(t => t.Name == "App").Methods.Single(m => m.Name == "SetMandatoryXamlResources").Body.Instructions.Select(x => x.Operand as string).Where(x => x != null).ToList();
            var dictionaries = new[] { (Module: app, Path: "App.xaml") }.ToList();
            dictionaries.AddRange(strings.Where(x => !x.StartsWith("pack:")).Zip(strings.Where(x => x.StartsWith("pack:")), (file, uri) =>
                (components.FirstOrDefault(c => c.File == Path.Combine(client, file.Replace('\\', '/'))).Module, uri.Substring(uri.IndexOf(";component/", StringComparison.OrdinalIgnoreCase) + 11))));
            foreach (var (file, module) in components)
            {
                foreach (var attribute in module.Assembly.CustomAttributes.Where(a => a.AttributeType.Name == "ResourceExtensionAttribute" && (int)a.ConstructorArguments[0].Value != 2))
                {
                    var named = attribute.Properties.ToDictionary(p => p.Name, p => p.Argument.Value as string);
                    if (named.TryGetValue("ResourcePath", out string path) && !string.IsNullOrEmpty(path)) dictionaries.Add((module, path));
                    if (named.TryGetValue("ResourceInitializerFullName", out string initializer) && module.GetType(initializer)?.Interfaces.Any(i => i.InterfaceType.Name == "IResourceInitializer") != true)
                        problems.Add($"{module.Name}: the resource initializer {initializer} is no IResourceInitializer of the assembly, the load throws");
                }
            }
            return dictionaries;
        }

        /// <summary>A type and its bases.</summary>
        private static IEnumerable<TypeDefinition> Chain(TypeDefinition type)
        {
            for (; type != null; type = Resolve(type.BaseType)) yield return type;
        }

        /// <summary>The dictionaries and those they merge (Source: relative, or /assembly;component/…), each once: its assembly (null: not in the client's folders), its path, its BAML (null: none).</summary>
        private static IEnumerable<(ModuleDefinition Module, string Path, byte[] Baml)> Merged(IEnumerable<(ModuleDefinition, string)> dictionaries, List<ModuleDefinition> modules)
        {
            var queue = new Queue<(ModuleDefinition Module, string Path)>(dictionaries);
            var merged = new HashSet<string>();
            while (queue.Count > 0)
            {
                var (module, path) = queue.Dequeue();
                string baml = path.TrimStart('/').ToLowerInvariant().Replace(".xaml", ".baml");
                if (module != null && !merged.Add(module.FileName + "|" + baml)) continue;
                byte[] data = null;
                if (module != null) Bamls(module).TryGetValue(baml, out data);
                yield return (module, path, data);
                foreach (string source in data == null ? new string[0] : ReadDictionary(data).Select(d => d.Source).Where(d => d != null))
                {
                    int component = source.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
                    queue.Enqueue(component < 0
                        ? (module, new Uri(new Uri("pack://part/" + baml), source).AbsolutePath)
                        : (modules.FirstOrDefault(m => m.Assembly.Name.Name == source.Substring(0, component).Split('/').Last()), source.Substring(component + 11)));
                }
                // A dictionary of a code-behind class merged as an instance: its constructor loads the XAML its InitializeComponent names.
                foreach (var type in data == null ? new TypeDefinition[0] : ReadTree(data).Values.Select(n => n.TypeName == null ? null : modules.Select(m => m.GetType(n.TypeName)).FirstOrDefault(t => t != null)).Where(t => t?.BaseType?.FullName == "System.Windows.ResourceDictionary"))
                {
                    string uri = type.Methods.FirstOrDefault(m => m.Name == "InitializeComponent" && m.HasBody)?.Body.Instructions.Select(x => x.Operand as string).FirstOrDefault(o => o?.Contains(";component/") == true);
                    if (uri != null) queue.Enqueue((type.Module, uri.Substring(uri.IndexOf(";component/") + 11)));
                }
            }
        }

        private static TypeDefinition Resolve(TypeReference type) { try { return type?.Resolve(); } catch (AssemblyResolutionException) { return null; } }

        /// <summary>
        /// The paths of the bindings under an element whose source is the element's DataContext (no
        /// ElementName, RelativeSource or Source):
        /// outside templates and styles (WPF's DataTemplate, HierarchicalDataTemplate, ControlTemplate,
        /// ItemsPanelTemplate, Style), a PriorityBinding's alternatives, bindings held for items (a column's Binding, DisplayMemberBinding),
        /// and elements whose DataContext is set, but that DataContext's binding.
        /// </summary>
        private static IEnumerable<string> Bindings(Node node)
        {
            var values = node.Values.Where(v => v.Name == "DataContext").ToList();
            foreach (var (name, value) in values.Count > 0 ? values : node.Values)
            {
                if (!(value is Node child) || name?.EndsWith("Binding") == true || new short[] { -108, -120, -271, -330, -487, -620 }.Contains(child.Type) || child.TypeName?.EndsWith("Template") == true) continue;
                string path = child.Values.Where(v => v.Name == "Path" || v.Name == "()").Select(v => v.Value as string).FirstOrDefault();
                if (child.Type != -20) foreach (string bound in Bindings(child)) yield return bound;
                else if (!child.Values.Any(v => v.Name == "ElementName" || v.Name == "RelativeSource" || v.Name == "Source") && !string.IsNullOrEmpty(path) && !"([./".Contains(path[0])) yield return path;
            }
        }

        /// <summary>A WPF element of a BAML: its type (WPF's own by their known type number, below 0), and its properties' values and content in order (a text, an element; content with no name, constructor arguments as "()").</summary>
        private class Node { public short Type; public string TypeName; public List<(string Name, object Value)> Values = new List<(string, object)>(); }

        /// <summary>A BAML's elements by the position of their record (records as <see cref="ReadDictionary"/> reads them).</summary>
        private static Dictionary<long, Node> ReadTree(byte[] baml)
        {
            var nodes = new Dictionary<long, Node>();
            var types = new Dictionary<short, string>();
            var names = new Dictionary<short, string>();
            var strings = new Dictionary<short, string>();
            var stack = new Stack<(Node Node, string Name)>();
            var reader = new BinaryReader(new MemoryStream(baml));
            var stream = reader.BaseStream;
            stream.Position = (reader.ReadInt32() + 3) / 4 * 4 + 16;
            while (stream.Position < stream.Length)
            {
                long position = stream.Position, end = Record(reader, out int type);
                Action<string, object> add = (name, value) => { if (stack.Count > 0) stack.Peek().Node.Values.Add((name, value)); };
                Func<short, string> attribute = id => names.TryGetValue(id, out string n) ? n : id.ToString();
                switch (type)
                {
                    case 29: case 30: short id = reader.ReadInt16(); reader.ReadInt16(); types[id] = reader.ReadString(); break;
                    case 31: short attributeId = reader.ReadInt16(); reader.ReadInt16(); reader.ReadByte(); names[attributeId] = reader.ReadString(); break;
                    case 32: short stringId = reader.ReadInt16(); strings[stringId] = reader.ReadString(); break;
                    case 3: case 40: case 48: // an element; a key or a static resource, read apart
                        var node = new Node { Type = reader.ReadInt16() };
                        types.TryGetValue(node.Type, out node.TypeName);
                        if (type == 3) { nodes[position] = node; if (stack.Count > 0) stack.Peek().Node.Values.Add((stack.Peek().Name, node)); }
                        stack.Push((node, null));
                        break;
                    case 7: case 9: case 11: case 13: stack.Push((stack.Peek().Node, attribute(reader.ReadInt16()))); break;
                    case 42: stack.Push((stack.Peek().Node, "()")); break;
                    case 4: case 8: case 10: case 12: case 14: case 41: case 43: case 49: stack.Pop(); break;
                    case 5: case 36: add(attribute(reader.ReadInt16()), reader.ReadString()); break;
                    case 33: case 34: case 35: add(attribute(reader.ReadInt16()), ""); break;
                    case 16: case 17: add(stack.Peek().Name, reader.ReadString()); break;
                    case 51: add(stack.Peek().Name, strings.TryGetValue(reader.ReadInt16(), out string text) ? text : ""); break;
                }
                stream.Position = end;
            }
            return nodes;
        }

        /// <summary>Reads a record's type; returns where the record ends.</summary>
        private static long Record(BinaryReader reader, out int type)
        {
            type = reader.ReadByte();
            if (FixedSizes.TryGetValue(type, out int size)) return reader.BaseStream.Position + size;
            long start = reader.BaseStream.Position;
            int length = 0;
            for (int shift = 0; ; shift += 7) { byte b = reader.ReadByte(); length |= (b & 0x7f) << shift; if (b < 0x80) break; }
            return start + length;
        }

        /// <summary>The sizes of the fixed-size records by record type; the others carry their size.</summary>
        private static readonly Dictionary<int, int> FixedSizes = new Dictionary<int, int> { { 1, 6 }, { 2, 0 }, { 3, 3 }, { 4, 0 }, { 7, 2 }, { 8, 0 }, { 9, 2 }, { 10, 0 }, { 11, 2 }, { 12, 0 }, { 13, 2 }, { 14, 0 }, { 26, 0 }, { 33, 4 }, { 34, 4 }, { 35, 6 }, { 37, 4 }, { 39, 9 }, { 40, 9 }, { 41, 0 }, { 42, 0 }, { 43, 0 }, { 44, 2 }, { 45, 4 }, { 46, 2 }, { 48, 3 }, { 49, 0 }, { 50, 2 }, { 53, 8 }, { 54, 4 }, { 55, 3 }, { 56, 4 } };

        /// <summary>A Window, a WPF element that is not a Window, or what else the view is (null: no type).</summary>
        private static string KindOf(TypeReference view)
        {
            for (var type = view; type != null; )
            {
                if (type.FullName == "System.Windows.Window" || type.FullName == "System.Windows.Navigation.NavigationWindow") return Window;
                if (type.Scope.Name == "PresentationFramework") return Element;
                TypeDefinition definition = null;
                try { definition = type.Resolve(); } catch (AssemblyResolutionException) { }
                if (definition == null) return $"{type.FullName} (its base isn't in the client's folders)";
                type = definition.BaseType;
            }
            return view == null ? null : $"{view.FullName}, no WPF element";
        }

        /// <summary>The instruction that pushed the value <paramref name="skip"/> values below the top of the stack before instruction <paramref name="at"/>.</summary>
        private static Instruction Producer(MethodDefinition method, int at, int skip)
        {
            var instructions = method.Body.Instructions;
            for (int j = at - 1, depth = skip; j >= 0; j--)
            {
                var x = instructions[j];
                if (x.OpCode.Code == Code.Dup && depth <= 1) { depth = 0; continue; }
                int push = Push(x);
                if (depth == 0 && push == 1) return x;
                depth += Pop(x) - push;
                if (depth < 0) return null;
            }
            return null;
        }

        /// <summary>The type of the value an instruction pushes; for a local, what was last stored into it.</summary>
        private static TypeReference TypeOf(MethodDefinition method, Instruction x, int hops)
        {
            if (x == null) return null;
            var variables = method.Body.Variables;
            switch (x.OpCode.Code)
            {
                case Code.Newobj: return ((MethodReference)x.Operand).DeclaringType;
                case Code.Call: case Code.Callvirt: return Close(((MethodReference)x.Operand).ReturnType, (MemberReference)x.Operand);
                case Code.Ldfld: case Code.Ldsfld: return Close(((FieldReference)x.Operand).FieldType, (MemberReference)x.Operand);
                case Code.Castclass: case Code.Isinst: return (TypeReference)x.Operand;
                case Code.Ldarg: case Code.Ldarg_S: return ((ParameterDefinition)x.Operand).ParameterType;
                case Code.Ldarg_0: case Code.Ldarg_1: case Code.Ldarg_2: case Code.Ldarg_3:
                    int index = x.OpCode.Code - Code.Ldarg_0 - (method.HasThis ? 1 : 0);
                    return index < 0 ? method.DeclaringType : method.Parameters[index].ParameterType;
                case Code.Ldloc: case Code.Ldloc_S: case Code.Ldloc_0: case Code.Ldloc_1: case Code.Ldloc_2: case Code.Ldloc_3:
                    var variable = x.Operand as VariableDefinition ?? variables[x.OpCode.Code - Code.Ldloc_0];
                    var instructions = method.Body.Instructions;
                    for (int k = instructions.IndexOf(x) - 1; k >= 0 && hops > 0; k--)
                    {
                        var store = instructions[k];
                        if ((store.Operand as VariableDefinition ?? (store.OpCode.Code >= Code.Stloc_0 && store.OpCode.Code <= Code.Stloc_3 ? variables[store.OpCode.Code - Code.Stloc_0] : null)) != variable || !store.OpCode.Name.StartsWith("stloc")) continue;
                        return TypeOf(method, Producer(method, k, 0), hops - 1) ?? variable.VariableType;
                    }
                    return variable.VariableType;
                default: return null;
            }
        }

        /// <summary>A generic parameter as the member's reference closes it (QueryViewModel&lt;T&gt;, a generic base command's TDialog).</summary>
        private static TypeReference Close(TypeReference type, MemberReference member)
        {
            if (type is GenericParameter parameter && parameter.Type == GenericParameterType.Method && member is GenericInstanceMethod method) return method.GenericArguments[parameter.Position];
            if (type is GenericParameter parameter2 && parameter2.Type == GenericParameterType.Type && member.DeclaringType is GenericInstanceType declaring) return declaring.GenericArguments[parameter2.Position];
            return type;
        }

        private static int Push(Instruction x)
        {
            switch (x.OpCode.StackBehaviourPush)
            {
                case StackBehaviour.Push0: return 0;
                case StackBehaviour.Push1_push1: return 2;
                case StackBehaviour.Varpush: return ((IMethodSignature)x.Operand).ReturnType.FullName == "System.Void" ? 0 : 1;
                default: return 1;
            }
        }

        private static int Pop(Instruction x)
        {
            switch (x.OpCode.StackBehaviourPop)
            {
                case StackBehaviour.Pop0: return 0;
                case StackBehaviour.Pop1: case StackBehaviour.Popi: case StackBehaviour.Popref: return 1;
                case StackBehaviour.Varpop:
                    if (x.OpCode.Code == Code.Ret) return 0;
                    var method = (IMethodSignature)x.Operand;
                    return method.Parameters.Count + (method.HasThis && x.OpCode.Code != Code.Newobj ? 1 : 0);
                case StackBehaviour.Popi_popi_popi: case StackBehaviour.Popref_popi_popi: case StackBehaviour.Popref_popi_popi8:
                case StackBehaviour.Popref_popi_popr4: case StackBehaviour.Popref_popi_popr8: case StackBehaviour.Popref_popi_popref: return 3;
                default: return 2;
            }
        }

        /// <summary>The BAML resources of the assembly's &lt;assembly&gt;.g.resources, where WPF compiles its XAML, by name.</summary>
        private static Dictionary<string, byte[]> Bamls(ModuleDefinition module)
        {
            if (Compiled.TryGetValue(module, out var bamls)) return bamls;
            Compiled[module] = bamls = new Dictionary<string, byte[]>();
            var resources = module.Resources.OfType<EmbeddedResource>().FirstOrDefault(r => r.Name == module.Assembly.Name.Name + ".g.resources");
            if (resources == null) return bamls;
            using (var reader = new ResourceReader(resources.GetResourceStream()))
            {
                var entry = reader.GetEnumerator();
                while (entry.MoveNext())
                {
                    if (!((string)entry.Key).EndsWith(".baml")) continue;
                    var data = new MemoryStream();
                    ((Stream)entry.Value).CopyTo(data);
                    bamls[(string)entry.Key] = data.ToArray();
                }
            }
            return bamls;
        }

        /// <summary>
        /// The dictionaries' type keys (DefAttributeKeyType records: x:Key="{x:Type ...}", a Style's
        /// TargetType), each with the type of the element it keys (the value at the key's position
        /// after the keys), and the Source of each dictionary merged, read from the BAML
        /// records as WPF writes them (the record type byte, a 7-bit encoded size for the records of
        /// variable size).
        /// </summary>
        private static IEnumerable<(string Key, (string Assembly, string Type) View, string Source, long Position)> ReadDictionary(byte[] baml)
        {
            var assemblies = new Dictionary<short, string>();
            var types = new Dictionary<short, (string Assembly, string Type)>();
            var elements = new Dictionary<long, short>();
            var keys = new List<(short Type, long Position)>();
            var pending = new List<(short Type, int Position)>();
            var sources = new List<string>();
            var reader = new BinaryReader(new MemoryStream(baml));
            var stream = reader.BaseStream;
            stream.Position = (reader.ReadInt32() + 3) / 4 * 4 + 16; // the header: "MSBAML" and three versions
            int keyDepth = 0, elementType = 0;
            long deferredEnd = -1; // the end of the dictionary content being read: its values' own dictionaries are skipped
            bool inKeys = false;
            while (stream.Position < stream.Length)
            {
                long position = stream.Position, end = Record(reader, out int type);
                if (inKeys && keyDepth == 0 && type != 38 && type != 39 && type != 40 && type != 48 && type != 50 && type != 53 && type != 54 && type != 55 && type != 56)
                {
                    inKeys = false;
                    keys.AddRange(pending.Select(k => (k.Type, position + k.Position)));
                    pending.Clear();
                }
                switch (type)
                {
                    case 28: assemblies[reader.ReadInt16()] = reader.ReadString().Split(',')[0]; break;
                    case 29: case 30: short id = reader.ReadInt16(); short assembly = (short)(reader.ReadInt16() & 0x0fff); types[id] = (assemblies.TryGetValue(assembly, out string a) ? a : "?", reader.ReadString()); break;
                    case 3: elementType = reader.ReadInt16(); elements[position] = (short)elementType; break;
                    case 37: int content = reader.ReadInt32(); if (position >= deferredEnd) { inKeys = true; deferredEnd = end + content; } break;
                    case 39: if (inKeys) { short key = reader.ReadInt16(); reader.ReadByte(); pending.Add((key, reader.ReadInt32())); } break;
                    case 40: case 48: if (inKeys) keyDepth++; break; // a key element, a static resource of the keys
                    case 41: case 49: if (inKeys) keyDepth--; break;
                    // A Source property of a merged ResourceDictionary (WPF's known type 524).
                    case 5: case 36: reader.ReadInt16(); string value = reader.ReadString(); if (elementType == -524 && position >= deferredEnd && value.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) sources.Add(value); break;
                }
                stream.Position = end;
            }
            foreach (string source in sources) yield return (null, default, source, 0);
            foreach (var key in keys.Where(k => types.ContainsKey(k.Type) && elements.ContainsKey(k.Position)))
            {
                short element = elements[key.Position];
                // WPF's own types by their known type number: Window, ContentControl, Grid, UserControl.
                string known = element == -739 ? Window : element == -100 || element == -254 || element == -706 ? Element : $"WPF's known type {-element}";
                yield return (types[key.Type].Type, element < 0 ? (null, known) : types[element], null, key.Position);
            }
        }

        /// <summary>
        /// A dictionary's own resource keys (x:Key="…" as written, x:Key="{x:Static prefix:Type.Member}" as Type.Member),
        /// read from its BAML records as <see cref="ReadDictionary"/> reads its type keys.
        /// </summary>
        private static IEnumerable<string> ReadKeys(byte[] baml)
        {
            var strings = new Dictionary<short, string>();
            var keys = new List<string>();
            var reader = new BinaryReader(new MemoryStream(baml));
            var stream = reader.BaseStream;
            stream.Position = (reader.ReadInt32() + 3) / 4 * 4 + 16;
            int keyDepth = 0, keyType = 0;
            long deferredEnd = -1;
            bool inKeys = false;
            while (stream.Position < stream.Length)
            {
                long position = stream.Position, end = Record(reader, out int type);
                if (inKeys && keyDepth == 0 && !new[] { 38, 39, 40, 48, 50, 53, 54, 55, 56 }.Contains(type)) inKeys = false;
                switch (type)
                {
                    case 32: short id = reader.ReadInt16(); strings[id] = reader.ReadString(); break;
                    case 37: int content = reader.ReadInt32(); if (position >= deferredEnd) { inKeys = true; deferredEnd = end + content; } break;
                    case 38: if (inKeys && keyDepth == 0) keys.Add(strings[reader.ReadInt16()]); break;
                    case 40: case 48: if (inKeys && keyDepth++ == 0) keyType = reader.ReadInt16(); break; // a key element (-602: x:Static), a static resource of the keys
                    case 41: case 49: if (inKeys) keyDepth--; break;
                    case 16: if (inKeys && keyDepth == 1 && keyType == -602) keys.Add(reader.ReadString().Split(':').Last()); break;
                }
                stream.Position = end;
            }
            return keys;
        }
    }
}
