/*
 * Event data that hands one Fertilizerx to handlers through its Info property.
 */
using System;

namespace Fertilizer_mixer
{
    public class FertEventArgs : EventArgs
    {
        public Fertilizerx Info { get; set; }

        public FertEventArgs(Fertilizerx info)
        {
            Info = info;
        }
    }
}
