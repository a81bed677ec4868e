/*
 * Describes a component by name, version and relative path, with value equality based only on the
 * relative path and the version string.
 */
using System;

namespace Ixtevo.RiaFramework.RiaAssemblyService
{
  public class ComponentInfo
  {
    public string ComponentName { get; private set; }

    public Version ComponentVersion { get; private set; }

    public string ComponentVersionString
    {
      // A null version gives an empty string, so two components without versions are equal on
      // version.
      get { return ComponentVersion == null ? string.Empty : ComponentVersion.ToString(); }
    }

    public string ComponentRelativePath { get; private set; }

    public ComponentInfo(string componentName, Version componentVersion, string componentRelativePath)
    {
      ComponentName = componentName;
      ComponentVersion = componentVersion;
      ComponentRelativePath = componentRelativePath;
    }

    public override string ToString()
    {
      return string.Format("{0}, Version = {1}, RelativePath = {2}", ComponentName, ComponentVersionString, ComponentRelativePath);
    }

    public override bool Equals(object obj)
    {
      var second = obj as ComponentInfo;
      if (second == null)
      {
        return false;
      }
      return Equals(second);
    }

    /// <summary>
    /// ComponentName is ignored: ("A", 1.2, "Core") equals ("B", 1.2, "Core").
    /// </summary>
    public bool Equals(ComponentInfo other)
    {
      return string.Equals(ComponentRelativePath, other.ComponentRelativePath) && string.Equals(ComponentVersionString, other.ComponentVersionString);
    }

    /// <summary>
    /// Combines the same two fields Equals uses, so equal instances hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      return ComponentRelativePath.GetHashCode() ^ ComponentVersionString.GetHashCode();
    }
  }
}
