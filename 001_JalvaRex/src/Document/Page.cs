/*
 * Represents one scanned page by its image and thumbnail file paths and formats. It fills task
 * engine target options so a scan writes both files, and deletes them on request. It also loads
 * the thumbnail lazily into a cached WPF image, which deletion resets.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GS.Logic.IO.FileSystem;
using GS.Logic.TaskWrapper;
using GS.Logic.TaskWrapper.File;
using GS.Logic.TaskWrapper.TaskEngine;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;

namespace JalvaRex.Document;

public class Page
{
    private ImageSource? cachedThumbnail = null;

    public string? Image { get; set; }
    public string? Thumbnail { get; set; }
    public int ID { get; set; }
    public FileType ImageFileType { get; set; }
    public FileType ThumbnailFileType { get; set; }

    /// <summary>
    /// Cuts the thumbnail path at ".thumb.", so "3.png.thumb.1.png" becomes "3.png". Substring
    /// throws if the marker is absent.
    /// </summary>
    private string ThumbnailBeforeRename
    {
        get
        {
            return Thumbnail!.Substring(0, Thumbnail!.IndexOf(".thumb.", StringComparison.OrdinalIgnoreCase));
        }
    }

    public void DeleteFiles(PageDeleteType deleteType)
    {
        // The image is removed only for DeleteImageAndThumbnail; the thumbnail is always removed.
        if (deleteType == PageDeleteType.DeleteImageAndThumbnail)
            FileUtility.DeleteFile(Image!);

        FileUtility.DeleteFile(Thumbnail!);
        cachedThumbnail = null;
    }

    public ImageSource? CachedThumbnail
    {
        get
        {
            if (cachedThumbnail == null && Thumbnail != null)
            {
                BitmapImage source = new();
                source.BeginInit();
                // The image cache is bypassed and the file is read fully at EndInit. A rewritten
                // file at the same path is therefore reread, and the file is not kept open, so it
                // can be deleted later.
                source.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                source.CacheOption = BitmapCacheOption.OnLoad;
                source.UriSource = new Uri(Thumbnail);
                source.EndInit();
                cachedThumbnail = source;
            }

            return cachedThumbnail;
        }
    }

    public void FillTargetOptions(ref TaskEngine.TargetOptions options, bool remote)
    {
        options.file1.baseOptions.outputPath = Image!;
        options.file1.fileFormat = ImageFileType.TaskValue();

        if (!string.IsNullOrEmpty(Thumbnail))
            FillThumbnailOptions(ref options.thumbnail, remote);
    }

    public void FillThumbnailOptions(ref ThumbnailWriterOptions options, bool remote)
    {
        options.enabled = true;
        // The thumbnail writer gets the path cut at ".thumb.", not the final thumbnail path.
        options.file.baseOptions.outputPath = ThumbnailBeforeRename;
        options.file.fileFormat = ThumbnailFileType.TaskValue();

        // Remote thumbnails are capped at width 2000. Local ones are capped at twice the panel
        // width, e.g. 600 for a panel 300 wide.
        if (remote)
            options.maxWidth = 2000;
        else
            options.maxWidth = (int)(2 * ResourceHelper.DocumentPanelWidth);
    }
}
