using System;
using Sydavan.Client;

namespace ClientExample
{
    /// <summary>
    /// Adds, retrieves, updates under lock and removes one object on the running StateServer
    /// (the address comes from SYDAVAN_SERVER, as for every client).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ClientExample <key> <value>");
                return 2;
            }
            CachedDataAccessor da = new CachedDataAccessor(args[0]);
            try
            {
                da.Add(args[1], 10, true);
                Console.WriteLine("stored:    " + args[1]);
                Console.WriteLine("read back: " + da.Retrieve(false));

                string updated = args[1] + " (updated)";
                da.Retrieve(true);   // takes the lock
                da.Update(updated);  // writes and releases it
                Console.WriteLine("updated:   " + updated);
                Console.WriteLine("read back: " + da.Retrieve(false));

                da.Remove();
                Console.WriteLine("removed:   " + (da.ObjectExists() ? "still there" : "gone"));
                return 0;
            }
            catch (StateServerUnavailableException ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
