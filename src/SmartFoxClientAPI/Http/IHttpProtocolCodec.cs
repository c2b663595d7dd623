/*
 * Internal codec: Encode takes a session id and a message, Decode takes only a message, and both
 * return strings.
 */
namespace SmartFoxClientAPI.Http
{
    internal interface IHttpProtocolCodec
    {
        string Encode(string sessionId, string message);

        string Decode(string message);
    }
}
