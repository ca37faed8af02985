using System;

namespace Ixvera.IFace.Pmmi
{
/// <summary>
///  The proxy class for the Settings interface
/// </summary>
internal class SettingsProxy : ISettings, Ixvera.Proglibs.Ipc2.IProxy
{
	/// <summary>
	/// This stores the connection handler
	/// </summary>
	/// <param name="stubId">the unique Id for the server for this object</param>
	/// <param name="connectionHandler">the connection handler for IPC</param>
	internal SettingsProxy(int stubId, Ixvera.Proglibs.Ipc2.ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
	{
		this.StubId = stubId;		
		this.mConnectionHandler = connectionHandler;
		this.mBrokers = brokers;
		this.mModuleId = mConnectionHandler.GetModuleId("pmmi");
	}
	
	~SettingsProxy()
	{
		// Swallowing exceptions keeps a failure here from ending the process on the finalizer
		// thread.
		try
		{
			if (!this.mDisposed)
			{
				this.ReleaseReferences();
			}
		}
		catch (Exception)
		{
		}
	}
	
	public void ReleaseReferences()
	{
		// Marked first, so a later finalizer run does nothing even if sending fails.
		this.mDisposed = true;
			if (this.mConnectionHandler.IsConnected)
			{
				 // 4 + 1 + 4 + 4 bytes: stub id, module id, function id and reference count.
				 Ixvera.Proglibs.Ipc2.ByteStream _buf = this.mConnectionHandler.Allocate(13);
				 Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_buf.Writer, this.StubId, this.mConnectionHandler);
				 Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_buf.Writer, this.mModuleId, this.mConnectionHandler);
				 Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_buf.Writer, (Int32)FunctionID.SETTINGS__REMOVE_REF, this.mConnectionHandler);
				 // The full count is sent, so the stub can drop every reference this proxy stands
				 // for in one message.
				 Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_buf.Writer, this.mReferenceCount, this.mConnectionHandler);
				 Ixvera.Proglibs.Ipc2.ByteStream _res = this.mConnectionHandler.Send(_buf);
				this.mConnectionHandler.Free(_res);
			}
		// Done even when disconnected, when no message was sent.
		this.mConnectionHandler.RemoveProxy(this.StubId);
	}
	
	public void IncreaseReferenceCount()
	{
		lock (this)
		{
			++this.mReferenceCount;
		}
	}

	/// <summary>
	/// Connection handler, for manipulating the IPC
	/// </summary>
	private Ixvera.Proglibs.Ipc2.ConnectionHandler mConnectionHandler;
	private readonly IInterfaceBrokers mBrokers;
	
	public System.Int32 StubId { get; }
	/// <summary>
	/// Reference count, this is to count who has access to this object
	/// </summary>
	private int mReferenceCount = 1;
	/// <summary>
	/// Guards against sending remove-ref twice.
	/// </summary>
	private bool mDisposed = false;
	private byte mModuleId;
	
	/// <summary>
	/// Call Get setting
	/// </summary>
	public System.Collections.Generic.List<SettingItem> GetSetting(System.Collections.Generic.List<System.String> keys)
	{
		// Starts with the 9-byte header, then adds the encoded size of the key list.
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		size += SettingKeysMarshaller.SizeOf(keys);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.SETTINGS_GET_SETTING, this.mConnectionHandler);
		
		SettingKeysMarshaller.Encode(_reqData.Writer, keys, this.mConnectionHandler, this.mBrokers);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		// Unlike the void calls, this one reads the reply, so a null reply is asserted against
		// before decoding.
		Ixvera.Proglibs.Dus.Dus.Assert(_resData != null, "The connection was lost unexpectedly during method call but 'Settings.GetSetting' has a return value or out params!");
		// The list is decoded before the reply buffer is freed, because the reader belongs to that
		// buffer.
		System.Collections.Generic.List<SettingItem> _ret = SettingItemsMarshaller.Decode(_resData.Reader, this.mConnectionHandler, this.mBrokers);
		this.mConnectionHandler.Free(_resData);
		
		// Prevents the finalizer from releasing the remote stub before the call has completed.
		GC.KeepAlive(this);
		return _ret;
	}
	
	
	/// <summary>
	/// Call Set setting
	/// </summary>
	public void SetSetting(System.Collections.Generic.List<SettingItem> items)
	{
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		size += SettingItemsMarshaller.SizeOf(items);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.SETTINGS_SET_SETTING, this.mConnectionHandler);
		
		SettingItemsMarshaller.Encode(_reqData.Writer, items, this.mConnectionHandler, this.mBrokers);
		
		// SetSetting returns nothing, so the reply is freed without being read.
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(this);
	}
	
	
	/// <summary>
	/// Call Get possible values
	/// </summary>
	public PossibleValues GetPossibleValues(System.String key)
	{
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		// The encoded size of the key string is added to the header size.
		size += Ixvera.Proglibs.Ipc2.StringMarshaller.SizeOf(key);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.SETTINGS_GET_POSSIBLE_VALUES, this.mConnectionHandler);
		
		Ixvera.Proglibs.Ipc2.StringMarshaller.Encode(_reqData.Writer, key, this.mConnectionHandler);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		// Same null check as GetSetting, needed because a value must be decoded.
		Ixvera.Proglibs.Dus.Dus.Assert(_resData != null, "The connection was lost unexpectedly during method call but 'Settings.GetPossibleValues' has a return value or out params!");
		PossibleValues _ret = PossibleValuesMarshaller.Decode(_resData.Reader, this.mConnectionHandler, this.mBrokers);
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(this);
		return _ret;
	}
	
}
}
