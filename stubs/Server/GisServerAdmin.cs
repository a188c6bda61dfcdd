// Part of the GIS server stand-in: its administration (the catalog's machines and the time the
// server started: when it was loaded) and who may connect. Accounts are checked
// against the made-up accounts of the sign-in stand-in (stubs/Users.xml, with their roles); an
// identity without a user name is the host's own account and is let in.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Server;

namespace Stubs.Server
{
    public partial class GisServer
    {
        internal readonly DateTime startTime = DateTime.Now;

        /// <summary>The server's administration.</summary>
        public IServerObjectAdmin4 Admin
        {
            get { return new GisServerAdmin(this); }
        }

        /// <summary>Checks an account; throws UnauthorizedAccessException for a wrong one.</summary>
        public void Authenticate(Identity identity)
        {
            if (identity == null || string.IsNullOrEmpty(identity.UserName))
                return;
            if (FindUser(identity.UserName, identity.Password) == null)
                throw new UnauthorizedAccessException("Invalid user name or password.");
        }

        /// <summary>Whether the user ("domain\user" or "user") has the role.</summary>
        public bool IsInRole(string userName, string role)
        {
            string name = userName.Substring(userName.IndexOf('\\') + 1);
            return Users().Any(u => string.Equals((string)u.Attribute("name"), name, StringComparison.OrdinalIgnoreCase)
                && ((string)u.Attribute("roles") ?? "").Split(',').Contains(role));
        }

        private static System.Collections.Generic.IEnumerable<XElement> Users()
        {
            return XDocument.Load(Impersonation.UsersFile).Root.Elements("User");
        }

        /// <summary>The user with the name ("domain\user" or "user") and password, or null.</summary>
        public XElement FindUser(string userName, string password)
        {
            string name = userName.Substring(userName.IndexOf('\\') + 1);
            return Users().FirstOrDefault(u => string.Equals((string)u.Attribute("name"), name, StringComparison.OrdinalIgnoreCase) && (string)u.Attribute("password") == password);
        }
    }

    /// <summary>The server's administration.</summary>
    internal class GisServerAdmin : IServerObjectAdmin4
    {
        private readonly GisServer server;

        public GisServerAdmin(GisServer server)
        {
            this.server = server;
        }

        public bool IsSecurityEnabled
        {
            get { return (bool?)server.Catalog.Attribute("securityEnabled") ?? false; }
        }

        public DateTime StartTime
        {
            get { return server.startTime; }
        }

        public IEnumServerMachine GetMachines()
        {
            return new Machines(server.Catalog.Elements("machine").Select(e => new Machine { Name = (string)e.Attribute("name") }).GetEnumerator());
        }

        private class Machine : IServerMachine
        {
            public string Name { get; set; }
        }

        private class Machines : IEnumServerMachine
        {
            private readonly System.Collections.Generic.IEnumerator<Machine> machines;

            public Machines(System.Collections.Generic.IEnumerator<Machine> machines)
            {
                this.machines = machines;
            }

            public IServerMachine Next()
            {
                return machines.MoveNext() ? machines.Current : null;
            }
        }
    }
}
