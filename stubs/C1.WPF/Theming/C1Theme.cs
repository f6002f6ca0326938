// Stand-in for the maker's C1.WPF library, which is not part of this source: only the members
// that LanvaVel and its two libraries call, each done with WPF's own means.
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace C1.WPF.Theming
{
    /// <summary>
    /// A theme: a resource dictionary that merges the theme's base XAML and its overrides XAML,
    /// both embedded in the given assemblies, so a window applies the theme by merging it into
    /// its resources.
    /// </summary>
    public class C1Theme : ResourceDictionary
    {
        /// <summary>
        /// The base is the resource "C1.WPF.Theming.{themeName}.{baseName}.xaml" of the first
        /// assembly; the overrides, when given, are merged after it and win over it.
        /// </summary>
        protected C1Theme(Assembly assembly, string baseName, string themeName, Assembly overridesAssembly, string overrides)
        {
            MergedDictionaries.Add(Load(assembly, string.Format("{0}.{1}.{2}.xaml", typeof(C1Theme).Namespace, themeName, baseName)));
            if (overridesAssembly != null && !string.IsNullOrEmpty(overrides))
                MergedDictionaries.Add(Load(overridesAssembly, overrides));
        }

        static ResourceDictionary Load(Assembly assembly, string name)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                return (ResourceDictionary)XamlReader.Load(stream);
            }
        }
    }
}
