/*
 * Media selection method: None is 0, the default, then Source and Media.
 */
namespace JalvaRex.DataTypes
{
    public enum MediaSelectionMethod
    {
        None,
        Source,
        Media
    }
}
