// Stand-in for the print machine's controller: a plain in-memory one, not a rebuilt one.
using System.Collections.Generic;
using Ixvera.IFace.Pmmi;

namespace Printer
{
    /// <summary>
    /// Serves one controller per name for every service.
    /// </summary>
    public class PrintMachine : IPmmi
    {
        private readonly Dictionary<string, PrinterController> mControllers = new Dictionary<string, PrinterController>();

        public PrinterController Controller(string name)
        {
            lock (mControllers)
            {
                if (!mControllers.TryGetValue(name, out var controller))
                {
                    controller = new PrinterController();
                    mControllers[name] = controller;
                }
                return controller;
            }
        }

        public ISettings GetSettingsServer(string name) => Controller(name);

        public IPrinterState GetPrinterState(string name) => Controller(name);

        public ITransactionPrintingControl GetTransactionPrintingControl(string name) => Controller(name);

        public IFinishing GetFinishing(string name) => Controller(name);

        public IPerformance GetPerformance(string name) => Controller(name);

        public IScheduleInfo GetScheduleInfo(string name) => Controller(name);
    }
}
