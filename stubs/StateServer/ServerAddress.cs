// Stand-in for the StateServer service: where the stand-in server listens. The one setting is the
// environment variable SYDAVAN_SERVER ("host:port"); Sydavan and Sydavan.ClientMgt both read it here.
using System;

namespace Sydavan.StateServer
{
    public static class ServerAddress
    {
        public const string DefaultHost = "localhost";
        public const int DefaultPort = 7491;
        public const string ObjectName = "SydavanStateServer";

        public static string Host { get { return Split()[0]; } }

        public static int Port { get { return int.Parse(Split()[1]); } }

        public static string Url { get { return "tcp://" + Host + ":" + Port + "/" + ObjectName; } }

        static string[] Split()
        {
            string s = Environment.GetEnvironmentVariable("SYDAVAN_SERVER");
            if (string.IsNullOrEmpty(s))
                return new[] { DefaultHost, DefaultPort.ToString() };
            int colon = s.LastIndexOf(':');
            return colon < 0 ? new[] { s, DefaultPort.ToString() } : new[] { s.Substring(0, colon), s.Substring(colon + 1) };
        }
    }
}
