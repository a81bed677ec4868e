/*
 * Resolves a software product's file path and its core product by following the chain of products
 * each one extends.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class SoftwareProductExtension
	{
		public static String GetPath(this SoftwareProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			// A non-relative product uses its own Path unchanged.
			if (!product.IsRelativePath)
			{
				return product.Path;
			}

			string path = product.Name;
			SoftwareProduct firstExtensionProduct = product;
			// Each extended product's name is prepended, so "Ext" extending "Core" gives
			// "Core/Ext". The last product in the chain supplies the package path.
			while (firstExtensionProduct.ExtendedSoftwareProduct != null)
			{
				firstExtensionProduct = firstExtensionProduct.ExtendedSoftwareProduct;
				path = Path.Combine(firstExtensionProduct.Name, path);
			}

			IPackage package = firstExtensionProduct.Package;
			if (package != null)
			{
				path = Path.Combine(package.GetPath(), path);
			}

			return path;
		}

		public static SoftwareProduct GetCoreProduct(this SoftwareProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			if (product.ExtendedSoftwareProduct == null)
			{
				return product;
			}
			else
			{
				// Recurses until it reaches the product that extends nothing.
				return GetCoreProduct(product.ExtendedSoftwareProduct);
			}
		}
	}
}
