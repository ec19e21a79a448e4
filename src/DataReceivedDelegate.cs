/*
 * Callback type receiving a response object and then a connection.
 */
namespace Wired_In {
    public delegate void DataReceivedDelegate(AbstractResponse response, Connection connection);
}
