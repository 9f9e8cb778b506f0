/*
 * Translates source ids and tells which source ids to ignore.
 */
namespace Else.Base.Model
{
    public interface IIdMapper
    {
        string Map(string srcId);

        bool IsIgnored(string srcId);
    }
}
