/*
 * Forwards each IPrinterStateNotifications call through a ConnectionHandler to the stub whose id
 * was given at construction. Every message starts with a 9-byte header: the Int32 stub id, the
 * module byte for "pmmi" and the Int32 FunctionID. The marshalled argument follows it. The buffer
 * is sized as the header plus the argument's SizeOf, then sent, and the stream returned by Send is
 * freed. IncreaseReferenceCount raises a count that ReleaseReferences sends in one REMOVE_REF
 * message before removing the proxy from the handler. The finalizer calls ReleaseReferences if it
 * has not run yet.
 */
using System;
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Proxy class for interface 'IPrinterStateNotifications'
	/// </summary>
	internal class PrinterStateNotificationsProxy : IPrinterStateNotifications, IProxy
	{
		/// <summary>
		/// Set by ReleaseReferences so the finalizer does not release the stub a second time.
		/// </summary>
		private bool               mDisposed;
		private ConnectionHandler  mConnectionHandler;
        public int StubId { get; }
        private readonly IInterfaceBrokers mBrokers;
		/// <summary>
		/// Looked up once for "pmmi" and written as the second header field of every message.
		/// </summary>
		private byte               mModuleId;

		/// <summary>
		/// Starts at 1 for the reference this proxy was created for; the stub subtracts the whole
		/// value when it is released.
		/// </summary>
		private int                mReferenceCount = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal PrinterStateNotificationsProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
            StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("pmmi");
		}

		~PrinterStateNotificationsProxy()
		{
			// An exception escaping a finalizer would end the process, so any failure while
			// releasing is dropped.
			try
			{
				if (!mDisposed)
				{
					ReleaseReferences();
				}
            }
			catch (Exception)
			{
				// When destructor is called on process exit mConnectionHandler is already disposed 
            }
		}

        /// <summary>
		/// Release proxy
		/// </summary>
		public void ReleaseReferences()
		{
            // Set before anything is sent, so a Send that throws still stops the finalizer from
            // trying again.
            mDisposed = true;

			// When the connection is down no message is sent, but the proxy is still removed from
			// the handler below.
			if (mConnectionHandler.IsConnected)
            {
				// Send the release message to the stub
	    		var toSend = mConnectionHandler.Allocate(13);
				// The 13 bytes allocated above are 4 for the stub id, 1 for the module byte, 4 for
				// the function id and 4 for the count.
				IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PRINTERSTATENOTIFICATIONS__REMOVE_REF, mConnectionHandler);
				// For example, after two IncreaseReferenceCount calls this sends 3, and the stub
				// lowers its count by 3.
				IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);
				var sent = mConnectionHandler.Send(toSend, true);
				mConnectionHandler.Free(sent);
            }
            // Runs whether or not the release message was sent, so the handler stops tracking this
            // stub id.
            mConnectionHandler.RemoveProxy(StubId);
		}

		///<inheritdoc />
		public void IncreaseReferenceCount()
		{
			// The lock keeps concurrent increments from being lost.
			lock(this)
			{
				++mReferenceCount;
			}
		}

		public void UserHoldStateChanged(HoldState state)
		{
			// 9 is the header size (4 + 1 + 4); the argument's own SizeOf is added to it.
			int total = 9; 
			total += HoldStateMarshaller.SizeOf(state);
			var toSend = mConnectionHandler.Allocate(total);


 			// The stub's Receive reads the module byte and then the function id, so the header
 			// fields are written in this order.
 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PRINTERSTATENOTIFICATIONS_USER_HOLD_STATE_CHANGED, mConnectionHandler);
			HoldStateMarshaller.Encode(toSend.Writer, state, mConnectionHandler);
			// The reply carries no value because the method returns void, so the returned stream
			// is only freed.
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			// Keeps the proxy reachable until the send has returned, so the finalizer cannot
			// release the stub during the call.
			GC.KeepAlive(this);
		}

		public void ReconditionActionListChanged(List<ReconditionAction> reconditionActions)
		{
			int total = 9; 
			// The list's size comes from its marshaller, and the same marshaller writes it after
			// the header.
			total += ReconditionActionListMarshaller.SizeOf(reconditionActions);
			var toSend = mConnectionHandler.Allocate(total);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PRINTERSTATENOTIFICATIONS_RECONDITION_ACTION_LIST_CHANGED, mConnectionHandler);
			// List and structured arguments are encoded with mBrokers; HoldState and bool
			// arguments are not.
			ReconditionActionListMarshaller.Encode(toSend.Writer, reconditionActions, mConnectionHandler, mBrokers);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			GC.KeepAlive(this);
		}

		public void RuntimeContradictionListChanged(List<RuntimeContradiction> runtimeContradictions)
		{
			int total = 9; 
			total += RuntimeContradictionListMarshaller.SizeOf(runtimeContradictions);
			var toSend = mConnectionHandler.Allocate(total);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PRINTERSTATENOTIFICATIONS_RUNTIME_CONTRADICTION_LIST_CHANGED, mConnectionHandler);
			RuntimeContradictionListMarshaller.Encode(toSend.Writer, runtimeContradictions, mConnectionHandler, mBrokers);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Same message layout: header, then the GeneralInfo value, then send and free.
		/// </summary>
		public void GeneralSettingsChanged(GeneralInfo generalInfo)
		{
			int total = 9; 
			total += GeneralInfoMarshaller.SizeOf(generalInfo);
			var toSend = mConnectionHandler.Allocate(total);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PRINTERSTATENOTIFICATIONS_GENERAL_SETTINGS_CHANGED, mConnectionHandler);
			GeneralInfoMarshaller.Encode(toSend.Writer, generalInfo, mConnectionHandler, mBrokers);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			GC.KeepAlive(this);
		}

		public void SampleSheetPendingChanged(bool pending)
		{
			int total = 9; 
			// For a bool argument the total is 9 plus BoolMarshaller.SizeOf.
			total += BoolMarshaller.SizeOf(pending);
			var toSend = mConnectionHandler.Allocate(total);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PRINTERSTATENOTIFICATIONS_SAMPLE_SHEET_PENDING_CHANGED, mConnectionHandler);
			BoolMarshaller.Encode(toSend.Writer, pending, mConnectionHandler);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Same layout as the other notifications: header, then the usage value encoded with
		/// mBrokers, then send, free and KeepAlive.
		/// </summary>
		public void CleanSheetsHourlyUsageChanged(CleanSheetsHourlyUsage cleanSheetsHourlyUsage)
		{
			int total = 9; 
			total += CleanSheetsHourlyUsageMarshaller.SizeOf(cleanSheetsHourlyUsage);
			var toSend = mConnectionHandler.Allocate(total);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PRINTERSTATENOTIFICATIONS_CLEAN_SHEETS_HOURLY_USAGE_CHANGED, mConnectionHandler);
			CleanSheetsHourlyUsageMarshaller.Encode(toSend.Writer, cleanSheetsHourlyUsage, mConnectionHandler, mBrokers);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			GC.KeepAlive(this);
		}
    }
}
