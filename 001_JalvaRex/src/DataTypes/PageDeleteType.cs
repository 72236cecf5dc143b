/*
 * Page delete choices: image and thumbnail together (0, the default) or thumbnail only.
 */
namespace JalvaRex.DataTypes
{
    public enum PageDeleteType
    {
        DeleteImageAndThumbnail,
        DeleteThumbnail
    }
}
