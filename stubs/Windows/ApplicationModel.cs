// Stand-in for Windows.ApplicationModel.Package and AppListEntry (WinRT): the package is the
// folder the program runs from; its identity and its apps are read from the AppxManifest.xml
// there (Identity Name; Applications/Application Executable), as Windows reads them when it
// installs the package; the app services and the full-trust program it declares too.
// FullTrustProcessLauncher starts that program. Without a manifest the family name is "MIVOVEX" and the package lists no app.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Storage;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        private static Package _current;
        private readonly XElement _manifest;

        private Package(string folder)
        {
            InstalledLocation = new StorageFolder(folder);
            var manifest = Path.Combine(folder, "AppxManifest.xml");
            _manifest = File.Exists(manifest) ? XDocument.Load(manifest).Root : null;
            var name = _manifest?.Descendants().FirstOrDefault(e => e.Name.LocalName == "Identity")?.Attribute("Name")?.Value;
            Id = new PackageId(name ?? "MIVOVEX", global::System.Version.Parse(_manifest?.Descendants().FirstOrDefault(e => e.Name.LocalName == "Identity")?.Attribute("Version")?.Value ?? "1.0.0.0"));
        }

        public static Package Current => _current ?? (_current = new Package(AppDomain.CurrentDomain.BaseDirectory));

        public PackageId Id { get; }

        public StorageFolder InstalledLocation { get; }

        /// <summary>The running program's product name, as a package's manifest gives its own.</summary>
        public string DisplayName
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                return assembly?.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly?.GetName().Name;
            }
        }

        /// <summary>The app services the package's app declares (uap:AppService Name).</summary>
        public IEnumerable<string> AppServiceNames => (_manifest?.Descendants().Where(e => e.Name.LocalName == "AppService") ?? Enumerable.Empty<XElement>())
            .Select(e => e.Attribute("Name")?.Value).Where(n => n != null).ToList();

        /// <summary>The package's full-trust program (desktop:FullTrustProcess Executable), null if it declares none.</summary>
        internal string FullTrustExecutable => _manifest?.Descendants().Where(e => e.Name.LocalName == "Extension" && (string)e.Attribute("Category") == "windows.fullTrustProcess")
            .Select(e => e.Attribute("Executable")?.Value).Where(x => x != null).Select(x => Path.Combine(InstalledLocation.Path, x)).FirstOrDefault();

        public Task<IReadOnlyList<AppListEntry>> GetAppListEntriesAsync()
        {
            IReadOnlyList<AppListEntry> entries = (_manifest?.Descendants().Where(e => e.Name.LocalName == "Application") ?? Enumerable.Empty<XElement>())
                .Select(e => new AppListEntry(Path.Combine(InstalledLocation.Path, e.Attribute("Executable")?.Value ?? string.Empty)))
                .ToList();
            return Task.FromResult(entries);
        }
    }

    public sealed class PackageId
    {
        internal PackageId(string familyName, global::System.Version version)
        {
            FamilyName = familyName;
            Version = new PackageVersion { Major = (ushort)version.Major, Minor = (ushort)version.Minor, Build = (ushort)Math.Max(version.Build, 0), Revision = (ushort)Math.Max(version.Revision, 0) };
        }

        public string FamilyName { get; }

        /// <summary>The manifest's Identity Version (unset: 1.0.0.0).</summary>
        public PackageVersion Version { get; }
    }

    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class AppListEntry
    {
        private readonly string _executable;

        internal AppListEntry(string executable) { _executable = executable; }

        /// <summary>Starts the app's program; false when it cannot be started.</summary>
        public Task<bool> LaunchAsync()
        {
            try
            {
                // Mono starts a managed program by its file as Windows does.
                return Task.FromResult(Process.Start(new ProcessStartInfo(_executable) { UseShellExecute = false }) != null);
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
        }
    }
}
