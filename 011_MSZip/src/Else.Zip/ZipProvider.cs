/*
 * Supplies a fresh MSZip on each request through a MEF export of IZipProvider.
 */
using System.ComponentModel.Composition;
using Else.Base.Zip;

namespace Else.Zip
{
    [Export(typeof(IZipProvider))]
    public class ZipProvider : IZipProvider
    {
        #region IZipProvider Members
        /// <summary>
        /// The caller must call Create or Load first, and Close or Dispose when finished.
        /// </summary>
        public IZip GetZip()
        {
            return new MSZip();
        }
        #endregion
    } 
}
