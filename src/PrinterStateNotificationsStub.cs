/*
 * Receives messages for an IPrinterStateNotifications object on this side and calls that object.
 * Receive reads the module byte and the FunctionID, decodes that function's argument, frees the
 * request, calls Instance and returns an empty reply. A REMOVE_REF message lowers the reference
 * count through the ConnectionHandler by the amount the proxy sent. The count starts at 1, and
 * IncreaseReferenceCount raises it.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Stub for interface 'IPrinterStateNotifications'
	/// </summary>
	internal class PrinterStateNotificationsStub : IStub
	{
		private readonly byte      mModuleId;
		private readonly ConnectionHandler mConnection;
		private readonly IInterfaceBrokers mBrokers;
		/// <summary>
		/// Starts at 1 for the first reference handed out; DecreaseReferenceCount returns the new
		/// value.
		/// </summary>
		private int           mReferenceCount = 1;

		/// <summary>
	 	/// Constructor
		/// </summary>
		internal PrinterStateNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPrinterStateNotifications instance)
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
		internal IPrinterStateNotifications Instance { get; }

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
				// The module byte is read only to move past it; its value is not checked.
				ByteMarshaller.Decode(data.Reader, ch);
				int methodNr = IntMarshaller.Decode(data.Reader, ch);
				FunctionID method = (FunctionID)methodNr;
				switch(method)
				{
				case FunctionID.PRINTERSTATENOTIFICATIONS__REMOVE_REF:
				{
						int  amount = IntMarshaller.Decode(data.Reader, ch);
						// amount is the proxy's whole count, and the decrement goes through the
						// connection handler rather than straight to mReferenceCount.
						DecreaseReferenceCountLocked(amount);
						// Here the reply is allocated before the request is freed; no stream is
						// read after its Free.
						toSend = ch.Allocate(0);
						ch.Free(data);
				}
				break;
				case FunctionID.PRINTERSTATENOTIFICATIONS_USER_HOLD_STATE_CHANGED :
				{
						var state = HoldStateMarshaller.Decode(data.Reader, ch);
						// The request buffer is freed once the argument is decoded, so it is not
						// held while the notification runs.
						ch.Free(data);
 	   					Instance.UserHoldStateChanged(state);
						// The reply is empty because each notification returns void.
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATENOTIFICATIONS_RECONDITION_ACTION_LIST_CHANGED :
				{
						var reconditionActions = ReconditionActionListMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.ReconditionActionListChanged(reconditionActions);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATENOTIFICATIONS_RUNTIME_CONTRADICTION_LIST_CHANGED :
				{
						var runtimeContradictions = RuntimeContradictionListMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.RuntimeContradictionListChanged(runtimeContradictions);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATENOTIFICATIONS_GENERAL_SETTINGS_CHANGED :
				{
						var generalInfo = GeneralInfoMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.GeneralSettingsChanged(generalInfo);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATENOTIFICATIONS_SAMPLE_SHEET_PENDING_CHANGED :
				{
						var pending = BoolMarshaller.Decode(data.Reader, ch);
						ch.Free(data);
 	   					Instance.SampleSheetPendingChanged(pending);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.PRINTERSTATENOTIFICATIONS_CLEAN_SHEETS_HOURLY_USAGE_CHANGED :
				{
						var cleanSheetsHourlyUsage = CleanSheetsHourlyUsageMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.CleanSheetsHourlyUsageChanged(cleanSheetsHourlyUsage);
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
	    	// Example: a count of 3 and an amount of 3 gives 0; an amount larger than the count
	    	// makes it negative and trips the assertion.
	    	mReferenceCount -= amount;
	    	Dus.Assert(mReferenceCount >= 0, "Negative reference count");
			return mReferenceCount;
		}
		
		/// <summary>
		/// Called from DispatchStub in the context of a Receive
		/// </summary>
		/// <param name="amount"></param>
		private void DecreaseReferenceCountLocked(int amount)
		{
			// The interface type is passed along with the stub and the amount.
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IPrinterStateNotifications));
		}
	}
}
