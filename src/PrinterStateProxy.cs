using System;

namespace Ixvera.IFace.Pmmi
{
/// <summary>
///  The proxy class for the PrinterState interface
/// </summary>
internal class PrinterStateProxy : IPrinterState, Ixvera.Proglibs.Ipc2.IProxy
{
	/// <summary>
	/// This stores the connection handler
	/// </summary>
	/// <param name="stubId">the unique Id for the server for this object</param>
	/// <param name="connectionHandler">the connection handler for IPC</param>
	internal PrinterStateProxy(int stubId, Ixvera.Proglibs.Ipc2.ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
	{
		this.StubId = stubId;		
		this.mConnectionHandler = connectionHandler;
		this.mBrokers = brokers;
		// The module id is looked up once here and written into every request as its single byte.
		this.mModuleId = mConnectionHandler.GetModuleId("pmmi");
	}
	
	~PrinterStateProxy()
	{
		// Exceptions are swallowed because in .NET an unhandled exception on the finalizer thread
		// ends the process.
		try
		{
			// mDisposed stops a second remove-ref after ReleaseReferences has already been called
			// explicitly.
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
		// Set before sending, so the finalizer skips this proxy even if the send below throws.
		this.mDisposed = true;
			// With no connection the remove-ref message is skipped, but the proxy is still removed
			// from the handler below.
			if (this.mConnectionHandler.IsConnected)
			{
				 // 13 bytes: 4 for the stub id, 1 for the module id, 4 for the function id and 4
				 // for the reference count.
				 Ixvera.Proglibs.Ipc2.ByteStream _buf = this.mConnectionHandler.Allocate(13);
				 Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_buf.Writer, this.StubId, this.mConnectionHandler);
				 Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_buf.Writer, this.mModuleId, this.mConnectionHandler);
				 Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_buf.Writer, (Int32)FunctionID.PRINTERSTATE__REMOVE_REF, this.mConnectionHandler);
				 // The whole count goes in one message, and the stub side decreases by that
				 // amount. A proxy whose count was raised twice from its initial 1 sends 3.
				 Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_buf.Writer, this.mReferenceCount, this.mConnectionHandler);
				 Ixvera.Proglibs.Ipc2.ByteStream _res = this.mConnectionHandler.Send(_buf);
				this.mConnectionHandler.Free(_res);
			}
		// Runs whether or not the message was sent, so the handler drops this proxy in both cases.
		this.mConnectionHandler.RemoveProxy(this.StubId);
	}
	
	public void IncreaseReferenceCount()
	{
		// Locked so that concurrent increments are not lost.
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
	
	/// <summary>
	/// Id of the server-side stub this proxy addresses, and the first field of every request.
	/// </summary>
	public System.Int32 StubId { get; }
	/// <summary>
	/// Reference count, this is to count who has access to this object
	/// </summary>
	private int mReferenceCount = 1;
	/// <summary>
	/// True once the references have been released, either explicitly or by the finalizer.
	/// </summary>
	private bool mDisposed = false;
	private byte mModuleId;
	
	/// <summary>
	/// Call Register printer state observer
	/// </summary>
	public void RegisterPrinterStateObserver(IPrinterStateNotifications client)
	{
		// A 9-byte header: the stub id and function id as Int32, plus the module id byte.
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		size += PrinterStateNotificationsMarshaller.SizeOf(client);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.PRINTERSTATE_REGISTER_PRINTER_STATE_OBSERVER, this.mConnectionHandler);
		
		PrinterStateNotificationsMarshaller.Encode(_reqData.Writer, client, this.mConnectionHandler, this.mBrokers);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		// Keeps the observer object reachable until the reply has arrived.
		GC.KeepAlive(client);
		// Keeps this proxy alive until here, so its finalizer cannot send remove-ref while the
		// request is outstanding.
		GC.KeepAlive(this);
	}
	
	
	/// <summary>
	/// Call Unregister printer state observer
	/// </summary>
	public void UnregisterPrinterStateObserver(IPrinterStateNotifications client)
	{
		// Same request layout as RegisterPrinterStateObserver; only the function id differs.
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		size += PrinterStateNotificationsMarshaller.SizeOf(client);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.PRINTERSTATE_UNREGISTER_PRINTER_STATE_OBSERVER, this.mConnectionHandler);
		
		PrinterStateNotificationsMarshaller.Encode(_reqData.Writer, client, this.mConnectionHandler, this.mBrokers);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(client);
		GC.KeepAlive(this);
	}
	
	
	/// <summary>
	/// Call Suspend user hold state
	/// </summary>
	public void SuspendUserHoldState(SuspendBoundary boundary)
	{
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		// The header size plus the encoded size of the boundary value.
		size += SuspendBoundaryMarshaller.SizeOf(boundary);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.PRINTERSTATE_SUSPEND_USER_HOLD_STATE, this.mConnectionHandler);
		
		// The boundary is encoded without the brokers argument, unlike the interface-typed
		// observer above.
		SuspendBoundaryMarshaller.Encode(_reqData.Writer, boundary, this.mConnectionHandler);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(this);
	}
	
	
	/// <summary>
	/// Call Release user hold state
	/// </summary>
	public void ReleaseUserHoldState()
	{
		// No arguments, so the request is only the 9-byte header.
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(sizeof(byte) + sizeof(Int32) + sizeof(Int32));
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.PRINTERSTATE_RELEASE_USER_HOLD_STATE, this.mConnectionHandler);
		
		// The reply carries no value, so it is freed without being read.
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(this);
	}
	
	
	/// <summary>
	/// Call Reset reconditioning action
	/// </summary>
	public void ResetReconditioningAction(ReconditionActionType action)
	{
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		size += ReconditionActionTypeMarshaller.SizeOf(action);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.PRINTERSTATE_RESET_RECONDITIONING_ACTION, this.mConnectionHandler);
		
		ReconditionActionTypeMarshaller.Encode(_reqData.Writer, action, this.mConnectionHandler);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(this);
	}
	
	
	/// <summary>
	/// Call Set general settings
	/// </summary>
	public void SetGeneralSettings(GeneralInfo generalInfo)
	{
		Int32 size = sizeof(byte) + sizeof(Int32) + sizeof(Int32);
		
		size += GeneralInfoMarshaller.SizeOf(generalInfo);
		
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(size);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.PRINTERSTATE_SET_GENERAL_SETTINGS, this.mConnectionHandler);
		
		GeneralInfoMarshaller.Encode(_reqData.Writer, generalInfo, this.mConnectionHandler, this.mBrokers);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(this);
	}
	
	
	/// <summary>
	/// Call Generate sample sheet
	/// </summary>
	public void GenerateSampleSheet()
	{
		// A header-only request, as in ReleaseUserHoldState.
		Ixvera.Proglibs.Ipc2.ByteStream _reqData = this.mConnectionHandler.Allocate(sizeof(byte) + sizeof(Int32) + sizeof(Int32));
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, this.StubId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(_reqData.Writer, this.mModuleId, this.mConnectionHandler);
		Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(_reqData.Writer, (Int32)FunctionID.PRINTERSTATE_GENERATE_SAMPLE_SHEET, this.mConnectionHandler);
		
		Ixvera.Proglibs.Ipc2.ByteStream _resData = this.mConnectionHandler.Send(_reqData);
		
		this.mConnectionHandler.Free(_resData);
		
		GC.KeepAlive(this);
	}
	
}
}
