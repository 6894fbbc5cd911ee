/*
 * Turns EasyTouch taps and drags into commands for the local player's squad. A tap on the floor
 * moves the squad there, and a tap on a visible pickup bubble captures it. A drag records up to 64
 * world points and draws them with the line renderer. On release, if at least 6 points were
 * captured, the path is matched against the gesture library and becomes either a free gesture
 * formation or a named formation sent to the path's center. Handlers are attached in OnEnable and
 * removed in OnDisable and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

using HedgehogTeam.EasyTouch;

public class Gesture_Touch : MonoBehaviour
{
    [SerializeField]
    protected GameObject FloorObject;

    [SerializeField]
    private LineRenderer gestureLineRenderer;

    /**Visual help to see where hero in going.*/
    [SerializeField]
    private HUDIndicator hudIndicator;

    /**For drag gesture*/
    private Vector3 worldCoordPoint = Vector3.zero;
    /// <summary>
    /// Count of valid entries at the front of Points; reset to 0 on each drag start and capped at
    /// 64.
    /// </summary>
    private int NumPoints;
    /// <summary>
    /// Buffer of 64 slots, allocated on the first drag start that has agents and reused afterwards;
    /// slots past NumPoints hold stale points.
    /// </summary>
    private List<Vector3> Points;
    private List<Vector3> FmtPoints;

    void OnEnable()
    {
        EasyTouch.On_SimpleTap += On_SimpleTap;
        EasyTouch.On_DoubleTap += On_DoubleTap;

        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_Drag += On_Drag;
    }

    void OnDisable()
    {
        // Removing a handler that is not attached does nothing for a C# event, so running this on
        // both disable and destroy detaches each handler once.
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        EasyTouch.On_DoubleTap -= On_DoubleTap;

        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_Drag -= On_Drag;
    }

    void On_SwipeStart(Gesture gesture)
    {
        Debug.Log("On_SwipeStart = " + Time.time);
    }

    /// <summary>
    /// 
    /// Drag start
    /// 
    /// </summary>
    void On_DragStart(Gesture gesture)
    {
        AIController Player = MonoSingleton<GameManager>.Instance.thisPlayer;
        if (0 < Player.TeamAgentCount)
        {
            NumPoints = 0;

            worldCoordPoint = Vector3.zero;

            if (null == Points)
            {
                Points = new List<Vector3>();
                for (int i = 0; i < 64; i++)
                {
                    Points.Add(Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// 
    /// Drag end
    /// 
    /// </summary>
    void On_DragEnd(Gesture gesture)
    {
        AIController Player = MonoSingleton<GameManager>.Instance.thisPlayer;
        // Fewer than 6 points counts as no gesture; the drawn line is cleared either way.
        if ((6 <= NumPoints) && (0 < Player.TeamAgentCount)) {
            doFormationPoints(Points, NumPoints);
        }
        gestureLineRenderer.numPositions = 0;
    }

    /// <summary>
    /// 
    /// Drag on
    /// 
    /// </summary>
    void On_Drag(Gesture gesture)
    {
        AIController Player = MonoSingleton<GameManager>.Instance.thisPlayer;
        if ((0 < Player.TeamAgentCount) && (64 > NumPoints))
        {
            Vector3 pos = WorldCoordinateForGesturePoint(gesture.position);
            // Every captured point is placed at height 0.5, the height all squad commands in this
            // class use.
            pos.y = 0.5f;
            Points[NumPoints] = pos;

            doCapturePoints(Points, ++NumPoints);
        }
    }

    /// <summary>
    /// 
    /// On_SimpleTap touch.
    /// 
    /// </summary>
    void On_SimpleTap(Gesture gesture)
    {
        AIController Player = MonoSingleton<GameManager>.Instance.thisPlayer;
        if (!Player.IsPauseAI)
        {
            // A tap on anything but the floor is treated as a possible pickup bubble; one that hits
            // nothing does nothing. A tap on the floor moves the squad.
            if (FloorObject != gesture.pickedObject)
            {
                DroppedPickup_Bubble bubble = null != gesture.pickedObject ? gesture.pickedObject.GetComponent<DroppedPickup_Bubble>() : null;
                if (null != bubble && !bubble.HasHidden)
                    MonoSingleton<GameManager>.Instance.thisPlayer.CaptureSoldier(bubble);
            } else {
                Vector3 pos = WorldCoordinateForGesturePoint(gesture.position);
                pos.y = 0.5f;
                doMoveToPosition(pos, false);
            }
                
        }
    }
    
    /// <summary>
    /// Double tap. It is useless!
    /// </summary>
    void On_DoubleTap(Gesture gesture)
    {
    }

    /// <summary>
    /// 
    /// Move to near destination.
    /// 
    /// </summary>
    /// <param name="destPos">World coordinate -> Logic coordinate.</param>
    /// <param name="isAttack">Move or attack.</param>
    private void doMoveToPosition(Vector3 destPos, bool isAttack)
    {
        // The indicator moves to the destination before its move or attack effect starts.
        hudIndicator.transform.position = destPos;
        if (!isAttack)
        {
            hudIndicator.DoMoveStart();
            MonoSingleton<GameManager>.Instance.thisPlayer.MoveToDestination(destPos);
        }
        else
        {
            hudIndicator.DoAttackStart();
            MonoSingleton<GameManager>.Instance.thisPlayer.AttackToDestination(destPos);
        }
    }

    /// <summary>
    /// 
    /// DoFormationPoints
    /// 
    /// </summary>
    /// <param name="points"></param>
    /// <param name="nums"></param>
    private void doFormationPoints(List<Vector3> points, int nums) {

        var gesturePoints = new List<Vector2>();
        for (int i = 0; i < nums; i++) {
            Vector3 pt3 = points[i];
            // Recognition works in the ground plane, so world x and z become the 2D x and y.
            gesturePoints.Add(new Vector2(pt3.x, pt3.z));
        }

        Gesture_Recognize recognizer = new Gesture_Recognize(gesturePoints, -1, string.Empty);
        // Resampling to Gesture_Recognize.NUM_POINTS is done before Normalize, and these resampled
        // points are read below as world x/z positions.
        var fmtPoints = recognizer.Resample(Gesture_Recognize.NUM_POINTS);

        recognizer.Normalize();

        var result = recognizer.Recognize(Singleton<Gesture_Library>.Instance, false);
        Debug.Log(result);
        // A negative result ID means no library match, so the drawn shape itself becomes the
        // formation.
        if (0 > result.ID) { //< Gesture mode.

            var newPoints = new List<Vector3>();
            Vector2 firstPt = fmtPoints[0];
            for (int i = 0; i < fmtPoints.Count; i++) {
                // Offsets are relative to the first resampled point, which is passed separately as
                // the origin; a first point (2, 5) and a later one (4, 8) give offset (2, 0.5, 3).
                var pt = fmtPoints[i] - firstPt;
                newPoints.Add(new Vector3(pt.x, 0.5f, pt.y));
            }

            MonoSingleton<GameManager>.Instance.thisPlayer.SetFormation(EFORMATION.GESTURE, false);
            MonoSingleton<GameManager>.Instance.thisPlayer.GestureToDestination(newPoints, new Vector3(firstPt.x, 0.5f, firstPt.y));

        }else { //< Other formation mode.

            // On a match, the ID is cast to EFORMATION and the squad heads to the center of the
            // raw points' bounding rectangle, whose x and y are used as world x and z.
            var bounds = MathUtility.GetBoundingRect(points, nums);
            Vector2 destPos = bounds.center;
            
            MonoSingleton<GameManager>.Instance.thisPlayer.SetFormation((EFORMATION)result.ID, true);
            MonoSingleton<GameManager>.Instance.thisPlayer.MoveToDestination(new Vector3(destPos.x, 0.5f, destPos.y));
        }

        // Garbage collection is forced only when the frame count is a multiple of 30.
        if (Time.frameCount % 30 == 0)
        {
            // Suggest collecting garbage near here!
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Display points on the screen.
    /// </summary>
    /// <param name="points"></param>
    /// <param name="nums"></param>
    private void doCapturePoints(List<Vector3> points, int nums){

        // Resizing to nums first drops any points left over from an earlier, longer drag.
        gestureLineRenderer.numPositions = nums;
        for (int i = 0; i < nums; i++){
            gestureLineRenderer.SetPosition(i, points[i]);
        }
    }

    /// <summary>
    /// 
    /// For drag gesture
    /// 
    /// </summary>
    private Vector3 WorldCoordinateForGesturePoint(Vector2 gesturePoint) {
        worldCoordPoint.x = gesturePoint.x;
        worldCoordPoint.y = gesturePoint.y;
        // ScreenToWorldPoint reads z as the distance from the camera, so the point lands 6 world
        // units in front of it.
        worldCoordPoint.z = 6;
        return Camera.main.ScreenToWorldPoint(worldCoordPoint);
    }
}
