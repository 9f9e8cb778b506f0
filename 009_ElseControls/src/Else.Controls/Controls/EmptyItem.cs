/*
 * Acts as a blank placeholder object: reading Text gives an empty string, reading any other member
 * succeeds with null.
 */
using System.Dynamic;

namespace Else.Controls.Controls
{
    public class EmptyItem : DynamicObject
    {
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = binder.Name.Equals("Text") ? "" : null;
            return true;
        }
        public override string ToString()
        {
            return "";
        }
    }
}
