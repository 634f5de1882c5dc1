using System.Threading.Tasks;
using CalvoVia.Controls;
using CalvoVia.Project;
using CalvoVia.Server;

namespace VelnoNia.PresInterfaces
{
	/// <summary>
	/// Turns presentation definitions into live star objects and wires their actions.
	/// </summary>
	public interface IBuilder
	{
		/// <summary>
		///     Creates the star object.
		/// </summary>
		/// <param name="pmStarPage">The starpage to which the starobject belongs</param>
		/// <param name="pmDestPage">The parent page to which the control should be added</param>
		/// <param name="pmMainPage">The mainpage to which the controls belongs</param>
		/// <param name="pmIsLayoutPage">if set to <c>true</c> [is layout partial  page].</param>
		/// <param name="pmPresPage"></param>
		/// <param name="pmPresBaseObj"></param>
		/// <returns>newly create control or null if no control could be created</returns>
		Task<IStarObj> CreateStarObject(IStarPage pmStarPage, IStarPage pmDestPage, IStarPage pmMainPage, bool pmIsLayoutPage, PresPageS pmPresPage, PresBaseObj pmPresBaseObj);

		/// <summary>
		///     Gets the filtered action.
		/// </summary>
		/// <param name="pmObj">The presentation base object.</param>
		/// <param name="actionEvent">The action event.</param>
		/// <returns></returns>
		ServerAction GetFilteredAction(PresBaseObj pmObj, EActionEvent actionEvent);

		/// <summary>
		/// creates control for a data field
		/// </summary>
		/// <param name="pmStarObj"></param>
		Task UpdateDataFieldAsync(IStarObj pmStarObj);
	}
}
