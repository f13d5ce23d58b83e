using System;
using System.IO;
using System.Runtime.Serialization;

namespace BELLATIA.Common.Helpers
{
    /// <summary>
    /// Stores a T as a DataContract file; the new() constraint lets a missing file be replaced by a
    /// default instance.
    /// </summary>
    public static class ObjectSerializer<T> where T : new()
    {
        /// <summary>
        /// save a serialized object to disk or getout
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T SafeDeserializeFile(string path)
        {
            // A missing file is written out with default values first, so the read below always
            // has a file to open.
            if (!File.Exists(path))
            {
                SerializeObject(new T(), path, false);
            }
            return ReadFile(path);
        }

        /// <summary>
        /// Serializes an object to disk
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="path"></param>
        /// <param name="directoryMade"></param>
        /// <returns></returns>
        public static void SerializeObject(T obj, string path, bool directoryMade = false)
        {
            // FileMode.Create truncates an existing file, so a failed write can leave the old
            // contents lost.
            try
            {
                using (var fs = new FileStream(path, FileMode.Create))
                {
                    new DataContractSerializer(typeof(T)).WriteObject(fs, obj);
                    fs.Close();
                }
            }
            /*
             * IA6 in Vista/Win7 would get an UnauthorizedAccessException trying to save to the
             * local app data folder if it was never created before with the correct ownership.
             * So if the entire Interact directory does not exist before writing the file, we will
             * create it here.
             * the DirectoryNotFoundException is never thrown by mscorlib.dll when trying to create
             * a parent folder when an inheriting directory does not exist, but it we will catch it
             * just in case someone else might have a use for this function. 
            */
            catch (DirectoryNotFoundException e)
            {
                //try to create the directory in case it does not exist,
                // then trys to write to it again before getting out
                if (!directoryMade)
                {
                    // Only the shared program data folder is created, so this retry helps only
                    // when path lies inside that folder.
                    Directory.CreateDirectory(PathConstants.ProgramdataDirectory);
                    // The true flag limits this to one retry; a second failure is rethrown below
                    // instead of recursing again.
                    SerializeObject(obj, path, true);
                }
                else
                {
                    throw new DirectoryNotFoundException(
                        $"Error creating {path} : directory creation failed.", e);
                }
            }
        }

        /// <summary>
        /// Attempts to deserialize an object to the specified path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static T ReadFile(string path)
        {
            // Both missing-file cases are rethrown as FileNotFoundException with the path, so
            // callers need to catch only one type.
            try
            {
                using (var fs = new FileStream(path, FileMode.Open))
                {
                    return (T)new DataContractSerializer(typeof(T)).ReadObject(fs);
                }
            }
            catch (DirectoryNotFoundException e)
            {
                throw new FileNotFoundException(
                    $"Error opening {path} : no directory for the list file found.", e);
            }
            catch (FileNotFoundException e)
            {
                throw new FileNotFoundException(
                    $"Error opening {path} : no list file found.", e);
            }
        }
    }
}
