using CtxLog;
using JalvaRex.State;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Base for panels that refresh themselves from SharedState when settings change or when their
    /// enabled state flips.
    /// </summary>
    public abstract class BaseUpdatingPanel : UserControl
    {
        #region Settings Update

        /**********************************************************************
        \brief  Sub panels.

        \return
        **********************************************************************/
        protected abstract List<BaseUpdatingPanel> UpdatingChildren { get; }

        /**********************************************************************
        \brief  This is called whenever settings are updated.

        \param  sender  The sender.
        \param  e       Args
        **********************************************************************/
        protected abstract void OnSettingsUpdated(object sender, EventArgs e);

        /**********************************************************************
        \brief  This is the function called by a parent panel to inform the panel that a settings update may have been done.
        This is what gets called when a settings update is done.
        **********************************************************************/
        public void UpdateSettings() => OnSettingsUpdated(this, null);

        #endregion
        #region Shared State

        /// <summary>
        /// Set only once a non-null state has been attached and the children have been passed the
        /// same instance.
        /// </summary>
        protected bool IsSharedStateInitialized { get; private set; } = false;

        /**********************************************************************
        \brief  This function is called by the MainWindow after Initialize is called.

        \param  sharedState Base class for the shared state.
        **********************************************************************/
        public void InitializeSharedState(SharedState sharedState)
        {
            // A null state is logged and ignored, leaving the default SharedState and no event
            // hooks.
            if (sharedState == null)
            {
                Log.WriteLine(Log.Level.Error, $"{nameof(sharedState)} == null");
                return;
            }

            // Each call adds another handler for this event and for the SettingsUpdated event
            // below; calling this more than once makes every update run several times.
            IsEnabledChanged += BaseUpdatingPanel_IsEnabledChanged;

            SharedState = sharedState;
            // The state is assigned before the children are initialised, so they receive this
            // instance rather than the default.
            foreach (var panel in UpdatingChildren)
                panel.InitializeSharedState(SharedState);
            SharedState.Update.SettingsUpdated += OnSettingsUpdated;

            IsSharedStateInitialized = true;
        }
        /// <remarks>
        /// Use OnSettingsUpdated instead of appropriate shared state event to cause some update
        /// </remarks>
        private void BaseUpdatingPanel_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Re-runs the settings update whenever enabled changes, because child enabled and
            // visible values depend on the parent's state.
            OnSettingsUpdated(sender, null);
        }

        /// <summary>
        /// The default instance keeps members usable before InitializeSharedState runs; it is
        /// replaced on the first successful call.
        /// </summary>
        protected SharedState SharedState { get; private set; } = new SharedState();

        #endregion
    }
}
