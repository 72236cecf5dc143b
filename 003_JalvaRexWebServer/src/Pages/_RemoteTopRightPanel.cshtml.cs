/*
 * Decides which cancel action the top-right panel offers, following the same rules as
 * _RemoteTopCenterPanelModel.GetCancelState.
 */
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Pages
{
    public class _RemoteTopRightPanelModel
    {
        public enum CancelStateType
        {
            Off,
            Scan,
            Print
        }

        public RemoteStatus Status { get; set; }

        /// <summary>
        /// The outer switch selects on the task, and only Scan and Copy can yield anything but Off.
        /// Within Scan, any state other than Passive means a cancellable scan.
        /// </summary>
        public CancelStateType GetCancelState()
        {
            switch (Status.Control.Task)
            {
                case ControlStatus.TaskType.Scan:
                    return Status.Control.State == ControlStatus.StateType.Passive ?
                        CancelStateType.Off : CancelStateType.Scan;

                case ControlStatus.TaskType.Copy:
                    switch (Status.Control.State)
                    {
                        case ControlStatus.StateType.Importing:
                            return CancelStateType.Scan;

                        case ControlStatus.StateType.Exporting:
                            // Print is chosen when preview mode is on, or when set mode is on and
                            // Thumbnails.Session is null or empty. For example, a Copy task that
                            // is Exporting in set mode with Session "" shows Print, and the same
                            // task with a non-empty Session shows Scan.
                            if (Status.Control.PreviewMode || Status.Control.SetMode && string.IsNullOrEmpty(Status.Thumbnails.Session))
                            {
                                return CancelStateType.Print;
                            }

                            return CancelStateType.Scan;

                        default:
                            return CancelStateType.Off;
                    }

                default:
                    return CancelStateType.Off;
            }
        }

        public static string Controller = "_RemoteTopRightPanel";
    }
}
