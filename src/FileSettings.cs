/*
 * Holds settings as named sections, each a NameValueCollection that maps keys to one or more
 * values, and can tell whether a file on disk is in a bracketed section text form.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using UnityEngine;

[System.Serializable]
public class FileSettings
{
    public bool IsEncoded;
    public Dictionary<string, NameValueCollection> Settings;

    public FileSettings()
    {
        Settings = new Dictionary<string, NameValueCollection>();
    }

    public NameValueCollection GetSectionSettings(string name)
    {
        // Throws KeyNotFoundException when no section has that name.
        return Settings[name];
    }

    public static bool IsFileSerialized(string path)
    {
        // Only the first line is read: a leading "[" marks a section-header text file and returns
        // false; anything else, including an empty file, returns true.
        bool fileIsSerialized = true;
        FileStream fileStream = new FileStream(path, FileMode.Open);
        StreamReader configReader = new StreamReader(fileStream);

        string firstLine = configReader.ReadLine();
        if (firstLine != null)
        {
            if (firstLine.StartsWith("["))
            {
                fileIsSerialized = false;
            }
        }
        configReader.Close();
        fileStream.Close();
        return fileIsSerialized;
    }

} // FileSettings
