/*
 * Base for the residence models, providing a virtual IstLebenspartnerWohnsitz flag that
 * WohnsitzeDDRModel overrides to add side effects when it is set.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.ResourceLib;

namespace Else.Model.Models
{
    [ViewModel]
    public class WohnsitzBaseModel : ModelBase, IWohnsitzBaseModel
    {
        [ViewModelProperty(Ignore = true)]
        public virtual bool IstLebenspartnerWohnsitz { get; set; }
    }
}
