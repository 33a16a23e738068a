/*
 * Names two standard HTTP status codes, valued as the protocol defines.
 */
namespace LanbeTro.Calbelia
{
    public enum HttpStatusCodes
    {
        OK = 200,
        InternalServerError = 500
    }
}
