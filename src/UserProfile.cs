/*
 * A profile record saved by GameConfigFile, holding its name, its last savegame and its saved file
 * names. SavedFiles starts as an empty list, so it can be enumerated at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player profile defined for saving
/// </summary>
[System.Serializable]
public class UserProfile
{
    public UserProfile()
    {
        SavedFiles = new LinkedList<string>();
    }

    public string Name;
    public string LastSavegame;
    public LinkedList<string> SavedFiles;
} // UserProfile
