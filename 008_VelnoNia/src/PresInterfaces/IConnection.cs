/*
 * Describes one saved server connection: login name, server address, password, server type and
 * project to open, plus display and checking flags.
 */
namespace VelnoNia.PresInterfaces
{
	public interface IConnection
	{
		string ConnectionName { get; set; }
		string UserName { get; set; }
		string ServerAddress { get; set; }
		string Password { get; set; }
		bool Scale { get; set; }
		bool MainTainSettings { get; set; }
		string SyreVoUid { get; set; }
		bool ServerCheck { get; set; }
		EServerType ServerType { get; set; }
		string ProjectName { get; set; }
		bool HideConnection { get; set; }
	}
}
