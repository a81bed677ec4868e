/*
 * Keeps the message list shown in the output panel and writes log lines through log4net. Every
 * change to the list is wrapped in an action and passed to the view service's Dispatch. The add
 * methods then run a nested dispatcher frame so the UI redraws before they return. After each add,
 * the list is trimmed to MaxItems by dropping the oldest entries; 0 disables the panel and -1
 * keeps everything. The static constructor creates the default Instance, which can be replaced.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServiceInterface;
using log4net;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public class OutputProvider : INotifyPropertyChanged, INotifyCollectionChanged
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OutputProvider));
        /// <summary>
        /// The MaxItems value meaning no limit; it is also the lowest value the setter accepts.
        /// </summary>
        public const int UNLIMITED_COUNT = -1;

		// Allow injection of custom implementation.
		public static OutputProvider Instance { get; set; }

		static OutputProvider()
		{
			Instance = new OutputProvider();
		}

		/// <summary>
		/// Output-Panel initialisieren.
		/// </summary>
		public OutputProvider()
		{
			// Wraps the private collection so the GUI sees every change but cannot edit the list.
			Messages = new ReadOnlyObservableCollection<MessageInfo>(_messages);
		}

		private int _maxItems = 20;
		private readonly object _maxItemsLock = new object();
		private readonly ObservableCollection<MessageInfo> _messages = new ObservableCollection<MessageInfo>();
		private readonly object _messagesLockObject = new object();

		/// <summary>
		/// gibt alle messages als sichtbare observation collection an die gui weiter
		/// </summary>
		public virtual ReadOnlyObservableCollection<MessageInfo> Messages { get; private set; }

		// call this method in a dispatch-context only
		private void TruncateErrorCollection()
		{
			// Locks are taken here in the order _maxItemsLock, then _messagesLockObject. The add
			// methods release _messagesLockObject before calling this method, so the two locks
			// never nest the other way round.
			lock (_maxItemsLock)
			{
				if (_maxItems == 0) // disabled, so remove all messages
				{
					lock (_messagesLockObject)
					{
						_messages.Clear();
					}
					return;
				}

				if (_maxItems > 0) // has limit
				{
					lock (_messagesLockObject)
					{
						// Removes at index 0, which is the oldest entry. For example, with
						// MaxItems 20 and 21 entries, one removal runs.
						while (_messages.Count > _maxItems)
						{
							_messages.RemoveAt(0);
						}
					}
				}
				// else: unlimited, nothing to do
			}
		}

		/// <summary>
		/// Max Count der Anzeigbaren Einträge.
		///      0  = deaktiviert
		/// &lt;   0  = unlimited
		/// </summary>
		public int MaxItems
		{
			get
			{
				return _maxItems;
			}
			set
			{
				if (value < UNLIMITED_COUNT)
				{
					throw new ArgumentOutOfRangeException("value", "MaxItems must be >= -1");
				}

				// Interlocked.Exchange returns the previous value, so truncation and
				// PropertyChanged are dispatched only on a real change. For example, lowering 20
				// to 5 with 12 entries drops the 7 oldest.
				if (value != Interlocked.Exchange(ref _maxItems, value))
				{
					Action action = () =>
					{
						TruncateErrorCollection();
						FirePropertyChanged(nameof(MaxItems));
					};
					Dispatch(action);
				}
			}
		}

		public virtual void AddMessage(string message)
		{
			AddMessage(MessageType.Info, message);
		}

		public virtual void AddMessage(string formatString, params object[] args)
		{
			AddMessage(string.Format(formatString, args));
		}

		public virtual void AddMessage(MessageType type, string message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			// this test might be racy, but just to spare some useless threadswitching...
			if (_maxItems == 0)
				return;

			// Runs on the dispatcher. If Dispatch throws, the exception is swallowed and the
			// message is lost.
			Action action = () =>
			{
				lock (_messagesLockObject)
				{
					_messages.Add(new MessageInfo { Type = type, Content = message });
					FireCollectionChanged();
				}

				TruncateErrorCollection();
			};
			Dispatch(action);
			// Runs on the calling thread's dispatcher right after dispatching, so queued work can
			// run before this method returns.
			ForceUiToUpdate();
		}

		public virtual void AddMessage(MessageType type, string formatString, params object[] args)
		{
			AddMessage(type, string.Format(formatString, args));
		}

		internal virtual void AddError(IViewControllerError error)
		{
			if (error == null)
				throw new ArgumentNullException(nameof(error));

			// this test might be racy, but just to spare some useless threadswitching...
			if (_maxItems == 0)
				return;

			Action action = () =>
			{
				lock (_messagesLockObject)
				{
					// The error object itself is stored as Content, leaving it to the GUI to
					// decide how to render it.
					_messages.Add(new MessageInfo { Type = MessageType.Error, Content = error });
					FireCollectionChanged();
				}

				TruncateErrorCollection();
			};
			Dispatch(action);
			ForceUiToUpdate();
		}

		public virtual void AddToLastMessage(string message)
		{
			AddToLastMessage(MessageType.Info, message);
		}

		public virtual void AddToLastMessage(MessageType type, string message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			// this test might be racy, but just to spare some useless threadswitching...
			if (_maxItems == 0)
				return;

			Action action = () =>
			{
				lock (_messagesLockObject)
				{
					if (_messages == null)
						return;

					// Looks for the last entry of the same type, not the last entry overall. For
					// example, with [Info "Load", Warning "x"], appending "ing" as Info turns
					// entry 0 into "Loading".
					var info = _messages.LastOrDefault(m => m.Type == type);

					if (info != null && info.Content is string)
					{
						int index = _messages.IndexOf(info);

						if (_messages.Count > index)
						{
							var content = info.Content as string ?? "";
							content += message;
							// A new MessageInfo replaces the old one, so the entry gets a fresh
							// timestamp and the replacement fires the collection's own change
							// notification.
							_messages[index] = new MessageInfo { Type = type, Content = content };
						}
					}
					else
					{
						// Appends a new entry when no entry of that type exists or when its
						// content is not a string, such as an error object.
						_messages.Add(new MessageInfo { Type = type, Content = message });
					}

					FireCollectionChanged();
				}
				TruncateErrorCollection();
			};
			Dispatch(action);
			ForceUiToUpdate();
		}

		public virtual void Clear()
		{
			// Unlike the add methods, this raises no Reset from the provider and does not push a
			// UI frame.
			Action action = () =>
			{
				lock (_messagesLockObject)
				{
					_messages.Clear();
				}
			};
			Dispatch(action);
		}

		[Serializable]
		public class MessageInfo
		{
			public MessageInfo()
			{
				// The timestamp is fixed when the entry is created and is localized through
				// RiaLocalizationService.
				TimeStamp = RiaLocalizationService.LocalizeTime(DateTime.Now);
			}

			public MessageType Type { get; set; }

			public object Content { get; set; }

			public string TimeStamp { get; private set; }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void FirePropertyChanged(string changedPropertyName)
		{
			// If there are any subscribers to the event, raise it
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
		}

		private void Dispatch(Action action)
		{
			try
			{
				// Any exception from the view service is ignored, so callers never see a failed
				// dispatch.
				ViewModelService.ViewService.Dispatch(action);
			}
			catch (Exception)
			{ } //ignore Exception
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void FireCollectionChanged()
		{
			if (CollectionChanged != null)
			{
				// Always raises Reset, so listeners on the provider must reread the whole list
				// rather than apply a delta.
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		private void ForceUiToUpdate()
		{
			try
			{
				// Pushes a nested message loop that ends once the dispatcher reaches
				// Loaded-priority work. Pending higher-priority work, such as rendering, therefore
				// runs first.
				var frame = new System.Windows.Threading.DispatcherFrame();
				System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                    (System.Windows.Threading.DispatcherOperationCallback)(a =>
                    {
                        frame.Continue = false;
                        return null;
                    }), null);
				System.Windows.Threading.Dispatcher.PushFrame(frame);
			}
			catch (Exception)
			{ } //ignore Exception
		}

		#region Log to File

		/// <summary>
		/// Logs a message with the INFO category.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="args"></param>
		public void LogInfo(string message, params object[] args)
		{
			if (string.IsNullOrEmpty(message)) return;
			// The message is used as a format string for args.
			_logger.InfoFormat(message, args);
		}

		/// <summary>
		/// Logs warning in the WARNING category.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="args"></param>
		public void LogWarning(string message, params object[] args)
		{
			if (string.IsNullOrEmpty(message)) return;
			_logger.WarnFormat(message, args);
		}

		/// <summary>
		/// Logs a message of the given message type
		/// </summary>
		/// <param name="messageType">Message type</param>
		/// <param name="message">Message</param>
		/// <param name="detail">Detail (stack trace)</param>
		public void Log(MessageType messageType, string message, string detail = null)
		{
			if (string.IsNullOrEmpty(message)) return;
			// A non-empty detail gets a leading newline, so the log shows a blank line between
			// message and detail. An empty detail leaves the message followed by one newline.
			// Message types outside the three cases log nothing.
			detail = !string.IsNullOrEmpty(detail) ? Environment.NewLine + detail : string.Empty;

			switch (messageType)
			{
				case MessageType.Info:
					_logger.Info(message + Environment.NewLine + detail);
					break;
				case MessageType.Warning:
					_logger.Warn(message + Environment.NewLine + detail);
					break;
				case MessageType.Error:
					_logger.Error(message + Environment.NewLine + detail);
					break;
			}
		}

		#endregion
	}
}
