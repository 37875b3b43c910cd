/*
 * Singleton that, on Awake, stores the user's local application data folder in LocalPath with a
 * trailing backslash appended. Subclasses may override GetLocalPath to choose another folder.
 */
using UnityEngine;
using System;

public class IEnvironment : Singleton<IEnvironment>
{
    public string LocalPath ;
    [ProductInfo("productName")]
    public string productName;
    [ProductInfo("companyName")]
    public string companyName;
    
    void Awake()
    {
       GetLocalPath();
    }

    protected virtual string GetLocalPath()
    {
        LocalPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\";
        return LocalPath;
    }
}
