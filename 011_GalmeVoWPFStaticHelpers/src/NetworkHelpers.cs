namespace GalmeVo.WPF.StaticHelpers
{
    using System;
    using System.Security.Principal;

    public static class NetworkHelpers
    {
        /// <summary>
        /// The return value says whether user and domain were found through the primary lookups;
        /// the environment-variable fallbacks below can still fill the out values while it stays
        /// false.
        /// </summary>
        public static bool CurrentUser(out string userNameOut, out string domainNameOut)
        {
            // Attempt to get from environment variables first
            userNameOut = Environment.UserName;
            domainNameOut = Environment.UserDomainName;
            bool result = !string.IsNullOrEmpty(userNameOut) && !string.IsNullOrEmpty(domainNameOut);

            // If environment variables don't provide the needed info, use Windows Identity
            if (!result)
            {
                try
                {
                    var currentUser = WindowsIdentity.GetCurrent();
                    if (currentUser != null && !string.IsNullOrEmpty(currentUser.Name))
                    {
                        var parts = currentUser.Name.Split('\\');
                        if (parts.Length > 1)
                        {
                            domainNameOut = parts[0];
                            userNameOut = parts[1];
                        }
                        else
                        {
                            userNameOut = currentUser.Name;
                        }
                        result = true; // Successfully retrieved from Windows Identity
                    }
                }
                catch (Exception)
                {
                    // apparently the following exception comes on if application runs not on the desktop.
                    //System.Security.Principal.IdentityNotMappedException: 'Some or all identity references could not be translated.'

                    result = false;
                    userNameOut = null;
                    domainNameOut = null;
                }

            }

            // Fallback to simple environment retrieval if necessary
            // This will also attempt to address cases where the result is partially filled or empty
            if (userNameOut == null)
            {
                userNameOut = Environment.GetEnvironmentVariable("USERNAME");
            }

            // The DNS domain is tried before the NetBIOS domain name.
            if(string.IsNullOrEmpty(domainNameOut)) 
                domainNameOut = Environment.GetEnvironmentVariable("USERDNSDOMAIN");

            if (string.IsNullOrEmpty(domainNameOut))
            {
                domainNameOut = Environment.GetEnvironmentVariable("USERDOMAIN");
            }

            return result;

        }

        /// <summary>
        /// checks if the current user is in the LANRAVAN domain
        /// </summary>
        /// <returns></returns>
        public static bool IsLanravanDomain()
        {
            string domainName, userName;
            if (CurrentUser(out userName, out domainName))
            {
                if (!string.IsNullOrEmpty(domainName))
                {
                    // The comparison ignores case and takes only exact names, not subdomains.
                    return domainName.Equals("OBMETRO", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("OBMETRO.COM", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("LANRAVAN-IBMTESTVM", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("LANRAVAN-IBMTESTVM.LANRAVAN.LAN", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("TORSATRA", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("TORSATRA-MUC", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("TORSATRA-MUC.COM", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("LANRAVAN", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("LANRAVAN.LAN", StringComparison.InvariantCultureIgnoreCase) ||
                           domainName.Equals("LANRAVAN.LAN.DE", StringComparison.InvariantCultureIgnoreCase);
                }
            }
            return false;
        }

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        public static bool ReconnectedRDP { get; set; } 
        /// <summary>
        /// https://stackoverflow.com/questions/13930120/detect-if-application-running-on-rdp/13936206#13936206
        /// </summary>
        /// <returns></returns>
        public static bool IsRunningUnderRDP()
        {
            var sessionName = Environment.GetEnvironmentVariable("SESSIONNAME");
            // Only sessions named RDP-Tcp count, and a console session or a missing variable gives
            // false.
            if (!String.IsNullOrEmpty(sessionName)
                && sessionName.StartsWith("RDP-Tcp"))
            {
                return true;
            }
            return false;
        }
    }
}
