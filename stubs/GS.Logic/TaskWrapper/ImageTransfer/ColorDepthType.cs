// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.ImageTransfer): not the real one.
// One enum holds both the names the option structs take (Bgr32, Gray8, Indexed32, Bw1) and the names
// a file description gives (Bitmap_1bit … Color_RGB); each pair of names means the same depth.
namespace GS.Logic.TaskWrapper.ImageTransfer
{
  public enum ColorDepthType
  {
    Bgr32,
    Gray8,
    Indexed32,
    Bw1,
    Bitmap_1bit,
    Bitmap_8bit,
    Grayscale,
    Color_Indexed,
    Color_24bit,
    Color_RGB
  }
}
