/*
 * Checks CappingSequence's step chain only through the static globals it shares with the program.
 * Each test gets a new instance whose constructor zeroes every global and calls __Init. The test
 * then sets inputs, lets Run cycle the program for a span of real time and asserts on the step
 * flags. All state is static, so these tests must not run at once.
 */
using System;
using System.Threading;
using ProConOS_eCLR;
using Xunit;

// Runs CappingSequence as the eCLR runtime does: __Init() once, then __Process() every 10 ms.
public unsafe class CappingSequenceTests
{
    private readonly CappingSequence program = new CappingSequence();

    public CappingSequenceTests()
    {
        // Activator.CreateInstance of a value type gives its default, false or 0. The __R pointer
        // is skipped so that the block keeps its address, and it is cleared through that pointer
        // instead.
        foreach (var field in typeof(ResGlobalVars).GetFields())
        {
            if (!field.FieldType.IsPointer)
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }
        *ResGlobalVars.__R = default;
        this.program.__Init();
    }

    private void Run(int ms)
    {
        // Any ms above zero runs at least one cycle, and each cycle sleeps 10 ms, so Run(50) gives
        // at most five cycles.
        long end = Environment.TickCount64 + ms;
        while (Environment.TickCount64 < end)
        {
            this.program.__Process();
            Thread.Sleep(10);
        }
    }

    private void Start()
    {
        ResGlobalVars.START_AUTO = true;
        ResGlobalVars.IB_1 = true;
        ResGlobalVars.IP_1 = true;
        ResGlobalVars.UTM_STEG_TILL_KAPPING = true;
        ResGlobalVars.CAP_IS_PREPARED = true;
        this.Run(50);
    }

    [Fact]
    public void ResetClearsTheStepChain()
    {
        // Every step flag, the started flag, KAP_STEG_10 in the __R block and a non-zero step
        // number are all set first, so the reset has to clear each of them.
        for (int i = 1; i <= 9; i++)
            typeof(ResGlobalVars).GetField("KAP_STEG_" + i).SetValue(null, true);
        ResGlobalVars.KAP_STEG_STARTAD = (*ResGlobalVars.__R).KAP_STEG_10 = true;
        ResGlobalVars.KAP_STEG_NR = 5;
        ResGlobalVars.KAP_STEG_RESET = true;
        this.Run(30);
        for (int i = 1; i <= 9; i++)
            Assert.False((bool)typeof(ResGlobalVars).GetField("KAP_STEG_" + i).GetValue(null));
        Assert.False(ResGlobalVars.KAP_STEG_STARTAD || (*ResGlobalVars.__R).KAP_STEG_10);
        Assert.Equal(0, ResGlobalVars.KAP_STEG_NR);
    }

    [Fact]
    public void StartNeedsItsConditionsAndNoAlarm()
    {
        ResGlobalVars.SUMMALARM = true;
        this.Start();
        Assert.False(ResGlobalVars.KAP_STEG_STARTAD || ResGlobalVars.KAP_STEG_1);
        ResGlobalVars.SUMMALARM = false;
        ResGlobalVars.CAP_IS_PREPARED = false;
        ResGlobalVars.IC_1 = true;
        this.Run(50);
        Assert.True(ResGlobalVars.KAP_STEG_STARTAD && ResGlobalVars.KAP_STEG_1);
        Assert.Equal(1, ResGlobalVars.KAP_STEG_NR);
    }

    [Fact]
    public void StepsRunFromOneToTheNextPreparedCap()
    {
        (*ResGlobalVars.__R).HMI_WAIT_FOR_CAP = 300;
        // Steps 3 and 5 are expected to advance with no input changed, within the 500 ms and 300
        // ms runs below.
        this.Start();
        ResGlobalVars.START_AUTO = false;
        ResGlobalVars.CAPPING_POS = true;
        this.Run(50);
        Assert.True(ResGlobalVars.KAP_STEG_2 && !ResGlobalVars.KAP_STEG_1 && !ResGlobalVars.CAP_IS_PREPARED);
        ResGlobalVars.CAP_TURNED_FULLY = true;
        this.Run(100);
        Assert.True(ResGlobalVars.KAP_STEG_3 && !ResGlobalVars.KAP_STEG_2);
        this.Run(500);
        Assert.True(ResGlobalVars.KAP_STEG_4 && !ResGlobalVars.KAP_STEG_3);
        ResGlobalVars.IC_1 = true;
        this.Run(100);
        Assert.True(ResGlobalVars.KAP_STEG_5 && !ResGlobalVars.KAP_STEG_4);
        this.Run(300);
        Assert.True(ResGlobalVars.KAP_STEG_6 && !ResGlobalVars.KAP_STEG_5);
        ResGlobalVars.CAP_PREPARED = true;
        this.Run(50);
        Assert.True(ResGlobalVars.CAP_IS_PREPARED && !ResGlobalVars.KAP_STEG_6 && !ResGlobalVars.KAP_STEG_STARTAD);
    }

    [Fact]
    public void StepTwoTimeTurnsShortAfterTheFirstLongCapTurns()
    {
        ResGlobalVars.tShortCappingTime = 3000;
        ResGlobalVars.bCORR001MK_FIRST_CAP_TURN_LONG = true;
        ResGlobalVars.IC_1 = true;
        this.Start();
        // KAP_STEG_1 is asserted with no cycle run after the reset is released, so the last cycle
        // run under reset must already have set it again from the inputs that Start() left on.
        for (int entry = 1; entry <= 2; entry++)
        {
            Assert.Equal(6000u, (*ResGlobalVars.__R).KAP_STEG_2_TIME);
            ResGlobalVars.CAPPING_POS = true;
            this.Run(50);
            ResGlobalVars.CAPPING_POS = false;
            ResGlobalVars.KAP_STEG_RESET = true;
            this.Run(30);
            ResGlobalVars.KAP_STEG_RESET = false;
            Assert.True(ResGlobalVars.KAP_STEG_1);
        }
        // The 6000 seen before each of the first two passes is twice tShortCappingTime; after the
        // second pass it drops to 3000.
        Assert.Equal(3000u, (*ResGlobalVars.__R).KAP_STEG_2_TIME);
    }
}
