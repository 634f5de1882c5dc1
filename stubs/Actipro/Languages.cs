// Stand-in for Actipro's .NET language add-on as the script editor uses it: a project assembly
// that collects the assemblies whose types code completion knows, and the VB syntax language that
// such project assemblies are registered with.
using System.Collections.Generic;
using System.Reflection;
using ActiproSoftware.Text.Languages.DotNet.Reflection;

namespace ActiproSoftware.Text.Languages.DotNet.Reflection
{
    public interface IProjectAssembly
    {
        ICollection<Assembly> AssemblyReferences { get; }
    }
}

namespace ActiproSoftware.Text.Languages.VB.Implementation
{
    public class VBProjectAssembly : IProjectAssembly
    {
        public VBProjectAssembly(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        public string AssemblyName { get; }

        public ICollection<Assembly> AssemblyReferences { get; } = new List<Assembly>();
    }

    public class VBSyntaxLanguage : ISyntaxLanguage
    {
        private readonly List<IProjectAssembly> projectAssemblies = new List<IProjectAssembly>();

        public void RegisterProjectAssembly(IProjectAssembly projectAssembly)
        {
            if (projectAssembly != null && !projectAssemblies.Contains(projectAssembly))
            {
                projectAssemblies.Add(projectAssembly);
            }
        }
    }
}
