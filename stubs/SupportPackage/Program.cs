// Stand-in for the maker's support tool (SupportPackage.exe): not the real one. Called by the
// desktop program (ServicePackageHelper.Export) as
//   SupportPackage "<template .xml>" "<output .zip>"
// it reads the template and writes the zip with the files and folders the template lists:
//   <SupportPackage>
//     <Folder SpecialFolder="LocalApplicationData" Path="Brand/Product/XML/System" />
//     <File SpecialFolder="LocalApplicationData" Path="Brand/Product/JalvaRex.log" />
//   </SupportPackage>
// SpecialFolder names an Environment.SpecialFolder resolved on the machine it runs on; Path is
// relative to it and is also the entry's name in the zip (a folder's files go under it, with its
// subfolders). Items that do not exist are skipped. Exit code 0 on success, 1 with a message on
// stderr on bad arguments or an unreadable template.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Linq;

namespace SupportPackage
{
  internal static class Program
  {
    private static int Main(string[] args)
    {
      if (args.Length != 2)
      {
        Console.Error.WriteLine("Usage: SupportPackage <template .xml> <output .zip>");
        return 1;
      }

      List<(string Source, string Name, bool IsFolder)> items;
      try
      {
        items = ReadTemplate(args[0]);
      }
      catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is XmlException || exception is ArgumentException)
      {
        Console.Error.WriteLine($"Template {args[0]} not read: {exception.Message}");
        return 1;
      }

      using (var archive = new ZipArchive(new FileStream(args[1], FileMode.Create), ZipArchiveMode.Create))
      {
        foreach (var item in items)
        {
          if (item.IsFolder && Directory.Exists(item.Source))
          {
            foreach (var file in Directory.EnumerateFiles(item.Source, "*", SearchOption.AllDirectories))
            {
              AddFile(archive, file, item.Name + "/" + Path.GetRelativePath(item.Source, file).Replace('\\', '/'));
            }
          }
          else if (!item.IsFolder && File.Exists(item.Source))
          {
            AddFile(archive, item.Source, item.Name);
          }
        }
      }

      return 0;
    }

    /// <summary>
    /// Each Folder and File element gives its source path on this machine and its name in the zip.
    /// </summary>
    private static List<(string Source, string Name, bool IsFolder)> ReadTemplate(string path)
    {
      var items = new List<(string Source, string Name, bool IsFolder)>();
      foreach (var element in XDocument.Load(path).Root.Elements())
      {
        if (element.Name != "Folder" && element.Name != "File")
        {
          throw new XmlException($"Unknown element {element.Name}.");
        }

        var relative = (string)element.Attribute("Path") ?? throw new XmlException($"{element.Name} without Path.");
        var special = Enum.Parse<Environment.SpecialFolder>((string)element.Attribute("SpecialFolder") ?? throw new XmlException($"{element.Name} without SpecialFolder."));
        var name = relative.Replace('\\', '/').Trim('/');
        items.Add((Path.Combine(Environment.GetFolderPath(special), name), name, element.Name == "Folder"));
      }

      return items;
    }

    /// <summary>
    /// Opened with shared access so that files the program or its web remote are still writing
    /// (their logs) can be read.
    /// </summary>
    private static void AddFile(ZipArchive archive, string file, string name)
    {
      using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
      using (var target = archive.CreateEntry(name).Open())
      {
        source.CopyTo(target);
      }
    }
  }
}
