/*
 * Receives incoming calls on the connection for one IScheduleInfoNotifications object and
 * dispatches them to it. Receive reads a leading byte, then a function id, and decodes that
 * function's arguments. It then frees the request buffer, calls the target, and returns an empty
 * reply. A reference count starting at 1 tracks holders of the stub. Remove-ref requests are
 * handed to the connection handler together with this stub rather than applied here directly.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi
{
    internal class ScheduleInfoNotificationsStub : IStub
    {
        private readonly byte mModuleId;
        private readonly ConnectionHandler mConnection;
        private readonly IInterfaceBrokers mBrokers;
        /// <summary>
        /// Starts at 1 for the reference created with the stub. IncreaseReferenceCount takes it
        /// from 1 to 2, and DecreaseReferenceCount(2) then brings it back to 0.
        /// </summary>
        private int mReferenceCount = 1;
        internal ScheduleInfoNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IScheduleInfoNotifications instance)
        {
            mModuleId = ch.GetModuleId("pmmi");
            Key = key;
            Id = id;
            mConnection = ch;
            mBrokers = brokers;
            Instance = instance;
        }
        internal IScheduleInfoNotifications Instance { get; }
        public int Id { get; }
        public object Key { get; }
        public bool LogCall(int methodId)
        {
            return true;
        }
        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream retval = null;
            // The leading byte is read and discarded only to move the reader onto the function id.
            ByteMarshaller.Decode(data.Reader, ch);
            int functionId = IntMarshaller.Decode(data.Reader, ch);
            FunctionID fn = (FunctionID)functionId;
            switch (fn)
            {
                case FunctionID.SCHEDULEINFONOTIFICATIONS__REMOVE_REF:
                {
                    int amount = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(amount);
                    retval = ch.Allocate(0);
                    ch.Free(data);
                    break;
                }
                case FunctionID.SCHEDULEINFONOTIFICATIONS_OUTPUT_LINKING_CHANGED:
                {
                    OutputTrayLinking newLinking = OutputTrayLinkingMarshaller.Decode(data.Reader, ch);
                    string outputLocation = StringMarshaller.Decode(data.Reader, ch);
                    // Arguments are decoded before Free because they are read from data. The
                    // buffer is released before the callback runs.
                    ch.Free(data);
                    Instance.OutputLinkingChanged(newLinking, outputLocation);
                    retval = ch.Allocate(0);
                    break;
                }
                case FunctionID.SCHEDULEINFONOTIFICATIONS_HIGH_VOLUME_MODE_CHANGED:
                {
                    bool newMode = BoolMarshaller.Decode(data.Reader, ch);
                    string outputLocation = StringMarshaller.Decode(data.Reader, ch);
                    ch.Free(data);
                    Instance.HighVolumeModeChanged(newMode, outputLocation);
                    retval = ch.Allocate(0);
                    break;
                }
                default:
                    Dus.Fatal("Unsupported method: " + functionId);
                    break;
            }
            return retval;
        }
        public void IncreaseReferenceCount()
        {
            mReferenceCount++;
        }
        public int DecreaseReferenceCount(int amount)
        {
            // Asserts that the count never goes below zero, and returns what remains.
            mReferenceCount -= amount;
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }
        private void DecreaseReferenceCountLocked(int amount)
        {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(IScheduleInfoNotifications));
        }
    }
}
