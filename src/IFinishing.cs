/*
 * IFinishing writes and reads the postfusing flag and registers or unregisters
 * IFinishingNotifications observers, whose single callback PostfusingEnabledChanged receives a
 * boolean.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.IFace.Pmmi
{
	public interface IFinishing
	{
		void RegisterFinishingObserver(IFinishingNotifications client);

		void UnregisterFinishingObserver(IFinishingNotifications client);

		void SetPostfusingEnabled(bool enabled);

		bool GetPostfusingEnabled();
	} // interface IFinishing
	
	public interface IFinishingNotifications
	{
		void PostfusingEnabledChanged(bool enabled);
	} // interface IFinishingNotifications

} // namespace Ixvera.IFace.Pmmi
