/*
 * Converts an ITransactionPrintingControl reference to and from one Int32 stub id, with the roles
 * the other way round from the notifications marshaller. The server registers a stub for its local
 * object and sends the id, and the client turns a received id into a proxy. When a client encodes
 * a reference it sends its proxy's StubId. When a server decodes one, it gets back the object
 * behind its own stub.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Marshaller for interface 'ITransactionPrintingControl'
	/// </summary>
	public static class TransactionPrintingControlMarshaller
	{
		/// <summary>
		/// Fixed at 4 bytes for the Int32 id.
		/// </summary>
		public static int SizeOf(ITransactionPrintingControl value)
		{
			return 4;
		}

		public static void Encode(BinaryWriter toSend, ITransactionPrintingControl transactionPrintingControl, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			if (!ch.IsServer)
			{
				// On a client the reference must implement IProxy, as the objects made by Decode
				// do.
				var proxy = (transactionPrintingControl as IProxy);
				toSend.Write(proxy.StubId);
			}
			else
			{
				var stub =
					ch.GetOrCreateStub(transactionPrintingControl, typeof(ITransactionPrintingControl) , (key, id, handler) => 
						brokers.Pmmi.MakeTransactionPrintingControlStub(key, id, handler, brokers, transactionPrintingControl));
				toSend.Write(stub.Id);
			}
		}
		
		public static ITransactionPrintingControl Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			ITransactionPrintingControl implementation = null;
			var stubId = data.ReadInt32();
			if (!ch.IsServer)
				implementation = (ch.GetOrCreateProxy(stubId, (id, handler) =>
					brokers.Pmmi.MakeTransactionPrintingControlProxy(id, handler, brokers)) as
					ITransactionPrintingControl);
			else
			{
				var stub = ch.GetStub(stubId);
				implementation = brokers.Pmmi.GetTransactionPrintingControlInstance(stub);
			}
			return implementation;
		}
	}
}
