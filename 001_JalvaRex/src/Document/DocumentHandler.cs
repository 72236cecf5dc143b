/*
 * Manages the pages of a tracked or multi-page scan session, each backed by an image file and a
 * thumbnail file in a per-session temporary folder. Setting Mode discards the current pages,
 * resets the ID counter and switches to a fresh working folder. Add numbers each page, trims older
 * ones by mode and names their files through SetFileInfo. GenerateFileList and FillSourceOptions
 * hand the surviving images to the task engine as a text list and clear UnsavedPages. Close asks
 * the user to confirm, then switches Mode off and broadcasts the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using CtxLog;
using GS.Logic.IO.FileSystem;
using GS.Logic.TaskWrapper.File.Pdf;
using GS.Logic.TaskWrapper.TaskEngine;
using JalvaRex.DataTypes;
using Enums = JalvaRex.DataTypes.Enums;
using JalvaRex.Dialogs;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using JalvaRex.State;

namespace JalvaRex.Document;

public class DocumentHandler
{
    private string? internalWorkingDirectory = null;
    /// <summary>
    /// Shared counter for page IDs and for set list file names; reset to 0 on each mode change.
    /// </summary>
    private int currentId = 0;
    private const int maxTracked = 10;

    /// <summary>
    /// Changing the folder removes the old one before creating the new one. A case-insensitive
    /// match with the current path is a no-op, so that folder's files survive.
    /// </summary>
    public string? WorkingDirectory
    {
        get => internalWorkingDirectory;
        set
        {
            if (string.Equals(internalWorkingDirectory, value, StringComparison.OrdinalIgnoreCase))
                return;

            FileUtility.RemoveFolder(internalWorkingDirectory!, true);
            internalWorkingDirectory = value;
            FileUtility.CreateFolder(internalWorkingDirectory!, true);
        }
    }

    public List<Page> Pages { get; private set; } = [];
    public bool UnsavedPages { get; private set; }

    private DocumentMode internalMode = DocumentMode.Off;
    public DocumentMode Mode
    {
        get => internalMode;
        set
        {
            if (internalMode == value)
                return;

            // Leaving Track deletes only thumbnails and keeps the image files; leaving other modes
            // deletes both. UnsavedPages is reset afterwards because RemoveAll sets it.
            RemoveAll(internalMode == DocumentMode.Track ? PageDeleteType.DeleteThumbnail : PageDeleteType.DeleteImageAndThumbnail);
            internalMode = value;
            currentId = 0;
            UnsavedPages = false;

            switch (internalMode)
            {
                case DocumentMode.Off:
                    WorkingDirectory = null;
                    break;
                case DocumentMode.Track:
                case DocumentMode.TrackLatest:
                case DocumentMode.Multipage:
                    // Each session gets its own folder under the temp path, named "Set_" plus a
                    // GUID written as 32 digits without hyphens.
                    WorkingDirectory = Path.Combine(PathHelper.GetTempPath(true), string.Format("Set_{0:N}", Guid.NewGuid()));
                    break;
                default:
                    Log.WriteLine(Log.Level.Normal, string.Format("Unsupported mode: {0}", internalMode), nameof(Mode));
                    WorkingDirectory = null;
                    break;
            }
        }
    }

    public Page Add(FileType imageFileType, FileType thumbnailFileType, string? imageFilePath = null)
    {
        // The ID is bumped before use, so the first page after a mode change has ID 1.
        currentId++;
        Page page = new() { ID = currentId };

        switch (Mode)
        {
            case DocumentMode.Track:
                // Trimming happens before the new page is added, so the list settles at maxTracked
                // + 1. With 11 pages, 1 is removed and the new page brings the count back to 11.
                // Only the removed pages' thumbnails are deleted.
                RemoveFirstIn(Math.Max(0, Pages.Count - maxTracked), PageDeleteType.DeleteThumbnail);
                break;
            case DocumentMode.TrackLatest:
                // TrackLatest keeps only the newest page, deleting both files of the previous
                // ones.
                RemoveAll(PageDeleteType.DeleteImageAndThumbnail);
                break;
        }

        Pages.Add(page);
        SetFileInfo(page, imageFileType, thumbnailFileType, imageFilePath);
        UnsavedPages = true;
        return page;
    }

    public void SetFileInfo(Page page, FileType imageFileType, FileType thumbnailFileType, string? imageFilePath = null)
    {
        if (page == null)
        {
            Log.WriteLine(Log.Level.Normal, "page == null", nameof(SetFileInfo));
            return;
        }

        // Files are named from the ID. Page 3 with a ".png" extension gets "3.png", and its
        // thumbnail gets "3.png.thumb.1" plus the thumbnail extension. A given imageFilePath
        // replaces only the image path.
        string name = string.Format("{0}{1}", page.ID, imageFileType.Extension());
        page.Image = imageFilePath ?? Path.Combine(WorkingDirectory!, name);
        page.Thumbnail = Path.Combine(WorkingDirectory!, name + ".thumb.1" + thumbnailFileType.Extension());
        page.ImageFileType = imageFileType;
        page.ThumbnailFileType = thumbnailFileType;
        UnsavedPages = true;
    }

    public void Remove(int id, PageDeleteType deleteType)
    {
        foreach (Page page in Pages.Where(x => x.ID == id))
            page.DeleteFiles(deleteType);

        // Builds a new list rather than mutating, so a caller holding the old Pages list sees it
        // unchanged.
        Pages = [.. Pages.Where(x => x.ID != id)];
        UnsavedPages = true;
    }

    public void Remove(string file, PageDeleteType deleteType)
    {
        foreach (Page page in Pages.Where(x => x.Image == file || x.Thumbnail == file))
            page.DeleteFiles(deleteType);

        Pages = [.. Pages.Where(x => x.Image != file && x.Thumbnail != file)];
        UnsavedPages = true;
    }

    private void RemoveAll(PageDeleteType deleteType)
    {
        foreach (Page page in Pages)
            page.DeleteFiles(deleteType);

        Pages.Clear();
        UnsavedPages = true;
    }

    private void RemoveFirstIn(int count, PageDeleteType deleteType)
    {
        if (count <= 0)
            return;

        foreach (Page page in Pages.Take(count))
            page.DeleteFiles(deleteType);

        Pages = [.. Pages.Skip(count)];
        UnsavedPages = true;
    }

    public void RemoveCurrent(PageDeleteType deleteType)
    {
        Remove(currentId, deleteType);
    }

    /// <summary>
    /// Exact, case-sensitive match on either path; returns null if nothing matches.
    /// </summary>
    public Page? Find(string file)
    {
        return Pages.FirstOrDefault(x => x.Image == file || x.Thumbnail == file);
    }

    public void Change(IList<Page>? pages)
    {
        // Only the list changes; no page files are deleted here.
        if (pages == null)
            Pages.Clear();
        else
            Pages = [.. pages];

        UnsavedPages = true;
    }

    public string GenerateFileList()
    {
        // Only images that exist on disk are written, one path per line.
        List<string> images = [.. Pages.Select(x => x.Image).Where(x => File.Exists(x))];

        string outputPath = Path.Combine(WorkingDirectory!, string.Format("Set_{0}.set", currentId));
        // Incrementing here gives the next list file a new name, and the next page ID moves on as
        // well. With currentId 4, the file is "Set_4.set" and the next Add gets ID 6.
        currentId++;
        File.WriteAllLines(outputPath, images!);
        return outputPath;
    }

    public void FillSourceOptions(ref TaskEngine.SourceOptions options)
    {
        options.source = TaskEngine.TransferSourceType.File;
        options.fileOptions.format = GS.Logic.TaskWrapper.File.FileFormatType.Text;
        options.fileOptions.pathOptions.inputPath = GenerateFileList();
        UnsavedPages = false;
    }

    public bool Close(object sender, SharedState state)
    {
        if (state == null)
        {
            Log.WriteLine(Log.Level.Normal, "page == null", nameof(Close));
            return false;
        }

        // File and Email outputs confirm closing the multipage set, and Printer confirms closing
        // the collate set. Declining returns false with the state untouched. Other outputs are
        // logged and closed without asking.
        switch (state.Settings.Scan.Output)
        {
            case OutputType.File:
            case OutputType.Email:
                if (UnsavedChangesDialog.ShowCloseMultipage(state) != MessageBoxResult.OK)
                    return false;
                break;
            case OutputType.Printer:
                if (UnsavedChangesDialog.ShowCloseCollate(state) != MessageBoxResult.OK)
                    return false;
                break;
            default:
                Log.WriteLine(Log.Level.Normal, string.Format("Unsupported output: {0}", state.Settings.Scan.Output), nameof(Close));
                break;
        }

        // Switching Mode off deletes the pages and the working folder before the multipage setting
        // is cleared and the update and close events are sent.
        state.DocumentHandler.Mode = DocumentMode.Off;
        state.Settings.Scan.Scan.Multipage = false;
        state.Update.SendSettingsUpdated(Enums.UpdateType.ScanSetup, Resources.MultipagePanel_MultiPageLabel ?? "", state.Settings.Scan.Scan.Multipage.OnOffText());
        state.Events.SendCloseScanPressed(sender);
        return true;
    }
}
