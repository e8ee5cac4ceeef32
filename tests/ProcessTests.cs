/*
 * Checks the R.Process and R.ConsoleProcess helpers: time spans as text in each supported
 * language, byte array cutting and joining with UTF-8 conversion, console writing with and without
 * colour, command reading from standard input, and Ctrl+C handling. Several tests swap
 * process-wide state (Console.Out, Console.In and the static RTime.language), so the assembly
 * attribute turns off parallel test runs and every swap is undone in a finally block.
 * ConsoleOutput is shared with the Paket, Serilestir and Sql tests to capture error lines.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using R.ConsoleProcess;
using R.Process;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProcessTests
{
    [Fact]
    public void TimeAsTextInEachLanguage()
    {
        var span = new TimeSpan(1, 2, 3, 4);
        // With days present the seconds are left out and every unit keeps a trailing space, while
        // 125 seconds gives 2min 5sec with none.
        Assert.Equal("1day 2hr 3min ", span.ToTime());
        Assert.Equal("2min 5sec", 125.ToTime());
        Assert.Equal("59sec", 59.0.ToTime());
        // The two values are 1 h 0 min 30 s apart; the zero minutes are omitted and the seconds
        // dropped, leaving 1hr.
        Assert.Equal("1hr ", RTime.ToTime(new DateTime(2020, 1, 1, 1, 0, 30), new DateTime(2020, 1, 1)));
        try
        {
            // language is static, so the finally block puts EN back for the tests that follow.
            RTime.language = "tr";
            Assert.Equal("1gün 2sa 3dk ", span.ToTime());
            // DE is not a supported language, so ToTime throws.
            RTime.language = "DE";
            Assert.Throws<Exception>(() => span.ToTime());
        }
        finally { RTime.language = "EN"; }
    }

    [Fact]
    public void BytesCutCombineAndConvert()
    {
        byte[] bytes = { 1, 2, 3, 4, 5 };
        // The arguments are start and count, so this takes 2 bytes from index 1; with no count the
        // cut runs to the end.
        Assert.Equal(new byte[] { 2, 3 }, Rmath.byteArrayCut(bytes, 1, 2));
        Assert.Equal(new byte[] { 4, 5 }, Rmath.byteArrayCut(bytes, 3));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 9 }, Rmath.byteArrayCombine(bytes, new byte[0], new byte[] { 9 }));
        // Combining with nothing to add returns the same array instance, not a copy.
        Assert.Same(bytes, Rmath.byteArrayCombine(bytes));

        byte[] text = Rconvert.strigToByte("şğıüöç €");
        // In UTF-8 the six Turkish letters take 2 bytes each, the space 1 and the euro sign 3,
        // which makes 16; the euro therefore starts at byte 13.
        Assert.Equal(16, text.Length);
        Assert.Equal("şğıüöç €", Rconvert.byteToString(text));
        Assert.Equal("€", Rconvert.byteToString(text, 13, 3));
    }

    // What `write` puts on Console.Out (Mono ignores colours when it is not a terminal)
    internal static string ConsoleOutput(Action write)
    {
        // Console.Out is swapped for a StringWriter and put back in finally, so a write that
        // throws does not leave the console redirected.
        var output = new StringWriter();
        var old = Console.Out;
        Console.SetOut(output);
        try { write(); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    [Fact]
    public void ConsoleWritesWithAndWithoutColour()
    {
        // Colours add no characters to the captured text; Write adds no line break and WriteLine
        // adds one.
        Assert.Equal("a1b" + Environment.NewLine + "c" + Environment.NewLine, ConsoleOutput(() =>
        {
            Rconsole.Write(ConsoleColor.Red, "a");
            Rconsole.Write(1);
            Rconsole.WriteLine(ConsoleColor.Green, "b");
            Rconsole.WriteLine("c");
        }));
    }

    /// <summary>
    /// The handler throws this to leave ReadCommand, which otherwise keeps reading; its own type
    /// keeps it apart from any other exception.
    /// </summary>
    class LastLine : Exception { }

    [Fact]
    public void TypedCommandsReachTheHandlerLowerCased()
    {
        var old = Console.In;
        // The empty middle line never reaches the handler, and Hello and STOP arrive lower-cased.
        Console.SetIn(new StringReader("Hello\n\nSTOP\n"));
        var commands = new System.Collections.Generic.List<string>();
        try
        {
            Assert.Throws<LastLine>(() => RconsoleCommand.ReadCommand(command =>
            {
                commands.Add(command);
                if (command == "stop") throw new LastLine();
            }));
        }
        finally { Console.SetIn(old); }
        Assert.Equal(new[] { "hello", "stop" }, commands);
    }

    [Fact]
    public void CtrlCRaisesClosedEventAndTheProcessGoesOn()
    {
        var events = new BlockingCollection<CtrlTypes>();
        // The handler records each control type it receives and returns true.
        RconsoleControl.ClosedEvent += ctrlType => { events.Add(ctrlType); return true; };
        RconsoleControl.DisableCloseButton();
        // kill -INT sends SIGINT to this process; the handler is expected to see it as ctrlCevent,
        // and the test keeps running only if the process was not ended.
        Process.Start("kill", "-INT " + Process.GetCurrentProcess().Id).WaitForExit();
        Assert.Equal(CtrlTypes.ctrlCevent, TcpTests.Wait(events));
        // The pause gives a second event time to arrive; none must, so one signal raises the event
        // once.
        Thread.Sleep(100);
        Assert.Empty(events);
    }
}
