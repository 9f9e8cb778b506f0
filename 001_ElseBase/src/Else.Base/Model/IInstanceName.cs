/*
 * Exposes a readable instance name for an object.
 */
namespace Else.Base.Model
{
    public interface IInstanceName
    {
        string InstanceName { get; }
    }
}
