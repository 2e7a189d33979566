// Stand-in for the StateServer service (the real service and its native client library can't be had).
// Serves one StateServerService over .NET Remoting on the address SYDAVAN_SERVER names.
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace Sydavan.StateServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            StateServerService service = Start(args);
            Console.WriteLine("Sydavan stand-in StateServer listening on " + ServerAddress.Url);
            Thread.Sleep(Timeout.Infinite);
            GC.KeepAlive(service);
            return 0;
        }

        /// <summary>Registers the channel and publishes the service; used by Main and by in-process hosts.</summary>
        public static StateServerService Start(string[] args)
        {
            IDictionary props = new Hashtable();
            props["port"] = ServerAddress.Port;
            props["name"] = "SydavanServer";
            props["bindTo"] = "127.0.0.1";
            BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
            server.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server), false);
            StateServerService service = new StateServerService(args);
            RemotingServices.Marshal(service, ServerAddress.ObjectName, typeof(StateServerService));
            return service;
        }
    }
}
