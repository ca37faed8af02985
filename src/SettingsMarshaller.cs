/*
 * Converts ISettings references to and from one Int32 stub id, so SizeOf is 4 for any value. On
 * the client the value's proxy supplies the id, and received ids become proxies. On the server the
 * object is registered under a Settings stub, and a received id is resolved back to the instance
 * behind that stub.
 */
using System;

namespace Ixvera.IFace.Pmmi
{
public static class SettingsMarshaller
{
	public static int SizeOf(ISettings value)
	{
		return sizeof(Int32);
	}
	
	public static void Encode(System.IO.BinaryWriter toSend, ISettings settings, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		if (!ch.IsServer)
		{
			Ixvera.Proglibs.Ipc2.IProxy proxy = settings as Ixvera.Proglibs.Ipc2.IProxy;
			toSend.Write(proxy.StubId);
			return;
		}
		Ixvera.Proglibs.Ipc2.IStub stub = ch.GetOrCreateStub(settings, typeof(ISettings), (key, id, handler) => brokers.Pmmi.MakeSettingsStub(key, id, handler, brokers, settings));
		toSend.Write(stub.Id);
		return;
	}
	
	public static ISettings Decode(System.IO.BinaryReader data, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		ISettings result = null;
		
		int stubId = data.ReadInt32();
		
		if (!ch.IsServer)
		{
			result = ch.GetOrCreateProxy(stubId, (s, h) => brokers.Pmmi.MakeSettingsProxy(s, h, brokers)) as ISettings;
		}
		else
		{
			Ixvera.Proglibs.Ipc2.IStub stub = ch.GetStub(stubId);
			result = brokers.Pmmi.GetSettingsInstance(stub);
		}
		return result;
	}
	
}
}
