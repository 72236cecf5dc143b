// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.File.Pdf): not the real one.
namespace GS.Logic.TaskWrapper.File.Pdf
{
  public struct PdfWriterOptions
  {
    public PdfVersion version;
    public JpegWriterOptions jpgOptions;
  }
}
