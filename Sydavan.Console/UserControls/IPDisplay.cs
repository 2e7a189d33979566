namespace Sydavan.Console.UserControls
{
    using System;
    using System.Net;
    using System.Resources;
    using System.Windows.Forms;
    using Sydavan.Console;

    using Msgs = Sydavan.Console.StringResources;


    //This class is a temporary representation of the IP address inside the properties dialog.
    //We need this because we want to be able to track both when the field hasn't been set by 
    //the user, but it still needs to be presented with some default value.
    //The loopback address stands for an address that has not been selected yet,
    //and is displayed as "Not Selected".
    internal class IPDisplay
    {
        private IPAddress _value;
        private IPAddress _match = IPAddress.Parse("127.0.0.1");
        public IPDisplay(IPAddress a)
        {
            _value = a;
        }

        //This operator provides explicit conversion back into an IPAddress
        public static explicit operator IPAddress(IPDisplay d)
        {
            // Returns the wrapped address as is, so an unset field still converts to loopback.
            return d._value;
        }
        public override string ToString()
        {
            if (_value.Equals(_match))
            {
                return "Not Selected";            
            }
            return _value.ToString();
        }
    }
}
