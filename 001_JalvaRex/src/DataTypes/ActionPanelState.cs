/*
 * Five action panel states: file, plus direct or preview e-mail and print.
 */
namespace JalvaRex.DataTypes
{
    public enum ActionPanelState
    {
        File,
        DirectEmail,
        PreviewEmail,
        DirectPrint,
        PreviewPrint
    }
}
