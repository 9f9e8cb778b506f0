/*
 * Callbacks around a property copy to dest: BeforeCopyProperties can set objectData by reference,
 * and AfterCopyProperties then receives it.
 */
namespace Else.Base.Model
{
    public interface ICopyProperties
    {
        bool BeforeCopyProperties(object dest, IIdMapper mapper, object userData, ref object objectData, CopyModelPropertiesDumper dumper);

        void AfterCopyProperties(object dest, IIdMapper mapper, object userData, object objectData, CopyModelPropertiesDumper dumper);
    }
}
