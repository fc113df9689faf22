/*
 * Runs one scan of a stepwise capping sequence. The sequence is held in the shared resource-global
 * flags KAP_STEG_1 to KAP_STEG_10, with KAP_STEG_STARTAD marking a run in progress and KAP_STEG_NR
 * holding a step number. __Init must run once, before __Process is called each scan, because the
 * timer, pulse and counter blocks keep their own state between scans. __Process first applies a
 * reset, then checks the start condition, then tests each step transition in order, using TON, TP
 * and CTUD blocks to gate steps. A final counter section chooses the value written to the shared
 * KAP_STEG_2_TIME.
 */
using ModulesEXTENDED;
using ProConOS_eCLR.SystemLibrary;

namespace ProConOS_eCLR
{
    [System.Iec61131Lib.PROGRAM]
    public class CappingSequence
    {
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TON STEG1_TON;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TON STEG2_TON;
        public bool KAP_MATNING;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TON DEBUG_TON_KAPTIMING;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TON WAIT_FOR_CAP;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TON TURN_BACK;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TON FIRST_CYCLE_TON;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TP CappedTurnedFullyPulse;
        /// <summary>
        /// Copy of CappedTurnedFullyPulse.Q from the previous scan, because the step 2 to 3
        /// transition reads it before it is refreshed later in __Process.
        /// </summary>
        public bool bLongCapTurnedFully;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TP TP_Trigg_first_time;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public CTUD CTUD_First_time_long_cap_turn;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TP TP_Non_persist_CapTime1;
        [System.Iec61131Lib.FUNCTION_BLOCK]
        public TP TP_Non_persist_CapTime2;
        public ProgramContext ProgramContext;
        /// <summary>
        /// Scratch results of the conditions in __Process, each rewritten every scan before it is
        /// read, so none carries a value between scans.
        /// </summary>
        public bool __temp_1;
        public bool __temp_2;
        public bool __temp_3;
        public bool __temp_4;
        public bool __temp_5;
        public bool __temp_6;
        public bool __temp_7;
        public bool __temp_8;
        public bool __temp_9;
        public bool __temp_10;
        public void __Init()
        {
            this.STEG1_TON.__Init();
            this.STEG2_TON.__Init();
            this.DEBUG_TON_KAPTIMING.__Init();
            this.WAIT_FOR_CAP.__Init();
            this.TURN_BACK.__Init();
            this.FIRST_CYCLE_TON.__Init();
            this.CappedTurnedFullyPulse.__Init();
            this.TP_Trigg_first_time.__Init();
            this.CTUD_First_time_long_cap_turn.__Init();
            this.TP_Non_persist_CapTime1.__Init();
            this.TP_Non_persist_CapTime2.__Init();
        }

        public void __RInit()
        {
        }
        
        public void rctor()
        {
        }
        
