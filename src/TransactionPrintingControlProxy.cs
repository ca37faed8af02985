/*
 * Forwards ITransactionPrintingControl calls to a remote stub. Each message is the 9-byte header
 * (Int32 stub id, module byte for "pmmi", Int32 FunctionID) plus any marshalled argument.
 * ReleaseReferences sends the accumulated reference count in one REMOVE_REF message and then
 * removes the proxy from the ConnectionHandler. The finalizer calls it if it has not run yet.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Proxy class for interface 'ITransactionPrintingControl'
	/// </summary>
	internal class TransactionPrintingControlProxy : ITransactionPrintingControl, IProxy
	{
		/// <summary>
		/// Set by ReleaseReferences so the finalizer does not release the stub again.
		/// </summary>
		private bool               mDisposed;
		private ConnectionHandler  mConnectionHandler;
        public int StubId { get; }
        private readonly IInterfaceBrokers mBrokers;
		private byte               mModuleId;

		/// <summary>
		/// Starts at 1 for the reference this proxy was created for.
		/// </summary>
		private int                mReferenceCount = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal TransactionPrintingControlProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
            StubId = stubId;
			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("pmmi");
		}

		~TransactionPrintingControlProxy()
		{
			try
			{
				// Any exception is dropped, because one escaping a finalizer would end the
				// process.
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
            // Set first, so a failing Send still stops the finalizer from retrying.
            mDisposed = true;

			if (mConnectionHandler.IsConnected)
            {
				// Send the release message to the stub
	    		var toSend = mConnectionHandler.Allocate(13);
				// The 13 bytes are 4 for the stub id, 1 for the module byte, 4 for the function id
				// and 4 for the count.
				IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
				ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
				IntMarshaller.Encode(toSend.Writer, (int)FunctionID.TRANSACTIONPRINTINGCONTROL__REMOVE_REF, mConnectionHandler);
				// The whole count goes in one message, for example 2 after one
				// IncreaseReferenceCount call.
				IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);
				var sent = mConnectionHandler.Send(toSend, true);
				mConnectionHandler.Free(sent);
            }
            // Runs even when no release message could be sent.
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

		public void Resume()
		{
			// Resume has no argument, so only the 9-byte header is allocated.
			var toSend = mConnectionHandler.Allocate(9);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.TRANSACTIONPRINTINGCONTROL_RESUME, mConnectionHandler);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			GC.KeepAlive(this);
		}

		public void RegisterTransactionPrintingObserver(ITransactionPrintingNotifications client)
		{
			int total = 9; 
			// The observer reference adds 4 bytes, so the total is 9 + 4 = 13.
			total += TransactionPrintingNotificationsMarshaller.SizeOf(client);
			var toSend = mConnectionHandler.Allocate(total);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.TRANSACTIONPRINTINGCONTROL_REGISTER_TRANSACTION_PRINTING_OBSERVER, mConnectionHandler);
			TransactionPrintingNotificationsMarshaller.Encode(toSend.Writer, client, mConnectionHandler, mBrokers);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			// Keeps the observer reachable until the send returns, while only its encoded id
			// refers to it on the wire.
			GC.KeepAlive(client);
			// Keeps the proxy reachable so its finalizer cannot release the stub during the call.
			GC.KeepAlive(this);
		}

		public void UnregisterTransactionPrintingObserver(ITransactionPrintingNotifications client)
		{
			int total = 9; 
			total += TransactionPrintingNotificationsMarshaller.SizeOf(client);
			var toSend = mConnectionHandler.Allocate(total);


 			IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			IntMarshaller.Encode(toSend.Writer, (int)FunctionID.TRANSACTIONPRINTINGCONTROL_UNREGISTER_TRANSACTION_PRINTING_OBSERVER, mConnectionHandler);
			// Unregister sends the observer the same way, so the stub side decodes the same kind
			// of id.
			TransactionPrintingNotificationsMarshaller.Encode(toSend.Writer, client, mConnectionHandler, mBrokers);
			var sent = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(sent);
			GC.KeepAlive(client);
			GC.KeepAlive(this);
		}
    }
}
