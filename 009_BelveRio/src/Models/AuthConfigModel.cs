/*
 * Holds the saved login configuration: user-name and URL history lists, password, single sign-on,
 * project and auto-login. The extended form adds login connections, of which one can be marked
 * selected. Its copying constructor assigns the base lists directly, so both configurations share
 * the same list instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveRio.Models
{
    [Serializable()]
    public class AuthConfigModel
    {
        public List<string> UserNames { get; set; }
        public string UserPwd { get; set; }
        public bool SingleSignOn { get; set; }
        public List<string> Urls { get; set; }
        public string Project { get; set; }
        public bool AutoLogin { get; set; }
    }


    [Serializable()]
    public class AuthConfigModelEx : AuthConfigModel
    {
        public AuthConfigModelEx()
        {
        }

        public AuthConfigModelEx(AuthConfigModel lcCfg, List<LoginConnection> connections)
        {
            AutoLogin = lcCfg.AutoLogin;
            Project = lcCfg.Project;
            SingleSignOn = lcCfg.SingleSignOn;
            Urls = lcCfg.Urls;
            UserNames = lcCfg.UserNames;
            UserPwd = lcCfg.UserPwd;
            LoginConnections = connections;
        }

        // Additional login connection settings
        public List<LoginConnection> LoginConnections { get; set; }

        /// <summary>
        /// Matches by Id, so the argument need not be the instance held in the list. Every entry
        /// whose Id differs is unmarked. LoginConnections and connection must not be null.
        /// </summary>
        public void SetSelected(LoginConnection connection)
        {
            int i, possize;

            possize = LoginConnections.Count;
            for (i = 0; i < possize; i++)
            {
                LoginConnection lc = LoginConnections[i];

                if (connection.Id.Equals(lc.Id)){
                    lc.Selected = true;
                }
                else{
                    lc.Selected = false;
                }
                
            }



        }

        public LoginConnection GetSelected()
        {
            // SingleOrDefault returns null when no connection is selected and throws when more
            // than one is.
            return LoginConnections.SingleOrDefault(x => x.Selected);
        }
    }
}
