/*
 * Drives batch scanning by polling on the UI dispatcher. While Enabled is true, each timer tick
 * checks three things: the shared state is Idle, the scanner interface supports batch mode, and
 * the scanner reports ready. If all hold, it posts a scan request with rescan set to false through
 * the shared events.
 */
using JalvaRex.Helpers;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace JalvaRex.State
{
    public class BatchHandler
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();
        private static TimeSpan intervalNormal = TimeSpan.FromMilliseconds(100);
        private static TimeSpan intervalImmediately = TimeSpan.FromMilliseconds(1);

        private readonly SharedState sharedState;
        private bool enabled;
        private bool inTick;

        public BatchHandler(SharedState sharedState)
        {
            this.sharedState = sharedState;

            timer.Interval = intervalNormal;
            timer.Tick += Timer_Tick;
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled == value) return;

                enabled = value;
                // Each change of Enabled sets the interval to 1 ms. Ticks keep coming that fast
                // until one gets as far as requesting a scan, which sets the interval back to 100
                // ms.
                timer.Interval = intervalImmediately;
                timer.IsEnabled = enabled;
            }
        }

        private async void Timer_Tick(object sender, EventArgs e)
        {
            // The async handler awaits the ready check, so the dispatcher can fire another tick
            // meanwhile. This flag drops such overlapping ticks.
            if (inTick) return;
            inTick = true;

            try
            {
                if (sharedState.ActionState != DataTypes.ActionState.Idle) return;
                if (!sharedState.ScannerInterface.BatchSupported) return;

                if (!await sharedState.ScannerInterface.IsScannerReady().ConfigureAwait(true))
                {
                    return;
                }

                timer.Interval = intervalNormal;
                sharedState.Events.SendScanPressed(this, false);
            }
            finally
            {
                inTick = false;
            }
        }
    }
}
