using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Stub for interface 'ITransactionPrintingControl'
	/// </summary>
	internal class TransactionPrintingControlStub : IStub
	{
		/// <summary>
		/// Stored only; the module byte in incoming messages is skipped.
		/// </summary>
		private readonly byte      mModuleId;
		private readonly ConnectionHandler mConnection;
		private readonly IInterfaceBrokers mBrokers;
		private int           mReferenceCount = 1;

		/// <summary>
	 	/// Constructor
		/// </summary>
		internal TransactionPrintingControlStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ITransactionPrintingControl instance)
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
		internal ITransactionPrintingControl Instance { get; }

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
				// Skips the module id byte so that the method number is read next.
				ByteMarshaller.Decode(data.Reader, ch);
				int methodNr = IntMarshaller.Decode(data.Reader, ch);
				FunctionID method = (FunctionID)methodNr;
				switch(method)
				{
				// A reference decrement returns an empty reply just like an ordinary call does.
				case FunctionID.TRANSACTIONPRINTINGCONTROL__REMOVE_REF:
				{
						int  amount = IntMarshaller.Decode(data.Reader, ch);
						DecreaseReferenceCountLocked(amount);
						toSend = ch.Allocate(0);
						ch.Free(data);
				}
				break;
				case FunctionID.TRANSACTIONPRINTINGCONTROL_RESUME :
				{
						// With no arguments, the request can be freed before any decoding.
						ch.Free(data);
 	   					Instance.Resume();
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.TRANSACTIONPRINTINGCONTROL_REGISTER_TRANSACTION_PRINTING_OBSERVER :
				{
						var client = TransactionPrintingNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.RegisterTransactionPrintingObserver(client);
						toSend = ch.Allocate(0);
				}
				break;
				case FunctionID.TRANSACTIONPRINTINGCONTROL_UNREGISTER_TRANSACTION_PRINTING_OBSERVER :
				{
						// The same client object decodes to the same proxy that was used when it
						// registered, so the implementation can match it by reference.
						var client = TransactionPrintingNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
						ch.Free(data);
 	   					Instance.UnregisterTransactionPrintingObserver(client);
						toSend = ch.Allocate(0);
				}
				break;
				default:
					// Method numbers are not checked against the interface before this point; an
					// unknown number is fatal.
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
	    	mReferenceCount++;
		}

		/// <summary>
		/// Returns the count left after the decrement; it should never go below zero.
		/// </summary>
		public int DecreaseReferenceCount(int amount)
		{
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
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(ITransactionPrintingControl));
		}
	}
}
