/*
 * Adds an extension that resolves a binary file's model path by rejecting a null file and then
 * asking the file's package for its model path.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class BinaryFileExtension
    {
        /// <summary>
        /// Calculates the model path
        /// </summary>
        /// <returns></returns>
        public static string GetModelPath(this BinaryFile binaryFile)
        {
            if (binaryFile == null)
            {
                throw new ArgumentNullException("binaryFile");
            }

            // The result comes only from the package, so every binary file in the same package
            // gets the same model path.
            return binaryFile.Package.GetModelPath();
        }
    }
}
