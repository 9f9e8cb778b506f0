/*
 * Attaches an integer id to enum members and maps in both directions by reflection. GetPZDId looks
 * up the member named by the value's ToString and returns -1 when that member has no attribute.
 * GetEnumByPZDId scans T's public members and returns default(T), the zero value for an enum, when
 * no member carries the id.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Else.Model.Types
{
    public class PZDIdAttribute : Attribute
    {
        public PZDIdAttribute(int id)
        {
            IDValue = id;
        }

        public int IDValue { get; set; }

        public static int GetPZDId<T>(T e)
        {
            var attr = e.GetType().GetMember(e.ToString()).FirstOrDefault().GetCustomAttributes(typeof(PZDIdAttribute), false).FirstOrDefault();

            return (attr != null) ? ((PZDIdAttribute)attr).IDValue : -1;
        }

        public static T GetEnumByPZDId<T>(int id)
        {
            foreach (MemberInfo mInfo in typeof(T).GetMembers())
            {
                PZDIdAttribute attribute = (PZDIdAttribute)mInfo.GetCustomAttribute(typeof(PZDIdAttribute), false);
                if (attribute != null && attribute.IDValue == id)
                {
                    return (T)Enum.Parse(typeof(T), mInfo.Name);
                }
            }

            return default(T);
        }
    }
}
