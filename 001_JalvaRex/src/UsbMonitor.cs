/*
 * Watches Windows device-change events for arrivals and removals and keeps a count of
 * plug-and-play devices whose ID starts with a fixed USB prefix. Each event restarts a one-shot
 * one-second timer, so a burst of events leads to a single recount after the last one. When the
 * recount differs from the stored count, the refresh-scanners event is raised on the shared Events
 * object. The starting count is taken in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Timers;
using JalvaRex.State;

namespace JalvaRex {
    public class UsbMonitor : IDisposable {

        private bool isDisposed;
        /// <summary>
        /// Last known count; it changes only when a recount differs, so the event is raised only on
        /// a change.
        /// </summary>
        private int currentUsbScannerCount;

        private readonly Events events;
        private readonly Timer timer = new Timer();

        private readonly ManagementEventWatcher watcherUsbArrived;
        private readonly ManagementEventWatcher watcherUsbRemoved;
        
        public UsbMonitor(Events events) {
            this.events = events;
            
            watcherUsbArrived = new ManagementEventWatcher();
            watcherUsbArrived.EventArrived += OnUsbArrived;
            // In Win32_DeviceChangeEvent, EventType 2 means a device arrived.
            watcherUsbArrived.Query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
            watcherUsbArrived.Start();

            watcherUsbRemoved = new ManagementEventWatcher();
            watcherUsbRemoved.EventArrived += OnUsbRemoved;
            // EventType 3 means a device was removed.
            watcherUsbRemoved.Query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");
            watcherUsbRemoved.Start();

            currentUsbScannerCount = GetUsbScannerCount();

            timer.Interval = TimeSpan.FromSeconds(1).TotalMilliseconds;
            // One-shot timer: Stop then Start in the handlers restarts the full second, so events
            // at 0, 200 and 400 ms lead to one recount at about 1400 ms.
            timer.AutoReset = false;
            timer.Elapsed += Timer_Elapsed;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // A second call does nothing.
            if (isDisposed)
                return;

            if (disposing) {
                timer.Dispose();

                watcherUsbArrived.Dispose();
                watcherUsbRemoved.Dispose();
            }

            isDisposed = true;
        }
        
        private void OnUsbArrived(object sender, EventArrivedEventArgs e) {
            timer.Stop();
            timer.Start();
        }

        private void OnUsbRemoved(object sender, EventArrivedEventArgs e) {
            timer.Stop();
            timer.Start();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e) {
            UpdateUsbScannerCount(sender);
        }

        private void UpdateUsbScannerCount(object sender) {
            int count = GetUsbScannerCount();
            if (count != currentUsbScannerCount) {
                currentUsbScannerCount = count;

                // The sender passed on is the timer from Elapsed. With a null Events, the count is
                // still tracked but nobody is notified.
                events?.SendRefreshScannersClicked(sender);
            }
        }

        private int GetUsbScannerCount() {
            // Queries every PnP entity, not only USB ones; the ID prefix alone decides what
            // counts.
            return GetUsbDevices().Where(x => IsScanner(x.DeviceID)).Count();
        }


        private static List<UsbDeviceInfo> GetUsbDevices() {
            using (var searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity")) {
                using (var collection = searcher.Get()) { // this is the data
                    var results = new List<UsbDeviceInfo>();

                    foreach (var device in collection) {
                        results.Add(new UsbDeviceInfo {
                            DeviceID = (string) device.GetPropertyValue("DeviceID"),
                            PnpDeviceID = (string) device.GetPropertyValue("PNPDeviceID"),
                            Description = (string) device.GetPropertyValue("Description")
                        });
                    }

                    return results;
                }
            }
        }

        private static bool IsScanner(string deviceId) {
            // The prefix is exactly 21 characters, so shorter IDs are rejected here before
            // Substring could throw.
            if (deviceId.Length <= 21) return false;
            if (deviceId.Substring(0, 21) == "USB\\VID_148C&PID_0060") {
                return true;
            }

            return false;
        }


        private struct UsbDeviceInfo {
            public string DeviceID { get; set; }
            public string PnpDeviceID { get; set; }
            public string Description { get; set; }
        }
    }
}
