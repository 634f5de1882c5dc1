using System.Threading.Tasks;

namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// Tree navigator contract.
    /// </summary>
    public interface ITreeNavigator
    {
        /// <summary>
        /// Wird nur beim Start des TreeNavigator und bei AutoSync aufgerufen.Andere SetP ohne Auswahlmöglichkeit gehen direkt an die
        /// CallSetP Routine.
        /// </summary>
        Task TreeNavigatorOptionsHelperAsync(bool canChangeDatabase = true);
    }
}
