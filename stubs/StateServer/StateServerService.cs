// Stand-in for the StateServer service: the one remote object. The data side is in
// StateServerService.Data.cs, the management side in StateServerService.Management.cs.
using System;

namespace Sydavan.StateServer
{
    public partial class StateServerService : MarshalByRefObject
    {
        readonly string[] _args;

        public StateServerService(string[] args)
        {
            _args = args ?? new string[0];
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
