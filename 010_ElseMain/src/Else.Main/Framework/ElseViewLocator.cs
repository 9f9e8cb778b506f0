using Caliburn.Micro;

namespace Else.Main.Framework
{
    /// <summary>
    /// The program's view location: the bootstrapper adds its naming rules
    /// (XyzViewModel[.context] to Else.Main.Views[.Parts].XyzView[context]) to Caliburn's ViewLocator.
    /// </summary>
    public static class ElseViewLocator
    {
        public static NameTransformer NameTransformer
        {
            get { return ViewLocator.NameTransformer; }
        }
    }
}
