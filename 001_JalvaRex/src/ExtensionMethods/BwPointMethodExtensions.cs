/*
 * Maps a BwPointMethod value to its display text from the project resources. A value the switch
 * does not handle is logged as an error and returned as its enum name.
 */
using JalvaRex.DataTypes;

namespace JalvaRex.ExtensionMethods
{
    public static class BwPointMethodExtensions
    {
        public static string Text(this BwPointMethod method)
        {
            switch (method)
            {
                case BwPointMethod.Manual: return Properties.Resources.BwPointMethod_Manual;
                case BwPointMethod.Auto: return Properties.Resources.BwPointMethod_Auto;
            }

            CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Unknown method: {method}");
            return method.ToString();
        }
    }
}
