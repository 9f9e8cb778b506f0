/*
 * Provides a single method that returns a prefix string for a nationality item's remark.
 */
using System;
using Else.Base.Types;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface INationalityBemerkungEAPrefix
    {
        String GetStaatsangehoerigkeitBemerkungErgaenzendeAngabenPrefix(NationalityItem item);
    }
}
