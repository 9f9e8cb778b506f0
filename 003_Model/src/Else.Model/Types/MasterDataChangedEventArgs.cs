/*
 * Event data carrying the MasterDataChangedReason, set once in the constructor and read-only
 * afterwards.
 */
using System;
using Else.Base.Types;

namespace Else.Model.Types
{
    public class MasterDataChangedEventArgs : EventArgs
    { 
        public MasterDataChangedEventArgs(MasterDataChangedReason reason) 
        {
            this.Reason = reason;
        }

        public MasterDataChangedReason Reason { get; private set; }
    }
}
