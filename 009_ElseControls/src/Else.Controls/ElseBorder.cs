/*
 * A Border that supplies its own automation peer, so UI automation reports its class name as
 * ElseBorder. It also looks up an implicit style keyed by its own type.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Else.Controls
{
    public class ElseBorder : Border
    {
        static ElseBorder()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElseBorder), new FrameworkPropertyMetadata(typeof(ElseBorder)));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ElseBorderAutomationPeer(this);
        }
    }

    public class ElseBorderAutomationPeer : FrameworkElementAutomationPeer
    {
        private FrameworkElementAutomationPeer baseAutomationPeer;
        public ElseBorderAutomationPeer(ElseBorder owner)
          : base(owner)
        {
            this.baseAutomationPeer = new FrameworkElementAutomationPeer(owner);
        }

        private new ElseBorder Owner
        {
            get
            {
                return (ElseBorder)base.Owner;
            }
        }

        /// <summary>
        /// This fixed string is what automation clients read as the element's ClassName.
        /// </summary>
        protected override string GetClassNameCore()
        {
            return "ElseBorder";
        }
    }
}
