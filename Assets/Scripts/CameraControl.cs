/*
 * Orbits the camera around `target`, using mouse and keyboard on desktop or touch on Android and
 * iOS. Each `LateUpdate` turns input into the static yaw `x`, the static pitch `y` and the private
 * `distance`. When any of the three has changed since the last frame, the distance is clamped and
 * the camera is placed on a sphere around the target, looking at it. `CenterCameraTo` works out a
 * height from a rectangle and the field of view, and raises `maxDist` to match. A coroutine
 * started in `Start` recomputes `steps` every two seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CameraControl : MonoBehaviour
{
    public Transform target;
    public int minDist = 15;
    public int maxDist = 70;
    [NonSerialized]
    public static int MaxDist;
    [NonSerialized]
    public static bool blockInputs;
    public int zoomSpeed = 15; public float kSpeed = 5;
    public float frameOffset = 10;
    [NonSerialized]
    public static int miny = 40;
    [NonSerialized]
    public static int maxy = 90;
    [NonSerialized]
    public static int steps = 8;

    [NonSerialized]
    public static float x;
    [NonSerialized]
    public static float y;
    private float distance;

    /// <summary>
    /// Last frame's values, so the transform is rewritten only when something changed.
    /// </summary>
    private float prevx;
    private float prevy;
    private float prevDist;
    private float prevdistance;
    private bool restartPos;

    private Vector3 initialAngle;

    private Vector3 initialPosition;

    private bool isMobile;

    public virtual void Start()
    {
        kSpeed = Mathf.Clamp(kSpeed, 1, 20);
        initialAngle = transform.eulerAngles;
        initialPosition = transform.position;
        x = initialAngle.y;
        y = initialAngle.x;
        // The starting orbit radius is taken from the camera's initial height, not its distance to
        // the target.
        distance = initialPosition.y;

        prevDist = initialPosition.y;
        steps = 10;
        MaxDist = maxDist;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            isMobile = true;

        StartCoroutine(RecurrentCheck());
    }

    public virtual IEnumerator RecurrentCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            CheckSpeed();
        }
    }

    public virtual void CenterCameraTo(Rect area)
    {
        // `tileSize.z / 2 * 2` equals `tileSize.z`. For example, height 50, tile depth 2 and
        // offset 10 give a span of 62.
        float yCamBorders = area.height + GUISettings.tileSize.z / 2 * 2 + frameOffset;
        float fov = Mathf.Deg2Rad * Camera.main.fieldOfView;

        // Distance at which the vertical field of view covers that span. With fov 60, 62 / (2·tan
        // 30°) ≈ 53.7, which rounds to 54, so `maxDist` becomes 64.
        float d = yCamBorders / (2 * Mathf.Tan(fov / 2));

        float newy = Mathf.Round(d);


        initialPosition = new Vector3(initialPosition.x, newy, initialPosition.z);
        maxDist = (int)(newy + frameOffset);
        MaxDist = maxDist;
        restartPos = true;
    }

    public virtual void CheckSpeed()
    {
        // At 60 fps, 0.25 / (1/60) gives 15. At 4 fps, the result of 1 is raised to 2.
        steps = (int)Mathf.Round(0.25f / Time.smoothDeltaTime);
        if (steps < 2) steps = 2;
    }

    public virtual void LateUpdate()
    {
        if (!isMobile)
        {
            // Desktop camera input is skipped entirely while the left mouse button is held.
            if (!Input.GetMouseButton(0))
            {
                if (Input.GetMouseButton(1) || Input.GetKey("space"))

                {
                    x -= Input.GetAxis("Mouse X") * 1;
                    y += Input.GetAxis("Mouse Y") * 1;
                    y = ClampAngle(y, miny, maxy);
                }

                if (Input.GetKey("up"))
                {
                    y += 1;
                    y = ClampAngle(y, miny, maxy);
                }

                if (Input.GetKey("down"))
                {
                    y -= 1;
                    y = ClampAngle(y, miny, maxy);
                }

                if (Input.GetKey("left"))
                {
                    x += 1;
                    // Arrow keys left and right change only the yaw, which is never clamped or
                    // wrapped.
                    y = ClampAngle(y, miny, maxy);
                }

                if (Input.GetKey("right"))
                {
                    x -= 1;
                    y = ClampAngle(y, miny, maxy);
                }

                if (Input.GetKey("a")) distance += 1;
                // Z is ignored while Command is held.
                if (Input.GetKey("z") && !Input.GetKey("left cmd") && !Input.GetKey("right cmd")) distance -= 1;

                if (Input.GetKey("c"))
                {
                    x = 0;
                    y = 90;
                    distance = 60;
                }

                if (Input.GetKeyDown(KeyCode.R)) restartPos = true;

                // Zoom is proportional to the current distance, and scrolling forward moves
                // closer. For example, scroll 0.1, dt 0.02, speed 15 and distance 50 shrink the
                // distance by 1.5.
                distance += -(Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime) * Mathf.Abs(zoomSpeed) * Mathf.Abs(distance);
            }
        }

        else
        {
            // The input block lifts once every finger is off the screen.
            if (Input.touchCount == 0)
                blockInputs = false;

            if (!GUISettings.camLocked && !blockInputs)
            {
                // Clears the pinch baseline so the next pinch starts without a jump.
                if (Input.touchCount == 0)
                    prevdistance = 0;

                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;

                        x += deltaPosition.x * 0.2f;
                        y -= deltaPosition.y * 0.2f;
                        // Touch pitch uses fixed limits of 45 to 90, not `miny` and `maxy`.
                        y = ClampAngle(y, 45, 90);
                    }
                }

                if (Input.touchCount == 2)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {

                        Vector2 TouchRecord1;
                        Vector2 TouchRecord2;
                        float currentdistance;
                        float trueDelta = 0;

                        TouchRecord1 = Input.GetTouch(0).position;
                        TouchRecord2 = Input.GetTouch(1).position;
                        currentdistance = (TouchRecord1 - TouchRecord2).magnitude;
                        // The first moving frame only records the finger spacing. After that,
                        // spreading from 200 to 220 pixels reduces the distance by 2.
                        if (prevdistance == 0)
                            trueDelta = 0;
                        else
                        {
                            trueDelta = currentdistance - prevdistance;
                            distance -= trueDelta * 0.1f;
                        }

                        prevdistance = currentdistance;
                    }
                }
            }
        }

        if (distance != prevDist || x != prevx || y != prevy)
        {
            // Clamping happens only here, so out-of-range distances persist until something
            // changes.
            distance = Mathf.Clamp(distance, minDist, maxDist);
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            // The camera is offset backwards along its rotated forward axis from the target, so a
            // pitch of 90 looks straight down.
            Vector3 position = rotation * new Vector3(0, 0, -distance) + target.position;
            transform.rotation = rotation;
            transform.position = position;
        }

        prevx = x;
        prevy = y;

        prevDist = distance;
    }

    /// <summary>
    /// Wraps the angle by one turn only beyond ±360, then clamps it. For example, 370 becomes 10,
    /// which clamps to 40.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
