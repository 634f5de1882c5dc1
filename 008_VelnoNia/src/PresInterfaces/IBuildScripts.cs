/*
 * Declares a script-build contract: compile errors, the compiled assembly, a message flag, and
 * loading an assembly from byte arrays.
 */
using System.Collections.Generic;
using System.Reflection;
using CalvoVia.Project;

namespace VelnoNia.PresInterfaces
{
	public interface IBuildScripts
	{
		List<StarCompileError> CompileErrors { get; set; }
		Assembly CompiledAssembly { get; set; }

		bool CompiledAssemblyMessage { get; set; }
		void LoadAssembly(byte[] assemblydll, byte[] assemblypdb, string stamp, string version);
	}
}
