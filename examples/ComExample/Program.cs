// Plays a COM caller of Sydavan.ComInterop: creates the factory by its ProgId and makes only late-bound
// calls, as a script or VB6 client would. Needs the stand-in server running (see README).
using System;
using System.Text;
using Microsoft.VisualBasic;

namespace ComExample
{
    static class Program
    {
        static void Main(string[] args)
        {
            string sessionId = args.Length > 0 ? args[0] : Guid.NewGuid().ToString("N").Substring(0, 24);
            object factory = Interaction.CreateObject("Sydavan.ComInterop.DataAccessorFactory");
            object accessor = Interaction.CallByName(factory, "GetDataAccessorForSessionID", CallType.Method, sessionId);
            Console.WriteLine("accessor: " + Interaction.CallByName(accessor, "DisplayableKey", CallType.Get));

            byte[] stored = Encoding.UTF8.GetBytes("Hello from a COM caller");
            Interaction.CallByName(accessor, "Create", CallType.Method, 20, stored, 0, stored.Length, false);
            Console.WriteLine("stored:    " + Encoding.UTF8.GetString(stored));

            byte[] read = (byte[])Interaction.CallByName(accessor, "Read", CallType.Method);
            Console.WriteLine("read back: " + Encoding.UTF8.GetString(read));

            Interaction.CallByName(accessor, "Delete", CallType.Method);
            object status = Interaction.CallByName(Interaction.CallByName(accessor, "ReadWithOptions", CallType.Method, 0), "Status", CallType.Get);
            Console.WriteLine("deleted; a read now gives " + status);
        }
    }
}
