/*
 * Supplies the resource key used to look up a display class name.
 */
using System.Net.Http;

namespace Else.Base.Model
{
    public interface IDynamicDisplayClassNameProvider
    {
        string GetDisplayClassNameResourceKey();
    }
}
