/*
 * IScheduleInfo only manages IScheduleInfoNotifications observers. Each callback pairs a state,
 * either an OutputTrayLinking value or a high-volume-mode flag, with an outputLocation string.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.IFace.Pmmi
{
	public interface IScheduleInfo
	{
		void RegisterScheduleInfoObserver(IScheduleInfoNotifications client);

		void UnregisterScheduleInfoObserver(IScheduleInfoNotifications client);
	} // interface IScheduleInfo
	
	public interface IScheduleInfoNotifications
	{
		void OutputLinkingChanged(OutputTrayLinking activeOutputLinkingState, string outputLocation);

		void HighVolumeModeChanged(bool activeHighVolumeModeState, string outputLocation);
	} // interface IScheduleInfoNotifications

} // namespace Ixvera.IFace.Pmmi
