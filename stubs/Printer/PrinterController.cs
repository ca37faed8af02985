// Stand-in for the print machine's controller: keeps its state in memory and tells every
// registered observer of each change. The public methods below the interfaces' are the
// machine's own events, raised by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvera.IFace.Pmmi;

namespace Printer
{
    public class PrinterController : ISettings, IPrinterState, ITransactionPrintingControl, IFinishing, IPerformance, IScheduleInfo
    {
        private readonly object mLock = new object();
        private readonly Dictionary<string, string> mSettings = new Dictionary<string, string>();
        private readonly List<object> mObservers = new List<object>();
        private List<ReconditionAction> mReconditionActions = new List<ReconditionAction>();
        private bool mPostfusingEnabled;

        /// <summary>
        /// What GetPossibleValues gives for each key; the host fills it in.
        /// </summary>
        public Dictionary<string, PossibleValues> PossibleValues { get; } = new Dictionary<string, PossibleValues>();

        public HoldState HoldState { get; private set; }

        public GeneralInfo GeneralInfo { get; private set; } = new GeneralInfo();

        public bool IsPrinting { get; private set; } = true;

        public List<SettingItem> GetSetting(List<string> keys)
        {
            lock (mLock)
            {
                return keys.Where(mSettings.ContainsKey).Select(key => new SettingItem { Key = key, Value = mSettings[key] }).ToList();
            }
        }

        public void SetSetting(List<SettingItem> items)
        {
            lock (mLock)
            {
                items.ForEach(item => mSettings[item.Key] = item.Value);
            }
        }

        public PossibleValues GetPossibleValues(string key)
        {
            lock (mLock)
            {
                return PossibleValues.TryGetValue(key, out var values) ? values : new PossibleValues();
            }
        }

        public void RegisterPrinterStateObserver(IPrinterStateNotifications client) => Register(client);

        public void UnregisterPrinterStateObserver(IPrinterStateNotifications client) => Unregister(client);

        public void SuspendUserHoldState(SuspendBoundary boundary)
        {
            HoldState = boundary == SuspendBoundary.Sheet ? HoldState.SuspendingOnSheetBoundary : HoldState.SuspendingOnSetBoundary;
            Notify<IPrinterStateNotifications>(observer => observer.UserHoldStateChanged(HoldState));
        }

        public void ReleaseUserHoldState()
        {
            HoldState = HoldState.Released;
            Notify<IPrinterStateNotifications>(observer => observer.UserHoldStateChanged(HoldState));
        }

        public void ResetReconditioningAction(ReconditionActionType action)
        {
            List<ReconditionAction> actions;
            lock (mLock)
            {
                mReconditionActions = mReconditionActions.Where(a => a.ReconditionActionType != action).ToList();
                actions = mReconditionActions;
            }
            Notify<IPrinterStateNotifications>(observer => observer.ReconditionActionListChanged(actions));
        }

        public void SetGeneralSettings(GeneralInfo generalInfo)
        {
            GeneralInfo = generalInfo;
            Notify<IPrinterStateNotifications>(observer => observer.GeneralSettingsChanged(generalInfo));
        }

        public void GenerateSampleSheet()
        {
            Notify<IPrinterStateNotifications>(observer => observer.SampleSheetPendingChanged(true));
        }

        public void Resume()
        {
            IsPrinting = true;
        }

        public void RegisterTransactionPrintingObserver(ITransactionPrintingNotifications client) => Register(client);

        public void UnregisterTransactionPrintingObserver(ITransactionPrintingNotifications client) => Unregister(client);

        public void RegisterFinishingObserver(IFinishingNotifications client) => Register(client);

        public void UnregisterFinishingObserver(IFinishingNotifications client) => Unregister(client);

        public void SetPostfusingEnabled(bool enabled)
        {
            mPostfusingEnabled = enabled;
            Notify<IFinishingNotifications>(observer => observer.PostfusingEnabledChanged(enabled));
        }

        public bool GetPostfusingEnabled() => mPostfusingEnabled;

        public void RegisterPerformanceObserver(IPerformanceNotifications client) => Register(client);

        public void UnregisterPerformanceObserver(IPerformanceNotifications client) => Unregister(client);

        public void RegisterScheduleInfoObserver(IScheduleInfoNotifications client) => Register(client);

        public void UnregisterScheduleInfoObserver(IScheduleInfoNotifications client) => Unregister(client);

        public void Stop(TransactionPrintStopInfo reason)
        {
            IsPrinting = false;
            Notify<ITransactionPrintingNotifications>(observer => observer.Stopped(reason));
        }

        public void RequestToResume() => Notify<ITransactionPrintingNotifications>(observer => observer.RequestToResume());

        public void SetRuntimeContradictions(List<RuntimeContradiction> contradictions) => Notify<IPrinterStateNotifications>(observer => observer.RuntimeContradictionListChanged(contradictions));

        public void SetReconditionActions(List<ReconditionAction> actions)
        {
            lock (mLock)
            {
                mReconditionActions = actions;
            }
            Notify<IPrinterStateNotifications>(observer => observer.ReconditionActionListChanged(actions));
        }

        public void SetCleanSheetsHourlyUsage(CleanSheetsHourlyUsage usage) => Notify<IPrinterStateNotifications>(observer => observer.CleanSheetsHourlyUsageChanged(usage));

        public void SetPerformancePenalty(int penalty) => Notify<IPerformanceNotifications>(observer => observer.PerformancePenaltyChanged(penalty));

        public void SetOutputLinking(OutputTrayLinking linking, string outputLocation) => Notify<IScheduleInfoNotifications>(observer => observer.OutputLinkingChanged(linking, outputLocation));

        public void SetHighVolumeMode(bool on, string outputLocation) => Notify<IScheduleInfoNotifications>(observer => observer.HighVolumeModeChanged(on, outputLocation));

        private void Register(object observer)
        {
            lock (mLock)
            {
                mObservers.Add(observer);
            }
        }

        private void Unregister(object observer)
        {
            lock (mLock)
            {
                mObservers.Remove(observer);
            }
        }

        /// <summary>
        /// Calls every registered observer of the type, outside the lock, so an observer may call
        /// back.
        /// </summary>
        private void Notify<T>(Action<T> notification)
        {
            List<T> observers;
            lock (mLock)
            {
                observers = mObservers.OfType<T>().ToList();
            }
            observers.ForEach(notification);
        }
    }
}
