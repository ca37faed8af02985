// Stand-in for the outside IPC runtime (Ixvera.Proglibs.Ipc2): the two sides of a remote object.
namespace Ixvera.Proglibs.Ipc2
{
    /// <summary>
    /// The local side of an object that lives on the other end of a connection.
    /// </summary>
    public interface IProxy
    {
        int StubId { get; }

        void ReleaseReferences();

        void IncreaseReferenceCount();
    }

    /// <summary>
    /// Receives the calls for one local object; Receive gets the bytes after the stub id.
    /// </summary>
    public interface IStub
    {
        int Id { get; }

        object Key { get; }

        ByteStream Receive(ByteStream data, ConnectionHandler ch);

        void IncreaseReferenceCount();

        int DecreaseReferenceCount(int amount);

        bool LogCall(int methodId);
    }
}
