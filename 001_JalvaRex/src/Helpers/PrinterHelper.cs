/*
 * Selects a printer and configures it from the best-matching preset. SelectPrinter writes the
 * printer name, looks up a preset for the driver, and then either applies the preset or falls back
 * to setting a Windows driver type. It then refreshes the printer state. Setting, reading and
 * checking properties all go through the shared task, and failures are logged and passed to
 * HandleError instead of being thrown. Every await resumes on the captured synchronization
 * context.
 */
using System;
using System.Threading.Tasks;

using CtxLog;

using Ctx.Errors;

using GS.Logic.OS;

using GS.Logic.IO.XML;

using GS.Logic.TaskWrapper;

using JalvaRex.ExtensionMethods;

namespace JalvaRex.Helpers
{
    public static class PrinterHelper
    {
        public static async Task SelectPrinter(string name, string driver, State.SharedState state)
        {
            if (state == null)
            {
                // A null state is only logged, and the method returns without selecting anything.
                Log.WriteLine(Log.Level.Exception, "state == null");
                return;
            }

            // select the printer
            await SetProperty(state.Task, state.PrinterInterface.Printer.Tag, name, state.GuiContext)
                .ConfigureAwait(true);

            // try to find a matching preset
            XmlProfilePrinter xmlProfileMatched = state.PrinterPresets.GetBestMatch(driver);

            // preset and its properties were not found
            if (xmlProfileMatched == null)
            {
                // explicitly set to Windows is the best we can do
                await SetProperty(state.Task, "IMG_IO_P_DriverType", "Windows Printer Driver", state.GuiContext)
                    .ConfigureAwait(true);
            }
            // preset found and its properties are present
            else
            {
                // A failed property write does not stop this sequence, because SetProperty reports
                // errors and returns normally.
                await ApplyPreset(xmlProfileMatched, state.Task, state.GuiContext)
                    .ConfigureAwait(true);
            }

            // update the state to reflect the new settings
            await state.PrinterInterface.UpdateCurrentPrinter()
                .ConfigureAwait(true);

            // Both refreshes run after every property write, so the refreshed state includes the
            // preset values.
            await state.PrinterInterface.UpdateBidirInfo()
                .ConfigureAwait(true);
        }

        private static async Task ApplyPreset(XmlProfilePrinter preset, ManagedTask task,
            System.Threading.SynchronizationContext guiContext)
        {
            // For each preset key, the value is written only after two checks pass: the property
            // must be writable, and its current value must be readable so its type is known.
            foreach (var key in preset.PropertyKeys)
            {
                if (!await IsWriteable(task, key, guiContext).ConfigureAwait(true))
                    continue;

                Type type = await GetType(task, key, guiContext).ConfigureAwait(true);
                if (type == null)
                    continue;

                // convert the val to the type that the task is expecting
                object val = Convert.ChangeType(preset.Properties[key], type, Culture.NeutralCulture);

                await SetProperty(task, key, val, guiContext)
                    .ConfigureAwait(true);
            }
        }


        /// <summary>
        /// Returns false when the property is unsupported or its info cannot be read. Otherwise it
        /// returns the writable flag from the property info.
        /// </summary>
        private static async Task<bool> IsWriteable(ManagedTask task, string key, System.Threading.SynchronizationContext guiContext)
        {
            var supportReply = await task.IsPropertySupported(key).ConfigureAwait(true);
            if (!supportReply)
            {
                Log.WriteLine(Log.Level.Exception, $"Property not supported: {key}");
                return false;
            }

            var infoResults = await task.GetPropertyInfo(key).ConfigureAwait(true);
            if (infoResults.Result.IsError)
            {
                Log.WriteLine(Log.Level.Exception, $"Error getting property: {key}");
                infoResults.Result.HandleError(task, guiContext);
                return false;
            }

            return infoResults.Info.writable;
        }


        private static async Task SetProperty(ManagedTask task, string key,
            object val, System.Threading.SynchronizationContext guiContext)
        {
            var result = await task.SetPropertyValue(key, val).ConfigureAwait(true);
            if (result.IsError)
            {
                Log.WriteLine(Log.Level.Exception, $"Error setting: {key} = {val}");
                result.HandleError(task, guiContext);
            }
        }

        /// <summary>
        /// Returns null when the value read fails, which makes ApplyPreset skip that key.
        /// </summary>
        private static async Task<Type> GetType(ManagedTask task, string key, System.Threading.SynchronizationContext guiContext)
        {
            var valResult = await task.GetPropertyValue<object>(key).ConfigureAwait(true);
            if (valResult.Result.IsError)
            {
                Log.WriteLine(Log.Level.Exception, $"Error getting property: {key}");
                valResult.Result.HandleError(task, guiContext);
                return null;
            }

            // get the type of the valResult value
            return valResult.Value.GetType();
        }
    }
}
