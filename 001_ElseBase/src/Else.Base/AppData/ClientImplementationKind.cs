/*
 * Lists the two client implementation choices a caller can select.
 */
namespace Else.Base.AppData
{
    public enum ClientImplementationKind
    {
        WebClientImplementation,
        HttpClientImplementation,
    };
}
