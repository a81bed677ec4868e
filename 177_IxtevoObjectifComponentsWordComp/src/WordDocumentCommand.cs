/*
 * Pairs a Word command bar button with its bar and click handler, so the handler can be attached
 * or detached later. Caption is copied at construction, so later caption changes on the button are
 * not seen. Deactivate swallows failures, so it can be called on a button that is already gone.
 */
using Microsoft.Office.Core;
using System.Runtime.InteropServices;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
	internal class WordDocumentCommand
	{
		private readonly _CommandBarButtonEvents_ClickEventHandler _clickHandler;

		internal WordDocumentCommand(CommandBarButton commandBarButton, CommandBar commandBar, _CommandBarButtonEvents_ClickEventHandler clickHandler)
		{
			CommandBarButton = commandBarButton;
			CommandBar = commandBar;
			_clickHandler = clickHandler;
			Caption = CommandBarButton.Caption;
		}

		~WordDocumentCommand()
		{
		}

		internal string Caption { get; private set; }

		internal CommandBarButton CommandBarButton { get; private set; }

		internal CommandBar CommandBar { get; private set; }

		internal void Activate()
		{
			// Adding the handler again on an already active command would make it run twice per
			// click.
			var commandBarButtonEventInfo = new ComAwareEventInfo(typeof(_CommandBarButtonEvents_Event), "Click");
			commandBarButtonEventInfo.AddEventHandler(CommandBarButton, _clickHandler);
		}

		internal void Deactivate()
		{
			try
			{
				var commandBarButtonEventInfo = new ComAwareEventInfo(typeof(_CommandBarButtonEvents_Event), "Click");
				commandBarButtonEventInfo.RemoveEventHandler(CommandBarButton, _clickHandler);
			}
			catch { }
		}
	}
}
