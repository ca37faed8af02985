/*
 * Tests each remote service by calling it through a client connection and checking the effect on
 * the server's controller. Each test registers a PrintMachine as the server, connects an IPmmi
 * client and keeps the "engine" controller for direct server-side calls. Commands travel from
 * client to controller, and controller changes travel back to a Recorder registered through the
 * client. Every notification check compares the Recorder's list in order. xUnit builds a new
 * instance for each test, so every test starts with a fresh machine and an empty Recorder, and
 * Dispose tears the connection down afterwards.
 */
using System;
using System.Collections.Generic;
using Printer;
using Xunit;

namespace Ixvera.IFace.Pmmi.Tests
{
    /// <summary>
    /// Keeps every notification it gets, in order.
    /// </summary>
    public class Recorder : IPrinterStateNotifications, ITransactionPrintingNotifications, IFinishingNotifications, IPerformanceNotifications, IScheduleInfoNotifications
    {
        /// <summary>
        /// Every notification appends one entry, and tests compare the whole list to an expected
        /// one. That comparison relies on content equality of the recorded values, because the
        /// expected entries are newly built objects.
        /// </summary>
        public readonly List<object> Calls = new List<object>();

        public void UserHoldStateChanged(HoldState state) => Calls.Add(state);
        public void ReconditionActionListChanged(List<ReconditionAction> reconditionActions) => Calls.Add(reconditionActions);
        public void RuntimeContradictionListChanged(List<RuntimeContradiction> runtimeContradictions) => Calls.Add(runtimeContradictions);
        public void GeneralSettingsChanged(GeneralInfo generalInfo) => Calls.Add(generalInfo);
        /// <summary>
        /// A bare bool is wrapped in a tagged tuple, so it can be told apart from the postfusing
        /// notification; tuples compare by element.
        /// </summary>
        public void SampleSheetPendingChanged(bool pending) => Calls.Add(("sample sheet pending", pending));
        public void CleanSheetsHourlyUsageChanged(CleanSheetsHourlyUsage cleanSheetsHourlyUsage) => Calls.Add(cleanSheetsHourlyUsage);
        public void Stopped(TransactionPrintStopInfo reason) => Calls.Add(reason);
        /// <summary>
        /// This notification has no argument, so a fixed string records it.
        /// </summary>
        public void RequestToResume() => Calls.Add("request to resume");
        public void PostfusingEnabledChanged(bool enabled) => Calls.Add(("postfusing", enabled));
        public void PerformancePenaltyChanged(int performancePenalty) => Calls.Add(performancePenalty);
        /// <summary>
        /// The tuple keeps the location with the state, so a test can check which output location a
        /// change came from.
        /// </summary>
        public void OutputLinkingChanged(OutputTrayLinking activeOutputLinkingState, string outputLocation) => Calls.Add((activeOutputLinkingState, outputLocation));
        public void HighVolumeModeChanged(bool activeHighVolumeModeState, string outputLocation) => Calls.Add((activeHighVolumeModeState, outputLocation));
    }

    /// <summary>
    /// Jobs 3 to 10, each through a client connected to the print machine stand-in.
    /// </summary>
    public class RemoteJobTests : IDisposable
    {
        private readonly PrintMachine mMachine = new PrintMachine();
        private readonly PrinterController mEngine;
        private readonly IPmmi mPmmi;
        private readonly Recorder mRecorder = new Recorder();

        /// <summary>
        /// The server is registered before Connect, since Connect is given no server to reach.
        /// </summary>
        public RemoteJobTests()
        {
            PmmiConnector.RegisterServer(mMachine);
            mPmmi = PmmiConnector.Connect();
            mEngine = mMachine.Controller("engine");
        }

        public void Dispose()
        {
            // Teardown runs in the reverse order of the constructor: the client disconnects before
            // the server is unregistered.
            PmmiConnector.Disconnect(mPmmi);
            PmmiConnector.UnregisterServer();
        }

        /// <summary>
        /// With no sheets the list is left null rather than empty, so expected actions built here
        /// compare equal to actions built the same way.
        /// </summary>
        private static ReconditionAction Action(ReconditionActionType type, params SheetsToRemoveFromLocation[] sheets)
        {
            return new ReconditionAction { ReconditionActionType = type, SheetsToRemoveFromLocations = sheets.Length == 0 ? null : new List<SheetsToRemoveFromLocation>(sheets) };
        }

