/*
 * Declares a lookup contract of six methods, each taking a name string and returning a different
 * interface type, from settings and printer state to schedule information.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.IFace.Pmmi
{
	public interface IPmmi
	{
		ISettings GetSettingsServer(string name);

		IPrinterState GetPrinterState(string name);

		ITransactionPrintingControl GetTransactionPrintingControl(string name);

		IFinishing GetFinishing(string name);

		IPerformance GetPerformance(string name);

		IScheduleInfo GetScheduleInfo(string name);
	} // interface IPmmi

} // namespace Ixvera.IFace.Pmmi
