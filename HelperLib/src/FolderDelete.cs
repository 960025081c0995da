/*
 * Deletes a folder and everything in it, depth first. The files of each folder go first, then its
 * subfolders by recursion, and last the folder itself once it is empty. A path that does not exist
 * is left alone without error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;  
namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class FolderDelete
    {
        public static void DeleteFolder(string CurrentFilePath)
        {     
            if (Directory.Exists(CurrentFilePath))//如果存在这个文件夹删除之
            {
                List<string> FilesPath = Directory.GetFiles(CurrentFilePath).ToList();
                List<string> FolderPath = Directory.GetDirectories(CurrentFilePath).ToList();
                for (int i = 0; i < FilesPath.Count(); i++)
                {
                    string ss = FilesPath.ElementAt(i);
                    // Each entry is tested again, so a directory path is recursed into and any
                    // other path is deleted as a file.
                    if (Directory.Exists(ss))
                    {
                        DeleteFolder(ss);
                    }
                    else
                    {
                        File.Delete(ss);
                    }
                }
                for (int i = 0; i < FolderPath.Count(); i++)
                {
                    string ss = FolderPath.ElementAt(i);
                    if (Directory.Exists(ss))
                    {
                        DeleteFolder(ss);
                    }
                    else
                    {
                        File.Delete(ss);
                    }
                }                
                // Directory.Delete is not recursive here. It succeeds because everything inside
                // was removed above. Any exception from a delete propagates, with the earlier
                // deletions already done.
                Directory.Delete(CurrentFilePath);//删除已经为空文件夹
            } 
        }
    }
}
