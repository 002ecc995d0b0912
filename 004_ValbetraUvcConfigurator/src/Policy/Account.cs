/*
 * Holds a fixed name, password and role set once in the constructor, and checks a name and
 * password pair against them.
 */
using System;

namespace Valbetra.Uvc.Configurator.Policy
{
    public class Account
    {
        readonly string nm;
        readonly string pw;
        readonly Roles rl;

        public Account(string name, string password, Roles role)
        {
            // A null name throws ArgumentNullException before the empty check can throw
            // ArgumentException.
            if (name == null) throw new ArgumentNullException("name");
            if (String.IsNullOrEmpty(name)) throw new ArgumentException("Argument 'name' is empty");

            nm = name;
            pw = password;
            rl = role;
        }

        public string Name { get { return nm; } }
        public Roles Role { get { return rl; } }

        public bool Check(string name, string password)
        {
            // Names compare with ordinal, case-sensitive string equality; when no password was
            // stored, the password argument is not compared.
            if (Name != name) return false;
            if (String.IsNullOrEmpty(pw)) return true;
            return pw == password;
        }

    }
}
