/*
 * Stores the game configuration and savegames as sectioned key=value files under a per-user folder
 * and tracks which numbered savegame files belong to each player profile. Start builds
 * SaveFolderPath. It then writes a default config when the folder or config file is missing, or
 * parses the existing one through LoadConfigSettings to fill GameConfig's profiles and pick
 * CurrentSavegame. SelectSavegameName picks a numbered file name and records it on the current
 * profile before SaveGameToFile and CreateDefaultConfigFile write. The private usePlainText field,
 * set just before each write, chooses between plain lines and one Base64 BinaryFormatter string
 * per line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO; 

public class SaveGameManager : Singleton<SaveGameManager>
{
	/// <summary>
	/// Format switch read by SaveFileSettings. Callers set it from UsePlainTextSavegame or
	/// UsePlainTextConfig right before writing, so a direct SaveFileSettings call uses whichever
	/// value was set last.
	/// </summary>
	private bool usePlainText;
	private IEnvironment environment;
	private IManagerFactory mgrFactory;
	
	/// <summary>
	/// The propper path for the savegame files
	/// </summary>
	public string SaveFolder;
	
    /// <summary>
    /// Name of the game configuration file.
    /// </summary>
	public string GameConfigName = "GameConfig.cfg";
	
    /// <summary>
    /// Current profile.
    /// </summary>
	public string CurrentProfile;
	
    /// <summary>
    /// Name for the current saved game.
    /// </summary>
	public string CurrentSavegame;
	/** Option values **/
    /// <summary>
    /// If true the configuration file will use a plain text and could be read by a normal txt editor.
    /// </summary>
	[LeftSideBool]
    public bool UsePlainTextConfig = true;
	
    /// <summary>
    /// If true the savegame file will use a plain text and could be read by a normal txt editor.
    /// </summary>
	[LeftSideBool]
    public bool UsePlainTextSavegame = true;

	/// <summary>
	/// Prefix of the savegame files, relative to the save folder.
	/// </summary>
	public string SaveFilePrefix = "Savegames/savegame";
	
    /// <summary>
    /// Filename of the extension for the savegame.
    /// </summary>
	public string SaveFileExtension = ".svg";
	
    /// <summary>
    /// Reference to the game configuration settings.
    /// </summary>
	[HideInInspector]
    public FileSettings GameConfigSettings;

    /// <summary>
    /// Reference to the current savegame's settings.
    /// </summary>
    [HideInInspector]
    public FileSettings CurrentSavegameSettings;

    /// <summary>
    /// Path for the local Application Data Folder
    /// </summary>
    public string LocalPath;

    /// <summary>
    /// Path for Game Savegame Files.
    /// </summary>
    public string SaveFolderPath;
	
	/// <summary>
	/// Game configuration file instance.
	/// </summary>
	[HideInInspector]
	public GameConfigFile GameConfig;
	
	/// <summary>
	/// Initialize savegame data.
	/// Loads the current existent configuration and savegame settings, creates them initially if they don't.
	/// </summary>
	void Start()
    {
		usePlainText = true;
		mgrFactory = Singleton<IManagerFactory>.Instance;
		environment = mgrFactory.Environment;
		
		// An empty SaveFolder becomes "<company>/<product>/" from the environment, and that is
		// appended to LocalPath below.
		if (SaveFolder == string.Empty)
		{
			SaveFolder = environment.companyName + "/" + environment.productName + "/";
		}
		
		LocalPath = environment.LocalPath;
		SaveFolderPath = LocalPath + SaveFolder;
		
		if (CurrentProfile == string.Empty)
			CurrentProfile = "Jugador";
		
		if (GameConfigName == string.Empty)
			GameConfigName = "GameConfig.cfg";
		
		// Replaces any inspector value, so savegames are named after the profile:
		// "Savegames/Jugador" gives files "Savegames/Jugador1.svg", "Savegames/Jugador2.svg" and
		// so on.
		SaveFilePrefix = "Savegames/" + CurrentProfile;
		
		// GameConfig must exist before CreateDefaultConfigFile or LoadConfigSettings, because both
		// add profiles to it.
		GameConfig = new GameConfigFile();
        if (!Directory.Exists(SaveFolderPath))
        {
			Directory.CreateDirectory(SaveFolderPath);
			
			// Creates the folder part of the prefix, e.g. "Savegames" from "Savegames/Jugador".
			// The > 0 test skips a prefix with no separator or one at index 0.
			if ( SaveFilePrefix.LastIndexOf("/") > 0 )
			{
				string prefixFolder = SaveFilePrefix.Substring(0, SaveFilePrefix.LastIndexOf("/"));
				Directory.CreateDirectory(SaveFolderPath + prefixFolder);					
			}
			else if ( SaveFilePrefix.LastIndexOf( "\\" ) > 0 )
			{
				string prefixFolder = SaveFilePrefix.Substring(0, SaveFilePrefix.LastIndexOf("\\"));
				Directory.CreateDirectory(SaveFolderPath + prefixFolder);					
			}
			
			// A new folder cannot hold a config yet, so a default one is written right away.
			CreateDefaultConfigFile();
		}
		else if (File.Exists(SaveFolderPath + GameConfigName))
		{
			LoadConfigSettings();
		}
		else
		{
			CreateDefaultConfigFile();
		}
    }
	
    /// <summary>
    /// Saves a settings file with the given name and profile.
    /// </summary>
    /// <param name="savegame">Savegame.</param>
    /// <param name="overwrite">If true the current savegame will be overwritten.</param>
    public void SaveGameToFile(FileSettings savegame, bool overwrite = true)
    {
        // Silently does nothing for an empty profile name or null data.
        if (CurrentProfile == string.Empty || savegame == null)
            return;

        // With overwrite true the current name is kept unless it is empty. With false, an existing
        // current file moves on to the first free number, e.g. Jugador1.svg existing gives
        // Jugador2.svg. Only the savegame file is written here, and the profile list updated by
        // this call stays in GameConfig in memory.
        SelectSavegameName(overwrite);

        usePlainText = UsePlainTextSavegame;

        // The savegames subfolder may be missing when the save folder already existed at Start.
        Directory.CreateDirectory(Path.GetDirectoryName(SaveFolderPath + CurrentSavegame));

        // FileMode.Create truncates an existing file, so the slot's previous contents are
        // replaced.
        SaveFileSettings(savegame, SaveFolderPath + CurrentSavegame, FileMode.Create);
    }

    /// <summary>
    /// Writes each section as a "[Name]" line followed by one "key=value" line per key. When
    /// usePlainText is false, each such line is serialized by BinaryFormatter and Base64-encoded,
    /// so every record still sits on one text line for LoadFileSettingsFromFile to decode. A key
    /// with several values gets one line per value.
    /// </summary>
    public void SaveFileSettings(FileSettings fileSettings, string Path, FileMode fileMode = FileMode.Create)
    {        
        FileStream fsOut = new FileStream(Path, fileMode);
        if (!fsOut.CanWrite)
        {
            fsOut.Close();
            return;
        }

        StreamWriter sw = new StreamWriter(fsOut);

        foreach (KeyValuePair<string, NameValueCollection> section in fileSettings.Settings)
        {
            NameValueCollection nvc = section.Value;

            if (usePlainText)
            {
                sw.WriteLine("[" + section.Key + "]");

                string[] keys = nvc.AllKeys;
                for (int i = 0; i < keys.Length; i++)
                {
                    foreach (string value in nvc.GetValues(keys[i]))
                        sw.WriteLine(keys[i] + "=" + value);

                }
            }
            else
            {
                IFormatter formatter = new BinaryFormatter();
                MemoryStream stream = new MemoryStream();
                try
                {
                    formatter.Serialize(stream, "[" + section.Key + "]");

                    stream.Position = 0;
                    String line = Convert.ToBase64String(stream.ToArray());
                    sw.WriteLine(line);

                    string[] keys = nvc.AllKeys;
                    for (int i = 0; i < keys.Length; i++)
                    {
                        foreach (string value in nvc.GetValues(keys[i]))
                        {
                            // A new stream per value keeps each encoded line holding exactly one
                            // serialized string, which is the layout ReadSerializedString accepts.
                            stream = new MemoryStream();

                            line = keys[i] + "=" + value;

                            formatter.Serialize(stream, line);
                            stream.Position = 0;

                            line = Convert.ToBase64String(stream.ToArray());
                            sw.WriteLine(line);
                        }
                    }
                }
                finally
                {
                    stream.Close();
                }
            }
        }

        sw.Close();
        fsOut.Close();
    }
	
	/// <summary>
	/// Creates a settings file with the data saved inside the current file.
	/// </summary>
	public FileSettings LoadSavedGameFromFile()
	{
		// Returns null when the current savegame file is missing, whereas LoadFileSettingsFromFile
		// would return empty settings. On success the result is also kept in
		// CurrentSavegameSettings.
		string Path = SaveFolderPath + CurrentSavegame;
		if( !File.Exists(Path) )
		{
			return null;
		}

        CurrentSavegameSettings = LoadFileSettingsFromFile(Path);	

		return CurrentSavegameSettings;
	}

    /// <summary>
    /// Parses the format SaveFileSettings writes. When FileSettings.IsFileSerialized reports a
    /// serialized file, each line is first Base64-decoded and unpacked. A "[Name]" line then starts
    /// a section, and any other line holding '=' is split at its last '=', so "a=b=c" gives key "a=b"
    /// and value "c"; lines without one are skipped. Repeated keys accumulate values through
    /// NameValueCollection.Add. A missing file yields empty settings.
    /// </summary>
    public FileSettings LoadFileSettingsFromFile(string Path)
    {
        FileSettings tempSettings = new FileSettings();
        if (!File.Exists(Path))
        {
            return tempSettings;
        }
        bool serialized = FileSettings.IsFileSerialized(Path);

        FileStream fsIn = new FileStream(Path, FileMode.Open);
        string line = string.Empty, section = string.Empty;
        NameValueCollection nvc = new NameValueCollection();

        MemoryStream stream = null;

        StreamReader sr = new StreamReader(fsIn);
        try
        {
            line = sr.ReadLine();
            while (line != null)
            {
                if (serialized)
                {
                    try
                    {
                        byte[] b = Convert.FromBase64String(line);
                        stream = new MemoryStream(b);
                        line = ReadSerializedString(stream);
                    }
                    finally
                    {
                        stream.Close();
                    }
                }

                // A section is stored only when the next header arrives, so the collected pairs go
                // under the previous name before a new collection starts.
                if (line.StartsWith("["))
                {
                    // If new section, add the settings to savegame's collection.
                    if (section != string.Empty)
                    {
                        tempSettings.Settings.Add(section, nvc);
                        nvc = new NameValueCollection();
                    }

                    section = line.Trim(new char[] { '[', ']' });
                }
                else if (line.IndexOf('=') >= 0)
                {
                    int splitIndex = line.LastIndexOf('=');
                    string key = line.Substring(0, splitIndex);
                    string value = line.Substring(splitIndex + 1);
                    nvc.Add(key, value);
                }

                line = sr.ReadLine();
            }
        

            // Add the last section.
            if (section != string.Empty && nvc.Count > 0)
                 tempSettings.Settings.Add(section, nvc);
        }
        finally
        {
            sr.Close();
            fsIn.Close();
        }

        return tempSettings;
    }

    /// <summary>
    /// Reads a single string written by BinaryFormatter.Serialize, accepting no other record types.
    /// </summary>
    private static string ReadSerializedString(Stream input)
    {
        BinaryReader reader = new BinaryReader(input, System.Text.Encoding.UTF8);
        // Serialization header record.
        if (reader.ReadByte() != 0)
            throw new SerializationException("Unexpected serialization header.");
        // Skips the rest of the header record after its type byte.
        reader.ReadBytes(16);
        // String object record.
        if (reader.ReadByte() != 6)
            throw new SerializationException("Serialized value is not a string.");
        // Skips the object id; ReadString then reads the length-prefixed UTF-8 text.
        reader.ReadInt32();
        string value = reader.ReadString();
        // Message end record.
        if (reader.ReadByte() != 11)
            throw new SerializationException("Unexpected data after serialized string.");
        return value;
    }

    /// <summary>
    /// Checks if a savegame has been already created using the current profile.
    /// </summary>
    /// <returns>True if the file has been already created for the current profile otherwise false.</returns>
    public bool IsSavegameCreated()
    {
        // Checks the file system on each call and ignores the profile's SavedFiles list, so a
        // listed but deleted file counts as not created.
        string Path = SaveFolderPath + CurrentSavegame;
        return File.Exists(Path);
    }

	/// <summary>
	/// The the current user profile file.
	/// </summary>
	public void CreateDefaultConfigFile()
	{
		UserProfile currentProfile = new UserProfile();
		currentProfile.Name = CurrentProfile;
		
		// Registers a savegame name on the current profile, creating that profile in GameConfig if
		// needed.
		SelectSavegameName();
		
		GameConfigSettings = new FileSettings();
		// Hands the new settings to GameConfig, then writes whatever they hold to the config path
		// using the config's text mode.
		GameConfig.SaveSettings(GameConfigSettings);
		
		usePlainText = UsePlainTextConfig;
		
		SaveFileSettings(GameConfigSettings, SaveFolderPath + GameConfigName, FileMode.Create);
    }
	
	
	/// <summary>
	/// Loads the configuration settings from the configuration file.
	/// This way there's support for multiple profiles and the game knows what savegames belong to which profile.
	/// </summary>
	public void LoadConfigSettings()
	{
        // Expects a "Profiles" section with LastProfile and one or more PlayerProfile values, plus
        // one section per profile name holding LastSavegame and SavegameFile values. A profile
        // without its section or files keeps an empty file list.
        string path = SaveFolderPath + GameConfigName;
		GameConfigSettings = LoadFileSettingsFromFile(path);
		CurrentProfile = GameConfigSettings.Settings["Profiles"].Get("LastProfile");
		
		NameValueCollection nvc = GameConfigSettings.Settings["Profiles"];
		string[] profiles = nvc.GetValues("PlayerProfile");

		// Profiles already in GameConfig are kept, and only names not found are added.
		foreach(string profileName in profiles)
		{
			UserProfile profile = GameConfig.GetUserProfile(profileName);
			if (profile == null)
			{
				profile = new UserProfile();
				profile.Name = profileName;
				GameConfig.UserProfiles.AddLast(profile);
			}
		}

		// Files are appended in file order, so the first SavegameFile value becomes
		// SavedFiles.First.
		foreach (UserProfile profile in GameConfig.UserProfiles)
		{
			NameValueCollection savegames;
			if (!GameConfigSettings.Settings.TryGetValue(profile.Name, out savegames))
				continue;
			
			profile.LastSavegame = savegames.Get("LastSavegame");
						
			string[] files = savegames.GetValues("SavegameFile") ?? new string[0];
			foreach (string file in files)
			{
				profile.SavedFiles.AddLast(file);
			}
		}
		
		// For the last-used profile, a profile with no files gets a new name. Otherwise it takes
		// its LastSavegame, or its first file, which then also becomes LastSavegame. A LastProfile
		// not among the profiles leaves CurrentSavegame unchanged.
		UserProfile currentProfile = GameConfig.GetUserProfile(CurrentProfile);
		if (currentProfile != null)
		{
			if (currentProfile.SavedFiles.Count < 1)
			{
				SelectSavegameName();
			}
			else if (currentProfile.LastSavegame != string.Empty)
			{
				CurrentSavegame = currentProfile.LastSavegame;
			}
			else
			{
				CurrentSavegame = currentProfile.SavedFiles.First.Value;
				currentProfile.LastSavegame = CurrentSavegame;
			}
		}
    }
	
	/// <summary>
	/// Matches lines by their leading key and reads only plain-text configs, since it never decodes
	/// Base64 lines. A SavegameFile line attaches only to a profile declared earlier in the file,
	/// and duplicate file names are skipped.
	/// </summary>
	[Obsolete("Method obsolete, use LoadConfigSettings instead.")]
	public void LoadConfigInfo()
	{
        string path = SaveFolderPath + GameConfigName;
		FileStream fsIn = new FileStream(path, FileMode.Open);
		StreamReader sr = new StreamReader(fsIn);
		
		string line = sr.ReadLine();
		string tempSection = string.Empty;

		while (line != null)
		{
			if (line.StartsWith("["))
			{
				tempSection = line.Trim(new char[] {'[', ']'});				
			}
			else if (line.StartsWith("LastProfile"))
			{
				CurrentProfile = line.Substring(line.LastIndexOf('=') + 1);
				
				UserProfile currentProfile = GameConfig.GetUserProfile(CurrentProfile);
				if (currentProfile == null)
				{
					currentProfile = new UserProfile();
					currentProfile.Name = CurrentProfile;
					GameConfig.UserProfiles.AddLast(currentProfile);
				}
			}
			else if (line.StartsWith("PlayerProfile"))
			{
				string profileName = line.Substring(line.LastIndexOf('=') + 1);
				
				UserProfile currentProfile = GameConfig.GetUserProfile(profileName);
				if (currentProfile == null)
				{
					currentProfile = new UserProfile();
					currentProfile.Name = profileName;
					GameConfig.UserProfiles.AddLast(currentProfile);
				}
			}
			else if (line.StartsWith("SavegameFile") && tempSection != string.Empty)
			{
				string fileData = line.Substring(line.LastIndexOf('=') + 1);
				UserProfile tempProfile = GameConfig.GetUserProfile(tempSection);
				if (tempProfile != null)
				{
					LinkedListNode<string> tempNode = tempProfile.SavedFiles.Find(fileData);	
					if (tempNode == null)
					{
						tempProfile.SavedFiles.AddLast(fileData);
					}
				}
			}
				
			line = sr.ReadLine();
		}

        sr.Close();
		fsIn.Close();
		
		UserProfile currentUser = GameConfig.GetUserProfile(CurrentProfile);
		// Unlike LoadConfigSettings, this leaves a non-empty CurrentSavegame untouched.
		if (currentUser != null && CurrentSavegame == string.Empty)
		{
			if (currentUser.SavedFiles.Count > 0)
			{
				CurrentSavegame = currentUser.SavedFiles.First.Value;
			}
			else
			{
				SelectSavegameName();
			}
		}
	}
	
	/// <summary>
	/// Gets the currently selected savegame's name.
	/// </summary>
	public void SelectSavegameName(bool overwrite = false)
	{
		// A name is searched only when none is set, or when the current file exists and overwrite
		// is false. It tries 1 to 999 and takes the first missing file, e.g. Jugador1.svg and
		// Jugador2.svg existing gives Jugador3.svg. With overwrite true, index 1 is taken at once.
		// If all 999 files exist, the name stays as it was.
		if (CurrentSavegame == string.Empty || (File.Exists(SaveFolderPath + CurrentSavegame) && !overwrite))
		{
	        string filename = string.Empty;

			// While file exists, search for a new filename
	        for (int i = 1; i < 1000; i++)
	        {
	            filename = SaveFolderPath + SaveFilePrefix + i.ToString() + SaveFileExtension;
	            // If file doesn't exist return Filename path.
	            if (overwrite || !File.Exists(filename))
	            {
	                // Stored relative to SaveFolderPath; each use in this class prefixes the
	                // folder again.
	                CurrentSavegame = SaveFilePrefix + i.ToString() + SaveFileExtension;
					break;
	            }
	        }
		}
		
		UserProfile profile = GameConfig.GetUserProfile(CurrentProfile);
		if (profile == null)
		{
			profile = new UserProfile();
			profile.Name = CurrentProfile;
			profile.LastSavegame = CurrentSavegame;
			GameConfig.UserProfiles.AddLast(profile);
		}

		// New names go to the front of SavedFiles, so SavedFiles.First is the newest. In both
		// branches the name becomes LastSavegame.
		if ( profile.SavedFiles.Find(CurrentSavegame) == null )
		{
			profile.SavedFiles.AddFirst(CurrentSavegame);
			profile.LastSavegame = CurrentSavegame;
		}
		else
		{
			profile.LastSavegame = CurrentSavegame;
		}
	}

    /// <summary>
    /// Rename a user profile.
    /// </summary>
    /// <param name="profileName">Profile's name.</param>
    /// <param name="newName">The new name for the profile.</param>
    public void RenameProfile(string profileName, string newName)
    {
        // Renames only the first profile with that name, and only in memory. CurrentProfile,
        // config sections and savegame file names keep the old name.
        LinkedListNode<UserProfile> tempNode = GameConfig.UserProfiles.First;
        while (tempNode != null)
        {
            if (tempNode.Value.Name == profileName)
            {
                tempNode.Value.Name = newName;
                break;
            }

            tempNode = tempNode.Next;
        }
    }

    /// <summary>
    /// Delete the current savegame.
    /// </summary>
    public void DeleteCurrentSavegame()
    {
        // Removes only the file; CurrentSavegame and the profile's SavedFiles still list the name.
        // File.Delete does not throw when the file is already gone.
        string filename = SaveFolderPath + CurrentSavegame;
       
        File.Delete(filename);
    }

    public void ChangeProfile(string profileName, bool loadSavegameSettings = true)
    {
        if (GameConfig != null)
        {
            // An unknown profile name changes nothing.
            UserProfile profile = GameConfig.GetUserProfile(profileName);
            if (profile != null)
            {
                CurrentProfile = profile.Name;
                // Switches to the profile's latest savegame. Loading returns null when that file
                // is missing, and passing false clears the previous settings instead.
                CurrentSavegame = profile.LastSavegame;

                if (loadSavegameSettings)
                {
                    CurrentSavegameSettings = LoadSavedGameFromFile();
                }
                else
                {
                    CurrentSavegameSettings = null;
                }
            }
        }
    }
}
