/*
 * Moves a target GameObject along an iTweenGlobalPath when a collider with ObjectTag enters, and
 * controls that movement on entry and exit. If the target already has an iTween component,
 * EnterAction or ExitAction pauses, resumes, stops or deletes it. Otherwise entering always starts
 * a new MoveTo built by FillPathOptions, while exiting starts one only for Play or Resume; both
 * need a Path. The enter and exit event lists run after that. Start can copy the path's node
 * positions into a LineRenderer to show the path.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PathTrigger : MonoBehaviour
{
    [Header("Path Options")]
    public iTweenGlobalPath Path;
    [Tooltip("The target to which the tween will be applied to.")]
    public GameObject target;
    [Tooltip("The action to apply to all iTween move events already present in the GameObject at trigger enter.")]
    public PathControl EnterAction;
    public List<EventDelegate> EnterEvents;

    public string ObjectTag = "Player";
    public float AnimTime = 2f;
    public iTween.EaseType iTweenEaseType = iTween.EaseType.easeInOutSine;
    public iTween.LoopType LoopType = iTween.LoopType.none;
    public bool OrientToPath = false;
    public bool LookAtTarget = false;
    public Transform LookTarget;
    public float Delay = 0;
    public bool IsLocal = false;
    public bool IgnoreTimeScale = false;
    [Tooltip("The action to apply to all iTween move events already present in the GameObject at trigger exit.")]
    public PathControl ExitAction;
    public List<EventDelegate> ExitEvents;

    [Header("Path Rendering")]
    public bool RenderPathLine = false;
    [Tooltip("Check to use the LineRenderer vertex positions to render the path, if false the path nodes will be used instead.")]
    public bool UseLineNodes = false;
    public LineRenderer PathLine;
    
    void Start()
    {
        if (RenderPathLine)
        {
            // Line vertices are filled from the nodes only when UseLineNodes is on; otherwise the
            // LineRenderer keeps its own vertices.
            if (UseLineNodes && Path && PathLine)
            {
                PathLine.SetVertexCount(Path.nodes.Count);

                int ind = 0;
                foreach (var node in Path.nodes)
                {
                    PathLine.SetPosition(ind, node.transform.position);
                    ind++;
                }
            }
        }
        else
        {
            // With path rendering off, the line is hidden.
            if (PathLine)
                PathLine.enabled = false;
        }

    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.tag == ObjectTag)
        {
            if (Path && target)
            {
                var currentTween = target.GetComponent<iTween>();
                if (currentTween)
                {
                    // Play and Resume both resume the existing tween; no case here starts a new
                    // one.
                    switch (EnterAction)
                    {
                        case PathControl.Play:
                            iTween.Resume(target);
                            break;
                        case PathControl.Pause:
                            iTween.Pause(target);
                            break;
                        case PathControl.Resume:
                            iTween.Resume(target);
                            break;
                        case PathControl.Stop:
                            iTween.Stop(target);
                            break;
                        case PathControl.Delete:
                            Destroy(currentTween);
                            break;
                        default:
                            break;
                    }
                }
                else
                {   
                    // EnterAction is not consulted when the target has no tween yet.
                    var hash = new Hashtable();

                    FillPathOptions(hash);

                    iTween.MoveTo(target, hash);
                }

                // Events run whichever branch was taken above.
                if (EnterEvents.Count > 0)
                {
                    EventDelegate.Execute(EnterEvents);
                }
            }
        }
    }

    void OnTriggerExit(Collider otherCollider)
    {
        if (target == null) { return; }

        if (otherCollider.tag == ObjectTag)
        {            
            var currentTween = target.GetComponent<iTween>();
            if (currentTween)
            {
                switch (ExitAction)
                {
                    case PathControl.Play:
                        iTween.Resume(target);
                        break;
                    case PathControl.Pause:
                        iTween.Pause(target);
                        break;
                    case PathControl.Resume:
                        iTween.Resume(target);
                        break;
                    case PathControl.Stop:
                        iTween.Stop(target);
                        break;
                    case PathControl.Delete:
                        Destroy(currentTween);
                        break;
                    default:
                        break;
                }
            }
            else if (Path && (ExitAction == PathControl.Play || ExitAction == PathControl.Resume))
            {                
                var hash = new Hashtable();

                FillPathOptions(hash);

                iTween.MoveTo(target, hash);
            }

            if (ExitEvents.Count > 0)
            {
                EventDelegate.Execute(ExitEvents);
            }
        }
    }

    /// <summary>
    /// Hashtable.Add throws on a duplicate key, so callers must pass an empty table. Node positions
    /// are read in world space at call time.
    /// </summary>
    public void FillPathOptions(Hashtable hash)
    {
        var points = new Vector3[Path.nodes.Count];
        var nodes = Path.nodes;
        for (int i = 0, posCount = points.Length; i < posCount; i++)
        {
            points[i] = nodes[i].transform.position;
        }

        hash.Add("globalpath", points);
        hash.Add("time", AnimTime);
        hash.Add("easeType", iTweenEaseType);

        // Optional keys are added only when set, so iTween's own defaults apply otherwise.
        if (LoopType != iTween.LoopType.none)
        {
            hash.Add("looptype", LoopType);
        }
        // OrientToPath takes priority over LookAtTarget when both are set.
        if (OrientToPath)
        {
            hash.Add("orienttopath", true);
        }
        else if (LookAtTarget)
        {
            hash.Add("looktarget", LookTarget);
        }
        if (Delay > 0)
        {
            hash.Add("delay", Delay);
        }
        if (IsLocal)
        {
            hash.Add("islocal", true);
        }
        if (IgnoreTimeScale)
        {
            hash.Add("ignoretimescale", true);
        }
    }
}
