/*
 * Adds a Word add-in manifest to the current user's VSTO inclusion list so Office will load it.
 * Main first attaches a lenient resolver so the assembly-loader library can be bound, then
 * attaches that library's own resolver and removes the lenient one. It then gives the loader its
 * search paths and adds the inclusion entry. Any exception ends the run without output.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.VisualStudio.Tools.Office.Runtime.Security;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddInInstaller
{
  class TrustInstaller
  {
    /// <summary>
    /// The inclusion entry pairs this RSA public key XML with the manifest URI.
    /// </summary>
    const String RSA_PUBLIC_KEY = "<RSAKeyValue><Modulus>vRgXNaXf060DOt5E/7/06K6kxjHI518u3SYb5M9p1vjhBT2w1cmRlQsKYM7XIwA53MfRLpRoeyN7EjVRpPNplqWyFCTeXaTy2Y7VE2eWOPKTe5IRk9Ryr6v4/xCn1emYQ5hYO33kB7Pe2J+/i/ZqGb3pR5lLo44n2itL3+tW+oc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    static void Main()
    {
      try
      {
        try
        {
          // This must be attached before the next call, because the runtime binds AssemblyLoader's
          // assembly when that method is compiled.
          AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveEventHandler);
          AppendAssemblyLoaderResolveEventHandler();
        }
        finally
        {
          AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(ResolveEventHandler);
        }

        // Paths are added only after the loader's own resolver is attached, so later binds can use
        // them.
        InitAssemblyLoader();

        TrustWordDocumentAddIn();
      }
      catch (Exception)
      {
      }
    }

    static void TrustWordDocumentAddIn()
    {
      String installDirectory = WORDDOCUMENT.WORD_COMPONENT_DIRECTORY;
      if (String.IsNullOrEmpty(installDirectory)) return;

      // For example, directory C:\X and add-in name Y give the URI for C:\X\Y.vsto.
      AddInSecurityEntry addInSecurityEntry = new AddInSecurityEntry(new Uri(Path.Combine(installDirectory, WORDDOCUMENT.WORD_ADDIN_NAME) + ".vsto"), RSA_PUBLIC_KEY);

      // Checking first means a repeated run does not add a duplicate entry.
      if (!UserInclusionList.Contains(addInSecurityEntry))
      {
        UserInclusionList.Add(addInSecurityEntry);
      }
    }

    static void AppendAssemblyLoaderResolveEventHandler()
    {
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyLoader.ResolveEventHandler);
    }

    static void InitAssemblyLoader()
    {
      AssemblyLoader.AppendAssemblyPaths(new String[] { "3rdPartyAssemblyPaths" });
      AssemblyLoader.AppendAssemblyPathsFromAvailableComponents();
    }

    /// <summary>
    /// Loaded assembly may not have correct public key; we allow loading by same name and compatible version.
    /// </summary>
    public static Assembly ResolveEventHandler(Object sender, ResolveEventArgs args)
    {
      AssemblyName loadedAssemblyName = new AssemblyName(args.Name);
      Assembly loadedAssembly = Assembly.Load(loadedAssemblyName.Name);

      if (loadedAssembly == null) return null;

      AssemblyName assemblyName = new AssemblyName(loadedAssembly.FullName);

      Byte[] loadedAssemblyPublicKey = loadedAssemblyName.GetPublicKeyToken();
      Byte[] assemblyPublicKey = assemblyName.GetPublicKeyToken();

      if (assemblyName.Version.Major == loadedAssemblyName.Version.Major &&
          assemblyName.Version.Minor == loadedAssemblyName.Version.Minor &&
          assemblyName.Version >= loadedAssemblyName.Version &&
          assemblyName.CultureInfo.Equals(loadedAssemblyName.CultureInfo) &&
          loadedAssemblyPublicKey.Length == assemblyPublicKey.Length)
      {
        return loadedAssembly;
      }

      // Returning null leaves the bind failed.
      return null;
    }

    static void PrintErrorOnConsole(Exception e)
    {
      Console.WriteLine("");
      Console.WriteLine("ERROR:");
      Console.WriteLine(e.Message);
      Console.WriteLine("");
    }
  }
}
