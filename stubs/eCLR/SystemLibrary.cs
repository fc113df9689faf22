// Stands in for the eCLR system library's IEC 61131-3 blocks TON, TP and CTUD; TIME is uint milliseconds.
using System;

namespace ProConOS_eCLR.SystemLibrary
{
    public struct TON
    {
        public bool IN;
        public uint PT;
        public bool Q;
        private bool running;
        private uint start;

        public void __Init()
        {
            this = default;
        }

        public void __Process()
        {
            if (!this.IN)
            {
                this.running = false;
                this.Q = false;
                return;
            }
            if (!this.running)
            {
                this.running = true;
                this.start = (uint)Environment.TickCount;
            }
            this.Q = (uint)Environment.TickCount - this.start >= this.PT;
        }
    }

    public struct TP
    {
        public bool IN;
        public uint PT;
        public bool Q;
        private bool lastIN;
        private uint start;

        public void __Init()
        {
            this = default;
        }

        public void __Process()
        {
            if (this.Q && (uint)Environment.TickCount - this.start >= this.PT)
                this.Q = false;
            if (this.IN && !this.lastIN && !this.Q)
            {
                this.Q = true;
                this.start = (uint)Environment.TickCount;
            }
            this.lastIN = this.IN;
        }
    }

    /// <summary>
    /// Unlike the IEC 61131-3 CTUD, this stub has no CU or RESET input, keeps CV private, and stops
    /// counting down at zero instead of going on to the type's minimum.
    /// </summary>
    public struct CTUD
    {
        public bool CD;
        public bool LOAD;
        public short PV;
        public bool QU;
        public bool QD;
        private short CV;
        private bool lastCD;

        public void __Init()
        {
            this = default;
        }

        public void __Process()
        {
            bool down = this.CD && !this.lastCD;
            this.lastCD = this.CD;
            if (this.LOAD)
                this.CV = this.PV;
            else if (down && this.CV > 0)
                this.CV--;
            this.QU = this.CV >= this.PV;
            this.QD = this.CV <= 0;
        }
    }
}
