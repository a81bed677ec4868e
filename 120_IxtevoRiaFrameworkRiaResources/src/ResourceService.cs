using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using log4net;

namespace Ixtevo.RiaFramework.RiaResources
{
	/// <summary>
	/// Static entry point for resource lookup through a replaceable loader.
	/// </summary>
	public static class ResourceService
	{
		private static readonly object _resourceDictionariesLockObject = new object();
		private static readonly ILog _logger = LogManager.GetLogger(typeof(ResourceService));
		private static ResourceLoaderBase _resourceLoader;

		public static ResourceLoaderBase ResourceLoader {
			get
			{
				// Lazy fallback to XamlResourceLoader.Instance when no loader was assigned; the
				// check is not locked.
				if (_resourceLoader == null)
				{
					_resourceLoader = XamlResourceLoader.Instance;
				}
				return _resourceLoader;
			}
			set => _resourceLoader = value;
		}

		/// <summary>
		/// Tries to find a Resource from a specific Dictionary based on a <paramref name="localizationKey"/>.
		/// </summary>
		/// <param name="localizationKey">The localization key.</param>
		/// <returns></returns>
		public static object TryFindResource(string localizationKey)
		{
			return TryFindResource(ResourceLoader.GetApplicationResources(), localizationKey);
		}

		/// <summary>
		/// Tries to find a Resource from a specific Dictionary based on a <paramref name="key"/>.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		private static object TryFindResource(ResourceDictionary dictionary, string key)
		{
			try
			{
				if (dictionary == null)
				{
					return null;
				}

				// Own keys win over merged ones; merged dictionaries are searched depth first in
				// order.
				if (dictionary.Contains(key))
				{
					lock (_resourceDictionariesLockObject)
					{
						return dictionary[key];
					}
				}

				// ToList snapshots the merged list so a concurrent add or remove does not break
				// the enumeration.
				foreach (var resourceDictionary in dictionary.MergedDictionaries.ToList())
				{
					var result = TryFindResource(resourceDictionary, key);
					// A resource whose stored value is null is treated as not found and the search
					// continues.
					if (result != null)
					{
						return result;
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and the lookup returns null instead of throwing.
				_logger.Error(string.Format("Error on TryFindResource for '{0}'", key), ex);
			}

			return null;
		}
	}
}
