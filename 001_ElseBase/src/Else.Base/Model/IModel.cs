/*
 * Tree-shaped model contract: each model has a parent, sub-models, a lock object, a document id,
 * an identifier and emptiness checks.
 */
using Else.Base.Utils;
using System.Collections.Generic;

namespace Else.Base.Model
{
    public interface IModel : ICopyProperties
    {
        object Lock { get; }

        IModel ParentModel { get; set; }

        string DocumentId { get; set; }

        IEnumerable<IModel> SubModels { get; }

        bool IsEmpty { get; }

        bool CheckEmpty(EmptyCheckContext context);

        int Identifier { get; }
    }
}
