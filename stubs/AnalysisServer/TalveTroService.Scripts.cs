// Stands in for the analysis server's TalveTro WCF service: script compiling. The presentation's VB
// scripts (the project's CodePresentation2 and the pages' Page<name> classes) are compiled with
// Roslyn's Visual Basic compiler against the program's presentation assembly and its references.

using System.Collections.Concurrent;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using CalvoVia.Functions;
using CalvoVia.Project;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        /// <summary>
        /// The scripts saved by compiling, by project and page ("" for the project's script).
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> scripts = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        private static readonly Lazy<List<MetadataReference>> ScriptReferences = new Lazy<List<MetadataReference>>(PresentationReferences);

        /// <summary>
        /// Compiles the sent script (the project's when pagename is "global" or a project is named,
        /// else the page's) with the project's other scripts (as compiled with save, else as the
        /// designer saved them): the diagnostics as StarCompileError in Data2, the assembly in Data
        /// when none is an error. With save the script is kept and the assembly goes into the
        /// project, which loads it when opened (BuildPage.LoadVisualBasicAssemblies).
        /// </summary>
        private ServerData CompileAssembly(SessionInfos sessioninfos, bool save, string code, string pagename, string projectname)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession, ErrorList = new string[0] };
            }
            var project = projectname ?? openProjects.GetValueOrDefault(session, session.Project ?? "");
            var page = projectname != null || SameName(pagename, "global") ? "" : pagename ?? "";
            var stored = scripts.GetOrAdd(project, _ => new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase));
            var sources = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            DataProject dataProject;
            lock (data.Sync)
            {
                dataProject = PresentationProject(project);
                sources[""] = dataProject?.Saved?.GlobalScriptPlus;
                foreach (var saved in dataProject?.Pages.Where(p => p.Content != null) ?? new List<DataPage>())
                {
                    sources[saved.Name] = (CompressAndSerializer.Deserialize<PresPageS>(saved.Content, out _) as PresPageS)?.PageScriptPlus?.Script;
                }
            }
            foreach (var pair in stored.Concat(new[] { KeyValuePair.Create(page, code ?? "") }))
            {
                sources[pair.Key] = pair.Value;
            }
            if (save)
            {
                stored[page] = code ?? "";
            }
            var compilation = VisualBasicCompilation.Create("Scripts" + Guid.NewGuid().ToString("N"),
                sources.Where(s => !string.IsNullOrEmpty(s.Value)).Select(s => VisualBasicSyntaxTree.ParseText(s.Value, path: s.Key == "" ? "global" : s.Key)),
                ScriptReferences.Value, new VisualBasicCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using var assembly = new MemoryStream();
            var emitted = compilation.Emit(assembly);
            var errors = emitted.Diagnostics.Where(d => d.Severity >= DiagnosticSeverity.Warning).Select(d => new StarCompileError
            {
                isError = d.Severity == DiagnosticSeverity.Error,
                Line = d.Location.GetLineSpan().StartLinePosition.Line + 1,
                Col = d.Location.GetLineSpan().StartLinePosition.Character + 1,
                Message = d.Id + ": " + d.GetMessage(),
                FileName = d.Location.GetLineSpan().Path
            }).ToList();
            if (save && emitted.Success && dataProject != null)
            {
                lock (data.Sync)
                {
                    dataProject.Saved ??= PresProjectOf(dataProject);
                    dataProject.Saved.VBAssemblyDll = assembly.ToArray();
                    dataProject.Saved.VBAssemblyStamp = DateTime.Now.ToString("O");
                }
            }
            return new ServerData
            {
                ServerResult = EServerResult.Ok,
                ErrorList = new string[0],
                Data = emitted.Success ? assembly.ToArray() : null,
                Data2 = CompressAndSerializer.Serialize(errors, CompressAndSerializer.ESerializerType.CompressedBinary)
            };
        }

        /// <summary>
        /// The presentation assembly beside the stand-in and the assemblies it references, each found
        /// beside it, in the runtime or in the Windows desktop runtime (those of none, as the WPF ones
        /// off Windows, are left out: a script that uses them gets the compiler's error).
        /// </summary>
        private static List<MetadataReference> PresentationReferences()
        {
            // The program's WPF assemblies: the Windows desktop runtime beside the stand-in's runtime, where there is one.
            var desktop = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "..", "..", "Microsoft.WindowsDesktop.App"));
            var desktopFiles = (desktop.Exists ? desktop.GetDirectories().OrderBy(d => d.Name).LastOrDefault() : null)?.GetFiles("*.dll").Select(f => f.FullName) ?? new string[0];
            var known = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES") ?? "").Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries).Concat(desktopFiles)
                .GroupBy(Path.GetFileNameWithoutExtension, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            var found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var open = new Queue<string>(new[] { "GalmeVo.WPF.Presentation", "Microsoft.VisualBasic.Core" });
            while (open.Count > 0)
            {
                var name = open.Dequeue();
                var path = Path.Combine(AppContext.BaseDirectory, name + ".dll");
                if (found.ContainsKey(name) || !(File.Exists(path) || known.TryGetValue(name, out path)))
                {
                    continue;
                }
                found[name] = path;
                using var reader = new PEReader(File.OpenRead(path));
                var metadata = reader.GetMetadataReader();
                foreach (var reference in metadata.AssemblyReferences.Select(metadata.GetAssemblyReference))
                {
                    open.Enqueue(metadata.GetString(reference.Name));
                }
            }
            return found.Values.Select(p => (MetadataReference)MetadataReference.CreateFromFile(p)).ToList();
        }
    }
}
