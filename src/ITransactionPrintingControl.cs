/*
 * ITransactionPrintingControl offers Resume and observer registration. Its
 * ITransactionPrintingNotifications callbacks report Stopped with a TransactionPrintStopInfo, and
 * RequestToResume takes no arguments.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.IFace.Pmmi
{
	public interface ITransactionPrintingControl
	{
		void Resume();

		void RegisterTransactionPrintingObserver(ITransactionPrintingNotifications client);

		void UnregisterTransactionPrintingObserver(ITransactionPrintingNotifications client);
	} // interface ITransactionPrintingControl
	
	public interface ITransactionPrintingNotifications
	{
		void Stopped(TransactionPrintStopInfo reason);

		void RequestToResume();
	} // interface ITransactionPrintingNotifications

} // namespace Ixvera.IFace.Pmmi