        [Fact]
        public void EachServiceIsPickedByItsName()
        {
            // Each client call names a controller, and the assertions below check that only that
            // controller changed.
            mPmmi.GetSettingsServer("s").SetSetting(new List<SettingItem> { new SettingItem { Key = "k", Value = "v" } });
            mPmmi.GetPrinterState("p").SuspendUserHoldState(SuspendBoundary.Set);
            // The "t" controller is stopped directly, so the client's Resume has something to
            // restart, as checked at IsPrinting below.
            mMachine.Controller("t").Stop(new TransactionPrintStopInfo());
            mPmmi.GetTransactionPrintingControl("t").Resume();
            mPmmi.GetFinishing("f").SetPostfusingEnabled(true);
            mPmmi.GetPerformance("pf").RegisterPerformanceObserver(mRecorder);
            mPmmi.GetScheduleInfo("si").RegisterScheduleInfoObserver(mRecorder);
            // The Recorder is registered only on "pf" and "si". The penalty 6 and the high-volume
            // change on "engine" must therefore not appear, which leaves exactly 5 and (true,
            // "si").
            mMachine.Controller("pf").SetPerformancePenalty(5);
            mMachine.Controller("si").SetHighVolumeMode(true, "si");
            mMachine.Controller("engine").SetPerformancePenalty(6);
            mMachine.Controller("engine").SetHighVolumeMode(false, "engine");

            Assert.Equal("v", mMachine.Controller("s").GetSetting(new List<string> { "k" })[0].Value);
            // "engine" never received "k", so the lookup returns no items rather than an item with
            // an empty value.
            Assert.Empty(mEngine.GetSetting(new List<string> { "k" }));
            Assert.Equal(HoldState.SuspendingOnSetBoundary, mMachine.Controller("p").HoldState);
            Assert.Equal(HoldState.Released, mEngine.HoldState);
            Assert.True(mMachine.Controller("t").IsPrinting);
            Assert.True(mMachine.Controller("f").GetPostfusingEnabled());
            Assert.False(mEngine.GetPostfusingEnabled());
            Assert.Equal(new List<object> { 5, (true, "si") }, mRecorder.Calls);
        }

        [Fact]
        public void SettingsAreStoredReadAndOffered()
        {
            ISettings settings = mPmmi.GetSettingsServer("engine");
            var items = new List<SettingItem> { new SettingItem { Key = "language", Value = "nl" }, new SettingItem { Key = "units", Value = "mm" } };
            settings.SetSetting(items);
            // The items come back in the order the keys were requested.
            Assert.Equal(items, settings.GetSetting(new List<string> { "language", "units" }));

            var offered = new PossibleValues
            {
                SubKeys = new List<string> { "tray1", "tray2", "tray3" },
                Values = new List<List<string>> { new List<string> { "A4", "A3" }, new List<string>(), new List<string> { "Letter" } },
            };
            // The value is written on the server side and read back through the client.
            mEngine.PossibleValues["media"] = offered;
            Assert.Equal(offered, settings.GetPossibleValues("media"));
        }

        [Fact]
        public void PrinterStateCommandsReachTheServer()
        {
            IPrinterState printerState = mPmmi.GetPrinterState("engine");
            printerState.RegisterPrinterStateObserver(mRecorder);
            // Sheet maps to SuspendingOnSheetBoundary and Set to SuspendingOnSetBoundary; a later
            // call replaces the earlier state.
            printerState.SuspendUserHoldState(SuspendBoundary.Sheet);
            Assert.Equal(HoldState.SuspendingOnSheetBoundary, mEngine.HoldState);
            printerState.SuspendUserHoldState(SuspendBoundary.Set);
            Assert.Equal(HoldState.SuspendingOnSetBoundary, mEngine.HoldState);
            printerState.ReleaseUserHoldState();
            Assert.Equal(HoldState.Released, mEngine.HoldState);

            var info = new GeneralInfo { SecurePrintingEnabled = false };
            printerState.SetGeneralSettings(info);
            Assert.Equal(info, mEngine.GeneralInfo);
            // A member left unset stays null through the client.
            Assert.Null(mEngine.GeneralInfo.OutputTrayLinking);

            // The list is set on the server before the recording is cleared, so its own
            // notification is discarded.
            mEngine.SetReconditionActions(new List<ReconditionAction> { Action(ReconditionActionType.CleanSheet), Action(ReconditionActionType.DrumCleaningDone) });
            mRecorder.Calls.Clear();
            // Resetting CleanSheet removes it, and the observer gets the remaining list.
            // GenerateSampleSheet then reports a pending sample sheet, giving exactly two entries.
            printerState.ResetReconditioningAction(ReconditionActionType.CleanSheet);
            printerState.GenerateSampleSheet();
            Assert.Equal(new List<object> { new List<ReconditionAction> { Action(ReconditionActionType.DrumCleaningDone) }, ("sample sheet pending", true) }, mRecorder.Calls);
        }

