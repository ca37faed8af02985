/*
 * Converts an IPrinterStateNotifications reference to and from one Int32 stub id on the wire. On a
 * client, Encode registers a stub for the local object and sends its id, and Decode maps a
 * returned id back to that object. On a server, Decode turns the id into a proxy, and Encode sends
 * that proxy's StubId back. Both sides must agree on ch.IsServer.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Marshaller for interface 'IPrinterStateNotifications'
	/// </summary>
	public static class PrinterStateNotificationsMarshaller
	{
		/// <summary>
		/// Every reference is sent as a single Int32 id, so the size is 4 bytes whatever the value.
		/// </summary>
		public static int SizeOf(IPrinterStateNotifications value)
		{
			return 4;
		}

		public static void Encode(BinaryWriter toSend, IPrinterStateNotifications printerStateNotifications, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			if (ch.IsServer)
			{
				// On a server the reference must implement IProxy, as the objects made by Decode
				// do.
				var proxy = (printerStateNotifications as IProxy);
				toSend.Write(proxy.StubId);
			}
			else
			{
				// The stub is keyed by the object itself, and its id is what the server later
				// decodes into a proxy.
				var stub =
					ch.GetOrCreateStub(printerStateNotifications, typeof(IPrinterStateNotifications) , (key, id, handler) => 
						brokers.Pmmi.MakePrinterStateNotificationsStub(key, id, handler, brokers, printerStateNotifications));
				toSend.Write(stub.Id);
			}
		}
		
		public static IPrinterStateNotifications Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			IPrinterStateNotifications implementation = null;
			var stubId = data.ReadInt32();
			if (ch.IsServer)
				implementation = (ch.GetOrCreateProxy(stubId, (id, handler) =>
					brokers.Pmmi.MakePrinterStateNotificationsProxy(id, handler, brokers)) as
					IPrinterStateNotifications);
			else
			{
				// The id names a stub this client registered earlier, so the caller gets back its
				// own object rather than a proxy.
				var stub = ch.GetStub(stubId);
				implementation = brokers.Pmmi.GetPrinterStateNotificationsInstance(stub);
			}
			return implementation;
		}
	}
}
