/*
 * Declares the handler signature for events that carry ValueOutOfRangeEventArgs.
 */
using System;

namespace Sydavan.Console.UserControls
{
    public delegate void ValueOutOfRangeHandler(object sender, ValueOutOfRangeEventArgs args);
}
