/*
 * An empty abstract base that lets the serial and HTTP connection descriptions be passed around as
 * one type.
 */
namespace TeldeLor.Api
{
    public abstract class ConnectionInfoBase
    {
    }
}
