/*
 * Callback type receiving a connection and then a response object.
 */
namespace Wired_In {
    public delegate void ConnectionAvailableDelegate(Connection connection, AbstractResponse resp);
}
