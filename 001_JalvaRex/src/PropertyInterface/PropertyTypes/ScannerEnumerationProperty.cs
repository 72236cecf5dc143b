/*
 * Narrows a scanner model enumeration to the models accepted here, replacing the base ignore list
 * with a per-model check. Each hardcoded name is parsed to a model. Factory entries stay only when
 * the factory add-on flag is set, the listed models always stay, and any other model is logged and
 * removed.
 */
using System.Collections.Generic;
using System.Linq;
using CtxLog;
using GS.Logic.TaskWrapper;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.PropertyInterface.ResultTypes;
using JalvaRex.State;

namespace JalvaRex.PropertyInterface.PropertyTypes
{
    public class ScannerEnumerationProperty : EnumerationProperty<string>
    {

        public ScannerEnumerationProperty(ManagedTask task, Events events, string tag) : base(task, events, tag)
        {
        }

        protected override void RemoveIgnored(EnumerationResult<string> enumeration)
        {
            if (enumeration == null)
                return;

            // ToList takes a snapshot first, because Remove changes the Hardcoded list being
            // filtered.
            var modelsToIgnore = enumeration.Hardcoded.Where(x => !IsSupported(x)).ToList();
            enumeration.Remove(modelsToIgnore);
        }

        private bool IsSupported(string name)
        {
            var model = name.ParseScannerModel();
            switch (model)
            {
                case ScannerModel.Factory:
                    return PathHelper.HasFactoryAddon.Value;
                case ScannerModel.Pro:
                case ScannerModel.ProPlus:
                case ScannerModel.XL:
                case ScannerModel.XLPlus:
                case ScannerModel.SCExpress:
                case ScannerModel.SG:
                case ScannerModel.SCMfp:
                case ScannerModel.Demo:
                    return true;
                default:
                    Log.WriteLine(Log.Level.Warning, $"Unknown model: {model}");
                    return false;
            }
        }
    }
}
