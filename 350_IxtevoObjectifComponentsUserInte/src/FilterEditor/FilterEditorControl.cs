/*
 * Edits a filter held as XML in a tree view. StringDataSource carries the XML text, which is
 * loaded into one XmlDocument owned by an XmlDataProvider; that provider is the DataContext and
 * feeds ItemsSource through an XPath binding. Routed commands, registered once for the class, do
 * the editing: they add simple or combined condition nodes joined by combination operator nodes,
 * delete nodes, toggle a delete mode and open a popup for a clicked hyperlink. Node events on the
 * document write the whole document back into StringDataSource, and that property's change
 * callback compares the text with the current InnerXml so the round trip does not reload.
 * OnApplyTemplate must run before the commands are useful, because it binds ItemsSource, sets the
 * DataContext and caches the popup part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor.DragDropHelper;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
	/// <summary>
	/// A TreeView whose items are XML nodes of the filter document. Its default style is looked up
	/// by this type, and selection is set by finding TreeViewItem containers in SetSelectedItem.
	/// </summary>
	public class FilterEditorControl : TreeView
	{
		///////////////////////////////////////////////////////////////////////////
		// Commands
		public static readonly RoutedCommand AddDefaultConditionCommand;
		public static readonly RoutedCommand AddSingleAdditionalConditionCommand;
		public static readonly RoutedCommand AddConditionCommand;
		public static readonly RoutedCommand AddCombinedConditionCommand;
		public static readonly RoutedCommand ToggleDeleteModeCommand;
		public static readonly RoutedCommand DeleteNodeCommand;
		public static readonly RoutedCommand HyperlinkClickedCommand;

		///////////////////////////////////////////////////////////////////////////
		// Properties
		public bool IsDeleteMode
		{
			get { return (bool) GetValue(IsDeleteModeProperty); }
			set { SetValue(IsDeleteModeProperty, value); }
		}
		/// <summary>
		/// ToggleDeleteModeCommand flips this value, and ResetDeleteMode forces it back to false
		/// before any add command or hyperlink popup runs.
		/// </summary>
		public static readonly DependencyProperty IsDeleteModeProperty =
			DependencyProperty.Register("IsDeleteMode", typeof (bool), typeof (FilterEditorControl), new FrameworkPropertyMetadata(false));

		public bool CanMoveNodes
		{
			get { return (bool) GetValue(CanMoveNodesProperty); }
			set { SetValue(CanMoveNodesProperty, value); }
		}
		public static readonly DependencyProperty CanMoveNodesProperty =
			DependencyProperty.Register("CanMoveNodes", typeof (bool), typeof (FilterEditorControl), new FrameworkPropertyMetadata(false));

		public bool IsDropDownOpen
		{
			get { return (bool) GetValue(IsDropDownOpenProperty); }
			set { SetValue(IsDropDownOpenProperty, value); }
		}
		public static readonly DependencyProperty IsDropDownOpenProperty =
			DependencyProperty.Register("IsDropDownOpen", typeof (bool), typeof (FilterEditorControl), new FrameworkPropertyMetadata(false));

		public double PopupMaxWidth
		{
			get { return (double) GetValue(PopupMaxWidthProperty); }
			set { SetValue(PopupMaxWidthProperty, value); }
		}
		public static readonly DependencyProperty PopupMaxWidthProperty =
			DependencyProperty.Register("PopupMaxWidth", typeof (double), typeof (FilterEditorControl), new UIPropertyMetadata(100.0));

		public double PopupMaxHeight
		{
			get { return (double) GetValue(PopupMaxHeightProperty); }
			set { SetValue(PopupMaxHeightProperty, value); }
		}
		public static readonly DependencyProperty PopupMaxHeightProperty =
			DependencyProperty.Register("PopupMaxHeight", typeof (double), typeof (FilterEditorControl), new FrameworkPropertyMetadata(100.0));

		/// <summary>
		/// The filter as XML text and the two-way link to the outside. Setting it reloads the
		/// document through OnStringDataSourceChanged, and edits inside the document write the
		/// whole document back here.
		/// </summary>
		public string StringDataSource
		{
			get { return (string)GetValue(StringDataSourceProperty); }
			set { SetValue(StringDataSourceProperty, value); }
		}
		public static readonly DependencyProperty StringDataSourceProperty =
			DependencyProperty.Register("StringDataSource", typeof (string), typeof (FilterEditorControl),
			                            new FrameworkPropertyMetadata(string.Empty, OnStringDataSourceChanged));

		/// <summary>
		/// Passed to FilterXmlFactory.EnsureNode after each load and before each add; the
		/// add-to-root paths append top-level conditions to the node that call returns.
		/// </summary>
		public string RootNode
		{
			get { return (string)GetValue(RootNodeProperty); }
			set { SetValue(RootNodeProperty, value); }
		}
		public static readonly DependencyProperty RootNodeProperty =
			DependencyProperty.Register("RootNode", typeof(string), typeof(FilterEditorControl), new FrameworkPropertyMetadata(string.Empty));

		/// <summary>
		/// Appended to './' to form the ItemsSource XPath in OnApplyTemplate; for example, a value
		/// of Filter yields './Filter'. It is read only when the template is applied.
		/// </summary>
		public string DisplayXPath
		{
			get { return (string)GetValue(DisplayXPathProperty); }
			set { SetValue(DisplayXPathProperty, value); }
		}
		public static readonly DependencyProperty DisplayXPathProperty =
			DependencyProperty.Register("DisplayXPath", typeof(string), typeof(FilterEditorControl), new FrameworkPropertyMetadata(string.Empty));

		public string Header
		{
			get { return (string)GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}
		public static readonly DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(string), typeof(FilterEditorControl), new FrameworkPropertyMetadata("Filter"));
		
		/// <summary>
		/// Chooses the built-in entries of AvailableConditions, but only when AdditionalConditions
		/// changes; changing this value alone does not rebuild the list.
		/// </summary>
		public FilterEditorType FilterEditorType
		{
			get { return (FilterEditorType) GetValue(FilterEditorTypeProperty); }
			set { SetValue(FilterEditorTypeProperty, value); }
		}
		public static readonly DependencyProperty FilterEditorTypeProperty =
			DependencyProperty.Register("FilterEditorType", typeof (FilterEditorType), typeof (FilterEditorControl), new FrameworkPropertyMetadata(FilterEditorType.Predicate));

		
		public bool HandleAdditionalConditions
		{
			get { return (bool) GetValue(HandleAdditionalConditionsProperty); }
			set { SetValue(HandleAdditionalConditionsProperty, value); }
		}
		public static readonly DependencyProperty HandleAdditionalConditionsProperty =
			DependencyProperty.Register("HandleAdditionalConditions", typeof (bool), typeof (FilterEditorControl), new FrameworkPropertyMetadata(false));


		/// <summary>
		/// Any change rebuilds AvailableConditions. A value that is not an
		/// IEnumerable&lt;string&gt; contributes no entries.
		/// </summary>
		public object AdditionalConditions
		{
			get { return GetValue(AdditionalConditionsProperty); }
			set { SetValue(AdditionalConditionsProperty, value); }
		}
		public static readonly DependencyProperty AdditionalConditionsProperty =
			DependencyProperty.Register("AdditionalConditions", typeof (object), typeof (FilterEditorControl), new PropertyMetadata(null, OnAdditionalConditionsPropertyChanged));

		/// <summary>
		/// Holds the built-in condition names for the current FilterEditorType followed by the
		/// additional ones. It stays null until AdditionalConditions has changed at least once,
		/// because only that callback assigns it.
		/// </summary>
		public IEnumerable<string> AvailableConditions
		{
			get { return (IEnumerable<string>) GetValue(AvailableConditionsProperty); }
			private set { SetValue(AvailableConditionsProperty, value); }
		}
		public static readonly DependencyProperty AvailableConditionsProperty =
			DependencyProperty.Register("AvailableConditions", typeof (IEnumerable<string>), typeof (FilterEditorControl), new PropertyMetadata((object) null));

		///////////////////////////////////////////////////////////////////////////
		// Fields
		private Popup _popup;
		/// <summary>
		/// Static, so every instance shares it: the hyperlink that last opened the popup, used to
		/// decide whether a click should close the popup before opening it again.
		/// </summary>
		private static Hyperlink _oldHyperlink;
		private static bool _clickedIntoPopup;
		private bool _ignoreNextSelectionChanged;
		private bool _ignoreNextNodeChanged;
		private Binding _itemsSourceBinding;
		/// <summary>
		/// Backing store for SelectedCondition, which AddConditionCommandExecuted reads.
		/// </summary>
		private string _selectedCondition;

		/// <summary>
		/// Holds the XmlDocument the control edits. LoadXmlDocument loads new text into this same
		/// instance, and only the null-or-empty path of OnStringDataSourceChanged swaps in a new
		/// one. It starts with an empty document, so Document is set before any text arrives.
		/// </summary>
		private XmlDataProvider _xmlDataProvider = new XmlDataProvider
				{
					Document = new XmlDocument(),
					XPath = "/"
				};

		///////////////////////////////////////////////////////////////////////////
		// Constructors
		static FilterEditorControl()
		{
			// Makes the control look up a default style keyed by its own type instead of
			// TreeView's.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterEditorControl), new FrameworkPropertyMetadata(typeof(FilterEditorControl)));

			// Each of the seven blocks below follows the same pattern: create the command, attach
			// its static Executed handler, and register the binding for the whole class.
			AddDefaultConditionCommand = new RoutedCommand("AddDefaultConditionCommand", typeof(FilterEditorControl));
			var cb = new CommandBinding { Command = AddDefaultConditionCommand };
			cb.Executed += AddDefaultConditionCommandExecuted;
			CommandManager.RegisterClassCommandBinding(typeof(FilterEditorControl), cb);

			AddSingleAdditionalConditionCommand = new RoutedCommand("AddSingleAdditionalConditionCommand", typeof (FilterEditorControl));
			var cb2 = new CommandBinding { Command = AddSingleAdditionalConditionCommand };
			cb2.Executed += AddSingleAdditionalConditionCommandExecuted;
			CommandManager.RegisterClassCommandBinding(typeof (FilterEditorControl), cb2);

			AddConditionCommand = new RoutedCommand("AddConditionCommand", typeof (FilterEditorControl));
			var cb3 = new CommandBinding { Command = AddConditionCommand };
			cb3.Executed += AddConditionCommandExecuted;
			CommandManager.RegisterClassCommandBinding(typeof(FilterEditorControl), cb3);
			
			AddCombinedConditionCommand = new RoutedCommand("AddCombinedConditionCommand", typeof (FilterEditorControl));
			var cb4 = new CommandBinding { Command = AddCombinedConditionCommand };
			cb4.Executed += AddCombinedConditionCommandExecuted;
			CommandManager.RegisterClassCommandBinding(typeof (FilterEditorControl), cb4);

			ToggleDeleteModeCommand = new RoutedCommand("ToggleDeleteModeCommand", typeof(FilterEditorControl));
			var cb5 = new CommandBinding { Command = ToggleDeleteModeCommand };
			cb5.Executed += ToggleDeleteModeCommandExecuted;
			CommandManager.RegisterClassCommandBinding(typeof(FilterEditorControl), cb5);

			DeleteNodeCommand = new RoutedCommand("DeleteNodeCommand", typeof(FilterEditorControl));
			var cb6 = new CommandBinding { Command = DeleteNodeCommand };
			cb6.Executed += DeleteNodeCommandExecuted;
			CommandManager.RegisterClassCommandBinding(typeof(FilterEditorControl), cb6);

			HyperlinkClickedCommand = new RoutedCommand("HyperlinkClickedCommand", typeof(FilterEditorControl));
			var cb7 = new CommandBinding { Command = HyperlinkClickedCommand };
			cb7.Executed += HyperlinkClickedCommandExecuted;
			CommandManager.RegisterClassCommandBinding(typeof(FilterEditorControl), cb7);
		}

		///////////////////////////////////////////////////////////////////////////
		// Overwrite
		public override void OnApplyTemplate()
		{
			LostFocus += OnLostFocus;
			MouseUp += OnMouseUp;

			// Get the popup element in visual tree loaded by the control template
			Popup popup = GetTemplateChild("PART_Popup") as Popup;
			// If the template has no PART_Popup, _popup keeps its previous value, which is null on
			// first application.
			if (popup != null)
			{
				_popup = popup;
			}

			// With the provider as DataContext, the ItemsSource binding below, which has no
			// Source, resolves its XPath against the provider's document.
			DataContext = _xmlDataProvider;

			_itemsSourceBinding = new Binding()
				{
					Mode = BindingMode.TwoWay,
					XPath = "./" + DisplayXPath,
				};

			BindingOperations.SetBinding(this, ItemsSourceProperty, _itemsSourceBinding);

			//add event handlers
			SelectedItemChanged -= FilterEditorControlSelectedItemChanged;
			SelectedItemChanged += FilterEditorControlSelectedItemChanged;

			// With loading set to synchronous, the provider does its work on the calling thread
			// instead of in the background.
			_xmlDataProvider.IsAsynchronous = false;

			// Detaching first keeps the node handlers from being attached twice to the same
			// document when the template is applied again; removing a handler that is not attached
			// does nothing.
			DetachDocumentEvents(this);
			AttachDocumentEvents(this);
		}

		///////////////////////////////////////////////////////////////////////////
		// Event handler

		private void FilterEditorControlSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
		}

		/// <summary>
		/// Turns new XML text into the document, with three outcomes. Text equal to the current
		/// InnerXml returns at once, null or empty text replaces the document with a new empty one,
		/// and anything else is loaded by LoadXmlDocument.
		/// </summary>
		private static void OnStringDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var filterEditorControl = d as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			// This equality test stops the loop in which a document edit writes InnerXml to
			// StringDataSource and this callback reloads it. Example: an empty string arriving
			// while the document is empty matches its InnerXml of '' and returns here.
			if (filterEditorControl._xmlDataProvider.Document != null)
			{
				// check so it does not reinitialize the document, if the values are the same
				if ((string) e.NewValue == filterEditorControl._xmlDataProvider.Document.InnerXml)
				{
					return;
				}
			}

			var newValue = (string) e.NewValue;

			// Null always reaches this branch. An empty string reaches it only when the current
			// document is not empty.
			if (string.IsNullOrEmpty(newValue))
			{
				// When string is null, then set empty XML document (which is good for editing).
				filterEditorControl._xmlDataProvider.Document = new XmlDocument();
				// The XmlDocument node events belong to each document instance, so the handlers
				// have to be attached to the new document.
				DetachDocumentEvents(filterEditorControl);
				AttachDocumentEvents(filterEditorControl);
				return;
			}

			LoadXmlDocument(filterEditorControl, newValue);
		}

		/// <summary>
		/// Loads text into the existing document. It does nothing for null or empty text and
		/// swallows any failure, so the caller never sees an error for invalid XML.
		/// </summary>
		private static void LoadXmlDocument(FilterEditorControl filterEditorControl, string filterString)
		{
			if (string.IsNullOrEmpty(filterString))
			{
				return;
			}

			try
			{
				// Handlers are off while LoadXml and EnsureNode rebuild the tree, so these changes
				// do not feed back into StringDataSource. They are attached again afterwards,
				// even if loading throws.
				DetachDocumentEvents(filterEditorControl);

				var xmlDocument = filterEditorControl._xmlDataProvider.Document;
				xmlDocument.LoadXml(filterString);

				FilterXmlFactory.EnsureNode(xmlDocument, filterEditorControl.RootNode);

				// Only refresh document when new document has been loaded. No need to
				// reload the document, since XmlNode has already been created.
				filterEditorControl._xmlDataProvider.Refresh();
			}
			catch (Exception)
			{
				// Ignore any invalid xml or exception
			}
			finally
			{
				// In finally, so the node events are back on this document even after a failed
				// load; without them, later edits would no longer reach StringDataSource.
				AttachDocumentEvents(filterEditorControl);
			}
		}

		/// <summary>
		/// Pairs with AttachDocumentEvents; both act on whatever document the provider holds at the
		/// moment of the call.
		/// </summary>
		private static void DetachDocumentEvents(FilterEditorControl filterEditorControl)
		{
			filterEditorControl._xmlDataProvider.Document.NodeChanged -= filterEditorControl.OnXmlDataProviderDataChanged;
			filterEditorControl._xmlDataProvider.Document.NodeInserted -= filterEditorControl.OnXmlDataProviderDataInserted;
			filterEditorControl._xmlDataProvider.Document.NodeRemoved -= filterEditorControl.OnXmlDataProviderDataRemoved;
		}

		private static void AttachDocumentEvents(FilterEditorControl filterEditorControl)
		{
			filterEditorControl._xmlDataProvider.Document.NodeChanged += filterEditorControl.OnXmlDataProviderDataChanged;
			filterEditorControl._xmlDataProvider.Document.NodeInserted += filterEditorControl.OnXmlDataProviderDataInserted;
			filterEditorControl._xmlDataProvider.Document.NodeRemoved += filterEditorControl.OnXmlDataProviderDataRemoved;
		}

		/// <summary>
		/// Removing a navigation-path or enum-value node inside a hierarchical query condition
		/// writes the document to StringDataSource and reloads it. OldParent is used because the
		/// removed node is already detached, and its own parent chain no longer reaches the
		/// document.
		/// </summary>
		private void OnXmlDataProviderDataRemoved(object sender, XmlNodeChangedEventArgs e)
		{
			if (e.Node.Name == "HierarchicalQueryConditionNavigationPath" || e.Node.Name == "HierarchicalQueryConditionEnumValue")
			{
				if (IsNodeChildOf(e.OldParent, FilterXmlFactory.HIERARCHICALQUERYCONDITION))
				{
					// DeferRefresh delays the provider's automatic refresh until the using block
					// is disposed.
					using (_xmlDataProvider.DeferRefresh())
					{
						// The XML written equals InnerXml, so OnStringDataSourceChanged returns
						// early. The explicit LoadXmlDocument on the next line is what rebuilds
						// the document and reapplies EnsureNode.
						StringDataSource = GetDocumentXml(e.OldParent);
						LoadXmlDocument(this, StringDataSource);
					}
				}
			}
		}

		/// <summary>
		/// Any node-value change anywhere in the document writes the whole document back and
		/// reloads it, with NewParent as the start of the climb in GetDocumentXml.
		/// </summary>
		private void OnXmlDataProviderDataChanged(object sender, XmlNodeChangedEventArgs e)
		{
			using (_xmlDataProvider.DeferRefresh())
			{
				StringDataSource = GetDocumentXml(e.NewParent);
				LoadXmlDocument(this, StringDataSource);
			}
		}

		/// <summary>
		/// Inside a hierarchical query condition, hierarchical child nodes also cause a reload.
		/// Elsewhere, only insertions of condition nodes, or of valued nodes under a Parameter
		/// element, update StringDataSource.
		/// </summary>
		private void OnXmlDataProviderDataInserted(object sender, XmlNodeChangedEventArgs e)
		{
			if (e.Node.Name == "HierarchicalQueryConditionNavigationPath" || e.Node.Name == "HierarchicalQueryConditionEnumValue")
			{
				// The inserted node is already attached here, so the climb starts from the node
				// itself; IsNodeChildOf also matches the node's own name.
				if (IsNodeChildOf(e.Node, FilterXmlFactory.HIERARCHICALQUERYCONDITION))
				{
					using (_xmlDataProvider.DeferRefresh())
					{
						StringDataSource = GetDocumentXml(e.NewParent);
						LoadXmlDocument(this, StringDataSource);
					}
					return;
				}
			}

			if (e.Node.Name == FilterXmlFactory.PREDICATECONDITION
			    || e.Node.Name == FilterXmlFactory.COMBINEDCONDITION
			    || e.Node.Name == FilterXmlFactory.QUERYCONDITION
			    || e.Node.Name == FilterXmlFactory.USERQUERYCONDITION
			    || e.Node.Name == FilterXmlFactory.EDITORQUERYCONDITION
			    || e.Node.Name == FilterXmlFactory.DETAILQUERYCOUNTCONDITION
			    || e.Node.Name == FilterXmlFactory.SQLCONDITION
				|| e.Node.Name == FilterXmlFactory.HIERARCHICALQUERYCONDITION
				|| e.Node.Name == FilterXmlFactory.USERGROUPQUERYCONDITION
				|| (e.NewParent.Name == FilterXmlFactory.PARAMETER && !string.IsNullOrEmpty(e.NewValue)))
			{
				UpdateStringDataSource();
			}
		}

		/// <summary>
		/// Follows ParentNode links and returns true at the first node, starting with node itself,
		/// whose Name equals parentName. It returns false when the chain ends; an attribute has no
		/// ParentNode, so an attribute returns false unless it matches itself.
		/// </summary>
		private bool IsNodeChildOf(XmlNode node, string parentName)
		{
			if (node == null)
			{
				return false;
			}
			if (node.Name == parentName)
			{
				return true;
			}
			else
			{
				return IsNodeChildOf(node.ParentNode, parentName);
			}
		}

		public void UpdateStringDataSource()
		{
			UpdateStringDataSource(true);
		}

		/// <summary>
		/// The XML written equals the document's InnerXml, so OnStringDataSourceChanged stops at
		/// its equality check and nothing is reloaded. The optional Refresh is what updates the
		/// tree.
		/// </summary>
		public void UpdateStringDataSource(bool refresh)
		{
			using (_xmlDataProvider.DeferRefresh())
			{
				XmlDocument xmlDocument = _xmlDataProvider.Document;

				StringDataSource = xmlDocument.InnerXml;

				if (refresh)
				{
					_xmlDataProvider.Refresh();
				}
			}
		}

		/// <summary>
		/// Flips IsDeleteMode of the executing control; exceptions from the property change are
		/// swallowed.
		/// </summary>
		public static void ToggleDeleteModeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			try
			{
				filterEditorControl.IsDeleteMode = !filterEditorControl.IsDeleteMode;
			}
			catch (Exception)
			{
				// Ignore any exception
			}
		}

		/// <summary>
		/// Adds one condition built by FilterXmlFactory.CreateCondition: after the selected node
		/// when a node is selected, otherwise at the end of the RootNode element. Delete mode is
		/// switched off first, and any failure is swallowed.
		/// </summary>
		private static void AddDefaultConditionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			try
			{
				XmlDataProvider dataProvider = filterEditorControl._xmlDataProvider;
				if (dataProvider != null && dataProvider.Document != null)
				{
					using (dataProvider.DeferRefresh())
					{
						ResetDeleteMode(filterEditorControl);

						XmlDocument xmlDocument = dataProvider.Document;
						FilterXmlFactory.EnsureNode(xmlDocument, filterEditorControl.RootNode);

						// SelectedItem is null or not an XmlNode when no node is selected, so the
						// root-node path is taken.
						if (!(filterEditorControl.SelectedItem is XmlNode))
						{
							AddXmlFilterConditionToRootNode(filterEditorControl, xmlDocument);
						}
						else
						{
							var xmlNode = filterEditorControl.SelectedItem as XmlNode;
							AddXmlFilterConditionAfterNode(filterEditorControl, xmlDocument, xmlNode);
						}
					}
				}
			}
			catch (Exception)
			{
				// Ignore any exception
			}
		}

		/// <summary>
		/// Takes the first entry of AvailableConditions. A built-in condition name is passed on to
		/// AddDefaultConditionCommandExecuted; any other entry is split at '|' into a parameter and
		/// a value for FilterXmlFactory.AddXmlForSelectedFilter.
		/// </summary>
		private static void AddSingleAdditionalConditionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			try
			{	
				// For the five FilterEditorType cases the switch in
				// OnAdditionalConditionsPropertyChanged handles, the first entry is always a
				// built-in name. If AvailableConditions is still null, FirstOrDefault throws and
				// the catch ends the command.
				var selectedCondition = filterEditorControl.AvailableConditions.FirstOrDefault();

				if (String.IsNullOrEmpty(selectedCondition))
				{
					throw new Exception("Selected condition is null or empty.");
				}

				if (selectedCondition == FilterXmlFactory.PREDICATECONDITION
					|| selectedCondition == FilterXmlFactory.QUERYCONDITION
					|| selectedCondition == FilterXmlFactory.USERQUERYCONDITION
					|| selectedCondition == FilterXmlFactory.EDITORQUERYCONDITION
					|| selectedCondition == FilterXmlFactory.DETAILQUERYCOUNTCONDITION
					|| selectedCondition == FilterXmlFactory.HIERARCHICALQUERYCONDITION
					|| selectedCondition == FilterXmlFactory.USERGROUPQUERYCONDITION)
				{
					AddDefaultConditionCommandExecuted(sender, e);
					return;
				}

				// Example: 'Status|Open' gives parameter 'Status' and value 'Open'. 'a|b|c' uses
				// 'a' and 'b' and ignores the rest. 'Status' alone yields one token and is
				// rejected below.
				string[] tokens = selectedCondition.Split('|');

				if (tokens.Length < 2)
				{
					throw new Exception(String.Format("Cannot create filter from '{0}'.", selectedCondition));
				}

				string parameter = tokens[0];
				string value = tokens[1];

				XmlDataProvider dataProvider = filterEditorControl._xmlDataProvider;
				if (dataProvider != null && dataProvider.Document != null)
				{
					using (dataProvider.DeferRefresh())
					{
						ResetDeleteMode(filterEditorControl);

						XmlDocument xmlDocument = dataProvider.Document;
						XmlNode newSelectedNode;
						// The factory returns the node it created through newSelectedNode, and
						// that node is then selected in the tree.
						FilterXmlFactory.AddXmlForSelectedFilter(xmlDocument, filterEditorControl.SelectedItem as XmlNode, filterEditorControl.RootNode, parameter, value, out newSelectedNode);
						SetSelectedItem(filterEditorControl, newSelectedNode, true);
					}
				}
			}
			catch (Exception)
			{
				// Ignore any exception
			}
		}

		/// <summary>
		/// Same flow as AddSingleAdditionalConditionCommandExecuted, except that the condition
		/// comes from SelectedCondition, which must be set before the command executes.
		/// </summary>
		private static void AddConditionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			try
			{
				var selectedCondition = filterEditorControl.SelectedCondition;

				if (String.IsNullOrEmpty(selectedCondition))
				{
					throw new Exception("Selected condition is null or empty.");
				}

				if (selectedCondition == FilterXmlFactory.PREDICATECONDITION
					|| selectedCondition == FilterXmlFactory.QUERYCONDITION
					|| selectedCondition == FilterXmlFactory.USERQUERYCONDITION
					|| selectedCondition == FilterXmlFactory.EDITORQUERYCONDITION
					|| selectedCondition == FilterXmlFactory.DETAILQUERYCOUNTCONDITION
					|| selectedCondition == FilterXmlFactory.HIERARCHICALQUERYCONDITION
					|| selectedCondition == FilterXmlFactory.USERGROUPQUERYCONDITION)
				{
					AddDefaultConditionCommandExecuted(sender, e);
					return;
				}

				string[] tokens = selectedCondition.Split('|');

				if (tokens.Length < 2)
				{
					throw new Exception(String.Format("Cannot create filter from '{0}'.", selectedCondition));
				}

				string parameter = tokens[0];
				string value = tokens[1];

				XmlDataProvider dataProvider = filterEditorControl._xmlDataProvider;
				if (dataProvider != null && dataProvider.Document != null)
				{
					using (dataProvider.DeferRefresh())
					{
						ResetDeleteMode(filterEditorControl);

						XmlDocument xmlDocument = dataProvider.Document;
						XmlNode newSelectedNode;
						FilterXmlFactory.AddXmlForSelectedFilter(xmlDocument, filterEditorControl.SelectedItem as XmlNode, filterEditorControl.RootNode, parameter, value, out newSelectedNode);
						SetSelectedItem(filterEditorControl, newSelectedNode, true);
					}
				}
			}
			catch (Exception)
			{
				// Ignore any exception
			}
		}

		/// <summary>
		/// Adds a condition built by FilterXmlFactory.CreateCombinedCondition, either after the
		/// selected node or at the end of the RootNode element.
		/// </summary>
		private static void AddCombinedConditionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			try
			{
				XmlDataProvider dataProvider = filterEditorControl._xmlDataProvider;
				if (dataProvider != null && dataProvider.Document != null)
				{
					XmlDocument xmlDocument = dataProvider.Document;
					using (dataProvider.DeferRefresh())
					{
						ResetDeleteMode(filterEditorControl);
						FilterXmlFactory.EnsureNode(xmlDocument, filterEditorControl.RootNode);

						if (!(filterEditorControl.SelectedItem is XmlNode))
						{
							AddXmlFilterCombinedConditionToRootNode(filterEditorControl, xmlDocument);
						}
						else
						{
							var xmlNode = filterEditorControl.SelectedItem as XmlNode;
							AddXmlFilterCombinedConditionAfterNode(filterEditorControl, xmlDocument, xmlNode);
						}
					}
				}
			}
			catch (Exception)
			{
				// Ignore any exception
			}
		}

		/// <summary>
		/// Appends the new condition as the last child of the RootNode element. A combination
		/// operator goes in front of it only when that element already has children, so the first
		/// condition never starts with an operator.
		/// </summary>
		private static void AddXmlFilterConditionToRootNode(FilterEditorControl filterEditorControl, XmlDocument xmlDocument)
		{
			var xmlDocumentRootNode = filterEditorControl.RootNode;
			XmlNode parentNode = FilterXmlFactory.EnsureNode(xmlDocument, xmlDocumentRootNode);
			XmlNode combinationOperatorNode = FilterXmlFactory.CreateCombinationOperator(xmlDocument);
			XmlNode newConditionNode = FilterXmlFactory.CreateCondition(xmlDocument, filterEditorControl);

			// On null the method returns before inserting anything, so the operator created above
			// is never attached.
			if (newConditionNode == null)
			{
				// No condition selected?
				return;
			}

			if (parentNode != null)
			{
				if (parentNode.HasChildNodes)
				{
					// Example: children [C1] become [C1, operator, C2], while an empty element
					// becomes [C2]. The condition goes in last, so the write-back triggered by its
					// insertion already includes the operator.
					parentNode.AppendChild(combinationOperatorNode);
				}
				parentNode.AppendChild(newConditionNode);
				SetSelectedItem(filterEditorControl, newConditionNode, true);
			}
		}

		/// <summary>
		/// Inserts an operator right after node, then the new condition right after that operator,
		/// both inside node's parent. Example: [C1, op, C2] with C1 selected becomes [C1, op, C3,
		/// op, C2].
		/// </summary>
		private static void AddXmlFilterConditionAfterNode(FilterEditorControl filterEditorControl, XmlDocument xmlDocument, XmlNode node)
		{
			XmlNode combinationOperatorNode = FilterXmlFactory.CreateCombinationOperator(xmlDocument);
			XmlNode newConditionNode = FilterXmlFactory.CreateCondition(xmlDocument, filterEditorControl);

			if (newConditionNode == null)
			{
				// No condition selected?
				return;
			}

			// node must have a parent here; if it has none, the call throws and the calling
			// command's catch swallows the error.
			node.ParentNode.InsertAfter(combinationOperatorNode, node);
			node.ParentNode.InsertAfter(newConditionNode, combinationOperatorNode);
			SetSelectedItem(filterEditorControl, newConditionNode, true);
		}

		/// <summary>
		/// Like AddXmlFilterConditionToRootNode, but the selection moves to the combined
		/// condition's first child instead of the wrapper node.
		/// </summary>
		private static void AddXmlFilterCombinedConditionToRootNode(FilterEditorControl filterEditorControl, XmlDocument xmlDocument)
		{
			var xmlDocumentRootNode = filterEditorControl.RootNode;
			XmlNode parentNode = FilterXmlFactory.EnsureNode(xmlDocument, xmlDocumentRootNode);
			XmlNode combinationOperatorNode = FilterXmlFactory.CreateCombinationOperator(xmlDocument);
			XmlNode newConditionNode = FilterXmlFactory.CreateCombinedCondition(xmlDocument, filterEditorControl);

			if (parentNode != null)
			{
				if (parentNode.HasChildNodes)
				{
					parentNode.AppendChild(combinationOperatorNode);
				}
				parentNode.AppendChild(newConditionNode);
				SetSelectedItem(filterEditorControl, newConditionNode.FirstChild, true);
			}
		}

		/// <summary>
		/// Inserts an operator and a combined condition after node within node's parent, then
		/// selects the combined condition's first child.
		/// </summary>
		private static void AddXmlFilterCombinedConditionAfterNode(FilterEditorControl filterEditorControl, XmlDocument xmlDocument, XmlNode node)
		{
			string xmlDocumentRootNode = filterEditorControl.RootNode;
			XmlNode parentNode = FilterXmlFactory.EnsureNode(xmlDocument, xmlDocumentRootNode);
			XmlNode combinationOperatorNode = FilterXmlFactory.CreateCombinationOperator(xmlDocument);
			XmlNode newConditionNode = FilterXmlFactory.CreateCombinedCondition(xmlDocument, filterEditorControl);

			node.ParentNode.InsertAfter(combinationOperatorNode, node);
			node.ParentNode.InsertAfter(newConditionNode, combinationOperatorNode);
			SetSelectedItem(filterEditorControl, newConditionNode.FirstChild, true);
		}

		private static void ResetDeleteMode(FilterEditorControl filterEditorControl)
		{
			filterEditorControl.IsDeleteMode = false;
		}

		/// <summary>
		/// Deletes the node bound to the element that raised the command, together with the
		/// operator just before it, tidies the parent and writes the document back. Example: in
		/// [C1, op, C2], deleting C2 removes op and C2 and leaves [C1]. Deleting C1 instead leaves
		/// [op, C2], and the leading operator is then removed to give [C2].
		/// </summary>
		public static void DeleteNodeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			try
			{
				// The node comes from the DataContext of the originating element, not from
				// SelectedItem, so a row's node can be deleted without selecting it first. A
				// source that is not a FrameworkElement fails the cast, and the error is
				// swallowed.
				var xmlLinkedNodeContext = ((FrameworkElement)e.OriginalSource).DataContext as XmlLinkedNode;
				if (xmlLinkedNodeContext != null && xmlLinkedNodeContext.ParentNode != null)
				{
					var parentNode = xmlLinkedNodeContext.ParentNode;
					
					if (xmlLinkedNodeContext.PreviousSibling != null &&
					    xmlLinkedNodeContext.PreviousSibling.Name == FilterXmlFactory.COMBINATIONOPERATOR) 
					{
						parentNode.RemoveChild(xmlLinkedNodeContext.PreviousSibling);
					}
					parentNode.RemoveChild(xmlLinkedNodeContext);

					// The else branch also runs when the last child was removed, because
					// HasChildNodes is then false.
					if (parentNode.HasChildNodes && parentNode.FirstChild.Name == FilterXmlFactory.COMBINATIONOPERATOR)
					{
						// If a combination operator is the first in the criterias, then it should be removed
						parentNode.RemoveChild(parentNode.FirstChild);
					}
					else
					{
						// If there are no more elements within the parent node, then the parent node should also be removed.
						Utilities.RemoveEmptyParentNodes(parentNode);
					}

					// The removal handler reacts only to hierarchical-query child nodes, so the
					// document is written back explicitly here.
					filterEditorControl.UpdateStringDataSource();
				}
			}
			catch (Exception)
			{
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// Executed handler
		private static void HyperlinkClickedCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Shows or hides the control's popup for a clicked hyperlink. The popup is filled with
			// the hyperlink's PopupHyperlink content and sized from the hyperlink's attached
			// maximum width and height.
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}
			ResetDeleteMode(filterEditorControl);

			var hyperlink = e.OriginalSource as Hyperlink;
			if (hyperlink == null)
			{
				return;
			}
			// Reset IsDropdownOpen to get a close-select-open sequence if another link has been selected
			if (hyperlink != _oldHyperlink)
			{
				// Example: link A opens the popup. Clicking B then sets false here, and the toggle
				// at the end opens it again for B. Clicking A twice in a row skips this step, so
				// the toggle closes the popup.
				filterEditorControl.IsDropDownOpen = false;
			}
			_oldHyperlink = hyperlink;

			var caption = PopupHyperlink.GetHyperlinkPopupContent(hyperlink);
			// A hyperlink without popup content still resets delete mode and becomes
			// _oldHyperlink, but no popup is shown.
			if (caption == null)
			{
				return;
			}

			// Assemble the popup ContentPresenter
			var popupCapt = (ContentPresenter) filterEditorControl._popup.FindName("PART_ContentPresenter");
			if (popupCapt != null)
			{
				popupCapt.Content = caption;
			}

			filterEditorControl._popup.StaysOpen = false;
			// The popup content binds against the same data item as the hyperlink.
			filterEditorControl._popup.DataContext = hyperlink.DataContext;

			filterEditorControl._popup.Placement = PlacementMode.Mouse;

			// Template bezogene Eigenschaften an Popping anpassen 
			filterEditorControl._popup.MinWidth = 120;
			filterEditorControl._popup.MinHeight = 70;
			filterEditorControl._popup.MaxWidth = (double) hyperlink.GetValue(PopupHyperlink.PopupMaxWidthProperty);
			filterEditorControl._popup.MaxHeight = (double) hyperlink.GetValue(PopupHyperlink.PopupMaxHeightProperty);

			// Removing before adding keeps a single subscription, even though this code runs on
			// every click.
			filterEditorControl._popup.KeyDown -= Popup_KeyDown;
			filterEditorControl._popup.KeyDown += Popup_KeyDown;

			filterEditorControl._popup.Opened -= Popup_Opened;
			filterEditorControl._popup.Opened += Popup_Opened;

			// Now show popup
			filterEditorControl.IsDropDownOpen = !filterEditorControl.IsDropDownOpen;
		}

		/// <summary>
		/// When the popup opens, focus goes to the first focusable leaf inside its content
		/// presenter, but only if that leaf is a TextBox.
		/// </summary>
		private static void Popup_Opened(object sender, EventArgs e)
		{
			var popup = sender as Popup;
			if (popup == null)
			{
				return;
			}

			FocusFirstPopupChild(popup);
		}

		private static void FocusFirstPopupChild(Popup popup)
		{
			try
			{
				var popupCapt = (ContentPresenter) popup.FindName("PART_ContentPresenter");
				if (popupCapt != null)
				{
					var firstPopupChild = UiHelper.GetLeafFocusableChild(popupCapt);
					if (firstPopupChild != null && firstPopupChild is TextBox)
					{
						firstPopupChild.Focus();
					}
				}
			}
			catch
			{
				// ignore error
			}
		}

		/// <summary>
		/// Enter closes the popup; all other keys are left alone.
		/// </summary>
		private static void Popup_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				((Popup) sender).IsOpen = false;
			}
		}

		/// <summary>
		/// Closes the popup when the control loses focus, unless keyboard focus is inside the popup
		/// or the mouse is over it, so moving into the popup does not close it.
		/// </summary>
		private static void OnLostFocus(object sender, RoutedEventArgs e)
		{
			var filterEditorControl = sender as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			if (filterEditorControl.IsDropDownOpen)
			{
				if (filterEditorControl._popup.IsKeyboardFocusWithin || filterEditorControl._popup.IsMouseOver)
				{
					return;
				}
			}
			filterEditorControl.IsDropDownOpen = false;
		}

		/// <summary>
		/// A mouse-up whose Source is the control itself closes an open popup.
		/// </summary>
		private static void OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			var filterEditorControl = e.Source as FilterEditorControl;
			if (filterEditorControl == null)
			{
				return;
			}

			if (filterEditorControl.IsDropDownOpen)
			{
				_clickedIntoPopup = false;
				filterEditorControl.IsDropDownOpen = false;
			}
		}

		/// <summary>
		/// Guarantee that the given node is delimited by the operator nodes. If an operator node is missing
		/// at the beginning of end of the node sequence, a new one will be created and added at the missing
		/// position within its parent node.
		/// </summary> 
		/// <param name="node">The node to enclose</param>
		public void EnsureOperator(XmlNode node)
		{
			if (node == null)
			{
				return;
			}

			var parentNode = node.ParentNode;
			if (node.Name == FilterXmlFactory.COMBINATIONOPERATOR)
			{
				return;
			}

			if (node.ParentNode == null)
			{
				return;
			}
			parentNode = node.ParentNode;

			if (parentNode.FirstChild == node)
			{
				// It is valid to have a condition in the beginning of the parent node
				// without any following combination operator.
				return;
			}

			// Example: [op, C1, C2] with node C2 first loses its leading op, giving [C1, C2]. An
			// operator is then inserted before C2, giving [C1, op, C2].
			if (parentNode.FirstChild.Name == FilterXmlFactory.COMBINATIONOPERATOR)
			{
				// A combination operator was found before the condition node,
				// so remove the operator.
				parentNode.RemoveChild(parentNode.FirstChild);
			}

			if (node.PreviousSibling != null && node.PreviousSibling.Name != FilterXmlFactory.COMBINATIONOPERATOR)
			{
				// We found an condition after another condition node,	
				// so create an operate node and insert after the condition node.
				var opNode = FilterXmlFactory.CreateCombinationOperator(node.OwnerDocument);
				parentNode.InsertBefore(opNode, node);
			}
		}

		/// <summary>
		/// Selects the item's container by invoking TreeViewItem's non-public Select(bool) through
		/// reflection, because TreeView.SelectedItem has no setter. UpdateLayout runs first so that
		/// containers exist for nodes just inserted. If no container is found, the reflective call
		/// fails, the error is ignored and the selection stays as it was.
		/// </summary>
		private static void SetSelectedItem(FilterEditorControl control, object item, bool ignoreNextSelectionChanged)
		{
			try
			{
				control.UpdateLayout();
				DependencyObject itemParent = TryGetContainerFromItem(control, item);
				typeof (TreeViewItem).GetMethod("Select", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(itemParent, new object[] { true });
				control._ignoreNextSelectionChanged = ignoreNextSelectionChanged;
			}
			catch
			{
				// ignore error
			}

		}

		/// <summary>
		/// Checks top-level containers first, then searches realized child containers depth-first.
		/// Items below containers that were never generated are not found, and null is returned.
		/// </summary>
		public static DependencyObject TryGetContainerFromItem(FilterEditorControl treeView, object item)
		{
			// find top level parent
			DependencyObject containerFromItem = treeView.ItemContainerGenerator.ContainerFromItem(item);

			if (containerFromItem != null)
			{
				return containerFromItem;
			}
			else
			{
				return TryGetContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
			}
		}

		/// <summary>
		/// For each child, the child's own generator is asked for item before descending, so a
		/// match at a shallower level of a branch is returned before deeper ones.
		/// </summary>
		private static DependencyObject TryGetContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item)
		{
			foreach (object childItem in itemCollection)
			{
				var containerFromItem = parentItemContainerGenerator.ContainerFromItem(childItem);
				if (containerFromItem is ItemsControl)
				{
					var itemsControl = containerFromItem as ItemsControl;
					DependencyObject childContainerFromItem = itemsControl.ItemContainerGenerator.ContainerFromItem(item);
					if (childContainerFromItem != null)
					{
						return childContainerFromItem;
					}

					DependencyObject subContainerFromItem = TryGetContainerFromItem(itemsControl.ItemContainerGenerator, itemsControl.Items, item);
					if (subContainerFromItem != null)
					{
						return subContainerFromItem;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Climbs to the topmost node and returns its OuterXml; for a node inside the document,
		/// that top node is the XmlDocument and its OuterXml is the full text. Attributes are
		/// redirected through OwnerElement because their ParentNode is null.
		/// </summary>
		private string GetDocumentXml(XmlNode node)
		{
			if (node.NodeType == XmlNodeType.Attribute)
			{
				return GetDocumentXml(((XmlAttribute)node).OwnerElement);
			}
			if (node.ParentNode == null)
			{
				return node.OuterXml;
			}
			else
			{
				return GetDocumentXml(node.ParentNode);
			}
		}

		/// <summary>
		/// A plain CLR property, so setting it raises no change notification.
		/// </summary>
		public string SelectedCondition
		{
			get { return _selectedCondition; }
			set { _selectedCondition = value; }
		}

		/// <summary>
		/// Rebuilds AvailableConditions as the built-in names for FilterEditorType followed by the
		/// new AdditionalConditions. Example: HierarchicalQuery with ['X|1'] gives
		/// HIERARCHICALQUERYCONDITION, DETAILQUERYCOUNTCONDITION, 'X|1'.
		/// </summary>
		private static void OnAdditionalConditionsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as FilterEditorControl;
			if (control == null)
			{
				return;
			}

			var availableConditions = new List<string>();
			// A FilterEditorType outside these five cases adds no built-in names, so the list
			// holds only the additional conditions.
			switch (control.FilterEditorType)
			{
				case FilterEditorType.Predicate:
					availableConditions.Add(FilterXmlFactory.PREDICATECONDITION);
					break;
				case FilterEditorType.TreeQuery:
					availableConditions.Add(FilterXmlFactory.QUERYCONDITION);
					break;
				case FilterEditorType.DetailQuery:
					availableConditions.Add(FilterXmlFactory.QUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.USERQUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.USERGROUPQUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.EDITORQUERYCONDITION);
					break;
				case FilterEditorType.Query:
					availableConditions.Add(FilterXmlFactory.QUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.USERQUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.USERGROUPQUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.EDITORQUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.DETAILQUERYCOUNTCONDITION);
					break;
				case FilterEditorType.HierarchicalQuery:
					availableConditions.Add(FilterXmlFactory.HIERARCHICALQUERYCONDITION);
					availableConditions.Add(FilterXmlFactory.DETAILQUERYCOUNTCONDITION);
					break;
			}

			var additionalConditions = e.NewValue as IEnumerable<string>;
			if (additionalConditions != null)
			{
				foreach (var additionalCondition in additionalConditions)
				{
					availableConditions.Add(additionalCondition);
				}
			}			
			// A new list is built on each change, so bindings to AvailableConditions receive a new
			// reference.
			control.AvailableConditions = availableConditions;
		}
	}
}
