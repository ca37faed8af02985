/*
 * Converts IPrinterState references to and from a single Int32 stub id, so SizeOf is always 4 and
 * no object state is copied. The client writes the id its proxy carries and turns received ids
 * into proxies. The server registers the object under a stub with a PrinterState stub factory, and
 * on receipt maps the id back to the instance held by that stub.
 */
using System;

namespace Ixvera.IFace.Pmmi
{
public static class PrinterStateMarshaller
{
	public static int SizeOf(IPrinterState value)
	{
		return sizeof(Int32);
	}
	
	public static void Encode(System.IO.BinaryWriter toSend, IPrinterState printerState, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		if (!ch.IsServer)
		{
			Ixvera.Proglibs.Ipc2.IProxy proxy = printerState as Ixvera.Proglibs.Ipc2.IProxy;
			toSend.Write(proxy.StubId);
			return;
		}
		Ixvera.Proglibs.Ipc2.IStub stub = ch.GetOrCreateStub(printerState, typeof(IPrinterState), (key, id, handler) => brokers.Pmmi.MakePrinterStateStub(key, id, handler, brokers, printerState));
		toSend.Write(stub.Id);
		return;
	}
	
	public static IPrinterState Decode(System.IO.BinaryReader data, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		IPrinterState result = null;
		
		int stubId = data.ReadInt32();
		
		if (!ch.IsServer)
		{
			result = ch.GetOrCreateProxy(stubId, (s, h) => brokers.Pmmi.MakePrinterStateProxy(s, h, brokers)) as IPrinterState;
		}
		else
		{
			Ixvera.Proglibs.Ipc2.IStub stub = ch.GetStub(stubId);
			result = brokers.Pmmi.GetPrinterStateInstance(stub);
		}
		return result;
	}
	
}
}
