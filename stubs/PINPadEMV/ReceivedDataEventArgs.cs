// Stand-in for the vendor's PIN pad driver: the reply the pad sent, as the driver hands it on.
using System;

namespace PINPadEMV.AshraitEmv
{
    public class ReceivedDataEventArgs : EventArgs
    {
        public byte[] Data { get; private set; }

        public ReceivedDataEventArgs(byte[] data)
        {
            Data = data;
        }
    }
}
