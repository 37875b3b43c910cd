/*
 * Builds an endless track from prefab pieces chained end to end. It keeps them in a linked list,
 * oldest first, that holds at most MaxPiecesAllowed pieces. Start seeds the list with the scene's
 * StartPieces and fills it up. Each AdvanceLevelPiece call destroys the oldest pieces and appends
 * new ones at the last piece's "AnchorPoint" child. It also draws a restart or quit window that
 * PlayerManager.KillPlayer opens through the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManagerMultiplePieces : MonoBehaviour
{
    #region FIELDS

    // singleton instance
    public static LevelManagerMultiplePieces Instance;

    // settings to be used wit new look level design
    public GameObject[]       PiecesOptions;
    public GameObject[]       StartPieces;
    public GameObject[]       EndPieces;
    public bool               GeneratePiecesRandomly = true;
    public bool               AutoDeletePreviousPieces = true;
    /// <summary>
    /// Number of pieces removed from the front of the list on each advance. A value of 0 or less
    /// removes none.
    /// </summary>
    public int                DeletePassedPieces = 1;       // 1 means delete first element of linked list
    public int                MaxPiecesAllowed = 3;
    /// <summary>
    /// Counts only the pieces that were instantiated and placed, not the StartPieces.
    /// </summary>
    public int                TotalPiecesGenerated;

    private LinkedList<GameObject>  currentPiecesInternal;
    /// <summary>
    /// Starts at -1 so that the first sequential pick becomes index 0.
    /// </summary>
    private int                     currentPieceIndex = -1;
    private bool                    showRestartWindow;

    #endregion FIELDS

    #region PROPERTIES

    public bool ShowRestartExitWindow
    {
        get { return showRestartWindow; }
        set { showRestartWindow = value; }
    }

    #endregion PROPERTIES
    
    #region DEFAULT_METHODS

    /// <summary>
    /// Use this for initialization
    /// </summary>
    public void Awake()
    {
        Instance = this;
        // The list is created in Awake so that it exists before any Start, including this one,
        // adds pieces.
        currentPiecesInternal = new LinkedList<GameObject>();
    }
    void Start()
    {
        // add start pieces to internal list and link pieces with linear list
        foreach (GameObject piece in StartPieces)
        {
            // The StartPieces are kept in order, so the last one supplies the anchor for the first
            // generated piece.
            currentPiecesInternal.AddLast(piece);
        }

        // generate target amount of pieces
        if (StartPieces.Length < MaxPiecesAllowed)
        {
            GeneratePieces();
        }
    }

    void OnGUI()
    {
        if (showRestartWindow)
        {
            // Centres the 300 x 75 box. On a 1280 x 720 screen, for example, left = 490 and top = 315.
            float top = Screen.height/2 - 45;
            float left = Screen.width/2 - 150;

            GUI.Box(new Rect(left, top, 300, 75), "Game Over. Desea reiniciar?");

            // OnGUI runs in immediate mode, so the buttons are checked on each GUI event for as
            // long as the flag stays set.
            if (GUI.Button(new Rect(left + 75, top + 40, 70, 22), "Reiniciar"))
            {
                PlayerManager.Instance.RespawnPlayer();
                showRestartWindow = false;
            }

            if (GUI.Button(new Rect(left + 150, top + 40, 70, 22), "Salir"))
            {
                showRestartWindow = false;
                Application.Quit();
            }

        }
    }

    #endregion DEFAULT_METHODS
    
    #region THIRD PARTY METHODS

    /// <summary>
    /// Generates the multiple level pieces for terrain.
    /// </summary>
    public void GeneratePieces()
    {
        bool debugInterupt = false;

        if (currentPiecesInternal == null)
        {
            Debug.Log("Error, internal level piece list in LevelManager was not iniatiated.");
            currentPiecesInternal = new LinkedList<GameObject>();
        }

        // Refills the list up to MaxPiecesAllowed. Any failure stops the loop and leaves the list
        // short, and the next call tries again.
        while (currentPiecesInternal.Count < MaxPiecesAllowed && !debugInterupt)
        {
            int pieceIndex = 0;

            // randomly generate pieces
            if (GeneratePiecesRandomly)
            {
                // option to use only one level piece as well as random selection
                if (PiecesOptions.Length > 1)
                {
                    // The upper bound is exclusive, so every option index from 0 to Length - 1 can
                    // be chosen.
                    pieceIndex = UnityEngine.Random.Range(0, PiecesOptions.Length);
                }
            }
            else // generate pieces sequentially
            {
                // increment current piece index and make sure it's in boundaries as well
                // in case index is out of bounds use first piece category
                currentPieceIndex++;
                // Walks the options in a cycle. With 3 options the index goes 0, 1, 2, then
                // reaches 3, wraps to 0 and uses piece 0, then continues 1, 2 and so on.
                if (currentPieceIndex < PiecesOptions.Length)
                {
                    pieceIndex = currentPieceIndex;
                }
                else
                {
                    currentPieceIndex = 0;
                }
            }

            // fetch the new piece selection
            GameObject pieceToCreate = PiecesOptions[pieceIndex];

            // if we get a piece, let's continue...            
            if (pieceToCreate)
            {
                // create a piece of terrain to the game
                GameObject newPiece = (GameObject)Instantiate(pieceToCreate);

                // take our last piece to use as reference
                GameObject previousPiece = currentPiecesInternal.Last != null ? currentPiecesInternal.Last.Value : null;

                // locate the AnchorPoint object (marker), which we'll use to place our new piece, side by side
                Transform nextSpawnTrans = previousPiece ? previousPiece.transform.FindChild("AnchorPoint") : null;

                // make sure we really got our new piece as an object
                if (newPiece)
                {
                    // and the next point to spawn as well to avoid nulls in later code
                    if (nextSpawnTrans)
                    {
                        // set its position and rotation from the anchor point
                        // The new piece takes both the position and the rotation of the anchor, so
                        // a rotated anchor turns the rest of the track.
                        newPiece.transform.position = nextSpawnTrans.position;
                        newPiece.transform.rotation = nextSpawnTrans.rotation;

                        // add the new object piece to our list of current level pieces                  
                        currentPiecesInternal.AddLast(newPiece);
                        TotalPiecesGenerated++;
                    }
                    else
                    {
                        // get out of the while loop, since the anchor point is missing
                        Destroy(newPiece);
                        debugInterupt = true;
                        Debug.Log("Object named 'AnchorPoint' wasn't found.");
                    }
                }
                else
                {
                    debugInterupt = true;
                    Debug.Log("GameObject named '" + pieceToCreate.name + "' couldn't be instansiated.");
                }
            }
            else
            {
                debugInterupt = true;
                Debug.Log("GameObject prefab not found. Perhaps missing reference in LevelManager pieces list.");
            }

            // get out of the while loop
            if (debugInterupt)
            {
                Debug.Log("Piece generation for terrain failed");
                break;
            }
        }
    }

    /// <summary>
    /// Advances the level piece. delete previous pieces passed by player and generate new ones
    /// </summary>
    public void AdvanceLevelPiece()
    {
        // delete previous pieces to save memory
        if (AutoDeletePreviousPieces)
        {
            // With MaxPiecesAllowed 3 and DeletePassedPieces 1, a list A, B, C becomes B, C and is
            // then refilled to B, C, D.
            int passedPieces = DeletePassedPieces;
            while (passedPieces > 0)
            {
                if (currentPiecesInternal.First != null)
                {
                    GameObject deletePiece = currentPiecesInternal.First.Value;
                    // The destroyed piece is removed from the list right away, so a destroyed
                    // object is never used later as an anchor.
                    Destroy(deletePiece);
                    currentPiecesInternal.RemoveFirst();
                    passedPieces--;
                }
                else
                {
                    Debug.Log("Error, the current first piece is not accesible, perhaps have been deleted from the level pieces list.");
                    break;
                }
            }
        }
        // generate new terrain pieces
        GeneratePieces();
    }

    /// <summary>
    /// Gets the first piece that was used for building level.
    /// remember this only gets referente, not actual instance
    /// </summary>
    /// <returns>The first piece.</returns>
    public GameObject GetFirstPiece()
    {
        // Returns the oldest piece still in the list, which changes after each AdvanceLevelPiece.
        return currentPiecesInternal.First.Value;
    }

    #endregion THIRD PARTY METHODS
}