        [Fact]
        public void PrinterStateObserversGetEveryNotificationUntilUnregistered()
        {
            IPrinterState printerState = mPmmi.GetPrinterState("engine");
            printerState.RegisterPrinterStateObserver(mRecorder);
            var actions = new List<ReconditionAction>
            {
                Action(ReconditionActionType.RemoveSheets,
                    new SheetsToRemoveFromLocation { OutputLocation = "stacker", PossiblyInInternalGatherStation = true, NrSheets = 3 },
                    new SheetsToRemoveFromLocation { OutputLocation = "finisher" }),
                Action(ReconditionActionType.SwitchOnAccessory),
            };
            var contradictions = new List<RuntimeContradiction>
            {
                new RuntimeContradiction { RuntimeContradictionType = RuntimeContradictionType.OutputFull },
                new RuntimeContradiction
                {
                    RuntimeContradictionType = RuntimeContradictionType.MediaNotAvailable, Container = "c", TrayId = 4, OutputLocation = "o", Finisher = "f",
                    Media = new MediaInfo { Name = "Plain", MediaColor = "white", Weight = 80, Description = "d", Punchcount = 2, Width = 210, Length = 297, InsertType = InsertType.Warm, Oriented = true, CycleCount = 1, Tab = true },
                    Direction = FeedDirection.Lef, Consumable = Consumable.TonerK2, Area = LockableArea.PrintModule, RequestedDieSet = RequestedDieSet.Crease,
                },
            };
            var info = new GeneralInfo { OutputTrayLinking = OutputTrayLinking.Fast, SecurePrintingEnabled = true };
            var usage = new CleanSheetsHourlyUsage { Simplex = 7, Duplex = 9 };

            // Client commands and server-side changes are mixed, and each must produce exactly one
            // entry, in call order.
            printerState.SuspendUserHoldState(SuspendBoundary.Set);
            mEngine.SetReconditionActions(actions);
            mEngine.SetRuntimeContradictions(contradictions);
            printerState.SetGeneralSettings(info);
            printerState.GenerateSampleSheet();
            mEngine.SetCleanSheetsHourlyUsage(usage);
            Assert.Equal(new List<object> { HoldState.SuspendingOnSetBoundary, actions, contradictions, info, ("sample sheet pending", true), usage }, mRecorder.Calls);

            // After unregistering, neither a client command nor a server-side change may reach the
            // Recorder.
            printerState.UnregisterPrinterStateObserver(mRecorder);
            mRecorder.Calls.Clear();
            printerState.ReleaseUserHoldState();
            mEngine.SetCleanSheetsHourlyUsage(usage);
            Assert.Empty(mRecorder.Calls);
        }

        [Fact]
        public void TransactionPrintingStopsAndResumes()
        {
            ITransactionPrintingControl printing = mPmmi.GetTransactionPrintingControl("engine");
            printing.RegisterTransactionPrintingObserver(mRecorder);
            var plain = new TransactionPrintStopInfo { LastPrintedPage = 41, CorrectOutputGuaranteed = true };
            var withContradictions = new TransactionPrintStopInfo
            {
                LastPrintedPage = -1, ErrorPresent = true, ReconditionActionPresent = true,
                RuntimeContradictions = new List<RuntimeContradiction> { new RuntimeContradiction { RuntimeContradictionType = RuntimeContradictionType.TrayEmpty, TrayId = 2 } },
            };
            mEngine.Stop(plain);
            // Each Stop notifies separately, even while already stopped.
            mEngine.Stop(withContradictions);
            mEngine.RequestToResume();
            // RequestToResume only notifies the observer; printing stays stopped until the client
            // calls Resume.
            Assert.False(mEngine.IsPrinting);
            printing.Resume();
            Assert.True(mEngine.IsPrinting);
            Assert.Equal(new List<object> { plain, withContradictions, "request to resume" }, mRecorder.Calls);
        }

        [Fact]
        public void PostfusingIsSetReadAndNotified()
        {
            IFinishing finishing = mPmmi.GetFinishing("engine");
            finishing.RegisterFinishingObserver(mRecorder);
            finishing.SetPostfusingEnabled(true);
            Assert.True(mEngine.GetPostfusingEnabled());
            Assert.True(finishing.GetPostfusingEnabled());
            // Every set notifies the observer, including the switch back to false.
            finishing.SetPostfusingEnabled(false);
            Assert.False(finishing.GetPostfusingEnabled());
            Assert.Equal(new List<object> { ("postfusing", true), ("postfusing", false) }, mRecorder.Calls);
        }

        [Fact]
        public void PerformancePenaltiesReachTheObserver()
        {
            mPmmi.GetPerformance("engine").RegisterPerformanceObserver(mRecorder);
            mEngine.SetPerformancePenalty(12);
            // A negative penalty is delivered as given.
            mEngine.SetPerformancePenalty(-3);
            Assert.Equal(new List<object> { 12, -3 }, mRecorder.Calls);
        }

        [Fact]
        public void ScheduleInfoChangesReachTheObserverWithTheLocation()
        {
            mPmmi.GetScheduleInfo("engine").RegisterScheduleInfoObserver(mRecorder);
            // Each schedule change arrives paired with the output location passed to it.
            mEngine.SetOutputLinking(OutputTrayLinking.Ordered, "stacker 1");
            mEngine.SetHighVolumeMode(true, "stacker 2");
            Assert.Equal(new List<object> { (OutputTrayLinking.Ordered, "stacker 1"), (true, "stacker 2") }, mRecorder.Calls);
        }
    }
}
