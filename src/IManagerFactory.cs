/*
 * Singleton that gathers the GUI, level, combat and environment managers in one place.
 */
using UnityEngine;

public abstract class IManagerFactory : Singleton<IManagerFactory> 
{
    public IGUIManager GuiManager;
    public ILevelManager LevelManager;
    public ICombatSystem CombatSystem;
    public IEnvironment Environment; 
}
