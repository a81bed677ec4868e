/*
 * Wraps a log4net logger whose static constructor configures the root repository with a rolling
 * log file and an in-memory appender. The root level is Info, so LogDebug output is dropped. Each
 * logging method swallows its own exceptions, so logging never throws to callers.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
	internal static class Logger
	{
		static Logger()
		{
			_logger = LogManager.GetLogger(typeof(Logger));
			// Reading ProductInfo here triggers its static constructor, which includes registry
			// reads.
			Setup();
		}

		/// <summary>
		/// Each call adds another file appender and another memory appender to the root logger.
		/// </summary>
		public static void Setup()
		{
			var logHierarchy = (Hierarchy)LogManager.GetRepository();
			var patternLayout = new PatternLayout
			{
				ConversionPattern = "%date [%thread] %-5level %logger - %message%newline"
			};
			patternLayout.ActivateOptions();
			// For product name P and version 3.2, the file is
			// LocalApplicationData\ixteVo\P\3.2\Logs/WordAddin/WordAddin.log. MinimalLock holds
			// the file only while writing, so other processes can open it.
			var roller = new RollingFileAppender
			{
				AppendToFile = true,
				File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				                    "ixteVo",
				                    ProductInfo.ProductName,
				                    string.Format("{0}.{1}",
				                                  ProductInfo.ProductVersion.Major,
				                                  ProductInfo.ProductVersion.Minor),
				                    @"Logs/WordAddin/WordAddin.log"),
				Layout = patternLayout,
				LockingModel = new FileAppender.MinimalLock()
			};
			roller.ActivateOptions();
			logHierarchy.Root.AddAppender(roller);

			var memory = new MemoryAppender();
			memory.ActivateOptions();
			logHierarchy.Root.AddAppender(memory);

			logHierarchy.Root.Level = Level.Info;
			logHierarchy.Configured = true;
		}

		internal static void LogError(string message, Exception exception = null)
		{
			try
			{
				_logger.Error(message, exception);
			}
			catch
			{
				// fail silently
			}
		}

		internal static void LogInfo(string message, Exception exception = null)
		{
			try
			{
				_logger.Info(message, exception);
			}
			catch
			{
				// fail silently
			}
		}

		internal static void LogDebug(string message, Exception exception = null)
		{
			try
			{
				_logger.Debug(message, exception);
			}
			catch
			{
				// fail silently
			}
		}

		internal static void LogWarn(string message, Exception exception = null)
		{
			try
			{
				_logger.Warn(message, exception);
			}
			catch
			{
				// fail silently
			}
		}

		private static ILog _logger;
	}
}
