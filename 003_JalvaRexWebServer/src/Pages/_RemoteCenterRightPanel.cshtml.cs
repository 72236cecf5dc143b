/*
 * Picks which thumbnail the center-right panel shows, based on the session's selection and the
 * current task.
 */
using System;
using JalvaRex.Interface.DataTypes;
using JalvaRex.WebServer.Utilities;

namespace JalvaRex.WebServer.Pages
{
    public class _RemoteCenterRightPanelModel
    {
        public SessionData Session { get; set; }
        public RemoteStatus Status { get; set; }

        /// <summary>
        /// Scan, and Copy in set mode, use the index from Session.GetIndex. Copy outside set mode
        /// reads item 0, so Items must hold at least one entry. Any other task returns the default
        /// value of ThumbnailInfo.
        /// </summary>
        public ThumbnailInfo GetSelectedThumbnail()
        {
            int selectedIndex = Session.GetIndex(Status.Thumbnails.Items.Count);

            switch (Status.Control.Task)
            {
                case ControlStatus.TaskType.Scan:
                    return Status.Thumbnails.Items[selectedIndex];

                case ControlStatus.TaskType.Copy:
                    if (Status.Control.SetMode)
                    {
                        return Status.Thumbnails.Items[selectedIndex];
                    }
                    else
                    {
                        //View the first image in the set when we are not in set mode (print mode)
                        return Status.Thumbnails.Items[0];
                    }

                default:
                    return default;
            }
        }

        public static string Controller = "_RemoteCenterRightPanel";
    }
}
