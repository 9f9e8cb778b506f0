using System;

namespace Else.Main.Utils
{
    /// <summary>A document could not be copied into a declaration of another kind (import).</summary>
    public class ModelCopyFailedException : Exception
    {
    }
}
