using System;

namespace Ixvera.IFace.Pmmi
{
/// <summary>
/// Stub class for the Settings interface
///</summary> 
internal class 	SettingsStub : Ixvera.Proglibs.Ipc2.IStub
{
	/// <summary>
	/// Constructor for having the server instance
	/// </summary>
	/// <param name="key">the instance of the object that is bound to this stub</param>
	internal SettingsStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, ISettings instance)
	{
		this.mModuleId = ch.GetModuleId("pmmi");
		this.Key = key;
		this.Id = id;
		this.mConnection = ch;
		this.mBrokers = brokers;
		this.Instance = instance;
	}

	internal ISettings Instance { get; }

	/// <summary>
	/// Actual receive may be delayed. Need to keep everything to itself
	/// </summary>
	/// <param name="data">Data that is received from IPC</param>
	public Ixvera.Proglibs.Ipc2.ByteStream Receive(Ixvera.Proglibs.Ipc2.ByteStream data, Ixvera.Proglibs.Ipc2.ConnectionHandler ch)
	{
		Ixvera.Proglibs.Ipc2.ByteStream result = null;
		
		// Skips the module id byte; the stub id was consumed before this stub was chosen.
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Decode(data.Reader, ch);
		Int32 functionId = Ixvera.Proglibs.Ipc2.IntMarshaller.Decode(data.Reader, ch);
		FunctionID methodId = (FunctionID) functionId;
		
		switch (methodId)
		{
			case FunctionID.SETTINGS__REMOVE_REF:
			{
				Int32 amount = Ixvera.Proglibs.Ipc2.IntMarshaller.Decode(data.Reader, ch);
				
				this.DecreaseReferenceCountLocked(amount);
				
				result = ch.Allocate(0);
				
				ch.Free(data);
				break;
			}
			case FunctionID.SETTINGS_GET_SETTING:
			{
				// All arguments are decoded before the buffer is freed below.
				System.Collections.Generic.List<System.String> keys = SettingKeysMarshaller.Decode(data.Reader, ch, this.mBrokers);
				
				ch.Free(data);
				
				System.Collections.Generic.List<SettingItem> _ret = this.Instance.GetSetting(keys);
				
				Int32 size = 0;
				size += SettingItemsMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				SettingItemsMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			case FunctionID.SETTINGS_SET_SETTING:
			{
				System.Collections.Generic.List<SettingItem> items = SettingItemsMarshaller.Decode(data.Reader, ch, this.mBrokers);
				
				ch.Free(data);
				
				// No result: the reply is an empty buffer sent to unblock the caller.
				this.Instance.SetSetting(items);
				
				result = ch.Allocate(0);
				break;
			}
			case FunctionID.SETTINGS_GET_POSSIBLE_VALUES:
			{
				System.String key = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(data.Reader, ch);
				
				ch.Free(data);
				
				PossibleValues _ret = this.Instance.GetPossibleValues(key);
				
				Int32 size = 0;
				size += PossibleValuesMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				PossibleValuesMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			default: 
			{
				Ixvera.Proglibs.Dus.Dus.Fatal("Unsupported method: " + functionId);
				break;
			}
		}
		
		return result;
	}

	/// <summary>
	/// Reference count of the stub.
	/// We are handingout ref 1
	/// </summary>
	private int mReferenceCount = 1;
	
	/// <param name="id">the identifier for this stub</param>
	public System.Int32 Id { get; }
	/// <param name="key">the key for the object bound to this stub</param> 
	public System.Object Key { get; }

	private readonly byte mModuleId; 
	/// <summary>
	/// increase reference count for this object stub resource
	/// </summary>
    public void IncreaseReferenceCount()
	{
		// Not locked; access must be serialized by the caller.
		++this.mReferenceCount;
	}
	
	/// <summary>
	/// decreases the reference count,  and returns the reference count afterwards
	/// </summary>
	/// <returns>current reference count</returns>
	public int DecreaseReferenceCount(int amount)
	{
		// An amount above the current count trips the assert.
		this.mReferenceCount -= amount;
		Ixvera.Proglibs.Dus.Dus.Assert(this.mReferenceCount >= 0, "Negative reference count");
		return this.mReferenceCount;
	}
	
	/// <summary>
	/// send the decrease reference count requests to client
	/// </summary>
	private void DecreaseReferenceCountLocked(Int32 amount)
	{
		this.mConnection.DecreaseStubReferenceCount(this, amount, typeof(ISettings));
	}

	/// <summary>
	/// logs whether this method should be logged for performance statistics.
	/// </summary>
	/// <returns>whether we want to log tthis method.</returns>
	public bool LogCall(int methodId)
	{
		return true;
	}

	/// <summary>
	/// Connection handler to provide for IPC
	/// </summary>
	private readonly Ixvera.Proglibs.Ipc2.ConnectionHandler mConnection;
	private readonly IInterfaceBrokers mBrokers;

}
}
