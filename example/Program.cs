// The example: no argument serves the print machine stand-in and walks through it; 'serve' only
// serves; a host name only walks through the server on that host.
using System;
using System.Collections.Generic;
using Ixvera.IFace.Pmmi;
using Printer;

/// <summary>
/// One object receives the printer state, finishing and transaction printing notifications. It is
/// registered with all three below, and each callback prints one line, including the argument's
/// ToString where one is passed.
/// </summary>
class Observer : IPrinterStateNotifications, ITransactionPrintingNotifications, IFinishingNotifications
{
    public void UserHoldStateChanged(HoldState state) => Console.WriteLine("  notified: hold state " + state);
    public void ReconditionActionListChanged(List<ReconditionAction> reconditionActions) => Console.WriteLine("  notified: " + reconditionActions.Count + " recondition actions");
    public void RuntimeContradictionListChanged(List<RuntimeContradiction> runtimeContradictions) => Console.WriteLine("  notified: " + runtimeContradictions.Count + " runtime contradictions");
    public void GeneralSettingsChanged(GeneralInfo generalInfo) => Console.WriteLine("  notified: " + generalInfo);
    public void SampleSheetPendingChanged(bool pending) => Console.WriteLine("  notified: sample sheet pending " + pending);
    public void CleanSheetsHourlyUsageChanged(CleanSheetsHourlyUsage cleanSheetsHourlyUsage) => Console.WriteLine("  notified: " + cleanSheetsHourlyUsage);
    public void Stopped(TransactionPrintStopInfo reason) => Console.WriteLine("  notified: stopped, " + reason);
    public void RequestToResume() => Console.WriteLine("  notified: request to resume");
    public void PostfusingEnabledChanged(bool enabled) => Console.WriteLine("  notified: postfusing enabled " + enabled);
}

static class Program
{
    /// <summary>
    /// Controller name used both on the local machine and in every Get call on the proxy, so in the
    /// no-argument run the proxies reach the controller set up here.
    /// </summary>
    const string NAME = "engine";

    static int Main(string[] args)
    {
        var machine = new PrintMachine();
        // SubKeys and Values are parallel lists: tray1 offers A4 and A3, and tray2 offers Letter.
        // The loop further down indexes Values by the position in SubKeys.
        machine.Controller(NAME).PossibleValues["media"] = new PossibleValues
        {
            SubKeys = new List<string> { "tray1", "tray2" },
            Values = new List<List<string>> { new List<string> { "A4", "A3" }, new List<string> { "Letter" } },
        };
        // Remote callers are allowed here. ReadLine returns null only at end of input, so the
        // server stays registered until the input closes.
        if (args.Length > 0 && args[0] == "serve")
        {
            PmmiConnector.RegisterServer(machine, true);
            Console.WriteLine("Serving; close the input to stop.");
            while (Console.In.ReadLine() != null)
            {
            }
            PmmiConnector.UnregisterServer();
            return 0;
        }
        // With no argument the server lives in this process, registered without remote access, and
        // Connect without a host reaches it.
        if (args.Length == 0)
        {
            PmmiConnector.RegisterServer(machine);
        }
        IPmmi pmmi = args.Length == 0 ? PmmiConnector.Connect() : PmmiConnector.Connect(args[0]);
        var observer = new Observer();

        ISettings settings = pmmi.GetSettingsServer(NAME);
        settings.SetSetting(new List<SettingItem> { new SettingItem { Key = "language", Value = "en" }, new SettingItem { Key = "units", Value = "mm" } });
        Console.WriteLine("Settings read back:");
        settings.GetSetting(new List<string> { "language", "units" }).ForEach(item => Console.WriteLine("  " + item));
        PossibleValues media = settings.GetPossibleValues("media");
        Console.WriteLine("Possible values of media:");
        // Against the local machine this prints 'tray1: A4, A3' and 'tray2: Letter'.
        for (int i = 0; i < media.SubKeys.Count; i++)
        {
            Console.WriteLine("  " + media.SubKeys[i] + ": " + string.Join(", ", media.Values[i]));
        }

        IPrinterState printerState = pmmi.GetPrinterState(NAME);
        // Registered before the hold calls, so any notification they cause reaches the observer.
        printerState.RegisterPrinterStateObserver(observer);
        Console.WriteLine("Suspend the hold on a set boundary:");
        printerState.SuspendUserHoldState(SuspendBoundary.Set);
        Console.WriteLine("Release the hold:");
        printerState.ReleaseUserHoldState();

        IFinishing finishing = pmmi.GetFinishing(NAME);
        finishing.RegisterFinishingObserver(observer);
        Console.WriteLine("Enable postfusing:");
        finishing.SetPostfusingEnabled(true);
        Console.WriteLine("Postfusing enabled read back: " + finishing.GetPostfusingEnabled());

        ITransactionPrintingControl printing = pmmi.GetTransactionPrintingControl(NAME);
        printing.RegisterTransactionPrintingObserver(observer);
        // Stop is called on the local machine object, not through a proxy, so this step runs only
        // when the machine is in this process. A resulting Stopped notification goes to the
        // observer registered above.
        if (args.Length == 0)
        {
            Console.WriteLine("The machine stops:");
            machine.Controller(NAME).Stop(new TransactionPrintStopInfo { LastPrintedPage = 12, ErrorPresent = true });
        }

        // Observers are removed in reverse order while the connection is still open, before
        // Disconnect.
        printing.UnregisterTransactionPrintingObserver(observer);
        finishing.UnregisterFinishingObserver(observer);
        printerState.UnregisterPrinterStateObserver(observer);
        PmmiConnector.Disconnect(pmmi);
        // Only the run that registered the server unregisters it.
        if (args.Length == 0)
        {
            PmmiConnector.UnregisterServer();
        }
        Console.WriteLine("Done.");
        return 0;
    }
}
