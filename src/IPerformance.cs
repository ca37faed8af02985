/*
 * IPerformance only registers and unregisters IPerformanceNotifications observers; it has no
 * getter, so the penalty reaches clients only as the int passed to PerformancePenaltyChanged.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.IFace.Pmmi
{
	public interface IPerformance
	{
		void RegisterPerformanceObserver(IPerformanceNotifications client);

		void UnregisterPerformanceObserver(IPerformanceNotifications client);
	} // interface IPerformance
	
	public interface IPerformanceNotifications
	{
		void PerformancePenaltyChanged(int performancePenalty);
	} // interface IPerformanceNotifications

} // namespace Ixvera.IFace.Pmmi
