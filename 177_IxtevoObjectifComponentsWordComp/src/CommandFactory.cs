/*
 * Creates, tracks and removes custom buttons on Word command bars and toggles the visibility or
 * enabled state of controls found by tag. Init must run first, because every command bar property
 * reads the application through the stored document. Each added button is recorded as a
 * WordDocumentCommand in a shared static list, and the delete and remove methods use that list to
 * detach click handlers before deleting the control from Word. Failures while adding buttons or
 * changing single controls are reported as localized status messages instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using MsoControlType = Microsoft.Office.Core.MsoControlType;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
	internal static partial class CommandFactory
	{
		/// <summary>
		/// One entry is added per button created; with overrideIfExists false, the same caption can
		/// appear more than once for the same bar.
		/// </summary>
		private static readonly List<WordDocumentCommand> _commandBarButtons = new List<WordDocumentCommand>();

		private static DocumentBase _document;

		/// <summary>
		/// This is evaluated lazily, so it reflects the list at the moment it is enumerated, not
		/// when the property was read.
		/// </summary>
		internal static IEnumerable<CommandBarButton> CommandBarButtons => _commandBarButtons.Select(c => c.CommandBarButton);

		internal static void Init(DocumentBase document)
		{
			_document = document;
		}

		/// <summary>
		/// The caption-only AppendCommandBarButton overload adds buttons to the bars listed here,
		/// which is the Text bar alone; a new list is built on each read.
		/// </summary>
		internal static IEnumerable<CommandBar> CommandBars => new List<CommandBar>{TextCommandBar};

		/// <summary>
		/// Each read looks the bar up by name through _document, so using any of these properties
		/// before Init throws.
		/// </summary>
		internal static CommandBar TextCommandBar => _document.Application.CommandBars["Text"];

		internal static CommandBar ListsCommandBar => _document.Application.CommandBars["Lists"];

		internal static CommandBar TableTextCommandBar => _document.Application.CommandBars["Table Text"];

		internal static CommandBar TableListsCommandBar => _document.Application.CommandBars["Table Lists"];

		internal static CommandBar TableHeadingsCommandBar => _document.Application.CommandBars["Table Headings"];

		internal static CommandBar HeadingsCommandBar => _document.Application.CommandBars["Headings"];

		internal static CommandBar TablesCommandBar => _document.Application.CommandBars["Tables"];

		internal static CommandBar WholeTableCommandBar => _document.Application.CommandBars["Whole Table"];

		internal static CommandBar SpellingCommandBar => _document.Application.CommandBars["Spelling"];

		internal static CommandBar TableCellsCommandBar => _document.Application.CommandBars["Table Cells"];

		internal static CommandBar FootnotesCommandBar => _document.Application.CommandBars["Footnotes"];

		internal static CommandBar EndnotesCommandBar => _document.Application.CommandBars["Endnotes"];

		internal static CommandBar FieldsCommandBar => _document.Application.CommandBars["Fields"];

		/// <summary>
		/// The inner try lets one failing button not stop the others, and Clear runs even if some
		/// of them failed.
		/// </summary>
		internal static void RemoveCommandsFromCommandBars()
		{
			try
			{
				foreach (WordDocumentCommand command in _commandBarButtons)
				{
					try
					{
						// The click handler is detached before the control is found by Tag.
						// Passing Caption works because AppendCommandBarButton sets Tag equal to
						// the caption. FindControl returns only the first match, and false means
						// it does not look only at visible controls.
						command.Deactivate();
						CommandBarControl commandBarControl = command.CommandBar.FindControl(MsoControlType.msoControlButton, Type.Missing, command.Caption, false);
						if (commandBarControl != null)
						{
							commandBarControl.Delete();
						}
					}
					catch { }
				}
				_commandBarButtons.Clear();
			}
			catch { }
		}

		/// <summary>
		/// The Word buttons created by the per-bar overload are discarded here; failures are still
		/// reported by that overload.
		/// </summary>
		internal static void AppendCommandBarButton(string caption, _CommandBarButtonEvents_ClickEventHandler clickHandler, bool overrideIfExists)
		{
			foreach (CommandBar commandBar in CommandBars)
			{
				AppendCommandBarButton(commandBar, caption, clickHandler, overrideIfExists);
			}
		}

		/// <summary>
		/// Returns the new button, or null if any step fails.
		/// </summary>
		internal static CommandBarButton AppendCommandBarButton(CommandBar commandBar, string caption, _CommandBarButtonEvents_ClickEventHandler clickHandler, bool overrideIfExists)
		{
			var missingType = Type.Missing;
			try
			{
				if (overrideIfExists)
				{
					// Removes both the tracked entries and the Word control with this tag on this
					// bar, so the bar ends up with a single button for the caption.
					DeleteCommandBarControl(commandBar, MsoControlType.msoControlButton, missingType, caption);
				}
				// The last argument makes the control temporary, so Word does not keep it after
				// the application closes.
				var commandBarButton = (CommandBarButton)commandBar.Controls.Add(MsoControlType.msoControlButton, missingType, missingType, missingType, true);
				commandBarButton.Caption = caption;
				// Every later lookup by tag depends on Tag being equal to the caption.
				commandBarButton.Tag = caption;
				var commandBarButtonEventInfo = new ComAwareEventInfo(typeof(_CommandBarButtonEvents_Event), "Click");
				commandBarButtonEventInfo.AddEventHandler(commandBarButton, clickHandler);
				// The entry keeps the handler so Deactivate can remove the same delegate later.
				_commandBarButtons.Add(new WordDocumentCommand(commandBarButton, commandBar, clickHandler));
				return commandBarButton;
			}
			catch
			{
				// The caption is inserted into the message key. If Localize does not return a
				// string, message becomes null.
				var message = string.Format("_MESSAGE_|WordComponent_Message_CouldNotAppendCommand|{0}", caption);
				message = LocalizationManager.Instance.Localize(message) as string;
				ThisDocument.StatusProvider.AddMessage(message);
				return null;
			}
		}

		/// <summary>
		/// Works across all bars, but only on bars that have a tracked entry with this caption; a
		/// tag that is not a string makes the cast throw, which is reported as a failed delete.
		/// </summary>
		internal static void DeleteCommandBarControl(MsoControlType type, object id, object tag)
		{
			try
			{
				foreach (var cbb in _commandBarButtons.Where(cbb => cbb.Caption == (string) tag))
				{
					cbb.Deactivate();
					var commandBarControl = cbb.CommandBar.FindControl(type, id, tag, false);
					if (commandBarControl != null)
					{
						commandBarControl.Delete();
					}
				}
				// Entries are removed after the loop because changing the list while the Where
				// query is being enumerated would throw.
				_commandBarButtons.RemoveAll(cbb => cbb.Caption == (string) tag);
			}
			catch (Exception)
			{
				var message = string.Format("_MESSAGE_|WordComponent_Message_CouldNotDeleteCommand|{0}", tag);
				message = LocalizationManager.Instance.Localize(message) as string;
				ThisDocument.StatusProvider.AddMessage(message);
			}
		}

		/// <summary>
		/// Only the first matching entry is deactivated, but every matching entry is removed. The
		/// Word control is deleted even if it was never tracked.
		/// </summary>
		private static void DeleteCommandBarControl(CommandBar commandBar, MsoControlType type, object id, object tag)
		{
			try
			{
				_commandBarButtons.FirstOrDefault(cbb => cbb.Caption == (string) tag && cbb.CommandBar == commandBar)?.Deactivate();
				_commandBarButtons.RemoveAll(c => c.CommandBar == commandBar && c.Caption == (string) tag);
				var commandBarControl = commandBar.FindControl(type, id, tag, false);
				if (commandBarControl != null)
				{
					commandBarControl.Delete();
				}
			}
			catch (Exception)
			{
				var message = string.Format("_MESSAGE_|WordComponent_Message_CouldNotDeleteCommand|{0}", tag);
				message = LocalizationManager.Instance.Localize(message) as string;
				ThisDocument.StatusProvider.AddMessage(message);
			}
		}

		/// <summary>
		/// If no control matches, nothing happens and nothing is reported; the same holds for the
		/// hide, disable and enable methods below.
		/// </summary>
		internal static void ShowCommand(CommandBar commandBar, MsoControlType type, object id, object tag)
		{
			try
			{
				var commandBarControl = commandBar.FindControl(type, id, tag, false);
				if (commandBarControl != null)
				{
					commandBarControl.Visible = true;
				}
			}
			catch (Exception)
			{
				var message = string.Format("_MESSAGE_|WordComponent_Message_CouldNotShowCommand|{0}", tag);
				message = LocalizationManager.Instance.Localize(message) as string;
				ThisDocument.StatusProvider.AddMessage(message);
			}
		}

		internal static void HideCommand(CommandBar commandBar, MsoControlType type, object id, object tag)
		{
			try
			{
				var commandBarControl = commandBar.FindControl(type, id, tag, false);
				if (commandBarControl != null)
				{
					commandBarControl.Visible = false;
				}
			}
			catch (Exception)
			{
				var message = string.Format("_MESSAGE_|WordComponent_Message_CouldNotHideCommand|{0}", tag);
				message = LocalizationManager.Instance.Localize(message) as string;
				ThisDocument.StatusProvider.AddMessage(message);
			}
		}

		internal static void DisableCommand(CommandBar commandBar, MsoControlType type, object id, object tag)
		{
			try
			{
				var commandBarControl = commandBar.FindControl(type, id, tag, false);
				if (commandBarControl != null)
				{
					commandBarControl.Enabled = false;
				}
			}
			catch (Exception)
			{
				var message = string.Format("_MESSAGE_|WordComponent_Message_CouldNotDisableCommand|{0}", tag);
				message = LocalizationManager.Instance.Localize(message) as string;
				ThisDocument.StatusProvider.AddMessage(message);
			}
		}

		internal static void EnableCommand(CommandBar commandBar, MsoControlType type, object id, object tag)
		{
			try
			{
				var commandBarControl = commandBar.FindControl(type, id, tag, false);
				if (commandBarControl != null)
				{
					commandBarControl.Enabled = true;
				}
			}
			catch (Exception)
			{
				var message = string.Format("_MESSAGE_|WordComponent_Message_CouldNotEnableCommand|{0}", tag);
				message = LocalizationManager.Instance.Localize(message) as string;
				ThisDocument.StatusProvider.AddMessage(message);
			}
		}
	}
}
