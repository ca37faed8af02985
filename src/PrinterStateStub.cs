/*
 * Dispatches incoming messages to an IPrinterState object on this side. Receive reads the module
 * byte and the FunctionID, then decodes any argument, frees the request, calls the matching
 * Instance method and returns an empty reply. REMOVE_REF lowers the stub's count through the
 * ConnectionHandler. Observer registration decodes an IPrinterStateNotifications argument with
 * PrinterStateNotificationsMarshaller. On a server that yields a proxy to the caller's stub, so
 * notifications can later be sent back over the same connection.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Stub for interface 'IPrinterState'
	/// </summary>
	internal class PrinterStateStub : IStub
	{
		private readonly byte      mModuleId;
		private readonly ConnectionHandler mConnection;
		private readonly IInterfaceBrokers mBrokers;
		/// <summary>
		/// Starts at 1; the handler lowers it by the amount each REMOVE_REF carries.
		/// </summary>
		private int           mReferenceCount = 1;

		/// <summary>
	 	/// Constructor
		/// </summary>
		internal PrinterStateStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPrinterState instance)
		{
			mModuleId = ch.GetModuleId("pmmi");
			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
			Instance = instance;
		}
		/// <summary>
		/// Gets the instance of the class this stub wraps
		/// </summary>
		internal IPrinterState Instance { get; }

		/// <summary>
		/// Id of the stub entry
		/// </summary>
	    public int Id { get; }
		
		/// <summary>
		/// Key that made this stub unique
		/// </summary>
		public Object Key { get; }

		///<inheritdoc />
		public bool LogCall(int methodId)
		{
			// Every method id is reported as one to log.
			return true;
		}

        /// <summary>
        /// Perform the actual call on the implementation of the class
        /// </summary>
		public ByteStream Receive(ByteStream data, ConnectionHandler ch)
		{
			ByteStream  toSend = null;
			try
			{
				// The module byte is read only to move past it.
				ByteMarshaller.Decode(data.Reader, ch);
				int methodNr = IntMarshaller.Decode(data.Reader, ch);
				FunctionID method = (FunctionID)methodNr;
				switch(method)
				{
				case FunctionID.PRINTERSTATE__REMOVE_REF:
				{
						int  amount = IntMarshaller.Decode(data.Reader, ch);
						// The amount is the proxy's accumulated count, applied in one step through
						// the connection handler.
						DecreaseReferenceCountLocked(amount);
						toSend = ch.Allocate(0);
						ch.Free(data);
				}
				break;
				case FunctionID.PRINTERSTATE_REGISTER_PRINTER_STATE_OBSERVER :
				{
						// On a server the decoded id becomes a proxy through GetOrCreateProxy, and
						// the observer's callbacks are sent back through it to the caller's stub.
						var client = PrinterStateNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.RegisterPrinterStateObserver(client);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATE_UNREGISTER_PRINTER_STATE_OBSERVER :
				{
						// Unregister decodes the id the same way and passes the result to
						// Instance.
						var client = PrinterStateNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.UnregisterPrinterStateObserver(client);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATE_SUSPEND_USER_HOLD_STATE :
				{
						// This argument is decoded without mBrokers, like the other value types
						// here.
						var suspendBoundary = SuspendBoundaryMarshaller.Decode(data.Reader, ch);
						ch.Free(data);
 	   					Instance.SuspendUserHoldState(suspendBoundary);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATE_RELEASE_USER_HOLD_STATE :
				{
						// No argument follows the header, so the request is freed at once.
						ch.Free(data);
 	   					Instance.ReleaseUserHoldState();
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATE_RESET_RECONDITIONING_ACTION :
				{
						// Only the reconditioning action type is read before the call.
						var type = ReconditionActionTypeMarshaller.Decode(data.Reader, ch);
						ch.Free(data);
 	   					Instance.ResetReconditioningAction(type);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATE_SET_GENERAL_SETTINGS :
				{
						// GeneralInfo is decoded with mBrokers, matching how the proxies encode
						// it.
						var settings = GeneralInfoMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.SetGeneralSettings(settings);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATE_GENERATE_SAMPLE_SHEET :
				{
						// No argument, so the request is freed before the call.
						ch.Free(data);
 	   					Instance.GenerateSampleSheet();
						toSend = ch.Allocate(0);
				}
				break;
				default:
					// An unknown function id goes to Dus.Fatal; toSend stays null if that call
					// returns.
					Dus.Fatal("Unsupported method: " + methodNr);
					break;
				}
			}
			catch
			{
				throw;
			}
			return toSend;
		}

		/// <summary>
		/// This callled from proxy and server
		/// </summary>
		public void IncreaseReferenceCount()
		{
	    	// Raised once for each further reference handed out for the same object.
	    	mReferenceCount++;
		}

		public int DecreaseReferenceCount(int amount)
		{
	    	mReferenceCount -= amount;
	    	// Example: a count of 2 and an amount of 3 gives -1 and trips the assertion.
	    	Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}
		
		/// <summary>
		/// Called from DispatchStub in the context of a Receive
		/// </summary>
		/// <param name="amount"></param>
		private void DecreaseReferenceCountLocked(int amount)
		{
			// The connection handler receives this stub, the amount and the interface type.
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IPrinterState));
		}
	}
}
