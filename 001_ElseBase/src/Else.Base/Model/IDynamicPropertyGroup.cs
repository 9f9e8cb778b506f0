/*
 * Maps a property name to the key of its property group.
 */
namespace Else.Base.Model
{
    public interface IDynamicPropertyGroup
    {
        object GetPropertyGroupKey(string propertyName);
    }
}
