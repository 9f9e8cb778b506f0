/*
 * Event data carrying the id of a navigator item, typed as object and set once in the constructor.
 */
using System;

namespace Else.Model.Types
{
    public class ValidateNavigatorItemEventArgs : EventArgs
    {
        public ValidateNavigatorItemEventArgs(object navigatorItemId) 
        {
            this.NavigatorItemId = navigatorItemId;
        }

        public object NavigatorItemId { get; private set; }
    }
}
