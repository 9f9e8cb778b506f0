/*
 * Holds the KeinGespraech, SiBe and MAD answers and, after a copy, forces SiBe to false on a
 * destination whose parent declaration belongs to a MADEmployee.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Types;
using System;
namespace Else.Model.Models
{
    [ViewModelAttribute()]
    public class PersoenlichesGespraechModel : ModelBase, global::Else.Model.Interfaces.IPersoenlichesGespraechModel
    {
        public PersoenlichesGespraechModel()
        {

        }

        [DisplayNameAttribute(ResourceKey = "propname_PersoenlichesGespraechModel_KeinGespraech", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? KeinGespraech { get; set; }

        [DisplayNameAttribute(ResourceKey = "propname_PersoenlichesGespraechModel_SiBe", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? SiBe { get; set; }

        [DisplayNameAttribute(ResourceKey = "propname_PersoenlichesGespraechModel_MAD", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? MAD { get; set; }

        /// <summary>
        /// Reads PersonKind from a Ue1 parent if there is one, else from a Ue23 parent; any other
        /// parent, or none, gives false.
        /// </summary>
        public Boolean IsMAD
        {
            get
            {
                var ue1Decl = ParentModel as IUe1SicherheitserklaerungModel;
                var ue23Decl = ParentModel as IUe23SicherheitserklaerungModel;
                if (ue1Decl != null)
                {
                    return ue1Decl.PersonKind == DeclarationPersonKind.MADEmployee;
                }
                else
                {
                    return ue23Decl != null && ue23Decl.PersonKind == DeclarationPersonKind.MADEmployee;
                }
            }
        }

        /// <summary>
        /// IsMAD is read on the destination, so the result depends on the destination's ParentModel
        /// already being set; all other copied values are left as they are.
        /// </summary>
        public override void AfterCopyProperties(Object dest, IIdMapper mapper, Object userData, Object objectData, CopyModelPropertiesDumper dumper)
        {
            var destModel = dest as global::Else.Model.Models.PersoenlichesGespraechModel;
            // A destination of another class is skipped.
            if (destModel != null && destModel.IsMAD)
            {
                destModel.SiBe = false;
            }
        }
    }
}
