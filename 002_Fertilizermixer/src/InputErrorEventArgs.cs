/*
 * Event data that carries a text description of an input error to its handlers.
 */
using System;

namespace Fertilizer_mixer
{
    public class InputErrorEventArgs : EventArgs
    {
        public string Info { get; set; }

        public InputErrorEventArgs(string info)
        {
            Info = info;
        }
    }
}
