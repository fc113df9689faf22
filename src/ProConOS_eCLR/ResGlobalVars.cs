using System.Runtime.InteropServices;

namespace ProConOS_eCLR
{
    // The resource's global variables; those behind __R lie in one block that ResGlobalVars allocates zeroed.
    public static unsafe class ResGlobalVars
    {
        public static bool KAP_STEG_RESET;
        public static bool KAP_STEG_STARTAD;
        public static bool KAP_STEG_1;
        public static bool KAP_STEG_2;
        public static bool KAP_STEG_3;
        public static bool KAP_STEG_4;
        public static bool KAP_STEG_5;
        public static bool KAP_STEG_6;
        public static bool KAP_STEG_7;
        public static bool KAP_STEG_8;
        public static bool KAP_STEG_9;
        public static short KAP_STEG_NR;
        public static bool START_AUTO;
        public static bool SUMMALARM;
        public static bool IB_1;
        public static bool IP_1;
        public static bool UTM_STEG_TILL_KAPPING;
        public static bool UTM_STEG_STARTAD;
        public static bool CAP_IS_PREPARED;
        public static bool IC_1;
        public static bool CAPPING_POS;
        public static bool CAP_TURNED_FULLY;
        public static bool CAP_PREPARED;
        public static bool bCORR001MK_FIRST_CAP_TURN_LONG;
        public static uint tShortCappingTime;
        /// <summary>
        /// RVars has only unmanaged fields, so sizeof gives its byte size; readers use
        /// (*__R).field, and assigning *__R = default clears the whole block again without moving
        /// it.
        /// </summary>
        public static RVars* __R = (RVars*)NativeMemory.AllocZeroed((nuint)sizeof(RVars));

        /// <summary>
        /// Fields here must stay unmanaged types, because a reference-type field would make
        /// sizeof(RVars) and the RVars* pointer fail to compile.
        /// </summary>
        public struct RVars
        {
            public bool KAP_STEG_10;
            public bool UPSTART;
            public uint KAP_STEG_1_TIME;
            public uint KAP_STEG_2_TIME;
            public uint HMI_WAIT_FOR_CAP;
        }
    }
}
