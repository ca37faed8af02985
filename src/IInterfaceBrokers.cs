/*
 * Exposes one InterfaceBroker, Pmmi, and is the type the list marshallers receive as brokers.
 */
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
    public interface IInterfaceBrokers
    {
        InterfaceBroker Pmmi { get; }
    }
}
