/*
 * Declares one operation that takes a port number and a timeout and returns whether it succeeded.
 */
namespace PTtestDemo
{
    public interface IForm1
    {
        bool IPConnect(int IPPort, int timeout);
    }
}
