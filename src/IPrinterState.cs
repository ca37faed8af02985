/*
 * IPrinterState lets a client register an IPrinterStateNotifications observer and issue commands:
 * suspend or release the user hold, reset a recondition action, set general settings and generate
 * a sample sheet. It has no getters, so state is delivered through the observer callbacks, two of
 * which carry whole lists of recondition actions or runtime contradictions.
 */
using System.Collections.Generic;

using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.IFace.Pmmi
{
	public interface IPrinterState
	{
		void RegisterPrinterStateObserver(IPrinterStateNotifications client);

		void UnregisterPrinterStateObserver(IPrinterStateNotifications client);

		void SuspendUserHoldState(SuspendBoundary boundary);

		void ReleaseUserHoldState();

		void ResetReconditioningAction(ReconditionActionType action);

		void SetGeneralSettings(GeneralInfo generalInfo);

		void GenerateSampleSheet();
	} // interface IPrinterState
	
	public interface IPrinterStateNotifications
	{
		void UserHoldStateChanged(HoldState state);

		void ReconditionActionListChanged(List<ReconditionAction> reconditionActions);

		void RuntimeContradictionListChanged(List<RuntimeContradiction> runtimeContradictions);

		void GeneralSettingsChanged(GeneralInfo generalInfo);

		void SampleSheetPendingChanged(bool pending);

		void CleanSheetsHourlyUsageChanged(CleanSheetsHourlyUsage cleanSheetsHourlyUsage);
	} // interface IPrinterStateNotifications

} // namespace Ixvera.IFace.Pmmi
