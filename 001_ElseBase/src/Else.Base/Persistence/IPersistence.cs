namespace Else.Base.Persistence
{
    /// <summary>Contract of the persistence plug-in that PersistenceFactory loads.</summary>
    public interface IPersistence
    {
    }
}
