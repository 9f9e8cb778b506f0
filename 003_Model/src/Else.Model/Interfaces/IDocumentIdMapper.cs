/*
 * Extends IIdMapper by taking a source and a destination document before mapping IDs.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;
using Else.Model.Types;

namespace Else.Model.Interfaces
{
    public interface IDocumentIdMapper : IIdMapper
    {
        void SetDocuments(IDocumentModel srcDocument, IDocumentModel destDocument);
    }
}