        public unsafe void __Process()
        {
            // The reset runs first and clears every step flag, KAP_STEG_STARTAD and KAP_STEG_NR.
            // The start check below needs KAP_STEG_STARTAD false, so a start can follow in the
            // same scan if its conditions hold.
            this.__temp_1 = ResGlobalVars.KAP_STEG_RESET;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_STARTAD = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_1 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_2 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_3 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_4 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_5 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_6 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_7 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_8 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_9 = false;
            if (this.__temp_1)
                (*ResGlobalVars.__R).KAP_STEG_10 = false;
            if (this.__temp_1)
                ResGlobalVars.KAP_STEG_NR = 0;
            // The start condition includes !KAP_STEG_STARTAD, so a running sequence cannot restart
            // until step 6 finishes or a reset clears the flag.
            this.__temp_2 = ResGlobalVars.START_AUTO && !ResGlobalVars.SUMMALARM && ResGlobalVars.IB_1 && ResGlobalVars.IP_1 && !(*ResGlobalVars.__R).UPSTART && ResGlobalVars.UTM_STEG_TILL_KAPPING && !ResGlobalVars.UTM_STEG_STARTAD && !ResGlobalVars.KAP_STEG_STARTAD;
            // A start also needs either a cap left prepared by an earlier run's step 6 or IC_1
            // true.
            this.__temp_3 = ResGlobalVars.CAP_IS_PREPARED || ResGlobalVars.IC_1;
            this.__temp_4 = (this.__temp_2 && this.__temp_3);
            if (this.__temp_4)
                ResGlobalVars.KAP_STEG_STARTAD = true;
            if (this.__temp_4)
                ResGlobalVars.KAP_STEG_1 = true;
            if (this.__temp_4)
                ResGlobalVars.KAP_STEG_NR = 1;
            this.STEG1_TON.PT = (*ResGlobalVars.__R).KAP_STEG_1_TIME;
            this.STEG1_TON.__Process();
            // Transitions are tested in order within one scan, so a step entered here can advance
            // further down in the same scan if the later condition also holds. Clearing
            // CAP_IS_PREPARED means the next start needs step 6 again or IC_1.
            this.__temp_5 = (ResGlobalVars.KAP_STEG_1 && ResGlobalVars.CAPPING_POS);
            if (this.__temp_5)
                ResGlobalVars.KAP_STEG_2 = true;
            if (this.__temp_5)
                ResGlobalVars.KAP_STEG_1 = false;
            if (this.__temp_5)
                ResGlobalVars.CAP_IS_PREPARED = false;
            if (this.__temp_5)
                ResGlobalVars.KAP_STEG_NR = 2;
            this.DEBUG_TON_KAPTIMING.PT = 6000;
            this.DEBUG_TON_KAPTIMING.__Process();
            // bLongCapTurnedFully still holds the previous scan's pulse output here, since it is
            // updated only below.
            this.__temp_6 = ResGlobalVars.KAP_STEG_2 && this.bLongCapTurnedFully;
            if (this.__temp_6)
                ResGlobalVars.KAP_STEG_3 = true;
            if (this.__temp_6)
                ResGlobalVars.KAP_STEG_2 = false;
            // A TP pulse starts only on a rising edge of CAP_TURNED_FULLY, so a signal that stays
            // on gives one pulse of length PT, not a steady true.
            this.CappedTurnedFullyPulse.IN = ResGlobalVars.CAP_TURNED_FULLY;
            this.CappedTurnedFullyPulse.PT = 100;
            this.CappedTurnedFullyPulse.__Process();
            this.bLongCapTurnedFully = this.CappedTurnedFullyPulse.Q;
            // Q turns true once KAP_STEG_3 has stayed true for PT. Clearing KAP_STEG_3 on that Q
            // makes the timer reset on the next scan.
            this.TURN_BACK.IN = ResGlobalVars.KAP_STEG_3;
            this.TURN_BACK.PT = 500;
            this.TURN_BACK.__Process();
            this.__temp_7 = this.TURN_BACK.Q;
            if (this.__temp_7)
                ResGlobalVars.KAP_STEG_4 = true;
            if (this.__temp_7)
                ResGlobalVars.KAP_STEG_3 = false;
            this.__temp_8 = (ResGlobalVars.KAP_STEG_4 && ResGlobalVars.IC_1);
            if (this.__temp_8)
                ResGlobalVars.KAP_STEG_5 = true;
            if (this.__temp_8)
                ResGlobalVars.KAP_STEG_4 = false;
            if (this.__temp_8)
                ResGlobalVars.KAP_STEG_NR = 2;
            // The wait time is read from HMI_WAIT_FOR_CAP through __R on every scan.
            this.WAIT_FOR_CAP.IN = ResGlobalVars.KAP_STEG_5;
            this.WAIT_FOR_CAP.PT = (*ResGlobalVars.__R).HMI_WAIT_FOR_CAP;
            this.WAIT_FOR_CAP.__Process();
            this.__temp_9 = this.WAIT_FOR_CAP.Q;
            if (this.__temp_9)
                ResGlobalVars.KAP_STEG_6 = true;
            if (this.__temp_9)
                ResGlobalVars.KAP_STEG_5 = false;
            // Step 6 ends the run by marking the cap prepared for the next start and clearing
            // KAP_STEG_STARTAD so the start condition can fire again.
            this.__temp_10 = (ResGlobalVars.KAP_STEG_6 && ResGlobalVars.CAP_PREPARED);
            if (this.__temp_10)
                ResGlobalVars.CAP_IS_PREPARED = true;
            if (this.__temp_10)
                ResGlobalVars.KAP_STEG_6 = false;
            if (this.__temp_10)
                ResGlobalVars.KAP_STEG_STARTAD = false;
            // A short pulse on each rising edge of START_AUTO, while
            // bCORR001MK_FIRST_CAP_TURN_LONG is set, drives LOAD, which sets the counter to PV.
            this.TP_Trigg_first_time.IN = (ResGlobalVars.START_AUTO && ResGlobalVars.bCORR001MK_FIRST_CAP_TURN_LONG);
            this.TP_Trigg_first_time.PT = 50;
            this.TP_Trigg_first_time.__Process();
            this.CTUD_First_time_long_cap_turn.LOAD = this.TP_Trigg_first_time.Q;
            // Example: after LOAD, CV is 2 and QU is true. The first rising edge of KAP_STEG_1
            // takes CV to 1 and the second takes it to 0, making QD true.
            this.CTUD_First_time_long_cap_turn.CD = ResGlobalVars.KAP_STEG_1;
            this.CTUD_First_time_long_cap_turn.PV = 2;
            this.CTUD_First_time_long_cap_turn.__Process();
            // Both pulses fire only on rising edges, so KAP_STEG_2_TIME is written once per edge:
            // 6000 after a load, and tShortCappingTime once the count reaches zero.
            this.TP_Non_persist_CapTime1.IN = this.CTUD_First_time_long_cap_turn.QU;
            this.TP_Non_persist_CapTime2.IN = this.CTUD_First_time_long_cap_turn.QD;
            this.TP_Non_persist_CapTime1.PT = 50;
            this.TP_Non_persist_CapTime1.__Process();
            if (this.TP_Non_persist_CapTime1.Q)
                (*ResGlobalVars.__R).KAP_STEG_2_TIME = 6000;
            this.TP_Non_persist_CapTime2.PT = 50;
            this.TP_Non_persist_CapTime2.__Process();
            if (this.TP_Non_persist_CapTime2.Q)
                (*ResGlobalVars.__R).KAP_STEG_2_TIME = ResGlobalVars.tShortCappingTime;
        }
    }
}
