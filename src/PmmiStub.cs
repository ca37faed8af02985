using System;

namespace Ixvera.IFace.Pmmi
{
/// <summary>
/// Stub class for the Pmmi interface
///</summary> 
internal class 	PmmiStub : Ixvera.Proglibs.Ipc2.IStub
{
	/// <summary>
	/// Constructor for having the server instance
	/// </summary>
	/// <param name="key">the instance of the object that is bound to this stub</param>
	internal PmmiStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IPmmi instance)
	{
		this.mModuleId = ch.GetModuleId("pmmi");
		this.Key = key;
		this.Id = id;
		this.mConnection = ch;
		this.mBrokers = brokers;
		this.Instance = instance;
	}

	internal IPmmi Instance { get; }

	/// <summary>
	/// Actual receive may be delayed. Need to keep everything to itself
	/// </summary>
	/// <param name="data">Data that is received from IPC</param>
	public Ixvera.Proglibs.Ipc2.ByteStream Receive(Ixvera.Proglibs.Ipc2.ByteStream data, Ixvera.Proglibs.Ipc2.ConnectionHandler ch)
	{
		Ixvera.Proglibs.Ipc2.ByteStream result = null;
		
		// The first byte is the module id the proxy wrote after the stub id; it is read only to
		// advance past it, and the stub id itself is not in this stream.
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Decode(data.Reader, ch);
		Int32 functionId = Ixvera.Proglibs.Ipc2.IntMarshaller.Decode(data.Reader, ch);
		// The value is cast without a range check, so an unknown id falls through to the default
		// case instead of throwing here.
		FunctionID methodId = (FunctionID) functionId;
		
		switch (methodId)
		{
			case FunctionID.PMMI__CONNECT:
			{
				Int32 size = 0;
				// The reply size must be known before Allocate, so every encoded field is sized
				// first: an object reference plus the version string.
				size += PmmiMarshaller.SizeOf(this.Instance);
				size += Ixvera.Proglibs.Ipc2.StringMarshaller.SizeOf(SERVER_VERSION);
				
				result = ch.Allocate(size);
				
				// The request is freed once every argument has been read; this case has no
				// arguments, so it can be freed right away.
				ch.Free(data);
				PmmiMarshaller.Encode(result.Writer, this.Instance, ch, this.mBrokers);
				Ixvera.Proglibs.Ipc2.StringMarshaller.Encode(result.Writer, SERVER_VERSION, ch);
				break;
			}
			case FunctionID.PMMI__REMOVE_REF:
			{
				Int32 amount = Ixvera.Proglibs.Ipc2.IntMarshaller.Decode(data.Reader, ch);
				
				// The count is not changed here; the connection handler is asked to lower it, and
				// it may then drop the stub.
				this.DecreaseReferenceCountLocked(amount);
				
				// A zero-length reply still goes back so the caller's Send gets an answer.
				result = ch.Allocate(0);
				
				ch.Free(data);
				break;
			}
			case FunctionID.PMMI_GET_SETTINGS_SERVER:
			{
				System.String name = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(data.Reader, ch);
				
				// The request buffer is freed before the instance call, so nothing may read data
				// after this point.
				ch.Free(data);
				
				// The result is an object, not a value, so only a stub id is written back; the
				// marshaller creates or reuses the stub.
				ISettings _ret = this.Instance.GetSettingsServer(name);
				
				Int32 size = 0;
				size += SettingsMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				SettingsMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			case FunctionID.PMMI_GET_PRINTER_STATE:
			{
				System.String name = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(data.Reader, ch);
				
				ch.Free(data);
				
				IPrinterState _ret = this.Instance.GetPrinterState(name);
				
				Int32 size = 0;
				size += PrinterStateMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				PrinterStateMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			case FunctionID.PMMI_GET_TRANSACTION_PRINTING_CONTROL:
			{
				System.String name = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(data.Reader, ch);
				
				ch.Free(data);
				
				ITransactionPrintingControl _ret = this.Instance.GetTransactionPrintingControl(name);
				
				Int32 size = 0;
				size += TransactionPrintingControlMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				TransactionPrintingControlMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			case FunctionID.PMMI_GET_FINISHING:
			{
				System.String name = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(data.Reader, ch);
				
				ch.Free(data);
				
				IFinishing _ret = this.Instance.GetFinishing(name);
				
				Int32 size = 0;
				size += FinishingMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				FinishingMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			case FunctionID.PMMI_GET_PERFORMANCE:
			{
				System.String name = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(data.Reader, ch);
				
				ch.Free(data);
				
				IPerformance _ret = this.Instance.GetPerformance(name);
				
				Int32 size = 0;
				size += PerformanceMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				PerformanceMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			case FunctionID.PMMI_GET_SCHEDULE_INFO:
			{
				System.String name = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(data.Reader, ch);
				
				ch.Free(data);
				
				IScheduleInfo _ret = this.Instance.GetScheduleInfo(name);
				
				Int32 size = 0;
				size += ScheduleInfoMarshaller.SizeOf(_ret);
				result = ch.Allocate(size);
				ScheduleInfoMarshaller.Encode(result.Writer, _ret, ch, this.mBrokers);
				break;
			}
			default: 
			{
				// An unknown method id is fatal rather than ignored, since the rest of the request
				// cannot be parsed safely.
				Ixvera.Proglibs.Dus.Dus.Fatal("Unsupported method: " + functionId);
				break;
			}
		}
		
		// Null only if Fatal returns, in which case the default case leaves no reply.
		return result;
	}

	/// <summary>
	/// The server version
	/// </summary>
	private const System.String SERVER_VERSION = "21.2.0";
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
		// Not locked here, unlike the proxy, so callers must serialize access themselves.
		++this.mReferenceCount;
	}
	
	/// <summary>
	/// decreases the reference count,  and returns the reference count afterwards
	/// </summary>
	/// <returns>current reference count</returns>
	public int DecreaseReferenceCount(int amount)
	{
		// The amount is the whole count a proxy held, sent in one message on release; an amount
		// above the current count trips the assert.
		this.mReferenceCount -= amount;
		Ixvera.Proglibs.Dus.Dus.Assert(this.mReferenceCount >= 0, "Negative reference count");
		return this.mReferenceCount;
	}
	
	/// <summary>
	/// send the decrease reference count requests to client
	/// </summary>
	private void DecreaseReferenceCountLocked(Int32 amount)
	{
		this.mConnection.DecreaseStubReferenceCount(this, amount, typeof(IPmmi));
	}

	/// <summary>
	/// logs whether this method should be logged for performance statistics.
	/// </summary>
	/// <returns>whether we want to log tthis method.</returns>
	public bool LogCall(int methodId)
	{
		// Every method is logged; methodId is not inspected.
		return true;
	}

	/// <summary>
	/// Connection handler to provide for IPC
	/// </summary>
	private readonly Ixvera.Proglibs.Ipc2.ConnectionHandler mConnection;
	private readonly IInterfaceBrokers mBrokers;

}
}
