/*
 * Keeps a list of the characters whose colliders are inside this object's trigger, for target
 * choice to read. A character that enters is added once and subscribed to its destroy event;
 * leaving or being destroyed unsubscribes and removes it. Update copies the list into an array
 * every frame so that it shows in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterTracker : MonoBehaviour
{

    public LinkedList<Transform> Characters;
    public Transform[] DebugCharList;

    void Update()
    {
        DebugCharList = new Transform[Characters.Count];
        int i = 0;
        foreach(Transform ch in Characters)
        {
            DebugCharList[i] = ch;
            i++;
        }
    }

    // Use this for initialization
    void Start()
    {
        Characters = new LinkedList<Transform>();
    }

    void OnTriggerEnter(Collider other)
    {
        Transform collTransform = other.transform;
        ICharacter iChar = collTransform.GetComponent<ICharacter>();
        // Objects without an ICharacter component are ignored.
        if (iChar != null)
        {
            // The search stops the same transform from being added or subscribed twice.
            if (SearchCharacter(collTransform) == null)
            {
                iChar.OnCharacterDestroy += this.OnCharacterDestroyEventHandler;
                Characters.AddLast(collTransform);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        Transform collTransform = other.transform;
        ICharacter iChar = collTransform.GetComponent<ICharacter>();
        if (iChar != null)
        {
            if (SearchCharacter(collTransform) != null)
            {
                iChar.OnCharacterDestroy -= this.OnCharacterDestroyEventHandler;
                Characters.Remove(collTransform);
            }
        }
    }

    public Transform SearchCharacter(Transform other)
    {
        foreach (Transform node in Characters)
        {
            if (node == other)
            {
                return node;
            }
        }

        return null;
    }

    public void RemoveCharacter(Transform character)
    {
        Characters.Remove(character);
    }

    public void OnCharacterDestroyEventHandler(Transform character)
    {
        // Unsubscribes from, then removes, the character that raised OnCharacterDestroy.
        ICharacter iChar = character.GetComponent<ICharacter>();
        if (iChar != null)
        {
            iChar.OnCharacterDestroy -= this.OnCharacterDestroyEventHandler;
            Characters.Remove(character);
        }
    }
}
