/*
 * Describes one server connection offered at login: name, protocol, server, port with its on flag,
 * login, service postfix, URL, default project, and options for password input and IIS. The full
 * constructor assigns a fresh Guid as Id, which SetSelected in AuthConfigModelEx compares by.
 * Clone copies the connection settings under a new Id. Header and ToString show the connection
 * name, or the URL when the name is blank.
 */
using System;

namespace BelveRio.Models
{
    [Serializable()]
    public class LoginConnection
    {
        private string _header;

        public LoginConnection()
        {
        }

        public LoginConnection(string connectionName,
            string protocol,
            string serverName,
            uint port,
            bool isPortOn,
            string login,
            string servicePostfix,
            string url,
            string defaultProject,
            string lastValidLogin,
            bool saveLastValidLogin,
            bool isIis,
            bool securepwdInput)
        {
            Id = Guid.NewGuid();
            ConnectionName = connectionName;
            Protocol = protocol;
            ServerName = serverName;
            Port = port;
            Login = login;
            ServicePostfix = servicePostfix;
            Url = url;
            DefaultProjectName = defaultProject;
            IsPortOn = isPortOn;
            LastValidLogin = lastValidLogin;
            SaveLastValidLogin = saveLastValidLogin;
            IsIisConnection = isIis;
            SecurePassword = securepwdInput;
        }

        public Guid Id { get; set; }
        public string ConnectionName { get; set; }
        public string Protocol { get; set; }
        public string ServerName { get; set; }
        public uint Port { get; set; }
        public bool IsPortOn { get; set; }
        public bool SecurePassword { get; set; }
        public bool IsIisConnection { get; set; }
        public bool SaveLastValidLogin { get; set; }
        public string Login { get; set; }
        public string ServicePostfix { get; set; }
        public string DefaultProjectName { get; set; }
        public string Url { get; set; }

        // Optional -> Used in Config
        public bool Selected { get; set; }
        public string LastValidLogin { get; set; }

        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(ConnectionName) ? Url : ConnectionName;
        }

        public string Header
        {
            get
            {
                // Cached on the first read that yields a non-blank text. Later changes to
                // ConnectionName or Url do not change Header, and a blank result is recomputed on
                // the next read.
                if (string.IsNullOrWhiteSpace(_header))
                {
                    _header = ToString();
                }

                return _header;
            }
        }

        public LoginConnection Clone()
        {
            // ConnectionName, LastValidLogin and Selected are not carried over. Because the copy
            // has no name, its Header and ToString show the Url.
            var result = new LoginConnection
            {
                Id = Guid.NewGuid(),
                ServerName = ServerName,
                IsPortOn = IsPortOn,
                SecurePassword = SecurePassword,
                Port = Port,
                DefaultProjectName = DefaultProjectName,
                Url = Url,
                ServicePostfix = ServicePostfix,
                Protocol = Protocol,
                Login = Login,
                SaveLastValidLogin = SaveLastValidLogin,
                IsIisConnection = IsIisConnection,
            };
            return result;
        }


    }
}
