/*
 * Keeps the list of user profiles and writes them into a FileSettings. One "Profiles" section
 * names the current profile and all profiles; then each profile gets its own section listing its
 * last savegame and its saved files. GetUserProfile looks up a profile by exact name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GameConfigFile 
{
    public LinkedList<UserProfile> UserProfiles;

    public GameConfigFile()
    {
        UserProfiles = new LinkedList<UserProfile>();
    }

    /// <summary>
    /// configFile.Settings must not yet hold "Profiles" or any profile's name, because
    /// Dictionary.Add throws on a duplicate key; two profiles with the same name also throw.
    /// </summary>
    public void SaveSettings(FileSettings configFile)
    {
        if (configFile == null) { return; }

        System.Collections.Specialized.NameValueCollection settings = new System.Collections.Specialized.NameValueCollection();

        settings.Set("LastProfile", Singleton<SaveGameManager>.Instance.CurrentProfile);
        foreach (UserProfile profile in UserProfiles)
        {
            // Add keeps every name under the one key, so the section holds a list of PlayerProfile
            // values, while Set above stores a single LastProfile.
            settings.Add("PlayerProfile", profile.Name);
        }
        configFile.Settings.Add("Profiles", settings);

        settings = new System.Collections.Specialized.NameValueCollection();

        foreach (UserProfile profile in UserProfiles)
        {
            settings.Set("LastSavegame", profile.LastSavegame);
            foreach(string file in profile.SavedFiles)
            {
                settings.Add("SavegameFile", file);
            }
            configFile.Settings.Add(profile.Name, settings);
            // A fresh collection for each profile keeps each section's values apart.
            settings = new System.Collections.Specialized.NameValueCollection();
        }
    }

    /// <summary>
    /// Writes the same layout as bracketed text lines, with profile sections listing only their
    /// savegame files.
    /// </summary>
    [System.Obsolete("Method obsolete, use SaveSettings instead.")]
    public void SaveToFile(StreamWriter configWriter)
    {
        configWriter.WriteLine("[Profiles]");
        configWriter.WriteLine("LastProfile=" + Singleton<SaveGameManager>.Instance.CurrentProfile);
        foreach (UserProfile profile in UserProfiles)
        {
            configWriter.WriteLine("PlayerProfile=" + profile.Name);
        }

        foreach (UserProfile profile in UserProfiles)
        {
            configWriter.WriteLine("[" + profile.Name + "]");
            foreach (String savegame in profile.SavedFiles)
            {
                configWriter.WriteLine("SavegameFile=" + savegame);
            }
        }
    }

    public UserProfile GetUserProfile(string profileName)
    {
        foreach (UserProfile profile in UserProfiles)
        {
            // An exact, case-sensitive match: the first profile with that name wins, and null is
            // returned when none matches.
            if (profile.Name == profileName)
            {
                return profile;
            }
        }
        return null;
    }

} // GameConfigFile
