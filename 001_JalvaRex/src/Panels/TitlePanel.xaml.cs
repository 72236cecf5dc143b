/*
 * Wraps the title bar's menu and system control panels as children for the base class, and
 * disables the menu while any action is not idle.
 */
using System;
using System.Collections.Generic;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for TitlePanel.xaml
    /// </summary>
    public partial class TitlePanel: BaseUpdatingPanel
    {
        public TitlePanel()
        {
            InitializeComponent();
            UpdatingChildren = new List<BaseUpdatingPanel>
            {
                MenuPanel,
                SystemControlPanel,
            };
        }

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

        public void UpdateState()
        {
            MenuPanel.IsEnabled = SharedState.ActionState == DataTypes.ActionState.Idle;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {

        }
    }
}
