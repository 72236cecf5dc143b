/*
 * Gives the localized display name of the two RenderingIntent values, absolute and adjusted white
 * point; any other value is logged as an error and shown by its enum name.
 */
using CtxLog;
using JalvaRex.DataTypes;
using Properties = JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class RenderingIntentExtensions
    {
        public static string Text(this RenderingIntent renderingIntent)
        {
            switch (renderingIntent)
            {
                case RenderingIntent.AbsoluteWhitePoint:
                    return Properties.Resources.RenderingIntent_AbsoluteWhitePoint;
                case RenderingIntent.AdjustedWhitePoint:
                    return Properties.Resources.RenderingIntent_AdjustedWhitePoint;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown rendering intent: {0}", renderingIntent));
                    return renderingIntent.ToString();
            }
        }
    }
}
